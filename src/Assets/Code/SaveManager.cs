/*
 * Writes and reads a single MainSaveState with BinaryFormatter under
 * Application.persistentDataPath, keeping a second copy as a backup. A save writes the main file
 * and only then copies it over the backup, so the backup changes only after a main write finishes
 * without an IOException. Loading tries the main file, then falls back to the backup when the main
 * file is missing or fails to deserialize. It returns null when neither loads. A binder limits
 * which types deserialization may create.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using MonoBehaviours;
using JetBrains.Annotations;

public static class SaveManager
{
	private const string saveDirectory = "Assets/Saves";
	private const string fileName = "GameSave.bin";
	private const string backupFileName = "BackupGameSave.bin";

	
	public static bool SaveToDisk(MainSaveState saveState) {
		BinaryFormatter bf = new BinaryFormatter();
		// This local hides the class constant of the same name, so every path below sits under
		// persistentDataPath.
		string saveDirectory = Application.persistentDataPath + "/";
		try {
			// FileMode.Create truncates an existing file. A write that fails partway can leave the
			// main file damaged, while the backup still holds the last completed save.
			using (Stream stream = File.Open(saveDirectory + fileName, FileMode.Create)) {
				bf.Serialize(stream, saveState);
			}
			File.Copy(saveDirectory + fileName, saveDirectory + backupFileName, true);
			return true;
		}
		catch (IOException e) {
			Debug.Log(e);
			Debug.Log("GameSave.bin could not be saved!");
		}
		return false;
	}

	[CanBeNull]
	public static MainSaveState LoadFromDisk() {
		BinaryFormatter bf = new BinaryFormatter();
		// The binder is set before the first Deserialize, so the main read and every backup read
		// use the same type check.
		bf.Binder = new SaveStateBinder();
		string saveDirectory = Application.persistentDataPath + "/";
		try {
			if (File.Exists(saveDirectory + fileName)) {
				using (Stream stream = File.Open(saveDirectory + fileName, FileMode.Open)) {
					return (MainSaveState) bf.Deserialize(stream);
				}
			}
			Debug.Log("Save file could not be found, checking for backup.");
			if (File.Exists(saveDirectory + backupFileName)) {
				using (Stream stream = File.Open(saveDirectory + backupFileName, FileMode.Open)) {
					return (MainSaveState) bf.Deserialize(stream);
				}
			}
		}
		catch (Exception e) {
			try {
				Debug.Log(e);
				Debug.Log("Save file could not be loaded, checking for backup.");
				if (File.Exists(saveDirectory + backupFileName)) {
					using (Stream stream = File.Open(saveDirectory + backupFileName, FileMode.Open)) {
						return (MainSaveState) bf.Deserialize(stream);
					}
				}
			}
			catch (Exception backupException) {
				Debug.Log(backupException);
				Debug.Log("Backup save could not be loaded, starting new game.");
			}
		}
		// Null means no file existed or both reads failed; the log message treats this as a new
		// game.
		return null;
	}

	/// <summary>
	/// Each delete has its own try, so a failure on the main file still lets the backup be removed.
	/// </summary>
	public static void DeleteSave(){
		string saveDirectory = Application.persistentDataPath + "/";
		try {
			File.Delete(saveDirectory + fileName);
		}
		catch
		{
			Debug.Log("Could not delete save");
		}

		try
		{
			File.Delete(saveDirectory + backupFileName);
		}
		catch
		{
			Debug.Log("Could not delete backup save");
		}
	}

  /// <summary>
  /// Formats the time from year down to ten-thousandths of a second as digits only, so equal-length
  /// stamps sort as strings in time order.
  /// </summary>
  public static string GetTimestamp(DateTime value)
  {
    return value.ToString("yyyyMMddHHmmssffff");
  }

  /// <summary>
  /// Keeps each file whose LastAccessTime is later than every earlier file in enumeration order.
  /// The last element therefore has the latest access time, and an empty directory gives an empty
  /// list.
  /// </summary>
  private static List<FileInfo> GetLastUpdatedFileInDirectory(DirectoryInfo directoryInfo)
  {
    FileInfo[] files = directoryInfo.GetFiles();
    List<FileInfo> lastUpdatedFiles = new List<FileInfo>();
    DateTime lastUpdatedTime = DateTime.MinValue;
    foreach (FileInfo file in files)
    {
      if (file.LastAccessTime > lastUpdatedTime)
      {
        lastUpdatedFiles.Add(file);
        lastUpdatedTime = file.LastAccessTime;
      }
    }
    return lastUpdatedFiles; 
  }

	// Lets a save file name only the game's own types and the plain values and collections that hold them.
	private sealed class SaveStateBinder : SerializationBinder {
		public override Type BindToType(string assemblyName, string typeName) {
			// Resolves the assembly-qualified name; a name that cannot be resolved gives null and
			// is rejected like a disallowed type.
			Type type = Type.GetType(typeName + ", " + assemblyName);
			if (type == null || !IsSaveType(type)) {
				throw new SerializationException("Unexpected type in save file: " + typeName);
			}
			return type;
		}

		/// <summary>
		/// Array types are checked by their element type. Types from the game's assembly pass only
		/// when not generic. Generic types pass only as System.Collections.Generic types from the
		/// core library whose type arguments all pass in turn, so List&lt;ResourceSaveData&gt; is
		/// allowed. Anything else must be a primitive, string or DateTime.
		/// </summary>
		private static bool IsSaveType(Type type) {
			if (type.IsArray) {
				return IsSaveType(type.GetElementType());
			}
			if (type.Assembly == typeof(MainSaveState).Assembly) {
				return !type.IsGenericType;
			}
			if (type.IsGenericType) {
				return type.Assembly == typeof(List<>).Assembly && type.Namespace == "System.Collections.Generic" && type.GetGenericArguments().All(IsSaveType);
			}
			return type.IsPrimitive || type == typeof(string) || type == typeof(DateTime);
		}
	}
}
