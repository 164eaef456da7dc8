/*
 * Contracts for pieces that make attacks and pieces that take them, both through AttackData.
 */
using UnityEngine;

public interface IAttacker
{
    Vector3 Position { get; }

    bool IsAlive();

    void AttackStart(AttackData data);

    void AttackHit(AttackData data);
}

public interface IDefender
{
    Vector3 Position { get; }

    bool IsAlive();

    void TakeDamage(AttackData data);
}
