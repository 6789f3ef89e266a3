using UnityEngine;

/// <summary>
/// Class keeping the player's stats for the achievements
/// </summary>
public class StatsAndAchievementsManager : MonoBehaviour
{
    /// <summary>
    /// Public instance to get access from other scripts
    /// </summary>
    public static StatsAndAchievementsManager instance;

    public int ach_Undying, ach_NoGameOver, ach_BeatBosses;

    /// <summary>
    /// Solo levels finished with the armadillo and with the snake
    /// </summary>
    public bool[] ach_AllArmadilloS = new bool[4], ach_AllSnakeS = new bool[4];

    /// <summary>
    /// Method invoked when this monobehaviour is first activated
    /// </summary>
    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (this != instance)
        {
            Destroy(this.gameObject);
        }
        DontDestroyOnLoad(this);
    }
}
