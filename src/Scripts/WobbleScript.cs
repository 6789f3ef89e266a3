/*
 * While active is true, rocks the object about its z axis around the rotation it had at Start,
 * shrinking the swing linearly to nothing over duration seconds; it then restores that rotation,
 * resets the timer and clears active.
 */
using UnityEngine;

public class WobbleScript : MonoBehaviour
{
    public bool active;
    [SerializeField] private float duration = 1f, angle = 10f, speed = 20f;
    private float timer;
    private Vector3 restRotation;

    void Start()
    {
        restRotation = transform.localEulerAngles;
    }

    // Wobbles while active, weaker and weaker, then comes to rest
    void Update()
    {
        if (active)
        {
            timer += Time.deltaTime;
            // With angle 10 and duration 1, the swing at half a second is at most 5 degrees.
            float wobble = Mathf.Sin(timer * speed) * angle * (1 - Mathf.Clamp01(timer / duration));
            transform.localEulerAngles = new Vector3(restRotation.x, restRotation.y, restRotation.z + wobble);
            if (timer >= duration)
            {
                transform.localEulerAngles = restRotation;
                timer = 0;
                active = false;
            }
        }
    }
}
