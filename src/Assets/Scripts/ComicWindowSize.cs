using UnityEngine;

/// <summary>
/// Supplies a per-panel orthographic camera size, 60 by default.
/// </summary>
public class ComicWindowSize : MonoBehaviour {

    [SerializeField]
    float size = 60;

   public float GiveSize()
    {
        return size;
    }
}
