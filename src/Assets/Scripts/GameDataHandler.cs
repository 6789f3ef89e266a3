/*
 * Holds one save slot's progress in public fields and turns it to and from an XML file with
 * XmlSerializer, which writes each public field as an element; Save replaces any file already at
 * the path, while Load throws if no file exists there.
 */
using System.IO;
using System.Xml.Serialization;

// Contents of a save file, read and written as XML
public class GameDataHandler {

	public int levelProgress;
	public int galleryProgress;
	public int lives;
	public int collectibles;
	public SecretCollectible[] secrets;
	public int hasPlayerDied;
	public int hasGameOverHappened;
	public int hasBossKilled;
	public bool[] armaS;
	public bool[] snakeS;
	public bool used;

	public static GameDataHandler Load(string path){
		using (FileStream stream = new FileStream(path, FileMode.Open)) {
			return new XmlSerializer(typeof(GameDataHandler)).Deserialize(stream) as GameDataHandler;
		}
	}

	public void Save(string path){
		using (FileStream stream = new FileStream(path, FileMode.Create)) {
			new XmlSerializer(typeof(GameDataHandler)).Serialize(stream, this);
		}
	}
}
