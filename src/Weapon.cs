/*
 * A weapon that is both an item lying on a tile and a piece, carrying ammo and a set of named
 * attacks. SetCurrentTile moves it between tiles' Item slots and runs its idle effect while it
 * lies on one. CanUseAttack tells whether enough ammo remains, and ProcessAttack spends it.
 */
using UnityEngine;

public class Weapon : MonoBehaviour, IItem, IPiece
{
    public string ID;
    public int Ammo;
    public int MaxAmmo = 20;
    public ItemInfo Info;
    public WeaponAttack[] Attacks;

    public ParticleSystem IdleEffect;

    private Tile _currentTile;

    /// <summary>
    /// Frees the old tile's Item slot first, then claims the new one; passing null leaves the
    /// weapon on no tile with its effect off.
    /// </summary>
    public void SetCurrentTile(Tile tile)
    {
        if (_currentTile != null)
        {
            _currentTile.Item = null;
        }

        if (tile != null)
        {
            // If the new tile already holds an item, the old tile's slot is restored and the
            // weapon stays where it was, enlarged fivefold, with an error logged.
            if (tile.Item != null)
            {
                transform.localScale *= 5.0f;
                Debug.LogError("Attempting to place an item on a tile that's already occupied.");
                if (_currentTile != null)
                {
                    _currentTile.Item = this;
                }
                return;
            }

            tile.Item = this;
        }

        _currentTile = tile;
        if (_currentTile != null)
        {
            // Unparented so it stays in the world on its own, and placed half a unit above the
            // tile.
            transform.parent = null;
            transform.position = new Vector3(_currentTile.transform.position.x, _currentTile.transform.position.y + 0.5f, _currentTile.transform.position.z);
            IdleEffect.enableEmission = true;
        }
        else
        {
            IdleEffect.enableEmission = false;
        }
    }

    /// <summary>
    /// Returns the first attack with a matching ID, or null when none matches.
    /// </summary>
    public WeaponAttack GetAttack(string id)
    {
        foreach (WeaponAttack attack in Attacks)
        {
            if (id == attack.ID)
            {
                return attack;
            }
        }

        return null;
    }

    public void ProcessAttack(string id)
    {
        WeaponAttack attack = GetAttack(id);
        if (attack == null)
        {
            Debug.LogError(id + " attack doesn't exist for weapon " + name);
            return;
        }

        // The cost is taken even when ammo runs short, so Ammo can go negative; only an error is
        // logged.
        Ammo -= attack.AmmoCost;
        if (Ammo < 0)
        {
            Debug.LogError(id + " used without enough ammo.");
        }
    }

    public bool CanUseAttack(string id)
    {
        WeaponAttack attack = GetAttack(id);
        if (attack == null)
        {
            Debug.LogError(id + " attack doesn't exist for weapon " + name);
            return false;
        }

        // Equal is enough: an attack costing 5 with 5 ammo left is allowed.
        return attack.AmmoCost <= Ammo;
    }

    public Tile GetCurrentTile()
    {
        return _currentTile;
    }

    public ItemInfo GetInfo()
    {
        return Info;
    }
}

/// <summary>
/// Serialized attack settings; Volleys starts at 1 for instances not built through the constructor.
/// </summary>
[System.Serializable]
public class WeaponAttack
{
    public string ID;
    public int Damage;

    public float StrikeRange;
    public float SplashRange;
    public float Accuracy;
    public int Volleys = 1;

    public AmmoType AmmoType;
    public int AmmoCost;

    public GameObject HitEffect;

    public WeaponAttack(string id, int damage, float strikeRange, float splashRange, float accuracy, int volleys, AmmoType ammoType, int ammoCost, GameObject effect)
    {
        ID = id;
        Damage = damage;
        StrikeRange = strikeRange;
        SplashRange = splashRange;
        Accuracy = accuracy;
        Volleys = volleys;
        AmmoType = ammoType;
        AmmoCost = ammoCost;
        HitEffect = effect;
    }
}
