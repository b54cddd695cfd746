/*
 * Stores game state in two places: BinaryFormatter files of Save objects in the world's folder
 * under Application.persistentDataPath, and small values in PlayerPrefs. Chunk files are named
 * after the chunk position and are written only when the chunk has changed blocks. Load reads that
 * file, falls back to a bundled Resources asset of the same name, and otherwise returns false. All
 * creatures of a world share one file, which also has a bundled fallback.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Collections.Generic;
using CydaTec;

public static class Serialization {

	public static string saveFolderName = "voxelGameSaves";
	
	public static string SaveLocation(string worldName) {
		// As a side effect, the folder is created on first use. The returned path ends in a slash
		// so a file name can be appended.
		string saveLocation = Path.Combine(Application.persistentDataPath, saveFolderName + "/" + worldName + "/");
		if (!Directory.Exists(saveLocation)){
			Directory.CreateDirectory(saveLocation);
		}
		return saveLocation;
	}

	public static string FileName(WorldPos chunkLocation) {
		// Example: a chunk at (16, 0, -32) maps to "16,0,-32.bin". Load uses the same text without
		// the extension as a Resources name.
		return chunkLocation.x + "," + chunkLocation.y + "," + chunkLocation.z + ".bin";
	}

	public static void SaveChunk(Chunk chunk) {
		Save blockData = new Save(chunk);
		// A chunk with no changed blocks writes nothing and leaves any earlier file in place.
		// Otherwise FileMode.Create replaces the whole file.
		if(blockData.blocks.Count == 0) {
			return;
		}
		string saveFile = SaveLocation(chunk.world.worldName);
		saveFile += FileName(chunk.worldPos);
						
		IFormatter formatter = new BinaryFormatter();
		using Stream stream = new FileStream(saveFile, FileMode.Create, FileAccess.Write, FileShare.None);
		formatter.Serialize(stream, blockData);
		stream.Close();
	}

	public static void SaveCreatures(List<Creature> creatures, World world) {
		// All creatures of the world go into one creature.bin. An empty list skips the write and
		// leaves the previous file.
		if(creatures.Count > 0) {
			Save creatureData = new Save();
			creatureData.SaveCreatures(creatures);
			string saveFile = SaveLocation(world.worldName);
			saveFile += "creature.bin";
							
			IFormatter formatter = new BinaryFormatter();
			using Stream stream = new FileStream(saveFile, FileMode.Create, FileAccess.Write, FileShare.None);
			formatter.Serialize(stream, creatureData);
			stream.Close();
		}
	}

	public static bool Load(Chunk chunk) {
		string loadFile = SaveLocation(chunk.world.worldName);
		loadFile += FileName (chunk.worldPos);
		if(!File.Exists(loadFile)) { //if we can't find file, load predesigned world
			string fileName = chunk.worldPos.x + "," + chunk.worldPos.y + "," +chunk.worldPos.z;
			// The first Resources.Load works as an existence test through Unity's object-to-bool
			// conversion. Resources paths leave out the extension.
			if(Resources.Load("SaveData/" + fileName)) {
				TextAsset chunkItem = Resources.Load("SaveData/" + fileName) as TextAsset;
				Stream stream = new MemoryStream(chunkItem.bytes);
				IFormatter formatter = new BinaryFormatter();
				Save blockData = (Save)formatter.Deserialize(stream);
				
				foreach (KeyValuePair<WorldPos, Block> entry in blockData.blocks) {
					int height = entry.Key.y;
					// Keys are chunk-local coordinates, and heights only ever rise here. An entry
					// at (3, 40, 5) lifts BlockHeights[3, 5] from 32 to 40 and maxHeight to at
					// least 40, while lower entries leave them alone.
					chunk.blocks[entry.Key.x, height, entry.Key.z] = entry.Value;
					if(height > chunk.maxHeight) {
						chunk.maxHeight = height;
					}
					if(height > chunk.BlockHeights[entry.Key.x, entry.Key.z]) {
						chunk.BlockHeights[entry.Key.x, entry.Key.z] = height;
					}
				}
					
				stream.Close();
				return true;
			} else {
				// Neither a saved file nor a bundled asset exists, and the chunk is left
				// untouched.
				return false;
			}
		} else {
			IFormatter formatter = new BinaryFormatter();
			using Stream stream = new FileStream(loadFile, FileMode.Open);
			Save blockData = (Save)formatter.Deserialize(stream);
			foreach (KeyValuePair<WorldPos, Block> entry in blockData.blocks) {
				int height = entry.Key.y;
				chunk.blocks[entry.Key.x, height, entry.Key.z] = entry.Value;
				if(height > chunk.maxHeight) {
					chunk.maxHeight = height;
				}
				if(height > chunk.BlockHeights[entry.Key.x, entry.Key.z]) {
					chunk.BlockHeights[entry.Key.x, entry.Key.z] = height;
				}
			}
			stream.Close();
			return true;
		}
	}

	public static List<Creature> LoadCreatures(World world) {
		Debug.Log("LOAD PONIE");
		string loadFile = SaveLocation(world.worldName) + "creature.bin";
		// The fallback is the bundled SaveData/dragons asset. With neither file nor asset the
		// method returns null, not an empty list, so callers must check for it.
		if(!File.Exists(loadFile)) { //if we can't find file, load predesigned world
			string fileName = "dragons";
			if(Resources.Load("SaveData/" + fileName)) {
				TextAsset creatureAsset = Resources.Load("SaveData/" + fileName) as TextAsset;
				Stream stream = new MemoryStream(creatureAsset.bytes);
				IFormatter formatter = new BinaryFormatter();
				Save creatureData = (Save)formatter.Deserialize(stream);
				List<Creature> returnList = new List<Creature>();
				Debug.Log("LOAD DRAGON " + creatureData.creatures);
				foreach (KeyValuePair<WorldPos, Creature> creature in creatureData.creatures) {
					returnList.Add(creature.Value);
				}

				stream.Close();
				return returnList;
			} else {
				return null;
			}
		} else {
			IFormatter formatter = new BinaryFormatter();
			using Stream stream = new FileStream(loadFile, FileMode.Open);
			Save creatureData = (Save)formatter.Deserialize(stream);
			List<Creature> returnList = new List<Creature>();
			Debug.Log("LOAD PONIE " + creatureData.creatures);
			foreach (KeyValuePair<WorldPos, Creature> creature in creatureData.creatures) {
				returnList.Add(creature.Value);
			}
			stream.Close();
			return returnList;
		}
	}

	public static void SetCreatureUnlocked(Creature.CreatureType type, bool flag) {
		SetBool(type.ToString(), flag);
	}

	public static bool GetCreatureUnlocked(Creature.CreatureType type) {
		// These three types count as unlocked whatever is stored.
		if (type == Creature.CreatureType.Earth || type == Creature.CreatureType.AquaDragon || type == Creature.CreatureType.BananaDragon) {
			return true;
		}
		// Other types read as locked until SetCreatureUnlocked stores true.
		return GetBool(type.ToString(), false);
	}

	public static void SetBlockUnlocked(BlockObj.BlockType type, bool flag) {
		SetBool(type.ToString(), flag);
	}

	public static bool GetBlockUnlocked(BlockObj.BlockType type, bool defaultVal) {
		return GetBool(type.ToString(), defaultVal);
	}

	public static void SetVideosWatch(int amount) {
		SetInt("videos", amount);
	}

	public static int GetVideosWatched() {
		return GetInt("videos", 0);
	}

	private static string playerId = "Player";
	public static void SavePlayerPos(Vector3 position, World world) {
		// Keys join the prefix, the world name and the axis, so each world keeps its own position.
		Serialization.SetFloat(playerId + world.worldName + "x", position.x);
		Serialization.SetFloat(playerId + world.worldName + "y", position.y);
		Serialization.SetFloat(playerId + world.worldName + "z", position.z);
	}

	public static Vector3 GetPlayerPos(World world) {
		float xPos = Serialization.GetFloat(playerId + world.worldName + "x", 0);
		// Defaults give (0, 100, 10) for a world with no saved position.
		float yPos = Serialization.GetFloat(playerId + world.worldName + "y", 100);
		float zPos = Serialization.GetFloat(playerId + world.worldName + "z", 10);
		return new Vector3(xPos, yPos, zPos);
	}

	public static void SaveSettings(bool soundOn, int quality) {
		Serialization.SetInt("Quality", quality);
		Serialization.SetBool("SoundOn", soundOn);
	}

	public static bool GetSoundOn() {
		return Serialization.GetBool("SoundOn", true);
	}

	public static int GetQuality() {
		return Serialization.GetInt("Quality", 2);
	}

	public static bool GetRated() {
		return Serialization.GetBool("Rated", false);
	}

	public static void SetRated() {
		SetBool("Rated", true);
	}

	public static void SavePrefs() {
		// Forces pending PlayerPrefs writes to disk.
		PlayerPrefs.Save();
	}

	public static void SetBoolSecure(string val, bool flag) {
		// Only the key goes through ScrambleStringFlip; the stored value is the same 0 or 1 that
		// SetBool writes.
		string key = AVUtility.ScrambleStringFlip(val);
		int flagNum = 0;
		if(flag) {
			flagNum = 1;
		}
		PlayerPrefs.SetInt(key, flagNum);
	}

	public static bool GetBoolSecure(string val, bool defaultVal) {
		string key = AVUtility.ScrambleStringFlip(val);
		int flagNum = 0;
		if(defaultVal) {
			flagNum = 1;
		}
		int returnNum = PlayerPrefs.GetInt(key, flagNum);
		// Any stored number other than 1 reads as false.
		return returnNum == 1;
	}

	public static void SetBool(string val, bool flag) {
		int flagNum = 0;
		if(flag) {
			flagNum = 1;
		}
		PlayerPrefs.SetInt(val, flagNum);
	}

	public static bool GetBool(string val, bool defaultVal) {
		int flagNum = 0;
		if(defaultVal) {
			flagNum = 1;
		}
		int returnNum = PlayerPrefs.GetInt(val, flagNum);
		return returnNum == 1;
	}

	public static void SetStringSecure(string id, string val) {
		string key = AVUtility.ScrambleStringFlip(id);
		PlayerPrefs.SetString(key, val);
	}

	public static string GetStringSecure(string id, string defaultVal) {
		string key = AVUtility.ScrambleStringFlip(id);
		string returnString = PlayerPrefs.GetString(key, defaultVal);
		return returnString;
	}

	public static void SetIntSecure(string val, int num) {
		string key = AVUtility.ScrambleStringFlip(val);
		// Writes two entries: the number under the scrambled key, and the scrambled text of the
		// number under the plain key. GetIntSecure needs both to agree.
		string flipStr = AVUtility.ScrambleStringFlip(num.ToString());
		PlayerPrefs.SetInt(key, num);
		PlayerPrefs.SetString(val, flipStr);
	}

	public static int GetIntSecure(string val, int defaultVal) {

		string key = AVUtility.ScrambleStringFlip(val);
		// A missing key reads as 0, and the stored text must equal the re-scrambled number. On any
		// mismatch, defaultVal is returned instead of the stored int.
		int flippedIntVal = PlayerPrefs.GetInt(key);
		string flipStr = PlayerPrefs.GetString(val);
		if(AVUtility.ScrambleStringFlip(flippedIntVal.ToString()) == flipStr) {
			return flippedIntVal;
		}
		return defaultVal;
	}

	public static void SetInt(string val, int num) {
		PlayerPrefs.SetInt(val, num);
	}

	public static int GetInt(string val, int defaultVal) {
		int returnVal = PlayerPrefs.GetInt(val, defaultVal);
		return returnVal;
	}

	public static void SetFloat(string val, float num) {
		PlayerPrefs.SetFloat(val, num);
	}

	public static float GetFloat(string val, float defaultVal) {
		float returnVal;
		returnVal = PlayerPrefs.GetFloat(val, defaultVal);
		return returnVal;
	}
}
