/*
 * Kills the character when it touches any object tagged Enemy, Boss, Fireball, Rock or Neutral,
 * through a collision or a trigger. Contact is ignored while the character is already dying or,
 * for the armadillo, curled up.
 */
using UnityEngine;

[RequireComponent(typeof(DeathScriptSolo))]
public class GetHitSolo : MonoBehaviour
{
    private DeathScriptSolo ds;
    private GameObject enemy;
    [SerializeField]
    private bool armadillo;
    [SerializeField]
    private bool curled;

    void Start()
    {
        curled = false;
        ds = GetComponent<DeathScriptSolo>();
        // Only an object tagged SoloArmadillo is checked for the curled state; other characters
        // never gain this immunity.
        armadillo = ds.gameObject.tag == "SoloArmadillo" ? true : false;
    }

    void Update()
    {
        
        if(armadillo)
        {
            // Read every frame from the SoloArmadillo component, so curling grants immunity at
            // once and ends it when the state changes.
            curled = GetComponent<SoloArmadillo>().state == States.Curled;
        }
    }

    void OnCollisionStay2D(Collision2D col)
    {
        // Death sets dying on its first call, so later contacts in the same step or during the
        // respawn sequence are ignored.
        if(!ds.dying && !curled)
        {
            if (col.gameObject.tag == "Enemy" || col.gameObject.tag == "Boss" || col.gameObject.tag == "Fireball" || col.gameObject.tag == "Rock" || col.gameObject.tag == "Neutral")
            {
                ds.Death(1);
                GetComponent<Rigidbody2D>().isKinematic = true;
            }
        }
    }

    /// <summary>
    /// Trigger and collision handlers check the same tags, so a hazard kills whether or not its
    /// collider is a trigger.
    /// </summary>
    void OnTriggerStay2D(Collider2D col)
    {
        if(!ds.dying && !curled)
        {
            if (col.gameObject.tag == "Enemy" || col.gameObject.tag == "Boss" || col.gameObject.tag == "Neutral" || col.gameObject.tag == "Rock" || col.gameObject.tag == "Fireball")
            {
                ds.Death(1);
                GetComponent<Rigidbody2D>().isKinematic = true;
            }
        }
    }

    void OnCollisionEnter2D(Collision2D col)
    {
        if(!ds.dying && !curled)
        {
            if (col.gameObject.tag == "Enemy" || col.gameObject.tag == "Boss" || col.gameObject.tag == "Fireball" || col.gameObject.tag == "Rock" || col.gameObject.tag == "Neutral")
            {
                ds.Death(1);
                GetComponent<Rigidbody2D>().isKinematic = true;
            }
        }
    }
}
