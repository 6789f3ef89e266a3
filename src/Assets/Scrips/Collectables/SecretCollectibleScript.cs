/*
 * Keeps a hidden collectible in step with GameManager's per-area progress. On Start it hides
 * itself if its slot is already true. When a player character touches it, it sets the slot and
 * disappears, so it stays gone on later visits.
 */
using UnityEngine;

public class SecretCollectibleScript : MonoBehaviour
{
    /// <summary>
    /// Chooses which of GameManager's four bool arrays holds this collectible's flag.
    /// </summary>
    private enum CollectibleType
    {
        jungle,
        plains,
        mountain,
        cave
    }

    [SerializeField]
    [Tooltip("Type of collectible, so the right array is found in GameManager")]
    private CollectibleType type;
    /// <summary>
    /// stageNumber is used directly as the array index, so it must be within the bounds of the
    /// chosen array.
    /// </summary>
    [SerializeField]
    [Tooltip("Number of stage collectible is planted, so the right slot is ticked from GameManager")]
    private int stageNumber;

    private TimerScore tS;

    void Awake()
    {
        tS = FindObjectOfType<TimerScore>();
    }

    private void Start()
    {
        // GameManager.instance must exist when Start runs. An item already collected deactivates
        // here before it is seen.
        switch(type)
        {
            case CollectibleType.jungle:
                if (GameManager.instance.jungleCollectibles[stageNumber])
                {
                    gameObject.SetActive(false);
                }
                break;
            case CollectibleType.plains:
                if (GameManager.instance.plainsCollectibles[stageNumber])
                {
                    gameObject.SetActive(false);
                }
                break;
            case CollectibleType.mountain:
                if (GameManager.instance.mountainCollectibles[stageNumber])
                {
                    gameObject.SetActive(false);
                }
                break;
            case CollectibleType.cave:
                if (GameManager.instance.caveCollectibles[stageNumber])
                {
                    gameObject.SetActive(false);
                }
                break;
        }
    }

    void OnTriggerEnter2D(Collider2D col)
        {   
            // Any of the three player tags counts as a pickup; other colliders are ignored.
            if (col.gameObject.tag == "Armadillo" || col.gameObject.tag == "SnakeRope" || col.gameObject.tag == "SoloArmadillo")
            {
                switch(type)
                {
                    case CollectibleType.jungle:
                        GameManager.instance.jungleCollectibles[stageNumber] = true;
                        break;
                    case CollectibleType.plains:
                        GameManager.instance.plainsCollectibles[stageNumber] = true;
                        break;
                    case CollectibleType.mountain:
                        GameManager.instance.mountainCollectibles[stageNumber] = true;
                        break;
                    case CollectibleType.cave:
                        GameManager.instance.caveCollectibles[stageNumber] = true;
                        break;
                }
                // Deactivating after setting the flag makes the pickup happen once, and the Start
                // check keeps it hidden when the scene loads again.
                gameObject.SetActive(false);
            }
        }
}
