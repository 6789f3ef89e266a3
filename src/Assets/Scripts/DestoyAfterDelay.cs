using UnityEngine;

public class DestoyAfterDelay : MonoBehaviour {

    [SerializeField]
    float destroyAfter;
    SpriteRenderer sR;
    Color zeroAlpha;
    float timer;

    // Use this for initialization
    void Start () {
        sR = GetComponent<SpriteRenderer>();
        zeroAlpha = new Color(1, 1, 1, 0);
    }
	
	// Update is called once per frame
	void Update () {
        timer += Time.deltaTime;
        if (timer > destroyAfter)
        {
            // Each frame closes deltaTime/0.5 of the gap, about 3.3% at 60 fps. Alpha falls from 1
            // to 0.2 in roughly 47 frames, about 0.8 seconds.
            sR.color = Color.Lerp(sR.color, zeroAlpha, Time.deltaTime / 0.5f);
            if (GetComponentInChildren<ParticleSystem>())
            {
                GetComponentInChildren<ParticleSystem>().Stop();
            }
            if (sR.color.a <= 0.2f)
            {
                GetComponent<Collider2D>().enabled = false;
                if (GetComponentInChildren<ParticleSystem>())
                {
                    // Destroy is scheduled again each frame until the object is gone. Without
                    // particles, the delay is the elapsed timer, for example about 3.8 seconds
                    // when destroyAfter is 3.
                    Destroy(gameObject, GetComponentInChildren<ParticleSystem>().duration);
                }
                else
                {
                    Destroy(gameObject, timer);
                }
                
            }
        }
	}
}
