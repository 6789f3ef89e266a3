using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Serializable so the arrays can be edited in the Inspector.
/// </summary>
[System.Serializable]
public class SecretCollectible
{
    public string level;
    public bool collected;
}

[System.Serializable]
public class Level
{
    public string sceneName;
    public bool unlocked;
}

/// <summary>
/// Class for managing levels
/// </summary>
public class LevelManager : MonoBehaviour
{
    private static LevelManager _instance;
    int levelIndex;

    /// <summary>
    /// Index of level that was last played
    /// </summary>
    public int thisLevelIndex;

    public int lastWorld;
    public int lastLevel;
    public int levelProgress;

    [SerializeField]
    SecretCollectible[] secrets;

    /// <summary>
    /// List of all levels
    /// </summary>
    [SerializeField]
    Level[] levels;    

    /// <summary>
    /// List of all levels
    /// </summary>
    public Level[] Levels
    {
        get { return levels; }
        set { levels = value; }
    }

    public SecretCollectible[] Secrets
    {
        get { return secrets; }
        set { secrets = value; }
    }

    /// <summary>
    /// Public instance to get access from other scripts
    /// </summary>
    public static LevelManager instance
    {
        get
        {
            
            // Found lazily when accessed before this manager's Awake has run.
            if (_instance == null)
            {
                _instance = FindObjectOfType<LevelManager>();
            }
            return _instance;


        }
    }

    /// <summary>
    /// Method invoked when this monobehaviour is first activated
    /// </summary>
    private void Awake()
    {
        // The first instance is kept; any later one destroys its own GameObject.
        if (_instance == null)
        {
            _instance = this;
        }
        else if (this != _instance)
        {
            Destroy(this.gameObject);
        }
        // Keeps the manager across scene loads.
        DontDestroyOnLoad(this);


    }

    /// <summary>
    /// Method invoked when this monobehaviour is activated
    /// </summary>
    private void Start()
    {
        UnlockLevels();

    }

    /// <summary>
    /// Method to unlock following levels
    /// </summary>
    public void UnlockLevels()
    {
        for (int i = 0; i < levels.Length; i++)
        {
            // Levels up to and including levelProgress are unlocked, later ones locked; progress 2
            // unlocks indices 0, 1 and 2.
            levels[i].unlocked = i <= levelProgress;
        }
    }


}
