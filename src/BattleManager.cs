/*
 * Queues attacks and plays them back as a timed coroutine. Callers add AttackData, then call
 * BeginBattle, which runs each queued attack through a start wait, a hit roll per defender and a
 * damage wait. It then clears the queue and raises OnFinishEvent. The _isActive flag rejects a
 * second BeginBattle until EndBattle runs, and the static Instance field exposes the manager.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Carries one queued attack; Accuracy is a percentage compared against a roll from 0 to 100.
/// </summary>
public struct AttackData
{
    public string ID;
    public int Damage;
    public float Accuracy;
    public Vector3 AttackDirection;

    public IAttacker Attacker;
    public IDefender[] Defenders;

    public GameObject Effect;

    public AttackData(string strID, int damage, float accuracy, IAttacker attacker, IDefender[] defender, Vector3 attackDirection, GameObject effect)
    {
        ID = strID;
        Damage = damage;
        Accuracy = accuracy;

        Attacker = attacker;
        Defenders = defender;

        Effect = effect;

        AttackDirection = attackDirection;
    }
}

public class BattleManager : MonoBehaviour 
{
    // public members
    public static BattleManager Instance;

    public delegate void OnAttack(AttackData data);
    public event OnAttack OnAttackEvent;

    public delegate void OnBattle();
    public event OnBattle OnFinishEvent;

    public GameObject MissEffect;

    // private members
    private bool _isActive;
    private List<AttackData> _listAttacks = new List<AttackData>();

    // serialized members
	public float PreambleTime = 2.0f;
	public float AttackTime = 1.0f;
	public float DamageProcessTime = 2.0f;
	public float PostambleTime = 2.0f;

    public void AddAttack(AttackData data)
    {
        _listAttacks.Add(data);
    }

    public void BeginBattle()
    {
        if (_isActive)
        {
            Debug.LogError("Tried to call BeginBattle while a battle is already happening");
            return;
        }
        
        // An empty queue still finishes through EndBattle, so OnFinishEvent listeners are raised
        // either way.
        if (_listAttacks.Count > 0)
		{
			_isActive = true;
			StartCoroutine(CR_ProcessAttacks());
		}
        else
        {
            EndBattle();
        }
    }

    public void EndBattle()
    {
        _listAttacks.Clear();
        _isActive = false;

        if (OnFinishEvent != null)
        {
            OnFinishEvent();
        }
    }

    // Internal logic
    void Awake()
    {
        if (Instance != null)
        {
            Debug.LogError("Trying to load multiple BattleManagers");
        }

        // A second instance only logs an error; the newest one still replaces Instance.
        Instance = this;
    }

    /// <summary>
    /// Total duration is PreambleTime, plus AttackTime and DamageProcessTime for each live
    /// attacker, plus PostambleTime: with the defaults and two attacks, 2 + 2 × 3 + 2 = 10 seconds.
    /// </summary>
    System.Collections.IEnumerator CR_ProcessAttacks()
    {
        yield return new WaitForSeconds(PreambleTime);
		
		foreach (AttackData data in _listAttacks)
		{
			// Dead or missing attackers are skipped before any wait, so they add no time.
			if (data.Attacker == null || !data.Attacker.IsAlive())
            {
                continue;
            }
            
            if (OnAttackEvent != null)
            {
                OnAttackEvent(data);
            }

			data.Attacker.AttackStart(data);
			yield return new WaitForSeconds(AttackTime);

			// Read after the AttackTime wait, so effects face away from where the attacker stands
			// when the hit lands.
			Vector3 attackerPosition = data.Attacker.Position;

			data.Attacker.AttackHit(data);

			foreach (CharacterPiece defender in data.Defenders)
			{
				if (defender != null && defender.IsAlive())
				{
					// An Accuracy of 75 hits about three times in four, and 0 never hits.
					if (Random.Range(0.0f, 100.0f) < data.Accuracy)
					{
						if (data.Effect)
						{
							Instantiate(data.Effect, defender.Position, Quaternion.LookRotation(defender.Position - attackerPosition));
						}

						defender.TakeDamage(data);
					}
					else
					{
						if (MissEffect != null)
						{
							Instantiate(MissEffect, defender.Position, Quaternion.LookRotation(defender.Position - attackerPosition));
						}
					}
				}
			}
		    
            yield return new WaitForSeconds(DamageProcessTime);
		}

        yield return new WaitForSeconds(PostambleTime);
        EndBattle();
	}
}
