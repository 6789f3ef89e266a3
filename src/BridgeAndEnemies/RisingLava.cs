/*
 * Lava that creeps upward at slowSpeed each frame, except while a MoveToPos coroutine raises it
 * faster to a target height. ActivateLava and SetToPosition only act when the target is above the
 * lava, keeping its x and z. playerRespawn stops any rise and puts it back at its starting
 * position.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RisingLava : MonoBehaviour
{
    float desiredSpeed;
    [SerializeField] float distanceToTarget;
    [SerializeField] float slowSpeed;
    [SerializeField] Vector3 resetPos;
    Vector3 targetPosition;
    Vector3 slowMove;
    bool fastRising;

    void OnEnable()
    {
        EventManager.StartListening("playerRespawn", ResetLava);
    }

    void OnDisable()
    {
        EventManager.StopListening("playerRespawn", ResetLava);
    }

    void Start()
    {
        resetPos = transform.position;
        slowMove = new Vector3(0, 1, 0) * slowSpeed;

    }

    // Update is called once per frame
    void Update()
    {
        if (!fastRising) {
            transform.Translate(slowMove * Time.deltaTime);
        }
    }

    IEnumerator MoveToPos(Vector3 target, float speed)
    {
        distanceToTarget =  Vector3.Distance(transform.position, target);
        
        while (distanceToTarget > 0.1f) {
            fastRising = true;
            // Within 2 units the speed is first pulled 30% toward 0 and then 30% toward speed,
            // e.g. 10 with speed 10 becomes 7 then 7.9, so the last stretch runs slower.
            if (distanceToTarget < 2) {
                desiredSpeed = Mathf.Lerp(desiredSpeed, 0, 0.3f);
            }

            desiredSpeed = Mathf.Lerp(desiredSpeed, speed, 0.3f);

            distanceToTarget = Vector3.Distance(transform.position, target);
            transform.position = Vector3.MoveTowards(transform.position, target, desiredSpeed * Time.deltaTime);
            yield return null;
        }
        fastRising = false;
        yield return 0;
    }

    public void ActivateLava(Vector3 target, float speed)
    {
        if (transform.position.y < target.y) {
            targetPosition = new Vector3(transform.position.x, target.y, transform.position.z);
            // A new activation replaces any rise in progress, starting from the current
            // desiredSpeed.
            StopAllCoroutines();
            StartCoroutine(MoveToPos(targetPosition, speed));
        }
    }

    public void SetToPosition(Vector3 target)
    {
        if (transform.position.y < target.y) {
            targetPosition = new Vector3(transform.position.x, target.y, transform.position.z);
            transform.position = targetPosition;
        }
    }

    void ResetLava()
    {
        fastRising = false;
        StopAllCoroutines();
        transform.position = resetPos;
    }
}
