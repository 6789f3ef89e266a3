/*
 * While the PlayerC's own object stays in this trigger, canShoot is forced false on every physics
 * step. Leaving the trigger sets canShoot back to true.
 */
using UnityEngine;

public class NoShootZone : MonoBehaviour
{
    PlayerC player;

    private void Awake()
    {
        player = FindObjectOfType<PlayerC>();
    }    

    private void OnTriggerStay2D(Collider2D col)
    {
        if (col.gameObject == player.gameObject)
            player.canShoot = false;
    }

    private void OnTriggerExit2D(Collider2D col)
    {
        if (col.gameObject == player.gameObject)
            player.canShoot = true;
    }
}
