/*
 * Feeds input to CharacterController2D: the Jump button each frame, the raw horizontal axis each
 * physics step.
 */
using UnityEngine;

[RequireComponent(typeof(CharacterController2D))]
public class PlayerInput : MonoBehaviour
{
    private CharacterController2D controller;

    private void Awake()
    {
        controller = GetComponent<CharacterController2D>();
    }

    private void Update()
    {
        // GetButton stays true while held, so holding Jump jumps again on each landing.
        controller.Jump = Input.GetButton("Jump");
    }

    private void FixedUpdate()
    {
        controller.Motion = Input.GetAxisRaw("Horizontal");
    }
}
