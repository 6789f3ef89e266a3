/*
 * Holds a health value that other code changes through DecreaseHealth and IncreaseHealth; once it
 * is zero or below, Update takes over the object each frame, running it toward a fixed x position
 * until it deactivates itself and raises the "cutscene" event.
 */
using UnityEngine;
using UnityEngine.UI;

public class Health: MonoBehaviour
{
    public float health = 4;
    public Vector3 endRun;

    void Update()
    {
        if (health <= 0)
        {
            GetComponent<Animator>().SetFloat("charge", 1);
            endRun = new Vector3(165, transform.position.y);
            GetComponent<OcelotScript>().enabled = false;
            // Flips only a positive x scale, so later frames keep it negative instead of flipping
            // back.
            if (transform.localScale.x > 0)
            {
                transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y);
            }
            transform.position = Vector3.MoveTowards(transform.position, endRun, 10 * Time.deltaTime);
            if (Vector3.Distance(transform.position, endRun) < 3)
            {
                Physics2D.IgnoreLayerCollision(10, 15, false);
                this.gameObject.SetActive(false);
                EventManager.TriggerEvent("cutscene");
            }
        }
    }

    public void DecreaseHealth(float value)
    {
        health -= value;
    }
    public void IncreaseHealth(float value)
    {
        health += value;
    }
}
