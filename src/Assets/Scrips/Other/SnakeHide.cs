/*
 * Shows or hides this sprite as the armadillo passes through its trigger, and only in the
 * ArmaAndSnake state. Leaving with snakeShot set shows it, and entering with snakeShot clear hides
 * it. The sprite starts hidden.
 */
using UnityEngine;

public class SnakeHide : MonoBehaviour
{
    public GameObject arma;
    public PlayerC player;
    bool x;
    public float dist;
    public SpriteRenderer spriteR;

    void Start()
    {
        // An object tagged Armadillo with a PlayerC must exist when Start runs, since both trigger
        // handlers read its state through player.
        arma = GameObject.FindGameObjectWithTag("Armadillo");
        player = arma.GetComponent<PlayerC>();
        spriteR = GetComponent<SpriteRenderer>();
        spriteR.enabled = false;
    }

    void OnTriggerExit2D(Collider2D col)
    {
        if (col.gameObject.tag == "Armadillo")
        {
            if (player.snakeShot && player.currentState is ArmaAndSnake)
            {
                spriteR.enabled = true;
            }
        }
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.gameObject.tag == "Armadillo")
        {
            if (!player.snakeShot && player.currentState is ArmaAndSnake)
            {
                spriteR.enabled = false;
            }
        }
    }
}
