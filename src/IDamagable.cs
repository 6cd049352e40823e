/*
 * Contract for objects that can be damaged, killed, tested for invulnerability and checked against
 * a damage radius.
 */
using UnityEngine;

public interface IDamagable
{
    bool TakeDamage(float amount, Transform dealer);
    bool Kill(Transform killer);
    bool TestInvuln(Transform dealer);
    bool TestDamageRadius(float radius, Vector3 point);
}
