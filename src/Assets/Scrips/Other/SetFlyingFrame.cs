/*
 * When the armadillo stops touching this object in the ArmaAndSnake state, its snake object is
 * hidden and the animator's "grounded" flag is cleared.
 */
using UnityEngine;

public class SetFlyingFrame : MonoBehaviour
{
    void OnCollisionExit2D(Collision2D col){
        if(col.gameObject.tag == "Armadillo")
        {
            if(col.gameObject.GetComponent<PlayerC>().currentState is ArmaAndSnake)
            {
                col.gameObject.GetComponent<PlayerC>().snake.SetActive(false);
                col.gameObject.GetComponent<PlayerC>().animator.SetBool("grounded", false);
            }
        }
    }
}
