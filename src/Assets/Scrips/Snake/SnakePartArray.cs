/*
 * Fills snakeParts in Awake with this object's direct children in hierarchy order, replacing any
 * inspector value; grandchildren are not included.
 */
using System.Collections.Generic;
using UnityEngine;

public class SnakePartArray : MonoBehaviour
{
    public GameObject[] snakeParts;
    List<GameObject> snake = new List<GameObject>();

    void Awake()
    {
        foreach (Transform child in transform)
        {
            snake.Add(child.gameObject);
        }
        snakeParts = snake.ToArray();
    }    
}
