/*
 * Spawns an unrotated copy of the chosen prefab at this object's position each time the named
 * EventManager event fires, listening only while enabled; IObject returns only the latest copy.
 */
using UnityEngine;

public class InstantiateObject : MonoBehaviour {

    [Tooltip("Event that spawns the object")]
    [SerializeField]
    private string eventName;

    [SerializeField]
    private GameObject objectInstantiate;

    private GameObject iObject; // The object spawned last

    void OnEnable()
    {
        EventManager.StartListening(eventName, Spawn);
    }

    void OnDisable()
    {
        EventManager.StopListening(eventName, Spawn);
    }

    void Spawn()
    {
        iObject = Instantiate(objectInstantiate, transform.position, Quaternion.identity) as GameObject;
    }

    public GameObject IObject {
        get {
            return iObject;
        }
    }
}
