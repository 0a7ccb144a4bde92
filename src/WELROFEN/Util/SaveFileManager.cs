/*
 * Keeps one SaveFile in memory and mirrors it to a JSON file under the persistent data path. Save
 * copies the current result data into it and overwrites the file. Load parses the file and hands
 * it to ResultDataManager, or clears that manager when no file exists. DeleteSave removes the file
 * and clears the data.
 */
using WELROFEN.Data;
using System.IO;
using UnityEngine;

namespace WELROFEN.Util {
	public static class SaveFileManager {
		private static SaveFile saveFile;
		private static string filePath;

		/// <summary>
		/// Raised while ResultDataManager is being loaded or cleared, so any Save triggered during
		/// those calls returns without writing.
		/// </summary>
		public static bool LOCK { get; private set; }

		static SaveFileManager() {
			LOCK = false;
			filePath = Application.persistentDataPath + "/WELROFEN.save";
			saveFile = new SaveFile();
		}

		public static void Save() {
			if (LOCK) { return; }
			saveFile.resultDatas = ResultDataManager.GetResultDatas();

			string saveFileJson = JsonUtility.ToJson(saveFile, true);

			File.WriteAllText(filePath, saveFileJson);
		}

		public static void Load() {
			if (File.Exists(filePath)) {
				string saveFileJson = File.ReadAllText(filePath);
				try {
					saveFile = JsonUtility.FromJson<SaveFile>(saveFileJson);
				} catch (System.Exception e) {
					Debug.LogWarning("SaveFileManager:Load() – SaveFile was malformed.\n" + saveFileJson);
					return;
				}
				LOCK = true;
				ResultDataManager.LoadDataFromSaveFile(saveFile);
				LOCK = false;
			} else {
				LOCK = true;
				ResultDataManager.ClearData();
				LOCK = false;
			}
		}

		/// <summary>
		/// Deletes current save file.
		/// </summary>
		public static void DeleteSave() {
			if (File.Exists(filePath)) {
				File.Delete(filePath);
				// Resets the in-memory copy, so a later Save writes only fresh result data.
				saveFile = new SaveFile();
				Debug.Log("SaveFileManager:DeleteSave() – Successfully deleted save file.");
			} else {
				Debug.LogWarning("SaveFileManager:DeleteSave() – Unable to find and delete save file! This is absolutely fine if you've never saved or have just deleted the file.");
			}
			LOCK = true;
			ResultDataManager.ClearData();
			LOCK = false;
		}
	}
}
