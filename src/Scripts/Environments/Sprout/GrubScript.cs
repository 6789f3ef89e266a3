/*
 * Fires the "bounce" animation trigger when an object tagged "Armadillo" collides with it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GrubScript : MonoBehaviour
{
    private void OnCollisionEnter2D(Collision2D col)
    {
        if(col.gameObject.tag == "Armadillo")
            GetComponent<Animator>().SetTrigger("bounce");
    }
}
