using System.Collections.Generic;

/// <summary>
/// The game's languages: their letters, how often each letter is dealt, and the order of the cells
/// of the letter atlas.
/// </summary>
public static class LanguageController {
	private static readonly List<string> languages = new List<string> { "English", "Russian" };
	private static readonly Dictionary<string, string> letters = new Dictionary<string, string> {
		{ "English", "ABCDEFGHIJKLMNOPQRSTUVWXYZ" },
		{ "Russian", "АБВГДЕЖЗИЙКЛМНОПРСТУФХЦЧШЩЪЫЬЭЮЯ" }
	};
	private static readonly Dictionary<string, int[]> chances = new Dictionary<string, int[]> {
		{ "English", new int[] { 8, 2, 3, 4, 12, 2, 2, 6, 7, 1, 1, 4, 3, 7, 8, 2, 1, 6, 6, 9, 3, 1, 2, 1, 2, 1 } },
		{ "Russian", new int[] { 8, 2, 4, 2, 3, 8, 1, 2, 7, 1, 3, 4, 3, 7, 11, 3, 5, 5, 6, 3, 1, 1, 1, 1, 1, 1, 1, 2, 2, 1, 1, 2 } }
	};

	public static List<char> LanguageLetters(string language) {
		return new List<char>(letters[language]);
	}
	public static List<int> LanguageLetterChances(string language) {
		return new List<int>(chances[language]);
	}
	/// <summary>
	/// The letters, then the wildcard, the blocker and the three shield stages.
	/// </summary>
	public static List<string> LanguageGameLetters(string language) {
		List<string> gameLetters = new List<string>();
		foreach (char letter in letters[language])
			gameLetters.Add(letter.ToString());
		gameLetters.AddRange(new string[] { "☺", "-", "shield1", "shield2", "shield3" });
		return gameLetters;
	}
	public static string NextLanguage(string language) {
		return languages[(languages.IndexOf(language) + 1) % languages.Count];
	}
	public static string PreviousLanguage(string language) {
		return languages[(languages.IndexOf(language) + languages.Count - 1) % languages.Count];
	}
}
