/*
 * Base for player forms: PlayerC keeps one instance and forwards its frame, physics, input and
 * collision calls to these members, and each subclass stores the player in its constructor.
 */
using UnityEngine;

public abstract class PlayerFormState {

    //Base class for player states
    public PlayerFormState currentState;
    protected PlayerC player;
    public abstract void Enter();
    public abstract void Exit();
    public abstract void Update();
    public abstract void FixedUpdate();
    public abstract void Jump();
    public abstract void Move();
    public abstract void Action();
    public abstract void CollisionEnter(Collision2D col);
    public abstract void TriggerEnter(Collider2D col);
    
}
