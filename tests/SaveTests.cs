/*
 * Tests the save slots Save1.xml to Save3.xml in the saves folder. They cover which slot a start
 * loads, what a new game writes, how loading a slot fills the level, game and stats managers and
 * sets the menu's StartGame flag, and how finishing a level writes progress back. Each test opens
 * the menu through OpenMenu. Slot then reads a slot file back from disk, so assertions check what
 * was written rather than what is in memory.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class SaveTests : Play
{
    /// <summary>
    /// Creates the managers before the menu and runs one frame before returning, so the menu's
    /// start-up loading has already happened when a test reads the managers.
    /// </summary>
    static DataLoadHandler OpenMenu()
    {
        Program.Managers();
        DataLoadHandler menu = Program.Menu();
        Host.Frame();
        return menu;
    }

    /// <summary>
    /// Reads slot i from disk; i runs 1 to 3, giving Save1.xml to Save3.xml.
    /// </summary>
    GameDataHandler Slot(int i) { return GameDataHandler.Load(Path.Combine(saves, "Save" + i + ".xml")); }

    [Fact]
    public void FirstStartCreatesTheThreeSlotsWithANewGameAndLoadsTheLastWritten()
    {
        OpenMenu();
        for (int i = 1; i <= 3; i++)
        {
            GameDataHandler slot = Slot(i);
            // A fresh slot holds level progress 3, lives 5, and no collectibles or gallery
            // progress.
            Assert.Equal(new[] { 3, 5, 0, 0 }, new[] { slot.levelProgress, slot.lives, slot.collectibles, slot.galleryProgress });
            Assert.False(slot.used);
        }
        // With all three slots written on the first start, the menu loads Save3.xml, the last one
        // written, and its values reach the managers.
        Assert.Equal("Save3.xml", GameManager.instance.saveGame);
        Assert.Equal(5, LevelManager.instance.lastWorld);
        Assert.Equal(3, LevelManager.instance.levelProgress);
    }

    [Fact]
    public void AStartWithTheSlotsButNoLastSaveLoadsNone()
    {
        // Slot files exist before the menu opens but no LastSave entry does, so the start is
        // expected to log that no player prefs were found.
        for (int i = 1; i <= 3; i++) new GameDataHandler { levelProgress = 6 }.Save(Path.Combine(saves, "Save" + i + ".xml"));
        Assert.Contains("No playerprefs", Logged(() => OpenMenu()));
    }

    [Fact]
    public void NewGameResetsEveryValueAndWritesTheSlotAsUsed()
    {
        DataLoadHandler menu = OpenMenu();
        // Sets every value a new game must reset: a collected secret, high progress, low lives,
        // many collectibles and one snake achievement flag.
        LevelManager.instance.Secrets = new[] { new SecretCollectible { level = "jungle1", collected = true } };
        LevelManager.instance.levelProgress = 9;
        GameManager.instance.lives = 1;
        GameManager.instance.collectibles = 40;
        StatsAndAchievementsManager.instance.ach_AllSnakeS[2] = true;
        // ResetXmlFile(2) rewrites Save2.xml from defaults, marks it used and stores its name
        // under LastSave.
        menu.ResetXmlFile(2);
        GameDataHandler slot = Slot(2);
        Assert.True(slot.used);
        Assert.Equal(new[] { 3, 5, 0 }, new[] { slot.levelProgress, slot.lives, slot.collectibles });
        Assert.False(slot.secrets[0].collected);
        Assert.False(slot.snakeS[2]);
        Assert.Equal("Save2.xml", PlayerPrefs.GetString("LastSave"));
    }

    [Fact]
    public void LoadingASlotFillsTheManagersAndStartsTheGame()
    {
        DataLoadHandler menu = OpenMenu();
        // Save1.xml is written directly with non-default values, so a load from it can be told
        // apart from a fresh slot.
        new GameDataHandler
        {
            levelProgress = 7, galleryProgress = 2, lives = 3, collectibles = 12, hasPlayerDied = 1, hasBossKilled = 2,
            secrets = new[] { new SecretCollectible { level = "cave2", collected = true } },
            armaS = new[] { true, false, false, true }, snakeS = new bool[4], used = true
        }.Save(Path.Combine(saves, "Save1.xml"));
        // Slot 4 has no file, so the current save stays Save3.xml and StartGame stays false.
        menu.LoadXmlFile(4);
        Assert.Equal("Save3.xml", GameManager.instance.saveGame);
        Assert.False(menu.GetComponent<Animator>().GetBool("StartGame"));
        menu.LoadXmlFile(1);
        Assert.Equal("Save1.xml", GameManager.instance.saveGame);
        // Each saved field lands in a manager: galleryProgress becomes galleryUnlocks,
        // hasPlayerDied becomes ach_Undying, hasBossKilled becomes ach_BeatBosses and armaS
        // becomes ach_AllArmadilloS.
        Assert.Equal(new[] { 7, 2, 3, 12 }, new[] { LevelManager.instance.levelProgress, GameManager.instance.galleryUnlocks, GameManager.instance.lives, GameManager.instance.collectibles });
        Assert.Equal("cave2", LevelManager.instance.Secrets[0].level);
        Assert.True(LevelManager.instance.Secrets[0].collected);
        Assert.Equal(new[] { 1, 2 }, new[] { StatsAndAchievementsManager.instance.ach_Undying, StatsAndAchievementsManager.instance.ach_BeatBosses });
        Assert.True(StatsAndAchievementsManager.instance.ach_AllArmadilloS[3]);
        Assert.True(menu.GetComponent<Animator>().GetBool("StartGame"));
    }

    [Fact]
    public void FinishingALevelSavesTheProgressToTheCurrentSlot()
    {
        DataLoadHandler menu = OpenMenu();
        // Reset followed by load makes Save1.xml the current slot, starting at level progress 3.
        menu.ResetXmlFile(1);
        menu.LoadXmlFile(1);
        // The level being finished has index 6, so progress is expected to become 6.
        LevelManager.instance.thisLevelIndex = 6;
        GameManager.instance.collectibles = 4;
        GameObject board = Program.Make("Board", 0, 0, "Untagged", 0, typeof(Animator), typeof(TimerScore));
        board.GetComponent<TimerScore>().Set("scoreboard", new GameObject("Scoreboard")).Set("timeText", new GameObject("T", typeof(UnityEngine.UI.Text)).GetComponent<UnityEngine.UI.Text>())
            .Set("amountText", new GameObject("A", typeof(UnityEngine.UI.Text)).GetComponent<UnityEngine.UI.Text>());
        // The goal trigger sits at x 5. The kinematic armadillo starts at x 0 and moves at 10
        // units a second, so it reaches the goal within the simulated second.
        Program.Make("Goal", 5, 0, "Untagged", 0, typeof(LevelChange)).Box<BoxCollider2D>(1, 2, true);
        GameObject arma = Program.Make("SoloArmadillo", 0, 0, "SoloArmadillo", 0, typeof(Rigidbody2D));
        arma.GetComponent<Rigidbody2D>().isKinematic = true;
        arma.GetComponent<Rigidbody2D>().velocity = new Vector2(10, 0);
        arma.Box<CircleCollider2D>(1, 0, false);
        Seconds(1);
        Assert.Equal(6, LevelManager.instance.levelProgress);
        Assert.Equal(6, Slot(1).levelProgress);
        Assert.Equal(4, Slot(1).collectibles);
        // Progress is zeroed in memory before reloading, which shows that the 6 comes back from
        // the file.
        LevelManager.instance.levelProgress = 0;
        menu.LoadXmlFile(1);
        Assert.Equal(6, LevelManager.instance.levelProgress);
    }

    [Fact]
    public void ALaterStartLoadsTheLastSlotUsedAndUnlocksLevelsUpToItsProgress()
    {
        DataLoadHandler menu = OpenMenu();
        menu.ResetXmlFile(2);
        GameDataHandler slot = Slot(2);
        slot.levelProgress = 4;
        slot.Save(Path.Combine(saves, "Save2.xml"));
        // After slot 2 is saved with progress 4, the scene is reset, so the next menu start
        // behaves like a later launch.
        Host.Reset("mainMenu");
        Program.Menu();
        Program.Managers();
        // Seven levels are handed to the LevelManager before the first frame, so the start-up load
        // has levels to unlock.
        Level[] levels = new Level[7];
        for (int i = 0; i < levels.Length; i++) levels[i] = new Level { sceneName = "level" + i };
        LevelManager.instance.Levels = levels;
        Host.Frame();
        Assert.Equal("Save2.xml", GameManager.instance.saveGame);
        // Progress 4 unlocks levels 0 through 4, five in all, while levels 5 and 6 stay locked.
        Assert.Equal(new[] { true, true, true, true, true, false, false }, System.Array.ConvertAll(levels, l => l.unlocked));
    }
}
