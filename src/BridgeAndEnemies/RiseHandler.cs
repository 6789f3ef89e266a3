/*
 * When the Armadillo enters this trigger, it either snaps or drives the lava object tagged
 * SpeedChanger up to the height of its own first child, then deactivates its GameObject.
 */
using UnityEngine;

public class RiseHandler : MonoBehaviour {

    [SerializeField] bool setPosition;
    [SerializeField] Vector3 targetedPos;
    [SerializeField] float speed;
    RisingLava lava;

    void Start () {
        lava = GameObject.FindGameObjectWithTag("SpeedChanger").GetComponent<RisingLava>();
        targetedPos = transform.GetChild(0).transform.position;
	}

    private void OnTriggerEnter2D(Collider2D col)
    {
        if (col.gameObject.tag == "Armadillo") {
            if (setPosition) {
                lava.SetToPosition(targetedPos);
            }
            else {
                lava.ActivateLava(targetedPos, speed);
            }
            this.gameObject.SetActive(false);
        }
    }
}
