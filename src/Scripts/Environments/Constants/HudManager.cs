/*
 * Caches the main camera and the Animator, and fires the HUD's "FadeIn" trigger when HUDFade is
 * called or when the "Stats" button is pressed.
 */
using UnityEngine;

public class HudManager : MonoBehaviour
{

    Camera main;

    Animator hudAnim;

    private void Awake()
    {
        main = Camera.main;
        hudAnim = GetComponent<Animator>();
    }    

    public void HUDFade()
    {
        hudAnim.SetTrigger("FadeIn");
    }

    private void Update()
    {
        if (Input.GetButtonDown("Stats"))
        {
            hudAnim.SetTrigger("FadeIn");
        }
    }
}
