/*
 * Lifts each point of the figure's route by the collider radius times this object's x scale in
 * Awake: radius 0.5 and scale 2 raise every point by 1 unit.
 */
using UnityEngine;

public class SetFigureFlyingsPoints : MonoBehaviour
{
    public CircleCollider2D col;
    public FigureFlyingEnemy figure;

    void Awake()
    {
        foreach (Transform child in figure.route)
        {
            child.position = new Vector3(child.position.x, child.position.y + (col.radius * transform.localScale.x), child.position.z);
        }
    }
    void Update()
    {
        
    }
}
