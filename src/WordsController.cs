/*
 * Builds a suffix automaton over the current language's word-list text, then uses it to test
 * words, generate random words and draw weighted random letters. One shared instance is kept per
 * language. The parameterless constructor loads the text resource and passes it to the second
 * constructor, which replaces the instance. That constructor feeds each character to ProcessChar,
 * either directly or on a background thread while a loading menu waits for isLoaded.
 */
using System.Threading;
using System.Collections.Generic;
using UnityEngine;

public class WordsController
{
	class State
	{
		/// <summary>
		/// len is the longest string that reaches this state, link is the suffix link (-1 only for
		/// the root), and next maps characters to state indices.
		/// </summary>
		public int len, link; public Dictionary<char, int> next;
		public State(int _len, int _link) { len=_len; link = _link; next = new Dictionary<char, int>(); }
	}
	public static bool isLoaded = false;

	static string currentLanguage = null;
	static WordsController _instance = null;
	public static WordsController instance
	{
		get
		{
			// The constructor assigns _instance through the nested constructor, so the new object
			// is not stored here.
			if (_instance == null)
				new WordsController();
			return _instance;
		}
		set
		{
			_instance = value;
		}
	}

	/// <summary>
	/// Weighted pick: with chances [3, 1], f falls in 0..3. Values 0..2 return the first letter,
	/// and 3 becomes 0 after subtracting 3, so it returns the second. "" comes back only if no
	/// weight catches f.
	/// </summary>
	public string LetterByChance()
	{
		int sumChances = 0;
		for (int i=0; i<letterChances.Count; i++)
			sumChances += letterChances[i];

		int f = Random.Range(0, sumChances);
		for (int i=0; i<letterChances.Count; i++)
		{
			if (f < letterChances[i])
				return lettersByChance[i];
			f -= letterChances[i];
		}
		return "";
	}

	private List<State> states;
	private int last;
	public List<string> lettersByChance;
	private List<int> letterChances;


	public WordsController(bool isAsync = false)
	{
		// When the language and the instance are both unchanged, this object is discarded and the
		// existing automaton is kept.
		if (currentLanguage == Settings.language && _instance != null)
			return;
		currentLanguage = Settings.language;

		new WordsController(((TextAsset)ResourcesController.Load("Words" + Settings.language)).text, isAsync);
	}
	public WordsController(string target, bool isAsync)
	{
		if (_instance != null)
			instance.states.Clear();
		isLoaded = false;

		instance = this;

		Debug.Log(Settings.language);
		lettersByChance = new List<string>();
		List<char> letters = LanguageController.LanguageLetters(Settings.language);
		for (int i=0; i<letters.Count; i++)
			lettersByChance.Add(letters[i]+"");
		letterChances = LanguageController.LanguageLetterChances(Settings.language);

		states = new List<State>();
		last = 0;
		states.Add(new State(0, -1));
		if (isAsync)
		{
			new LoadingMenu(delegate{return isLoaded;}, 0f);
			ThreadStart func = delegate
			{
				for (int i=0; i<target.Length; ++i)
					ProcessChar(target[i]);
				Debug.Log("AsyncWordsLoaded");
				isLoaded = true;
			};
			Thread thread = new Thread(func);
			thread.Start();
		}
		else
		{
			for (int i=0; i<target.Length; ++i)
				ProcessChar(target[i]);
			isLoaded = true;
		}
	}
	private void ProcessChar(char c)
	{
		
		// Adds the state for the whole text read so far. Then it walks the suffix links from the
		// previous last state and adds a transition on c to each state that lacks one.
		states.Add(new State(states[last].len+1, -1));
		int cur = states.Count - 1;
		int p = last;
		for (; p != -1 && !states[p].next.ContainsKey(c); p = states[p].link)
			states[p].next[c] = cur;
		if (p == -1)
			states[cur].link = 0;
		else
		{
			int q = states[p].next[c];
			// If q is exactly one character longer than p, q can be the suffix link as it is.
			// Otherwise q is split into a clone of length len(p)+1 that keeps q's transitions, and
			// the transitions that led to q are redirected to the clone.
			if (states[p].len+1 == states[q].len)
				states[cur].link = q;
			else
			{
				states.Add(new State(states[p].len + 1, states[q].link));
				int clone = states.Count-1;
				states[clone].next = new Dictionary<char, int>();
				foreach(var i in states[q].next)
					states[clone].next.Add(i.Key, i.Value);

				for (; p != -1 && states[p].next[c] == q; p = states[p].link)
					states[p].next[c] = clone;
				states[q].link = clone;
				states[cur].link = clone;
			}

		}
		last = cur;
		
	}
	/// <summary>
	/// Wrapping the word in spaces means it matches only as a whole space-delimited entry of the
	/// text; a plain substring walk would accept fragments of longer words.
	/// </summary>
	public bool Contains(string word)
	{
		word = " " + word + " ";
		int cur = 0;
		for (int i=0; i<word.Length; ++i)
			if (states[cur].next.ContainsKey(word[i]))
			{
				cur = states[cur].next[word[i]];
			}
			else
				return false;
		return true;
	} 


	/// <summary>
	/// Picks a random outgoing character other than space and retries when space is drawn. It
	/// returns space only when no other character is available, which ends a word.
	/// </summary>
	private char RandomSymbol(Dictionary<char, int> dic)
	{
		char val = ' ';
		if (dic.Count > 0)
		{
			if (dic.Count <= 1 && dic.ContainsKey(' '))
				return ' ';
			do
			{
				int x = Random.Range(0, dic.Count);
				foreach(var i in dic)
				{
					if (x <= 0)
					{
						val = i.Key;
						break;
					}
					--x;
				}
			} while (val == ' ');
		}
		return val;
	}
	public int NextState(int parentState, char path)
	{
		if (states[parentState].next.ContainsKey(path))
			return states[parentState].next[path];
		return -1;
	}
	public string WriteState(int state)
	{
		string t = "" + state + ": ";
		foreach(var i in states[state].next)
			t+= "'" + i.Key + "'&" + i.Value + " ";
		return t;
	}
	public string RandomWord()
	{
		string res = "";
		// Begins after a space so the walk starts at a word boundary. It then follows random
		// transitions until a space is chosen.
		int parent = states[0].next[' '];
		while (true)
		{
			char c = RandomSymbol(states[parent].next);
			if (c == ' ')
				break;
			res += c;
			parent = states[parent].next[c];
		}
		return res;
	}
}
