using System.Collections.Generic;
using UnityEngine;
using Actions;

/// <summary>
/// What the player keeps (coins, language, sound, vibration, skills, records of each level) lives
/// in PlayerPrefs. The level being played is set up by the map before the game scene loads.
/// </summary>
public static class Settings {
	public enum Scene {
		Menu, Game
	}
	public static Scene scene;

	public static int level;
	public static GameController.LevelTargets levelTargets;
	public static float wordsToAddOnStart;
	public static float emptyChance;
	public static Vector3 pointsToStars;
	public static List<Vector2> blockers;
	public static List<float> hintCooldowns;
	public static int shiledsCount;
	public static VoidVoid nextLevel;
	public static VoidVoid replayLevel;

	public static readonly List<int> levelsToShowAds = new List<int> { 2 };
	// Arrows 0-3 point left, right, up and down, 4-7 to the diagonals, as GUILetter places them.
	public static readonly float[] coolLetterEffectsRotations = { 180, 0, 90, 270, 135, 45, 315, 225 };

	private static Dictionary<string, Dictionary<string, string>> texts = new Dictionary<string, Dictionary<string, string>>();

	public static string language {
		get { return PlayerPrefs.GetString("Language", "English"); }
		set { PlayerPrefs.SetString("Language", value); }
	}
	public static int money {
		get { return PlayerPrefs.GetInt("Money", 100); }
		set { PlayerPrefs.SetInt("Money", value); }
	}
	public static bool vibration {
		get { return PlayerPrefs.GetInt("Vibration", 1) == 1; }
		set { PlayerPrefs.SetInt("Vibration", value ? 1 : 0); }
	}
	public static bool music {
		get { return PlayerPrefs.GetInt("Music", 1) == 1; }
		set { PlayerPrefs.SetInt("Music", value ? 1 : 0); }
	}
	public static bool sounds {
		get { return PlayerPrefs.GetInt("Sounds", 1) == 1; }
		set { PlayerPrefs.SetInt("Sounds", value ? 1 : 0); }
	}

	public static string GetText(string key) {
		return TranslateText(key, true, language);
	}
	/// <summary>
	/// The language's text for a key (Resources/Texts + language, a "Key=Value" a line). A text that
	/// is no key comes back as it is when keepText is set, else empty.
	/// </summary>
	public static string TranslateText(string text, bool keepText, string language) {
		Dictionary<string, string> languageTexts;
		if (!texts.TryGetValue(language, out languageTexts)) {
			languageTexts = new Dictionary<string, string>();
			foreach (string line in (ResourcesController.Load("Texts" + language) as TextAsset).text.Split('\n')) {
				int equals = line.IndexOf('=');
				if (equals > 0)
					languageTexts[line.Substring(0, equals)] = line.Substring(equals + 1).TrimEnd('\r');
			}
			texts.Add(language, languageTexts);
		}
		string translated;
		if (languageTexts.TryGetValue(text, out translated))
			return translated;
		return keepText ? text : string.Empty;
	}

	public static int GetSkillCount(string skill) {
		return PlayerPrefs.GetInt(skill, 3);
	}
	/// <summary>
	/// A count never goes below zero: then nothing changes and false comes back.
	/// </summary>
	public static bool AddSkillCount(string skill, int delta) {
		int count = GetSkillCount(skill) + delta;
		if (count < 0)
			return false;
		PlayerPrefs.SetInt(skill, count);
		return true;
	}

	public static int GetRecordStars(int level) {
		return PlayerPrefs.GetInt("RecordStars" + level, 0);
	}
	public static int GetRecordPoints(int level) {
		return PlayerPrefs.GetInt("RecordPoints" + level, 0);
	}
	public static void SetRecordPoints(int points) {
		if (points > GetRecordPoints(level))
			PlayerPrefs.SetInt("RecordPoints" + level, points);
	}
	public static void SetRecordWords(int words) {
		if (words > PlayerPrefs.GetInt("RecordWords" + level, 0))
			PlayerPrefs.SetInt("RecordWords" + level, words);
	}
	/// <summary>
	/// Keeps the level's best stars. The stars gained over the old best feed the "Stars"
	/// achievements; the pop-up of one reached is queued before onDone runs.
	/// </summary>
	public static void SetRecordStars(int stars, VoidVoid onDone) {
		int gained = stars - GetRecordStars(level);
		if (gained > 0) {
			PlayerPrefs.SetInt("RecordStars" + level, stars);
			string achievment = AchievmentController.AddProgressToGroup("Stars", gained);
			if (achievment != string.Empty)
				MenusController.CreateQueuedMenu(() => { new AchievmentGotMenu(achievment); });
		}
		onDone();
	}
}
