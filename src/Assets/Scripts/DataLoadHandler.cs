/*
 * Manages three save slots stored as XML files under Application.dataPath. Start creates any
 * missing slot file filled with reset defaults, then loads the slot named by the "LastSave" player
 * preference. Loading copies a GameDataHandler's fields into the GameManager, LevelManager and
 * StatsAndAchievementsManager singletons. Starting a new game resets those singletons and writes
 * them back to the slot, and slot numbers other than 1 to 3 are ignored by both public entry
 * points.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;

public class DataLoadHandler : MonoBehaviour {

	const string save1 = "Save1.xml";
	const string save2 = "Save2.xml";
	const string save3 = "Save3.xml";
	[SerializeField]
		Button LoadGame1;
	[SerializeField]
		Button LoadGame2;
	[SerializeField]
		Button LoadGame3;
	[SerializeField]
		Button NewGame1;
	[SerializeField]
		Button NewGame2;
	[SerializeField]
		Button NewGame3;
	string filePath;
	string startLoad;

	// Use this for initialization
	void Start () {
		// LastSave is read before CheckFiles because each SaveGame there overwrites it with the
		// file just created. On a first run with no files, all three are written and LastSave ends
		// as Save3.xml; lastSave is empty, so nothing is restored and Save3.xml is loaded.
		string lastSave = PlayerPrefs.GetString("LastSave");
		CheckFiles(save1);
		CheckFiles(save2);
		CheckFiles(save3);
		if(lastSave != "") PlayerPrefs.SetString("LastSave", lastSave);
		if(PlayerPrefs.GetString("LastSave") != ""){
		startLoad = PlayerPrefs.GetString("LastSave");
		LoadData(startLoad);
		}else {print("No playerprefs");}
	}
	
	public void LoadXmlFile(int i){

		switch (i) {
		case 1:
		
			LoadGame(save1);
			break;
		
		case 2:
		
			LoadGame(save2);
			break;
		
		case 3:
		
			LoadGame(save3);
			break;
		
		}
	}

	public void ResetXmlFile(int i){
		switch (i) {
		case 1:
		
			NewGame(save1);
			break;
		
		case 2:
		
			NewGame(save2);
			break;
		
		case 3:
		
			NewGame(save3);
			break;
		
		}
	}
	void ShowProgress(){

	}
	/// <summary>
	/// Same as LoadGame without the "StartGame" trigger; lastLevel and lastWorld become 0 and 5
	/// whatever the save holds.
	/// </summary>
	public void LoadData(string filePath){
		GameManager.instance.saveGame = filePath;
		GameDataHandler data = GameDataHandler.Load(Path.Combine(Application.dataPath, filePath));
		LevelManager.instance.lastLevel = 0;
		LevelManager.instance.lastWorld = 5;
		LevelManager.instance.levelProgress = data.levelProgress;
		GameManager.instance.galleryUnlocks = data.galleryProgress;
		GameManager.instance.lives = data.lives;
		GameManager.instance.collectibles = data.collectibles;
		LevelManager.instance.Secrets = data.secrets;
		
		StatsAndAchievementsManager.instance.ach_Undying = data.hasPlayerDied;
		StatsAndAchievementsManager.instance.ach_NoGameOver = data.hasGameOverHappened;
		StatsAndAchievementsManager.instance.ach_BeatBosses = data.hasBossKilled;
		StatsAndAchievementsManager.instance.ach_AllArmadilloS = data.armaS;
		StatsAndAchievementsManager.instance.ach_AllSnakeS = data.snakeS;
	}
	public void LoadGame(string filePath){
		GameManager.instance.saveGame = filePath;
		GameDataHandler data = GameDataHandler.Load(Path.Combine(Application.dataPath, filePath));
		LevelManager.instance.lastLevel = 0;
		LevelManager.instance.lastWorld = 5;
		LevelManager.instance.levelProgress = data.levelProgress;
		GameManager.instance.galleryUnlocks = data.galleryProgress;
		GameManager.instance.lives = data.lives;
		GameManager.instance.collectibles = data.collectibles;
		LevelManager.instance.Secrets = data.secrets;
		
		StatsAndAchievementsManager.instance.ach_Undying = data.hasPlayerDied;
		StatsAndAchievementsManager.instance.ach_NoGameOver = data.hasGameOverHappened;
		StatsAndAchievementsManager.instance.ach_BeatBosses = data.hasBossKilled;
		StatsAndAchievementsManager.instance.ach_AllArmadilloS = data.armaS;
		StatsAndAchievementsManager.instance.ach_AllSnakeS = data.snakeS;
		
		GetComponent<Animator>().SetTrigger("StartGame");
	}

	void NewGame(string filePath){
		GameManager.instance.saveGame = filePath;
		ResetAll();
		SaveGame(filePath, true);
	}

	/// <summary>
	/// Puts every singleton field back to new-game values, such as 5 lives and level progress 3,
	/// and marks each secret uncollected in place; the loop needs both achievement arrays to hold
	/// at least four entries.
	/// </summary>
	void ResetAll(){
		
		foreach (SecretCollectible item in LevelManager.instance.Secrets) {
			item.collected = false;
		}
		LevelManager.instance.lastLevel = 0;
		GameManager.instance.galleryUnlocks = 0;
		LevelManager.instance.lastWorld = 5;
		LevelManager.instance.levelProgress = 3;
		GameManager.instance.lives = 5;
		GameManager.instance.collectibles = 0;
		StatsAndAchievementsManager.instance.ach_Undying = 0;
		StatsAndAchievementsManager.instance.ach_NoGameOver = 0;
		StatsAndAchievementsManager.instance.ach_BeatBosses = 0;
		
		for (int i = 0; i < 4; i++) {
			StatsAndAchievementsManager.instance.ach_AllArmadilloS[i] = false;
			StatsAndAchievementsManager.instance.ach_AllSnakeS[i] = false;
		}
	}

void SaveGame(string filePath, bool newGame){
		GameDataHandler data = new GameDataHandler();
		// Every save records its file as LastSave, which Start reads on the next launch.
		PlayerPrefs.SetString("LastSave", filePath);
		data.levelProgress = LevelManager.instance.levelProgress;
		data.galleryProgress = GameManager.instance.galleryUnlocks;
		data.lives = GameManager.instance.lives;
		data.collectibles = GameManager.instance.collectibles;
		data.secrets = LevelManager.instance.Secrets;
		data.hasPlayerDied = StatsAndAchievementsManager.instance.ach_Undying;
		data.hasGameOverHappened = StatsAndAchievementsManager.instance.ach_NoGameOver;
		data.hasBossKilled = StatsAndAchievementsManager.instance.ach_BeatBosses;
		data.armaS = StatsAndAchievementsManager.instance.ach_AllArmadilloS;
		data.snakeS = StatsAndAchievementsManager.instance.ach_AllSnakeS;
		// used is true for a slot started by NewGame and false for the defaults CheckFiles writes.
		if(newGame) {
			data.used = true;
			print("In place " + Path.Combine(Application.dataPath, filePath) + "Game is saved? " + data.used);
		} else {
			data.used = false;
		}
		data.Save(Path.Combine(Application.dataPath, filePath));
	}

	/// <summary>
	/// Acts only when the slot file is missing: an empty file is created and then overwritten by
	/// SaveGame with reset defaults. ResetAll also overwrites the in-memory singleton state, which
	/// the later LoadData in Start replaces.
	/// </summary>
	void CheckFiles(string fileCheckPath){
		if (!File.Exists(Path.Combine(Application.dataPath, fileCheckPath))){
					FileInfo fileinfo = new FileInfo(Path.Combine(Application.dataPath, fileCheckPath));
					StreamWriter sw = null;
					if (!fileinfo.Exists){
						sw = fileinfo.CreateText();
					}else{
						fileinfo.Delete();
						sw = fileinfo.CreateText();
					}
					sw.Close();
			ResetAll();
			SaveGame(fileCheckPath, false);
			Debug.Log("File written.");
				}
	}//Check files
}
