/*
 * Plays the assigned particle effect whenever the sibling EnemyPiece raises NewTargetEvent with a
 * non-null target; a null target does nothing.
 */
using UnityEngine;

[RequireComponent(typeof(EnemyPiece))]
public class AttentionEffect : MonoBehaviour
{
    public ParticleSystem Effect;

    // Use this for initialization
    void Start()
    {
        GetComponent<EnemyPiece>().NewTargetEvent += OnTargetChange;
    }

    // Internal logic
    void OnTargetChange(CharacterPiece target)
    {
        if (target != null)
        {
            Effect.Play();
        }
    }
}
