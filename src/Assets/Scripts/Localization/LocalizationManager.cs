/*
 * Loads a key-to-text table for the language chosen in a dropdown and answers lookups from it.
 * Each load copies the language's JSON from the packaged assets into persistent storage, reads it
 * back, fills the table and raises LoadedLanguage.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.Networking;
using TMPro;
using UnityEngine.UI;


public class LocalizationManager : MonoBehaviour
{
	private Dictionary<string, string> localizedText;
	private bool isReady;
	public string localizedFile;
	public string missingTextString = "Localized text not found";
	public TMP_Dropdown LanguageDropdown;

	private List<string> Languages;
	public string content;

	private void Start()
	{
		// Codes follow the dropdown's option order, since the dropdown value indexes this list.
		Languages = new List<string>();
		Languages.Add("en");
		Languages.Add("es");
		Languages.Add("fr");
		Languages.Add("de");
		LoadLocalizedText();
	}

	public void LoadLocalizedText()
	{
		localizedText = new Dictionary<string, string>();
		content = "something";
		string fileName = string.Format("{0}.json", Languages[LanguageDropdown.value]);
		string filePath = Path.Combine(Application.persistentDataPath, fileName);
		// The cached file is deleted first, so every load fetches a fresh copy from the jar path
		// under Application.dataPath, and the wait loop blocks the calling frame until that read
		// finishes.
		File.Delete(filePath);
		if (!File.Exists(filePath))
		{
			string fileUrl = "jar:file://" + Application.dataPath + "!/assets/" + fileName;
			WWW fileData = new WWW(fileUrl);
			while (!fileData.isDone) ;
			if (string.IsNullOrEmpty(fileData.error))
			{
				File.WriteAllBytes(Path.Combine(Application.persistentDataPath, 
					fileName), fileData.bytes);
			}
			fileData.Dispose();
		}
		
		if (File.Exists(Path.Combine(Application.persistentDataPath, fileName)))
		{
			string dataAsJson = File.ReadAllText(Path.Combine(Application.persistentDataPath, fileName));
			LocalizationData loadedData = JsonUtility.
				FromJson<LocalizationData>(dataAsJson);
			content = dataAsJson;
			for (int i = 0; i < loadedData.items.Length; i++)
			{
				// On a duplicate key the first value is kept and the repeat is only logged.
				if (localizedText.ContainsKey(loadedData.items[i].key))
				{
					Debug.LogError("Duplicate Key in Localization File: " + loadedData.items[i].key);
				}
				else
				{
					localizedText.Add(loadedData.items[i].key, loadedData.items[i].value);
				}
			}
			Debug.Log("Data loaded, dictionary contains: " + localizedText.Count + " entries");
			ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.LoadedLanguage);
		}
		else
		{
			Debug.LogError("Cannot find file!");
			isReady = false;
			return;
		}
		
		isReady = true;
	}

	/// <summary>
	/// Returns missingTextString for unknown keys; the table exists only after LoadLocalizedText
	/// has run.
	/// </summary>
	public string GetLocalizedValue(string key)
	{
		string result = missingTextString;
		if (localizedText.ContainsKey(key))
		{
			result = localizedText[key];
		}

		return result;
	}
	
	public bool GetIsReady()
	{
		return isReady;
	}
}
