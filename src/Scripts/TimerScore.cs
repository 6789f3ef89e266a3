using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Class timing the level and showing the end-of-level board
/// </summary>
public class TimerScore : MonoBehaviour
{
    /// <summary>
    /// Board shown at the end of the level
    /// </summary>
    public GameObject scoreboard;

    /// <summary>
    /// Collectibles picked up in this level
    /// </summary>
    public int amount;

    [SerializeField]
    Text timeText;
    [SerializeField]
    Text amountText;

    float time;
    bool counting;

    /// <summary>
    /// Method invoked when this monobehaviour is first activated
    /// </summary>
    void Start()
    {
        time = 0;
        counting = true;
    }

    /// <summary>
    /// Method invoked every Update
    /// </summary>
    void Update()
    {
        if (counting)
        {
            time += Time.deltaTime;
        }
    }

    /// <summary>
    /// Method to stop the clock and show the board with the time and the collectibles
    /// </summary>
    public void StopClock()
    {
        counting = false;
        scoreboard.SetActive(true);
        timeText.text = string.Format("{0}:{1:00}", (int)time / 60, (int)time % 60);
        amountText.text = amount.ToString();
    }
}
