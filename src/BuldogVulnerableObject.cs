/*
 * While the controller's shield sets absorbDamage, laser and direct damage go into the
 * controller's energy bank instead of the base damage handling.
 */
using UnityEngine;

public class BuldogVulnerableObject : VulnerableObject
{
    public bool absorbDamage;
    public BuldogController controller;
    public override void LaserHit(float beamPower)
    {
        if (absorbDamage) {
            // Per-frame amount, e.g. beamPower 1, baseLaserDamage 10 and a 0.02 s frame bank 0.2.
            controller.AbsorbDamage(beamPower * baseLaserDamage * Time.deltaTime);
        } else {
            base.LaserHit(beamPower);
        }
    }

    public override void TakeDamage(float damage)
    {
        if (absorbDamage) {
            controller.AbsorbDamage(damage);
        } else {
            base.TakeDamage(damage);
        }
    }
}
