/*
 * When the launcher's player leaves this trigger, it is set to Curled and the trigger turns itself
 * off until ShootingArmaSolo enables it on the next entry; other objects are ignored.
 */
using UnityEngine;

public class ShootTrigger : MonoBehaviour
{
    void OnTriggerExit2D(Collider2D col)
    {
        if (col.gameObject != GetComponentInParent<ShootingArmaSolo>().player)
            return;
        GetComponentInParent<ShootingArmaSolo>().player.GetComponent<SoloArmadillo>().state = States.Curled;
        GetComponent<BoxCollider2D>().enabled = false;
    }
}
