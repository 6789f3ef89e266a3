using System.IO;
using UnityEngine;

/// <summary>
/// Class keeping the game's state across scenes
/// </summary>
public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Public instance to get access from other scripts
    /// </summary>
    public static GameManager instance;

    public bool paused, invulnerable, grounded;
    public float magnitude;

    /// <summary>
    /// Volumes of the mixer's groups
    /// </summary>
    public float master, sfx, music;

    public int lives, collectibles, galleryUnlocks;

    /// <summary>
    /// Name of the save file in use
    /// </summary>
    public string saveGame;

    /// <summary>
    /// Secret collectibles found, by stage number
    /// </summary>
    public bool[] jungleCollectibles, plainsCollectibles, mountainCollectibles, caveCollectibles;

    /// <summary>
    /// Music of every level, by build index
    /// </summary>
    public AudioClip[] levelMusic;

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

    /// <summary>
    /// Method to write the progress into the save file in use
    /// </summary>
    public void SaveGame()
    {
        GameDataHandler data = new GameDataHandler();
        PlayerPrefs.SetString("LastSave", saveGame);
        data.levelProgress = LevelManager.instance.levelProgress;
        data.galleryProgress = galleryUnlocks;
        data.lives = lives;
        data.collectibles = collectibles;
        data.secrets = LevelManager.instance.Secrets;
        data.hasPlayerDied = StatsAndAchievementsManager.instance.ach_Undying;
        data.hasGameOverHappened = StatsAndAchievementsManager.instance.ach_NoGameOver;
        data.hasBossKilled = StatsAndAchievementsManager.instance.ach_BeatBosses;
        data.armaS = StatsAndAchievementsManager.instance.ach_AllArmadilloS;
        data.snakeS = StatsAndAchievementsManager.instance.ach_AllSnakeS;
        data.used = false;
        data.Save(Path.Combine(Application.dataPath, saveGame));
    }

    /// <summary>
    /// Method to give back a new game's lives after a game over
    /// </summary>
    public void ResetStats()
    {
        lives = 5;
    }
}
