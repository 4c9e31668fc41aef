/*
 * Static wrappers that forward note, SMS and MMS requests to LevelControl.gameGui; notes go
 * through AddNewSMS with its flag true, plain SMS with it false.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class NoteHelper {

	public static void AddNote(string code){ AddNoteSMS(code); }
	public static void AddNote(string code, Sprite pic){ AddNoteSMS(code); }
	
	/// <summary>
	/// Objectives are removed by the same code string used to add them.
	/// </summary>
	public static void RemoveNote(string code){ LevelControl.gameGui.RemoveObjectiveByCode(code); }
	public static void RemoveAllNotes(){ LevelControl.gameGui.RemoveAllObjectives(); }
	
	public static void AddSMS(string code){ LevelControl.gameGui.AddNewSMS(code, false); }
	public static void AddNoteSMS(string code){ LevelControl.gameGui.AddNewSMS(code, true); }
	public static void AddMMS(string code, Sprite pic){ LevelControl.gameGui.AddNewMMS(code, pic); }

}
