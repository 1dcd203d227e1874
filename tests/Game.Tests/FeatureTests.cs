/*
 * Plays the game end to end on the stub engine, one test per feature, through the Play helpers.
 * Every test begins with Start, directly or through WinFirstLevel, then moves by taps, drags, keys
 * and waits of game time, and checks the singleton instances, Settings, PlayerPrefs and the shown
 * objects, found by texture path or by text. Private fields such as the hint words are read by
 * reflection with Get. Tests that need earlier progress write it with PlayerPrefs.SetInt after
 * Start and before the map or level is opened; Progress_SurvivesRestart keeps the preferences
 * across a second Start. Most checks come after a Wait or Until, so the game's menus and
 * animations get frames to run.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

/// <summary>
/// One test per feature of the game, each played as the player plays it: taps and drags on the screen.
/// </summary>
public class FeatureTests {
	/// <summary>
	/// Texture of the shop's buy buttons; the tests take the top-most one (largest z), which sells
	/// a word reveal.
	/// </summary>
	const string buy = "Textures/Interface/Bank/Buy";

	[Fact]
	public void Start_OpensMainMenuWithThemeMusic() {
		Start();

		Assert.NotNull(MainMenuController.instance);
		Assert.NotNull(Find("Textures/Interface/MainMenu/Background"));
		Assert.NotNull(Text("Play"));
		Assert.NotNull(Text("Options"));
		// Only buttons whose collider is enabled are counted, so exactly two on the menu take
		// taps, in line with the two labels above.
		Assert.Equal(2, All("Textures/Interface/Button").Count(b => b.GetComponent<BoxCollider>().enabled));
		Assert.True(Playing("theme"));
	}

	[Fact]
	public void MainMenu_OptionsAuthorsBackAndPlay() {
		Start();

		Tap(Text("Options"));
		// Each menu change is checked only after a second of frames has run.
		Wait(1);
		Assert.NotNull(OptionsMenu.instance);
		Tap(Text("Authors"));
		// Leaving the options menu goes through the word reload (see the options test), so this
		// waits for the words rather than for a fixed time.
		WaitWords();
		Assert.Null(OptionsMenu.instance);
		Assert.NotNull(AuthorsMenu.instance);
		Assert.NotNull(Text("Sample Game Studio\n"));
		Tap(Text("Back"));
		Wait(1);
		Assert.Null(AuthorsMenu.instance);
		// The text itself is gone, so the screen's objects were removed and not only its instance
		// cleared.
		Assert.Null(Text("Sample Game Studio\n"));

		Tap(Text("Options"));
		Wait(1);
		Tap(Text("Back"));
		Wait(1);
		Assert.Null(OptionsMenu.instance);
		Assert.Null(Text("Authors"));

		Tap(Text("Play"));
		Wait(1);
		Assert.NotNull(SelectLocationController.instance);
		Assert.NotNull(Find("Textures/Interface/Map/Map"));
		// Play swaps the menu for the map: the map texture is shown and the menu background is
		// gone.
		Assert.Null(Find("Textures/Interface/MainMenu/Background"));
	}

	[Fact]
	public void Options_LanguageAndTogglesFollowAndAreKept() {
		Start();
		Tap(Text("Options"));
		Wait(1);

		// One step right from English gives Russian, and the language label changes on the tap,
		// with no wait.
		Tap(Find("Textures/Interface/Options/Right"));
		Assert.Equal("Russian", Settings.language);
		Assert.NotNull(Text("Русский"));
		// Each toggle flips its setting on the tap itself; the On texture gives way to the Off
		// one, as checked for music below.
		Tap(Find("Textures/Interface/Options/VibrationOn"));
		Tap(Find("Textures/Interface/Options/MusicOn"));
		Tap(Find("Textures/Interface/Options/SoundOn"));
		Assert.False(Settings.vibration);
		Assert.False(Settings.music);
		Assert.False(Settings.sounds);
		Assert.NotNull(Find("Textures/Interface/Options/MusicOff"));

		// Closing reloads the words under the loading overlay.
		Tap(Text("Back"));
		// Checked straight after the tap, before any wait, since the overlay leaves once the words
		// are in.
		Assert.NotNull(LoadingMenu.instance);
		Assert.NotNull(Find("Textures/Interface/Loading"));
		WaitWords();
		Assert.Null(LoadingMenu.instance);
		// A Russian word in the list shows that the Russian words were the ones loaded.
		Assert.True(WordsController.instance.Contains("КОТ"));

		// Texts and letters follow.
		ToMap();
		OpenLevel(0);
		Assert.NotNull(Text("Уровень 1"));
		Tap(Text("Играть"));
		Wait(1);
		// 42 tiles, the 6 by 7 board that Tile indexes as (0..5, 0..6), all drawn with the Russian
		// letter texture.
		Assert.Equal(42, All("Textures/FontRussianNormal").Count);
		// Assert.Contains(substring, string): the alphabet must contain the tile's letter, so it
		// is one Russian capital or the last symbol of that string.
		Assert.Contains(Tile(0, 0).letter, "АБВГДЕЖЗИЙКЛМНОПРСТУФХЦЧШЩЪЫЬЭЮЯ☺");
	}

	[Fact]
	public void Options_MusicToggleInALevelSilencesThenBringsBackTheGameplayMusic() {
		Start();
		StartLevel(0);
		Assert.True(Playing("gameplay"));
		Tap(Find("Textures/Interface/Options"));
		Wait(1);

		// The toggle stops and restarts the music on the tap; no wait comes between tap and check.
		Tap(Find("Textures/Interface/Options/MusicOn"));
		Assert.False(Playing("gameplay"));
		Tap(Find("Textures/Interface/Options/MusicOff"));
		Assert.True(Playing("gameplay"));
		// The theme the level paused stays paused.
		Assert.False(Playing("theme"));
	}

	[Fact]
	public void Map_IconsOpenUpToFirstUnplayed_ArrowSlidesEscape() {
		Start();
		// Records on levels 1 and 2 (indices 0 and 1) open the icons up to level 3, the first
		// level without a record.
		PlayerPrefs.SetInt("RecordPoints0", 120);
		PlayerPrefs.SetInt("RecordPoints1", 80);
		ToMap();

		List<GameObject> open = All("Textures/LevelIcon"), locked = All("Textures/LevelIconDisabled");
		Assert.Equal(3, open.Count);
		Assert.Equal(3, locked.Count);
		Assert.All(open, g => Assert.True(g.GetComponent<BoxCollider>().enabled));
		Assert.All(locked, g => Assert.False(g.GetComponent<BoxCollider>().enabled));
		// Number 4, the first locked level, is not written anywhere on the map.
		Assert.NotNull(Text("3"));
		Assert.Null(Text("4"));
		// The arrow bobs over level 3, at (-3, -10) on the map.
		Vector3 arrow = Find("Textures/Interface/Map/Arrow").transform.position;
		Assert.Equal(-3f, arrow.x, 3);
		// Worked range: 4.5 m above the icon's z of -10, with 1.5 m allowed below and 1 m above,
		// gives z in -7..-4.49; the extra 0.01 absorbs rounding.
		Assert.InRange(arrow.z, -10 + 4.5f - 1.5f, -10 + 4.5f + 1.01f);

		// A drag down by 400 px moves the view up by 8 m (21.6 m over 1080 px).
		float y = CameraController.cameraPosition.y;
		Drag(new Vector2(540, 1000), new Vector2(540, 800), new Vector2(540, 600));
		// The third argument of Assert.Equal is the number of decimal places, so positions are
		// compared to 0.001.
		Assert.Equal(y + 8, CameraController.cameraPosition.y, 3);
		// The bars stay on the screen.
		Assert.Equal(150f, ToScreen(Find("Textures/Interface/Map/Inventory").transform.position).y, 2);

		MainMenuController menu = MainMenuController.instance;
		Key(KeyCode.Escape);
		// Escape from the map builds a new main menu, not the one kept from before, and the map
		// goes.
		Assert.NotSame(menu, MainMenuController.instance);
		Assert.NotNull(MainMenuController.instance);
		Assert.Null(Find("Textures/Interface/Map/Map"));
	}

	[Fact]
	public void LevelPopup_ShowsRecord_CloseCloses_PlayStarts() {
		Start();
		// A 150-point, 2-star record on level 1 that its pop-up must show.
		PlayerPrefs.SetInt("RecordPoints0", 150);
		PlayerPrefs.SetInt("RecordStars0", 2);
		ToMap();

		OpenLevel(0);
		Assert.NotNull(SelectLevelMenu.instance);
		Assert.NotNull(Text("Level 1"));
		Assert.NotNull(Text("150"));
		Assert.Equal(2, All("Textures/Interface/AfterWinMenu/Star").Count);
		Tap(Find("Textures/Interface/SelectLevelMenu/Close"));
		Wait(1);
		Assert.Null(SelectLevelMenu.instance);
		Assert.Null(Text("Level 1"));

		OpenLevel(1);
		Assert.NotNull(Text("Level 2"));
		// Level 2 has no record, so no star is drawn.
		Assert.Empty(All("Textures/Interface/AfterWinMenu/Star"));
		Tap(Text("Play"));
		Wait(1);
		Assert.NotNull(GameController.instance);
		// Settings.level counts from 0: the pop-up's Level 2 is level 1.
		Assert.Equal(1, Settings.level);
		Assert.Equal(Settings.Scene.Game, Settings.scene);
		Assert.Null(Find("Textures/Interface/Map/Map"));
	}

	[Fact]
	public void Play_TracedWordShownRemovedScoredRefilled_NonWordLetGo_IdleHint() {
		Start();
		// A record on level 1 opens level 2's icon, as the two open icons after the level 1 win
		// also show.
		PlayerPrefs.SetInt("RecordPoints0", 10);
		StartLevel(1);

		// An idle player is shown a word (level 2: after 6 s).
		string hint = Spell(Get<List<Vector2>>(Game, "wordToFind3"));
		// Until is given 8 s for a hint due after 6 s, then 3 s for it to clear.
		Assert.True(Until(() => TopText == hint, 8));
		Assert.True(Until(() => TopText == "", 3));

		// Only adjacent letters join, (2, 0) is not next to (0, 0); two letters are no word: let go.
		GUILetter first = Tile(0, 0);
		// Pressed over (0, 0), moved over (2, 0), which is not adjacent and is skipped, then over
		// (1, 0), which joins.
		Mouse(Cell(new Vector2(0, 0)), true);
		Mouse(Cell(new Vector2(2, 0)), true);
		Mouse(Cell(new Vector2(1, 0)), true);
		Assert.Equal(Spell(new[] { new Vector2(0, 0), new Vector2(1, 0) }), TopText);
		Mouse(Cell(new Vector2(1, 0)), false);
		Wait(1);
		// The same tile object at (0, 0) and no points: releasing a two-letter trace removes
		// nothing.
		Assert.Same(first, Tile(0, 0));
		Assert.Equal("", TopText);
		Assert.Equal(0, Points);

		// A 3-letter word on the board; normal counts its tiles of the Standart type, the rest
		// count toward the other target.
		List<Vector2> word = FindWord(3);
		int normal = word.Count(c => Tile(c).type == GUILetter.Type.Standart);
		foreach (Vector2 c in word)
			Mouse(Cell(c), true);
		Assert.Equal(Spell(word), TopText);
		Mouse(Cell(word[^1]), false);
		Wait(3);
		// At least 30, what a 3-letter word scores on level 1 in the win test.
		Assert.True(Points >= 30);
		Assert.Equal(3, Removed.Values.Sum());
		// Worked example: with 2 normal tiles in the word the targets read "2 / 10" and "1 / 3".
		Assert.NotNull(Text(normal + " / 10"));
		Assert.NotNull(Text(3 - normal + " / 3"));
		// Tiles fell and new ones filled the board.
		Assert.Equal(42, Shown().Count(g => g.name == "GUIButtonLetter"));
		// Every one of the 42 tiles is back and active after the fall and refill.
		Assert.All(Enumerable.Range(0, 42), k => Assert.True(Tile(k / 7, k % 7).gameObject.activeSelf));
	}

	[Fact]
	public void Play_WordsTracedBeforeTheTargetPanelAndOverAHint_AreTaken() {
		Start();
		PlayerPrefs.SetInt("RecordPoints0", 10);
		ToMap();
		OpenLevel(1);
		Tap(Text("Play"));
		// A word traced before the target panel came in is scored, and the panel still comes and goes.
		Wait(0.3f);
		// Traced 0.3 s after Play, while the target panel is still coming in.
		Trace(FindWord(3));
		Wait(5);
		Assert.Equal(3, Removed.Values.Sum());
		// The panel's background is gone by the end of the 5 s wait.
		Assert.Null(Find("Textures/Interface/Targets/Background"));

		// Tracing while the hint shows takes over from it: the top line is the traced word alone.
		List<Vector2> hint = Get<List<Vector2>>(Game, "wordToFind3");
		// Waits for a single letter on the top line, that is, for the hint to be showing.
		Assert.True(Until(() => TopText.Length == 1, 8));
		// The word avoids the hint's cells, so the two share no tile.
		List<Vector2> word = FindWord(3, (x, y) => !hint.Contains(new Vector2(x, y)));
		foreach (Vector2 c in word)
			Mouse(Cell(c), true);
		Wait(1);
		// After a second of holding, the top line is the traced word only; the hint did not come
		// back over it.
		Assert.Equal(Spell(word), TopText);
		Mouse(Cell(word[^1]), false);
		Wait(3);
		// 6 is the 3 tiles of the first word plus the 3 of this one.
		Assert.Equal(6, Removed.Values.Sum());
	}

	[Fact]
	public void Skills_RevealShuffleBombSpendOne_NoneLeftOpensShop() {
		Start();
		PlayerPrefs.SetInt("RecordPoints0", 10);
		// One reveal only, so the second reveal tap finds none left; the other skills start at 3,
		// as the 2 after one use shows.
		PlayerPrefs.SetInt("Skill1", 1);
		StartLevel(1);
		List<string> Board() => Enumerable.Range(0, 42).Select(k => Tile(k / 7, k % 7).letter).ToList();

		List<string> before = Board();
		Tap(Find("Textures/Interface/Gameplay/Skill2"));
		Assert.Equal(2, Settings.GetSkillCount("Skill2"));
		Assert.NotEqual(before, Board());
		// Same letters in a new order: sorted, both boards match.
		Assert.Equal(before.OrderBy(l => l), Board().OrderBy(l => l));

		// The six tiles with second index 0, the line the bomb dropped at (2, 0) is expected to
		// clear.
		List<GUILetter> row = Enumerable.Range(0, 6).Select(i => Tile(i, 0)).ToList();
		Tap(Find("Textures/Interface/Gameplay/Skill3"));
		Assert.Equal(2, Settings.GetSkillCount("Skill3"));
		Wait(1);
		// Choosing the bomb removes nothing until a cell is tapped.
		Assert.Equal(0, Removed.Values.Sum());
		Tap(Cell(new Vector2(2, 0)));
		Wait(3);
		Assert.Equal(6, Removed.Values.Sum());
		// Each cleared tile's gameObject reads null, so all six left the board, 6 removed in all.
		Assert.All(row, tile => Assert.Null(tile.gameObject));

		// The word the reveal skill is expected to spell, read from a private field.
		List<Vector2> reveal = Get<List<Vector2>>(Game, "wordToFind4");
		Assert.NotNull(reveal);
		Tap(Find("Textures/Interface/Gameplay/Skill1"));
		Assert.Equal(0, Settings.GetSkillCount("Skill1"));
		Assert.True(Until(() => TopText == Spell(reveal), 2));
		Assert.True(Until(() => TopText == "", 3));
		// The reveal removes nothing: still the bomb's 6.
		Assert.Equal(6, Removed.Values.Sum());

		Tap(Find("Textures/Interface/Gameplay/Skill1"));
		Wait(1);
		// With no reveal left, the tap opens the shop instead and the count stays at 0.
		Assert.NotNull(InventoryMenu.instance);
		Assert.Equal(0, Settings.GetSkillCount("Skill1"));
	}

	/// <summary>Plays level 1 (three normal tiles to remove, stars at 30/60/90) with a 3-letter word.</summary>
	static string WinFirstLevel() {
		Start();
		StartLevel(0);
		// A 3-letter word, enough on level 1 for its three normal tiles to go.
		List<Vector2> word = FindWord(3);
		string spelled = Spell(word);
		Trace(word);
		// The win screen, then 2.8 s later the after-win pop-up, grown in.
		Wait(5);
		return spelled;
	}

	[Fact]
	public void Win_StarsRecordsWinScreenAfterWinPopup_BackToMap() {
		string word = WinFirstLevel();
		SelectLocationController map = SelectLocationController.instance;

		// 30 points reach only the first star threshold of 30, so one star.
		Assert.Equal(30, Settings.GetRecordPoints(0));
		Assert.Equal(1, Settings.GetRecordStars(0));
		Assert.NotNull(WinMenu.instance);
		Assert.NotNull(AfterWinMenu.instance);
		Assert.NotNull(Text("Level 1"));
		// The score 30 is written twice on screen at this point.
		Assert.Equal(2, Shown().Count(g => g.GetComponent<TextMesh>()?.text == "30"));
		Assert.NotNull(Text("Moves: 1"));
		Assert.NotNull(Text("Best word: " + word));
		Assert.Single(All("Textures/Interface/AfterWinMenu/Star"));

		Tap(Find("Textures/Interface/AfterWinMenu/Back"));
		Wait(1);
		// Back builds a fresh map; the board's letters are gone and winning level 1 has opened a
		// second icon.
		Assert.NotSame(map, SelectLocationController.instance);
		Assert.Equal(Settings.Scene.Menu, Settings.scene);
		Assert.Empty(All("Textures/FontEnglishNormal"));
		Assert.Equal(2, All("Textures/LevelIcon").Count);
	}

	[Fact]
	public void Win_BackStillLeavesAfterTheWinScreensOwnButtonClosedIt() {
		Start();
		StartLevel(0);
		Trace(FindWord(3));
		Assert.True(Until(() => WinMenu.instance != null, 3));
		// Its buttons come to rest from 2.1 s to 2.6 s.
		Wait(2.2f);
		// The win screen's own button; the tap closes that screen at once, with no wait.
		Tap(Find("$English/Interface/WinMenu/1"));
		Assert.Null(WinMenu.instance);
		Assert.True(Until(() => AfterWinMenu.instance != null, 3));
		Wait(1);

		Tap(Find("Textures/Interface/AfterWinMenu/Back"));
		Wait(1);
		Assert.Null(AfterWinMenu.instance);
		Assert.Equal(Settings.Scene.Menu, Settings.scene);
	}

	[Fact]
	public void Win_NextPlaysTheNextLevel() {
		WinFirstLevel();
		GameController won = Game;

		Tap(Find("Textures/Interface/AfterWinMenu/Next"));
		Wait(1);
		Assert.NotSame(won, Game);
		Assert.Equal(1, Settings.level);
		Assert.Null(AfterWinMenu.instance);
		Assert.Null(WinMenu.instance);
		Assert.NotNull(Text("0 / 10"));
		// Level 2's 42 tiles mix the normal and the ice letter textures.
		Assert.Equal(42, All("Textures/FontEnglishNormal").Count + All("Textures/FontEnglishIce").Count);
	}

	[Fact]
	public void Win_ReplayPlaysTheSameLevelAgain() {
		WinFirstLevel();
		GameController won = Game;

		Tap(Find("Textures/Interface/AfterWinMenu/Replay"));
		Wait(1);
		Assert.NotSame(won, Game);
		Assert.Equal(0, Settings.level);
		Assert.Null(AfterWinMenu.instance);
		// Points and the "0 / 3" target start over on the replay.
		Assert.Equal(0, Points);
		Assert.NotNull(Text("0 / 3"));
	}

	[Fact]
	public void GameOptions_ContinueCloses_ToLevelsAndEscapeLeaveForMap() {
		Start();
		StartLevel(0);
		GameController game = Game;

		Tap(Find("Textures/Interface/Options"));
		Wait(1);
		Assert.NotNull(OptionsMenu.instance);
		Tap(Text("Continue"));
		Wait(1);
		Assert.Null(OptionsMenu.instance);
		Assert.Same(game, Game);
		Assert.Equal(Settings.Scene.Game, Settings.scene);

		Tap(Find("Textures/Interface/Options"));
		Wait(1);
		Tap(Text("To levels"));
		Wait(1);
		Assert.Null(OptionsMenu.instance);
		Assert.Equal(Settings.Scene.Menu, Settings.scene);
		Assert.NotNull(Find("Textures/Interface/Map/Map"));
		Assert.Empty(All("Textures/FontEnglishNormal"));

		OpenLevel(0);
		Tap(Text("Play"));
		Wait(1);
		Assert.Equal(Settings.Scene.Game, Settings.scene);
		// Escape in a level leaves for the map, as To levels does.
		Key(KeyCode.Escape);
		Wait(1);
		Assert.Equal(Settings.Scene.Menu, Settings.scene);
		Assert.NotNull(Find("Textures/Interface/Map/Map"));
	}

	[Fact]
	public void Shop_InventoryAndBankSellSkillsForCoins() {
		Start();
		ToMap();

		Tap(Find("Textures/Interface/Map/Inventory"));
		Wait(1);
		Assert.NotNull(InventoryMenu.instance);
		// Each of the three skills starts with 3.
		Assert.Equal(3, Shown().Count(g => g.GetComponent<TextMesh>()?.text == "x3"));
		// The top line sells a word reveal for 30 coins.
		Tap(All(buy).OrderByDescending(g => g.transform.position.z).First());
		// 70 coins are left after the 30-coin price, and the reveal count goes from 3 to 4.
		Assert.Equal(70, Settings.money);
		Assert.Equal(4, Settings.GetSkillCount("Skill1"));
		Assert.NotNull(Text("x4"));
		// The shop's and the map's coin counts.
		Assert.Equal(2, Shown().Count(g => g.GetComponent<TextMesh>()?.text == "70"));
		Tap(Text("Back"));
		Wait(1);
		Assert.Null(InventoryMenu.instance);
		Assert.Empty(All(buy));

		Tap(Find("Textures/Interface/Map/Bank"));
		Wait(1);
		Assert.NotNull(InventoryMenu.instance);
		// The bank opens the same shop menu with its three buy buttons.
		Assert.Equal(3, All(buy).Count);
	}

	[Fact]
	public void Achievements_ReachedInPlayPaysOnceShowsPopupAndScreenListsIt() {
		Start();
		// 22 normal tiles counted already; level 1's three more make 25.
		PlayerPrefs.SetInt("AchievmentProgressStandart1", 22);
		StartLevel(0);

		// The third normal tile removed reaches "Remove 25 normal letters": 20 coins and its pop-up,
		// with the win screen queued behind it.
		Trace(FindWord(3));
		Wait(1.5f);
		Assert.NotNull(AchievmentGotMenu.instance);
		Assert.NotNull(Text("Remove 25 normal letters"));
		// Worked: 120 is the 20-coin reward on top of the 100 the game starts with (the shop
		// test's 70 after spending 30).
		Assert.Equal(120, Settings.money);
		Assert.Null(WinMenu.instance);
		Tap(Text("Take"));
		Wait(1);
		Assert.Null(AchievmentGotMenu.instance);
		Assert.NotNull(WinMenu.instance);
		// Take pays nothing more; the reward was counted when the achievement was reached.
		Assert.Equal(120, Settings.money);

		// Time for the after-win pop-up before leaving by its Back.
		Wait(3);
		Tap(Find("Textures/Interface/AfterWinMenu/Back"));
		Wait(1);
		Tap(Find("Textures/Interface/Map/Achievments"));
		Wait(1);
		Assert.NotNull(AchievmentController.instance);
		Assert.Single(All("Textures/Interface/Achievments/Checked"));
		// 50 lines and 49 coins: one line fewer carries a coin.
		Assert.Equal(50, All("Textures/Interface/Achievments/Line").Count);
		Assert.Equal(All("Textures/Interface/Achievments/Line").Count - 1, All("Textures/Interface/Achievments/Coin").Count);
		Assert.NotNull(Text("Remove 50 normal letters"));

		float y = CameraController.cameraPosition.y;
		Drag(new Vector2(540, 500), new Vector2(540, 1000), new Vector2(540, 1500));
		// Worked: the 1000 px drag at 0.02 m a pixel moves the view 20 m down, the reverse of the
		// map test's 400 px and 8 m up.
		Assert.Equal(y - 20, CameraController.cameraPosition.y, 3);
		// The list slides down to its last line, as far again after the options menu was closed.
		for (int i = 0; i < 10; i++)
			Drag(new Vector2(540, 500), new Vector2(540, 1000), new Vector2(540, 1500));
		y = CameraController.cameraPosition.y;
		// After ten more drags the last line is on screen, within 0..1920 px, so the list is at
		// its end.
		Assert.InRange(ToScreen(Text("Make a 8-letter word").transform.position).y, 0, 1920);
		Tap(Find("Textures/Interface/Options"));
		Wait(1);
		Tap(Text("Back"));
		Wait(1);
		for (int i = 0; i < 10; i++)
			Drag(new Vector2(540, 500), new Vector2(540, 1000), new Vector2(540, 1500));
		// Ten more drags after the options menu end at the same y: the limit holds after the menu.
		Assert.Equal(y, CameraController.cameraPosition.y, 3);

		Tap(Find("Textures/Interface/Options"));
		Wait(1);
		Tap(Text("To map"));
		Wait(1);
		Assert.NotNull(Find("Textures/Interface/Map/Map"));
		Assert.Empty(All("Textures/Interface/Achievments/Line"));
	}

	[Fact]
	public void Achievements_TwoFromOneWordEachShownAndTaken_LevelReachesAfterWinPopup() {
		Start();
		PlayerPrefs.SetInt("AchievmentProgressStandart1", 22);
		StartLevel(0);

		// A 4-letter word reaches "Make a 4-letter word" at once and "Remove 25 normal letters" with
		// its third tile; the win screen queues behind both.
		Trace(FindWord(4));
		// The 4-letter achievement's pop-up comes first, within 3 s.
		Assert.True(Until(() => Text("Make a 4-letter word") != null, 3));
		Wait(1);
		Tap(Text("Take"));
		// The next one grows while this one shrinks, and is taken before that has ended.
		Wait(0.3f);
		Assert.NotNull(Text("Remove 25 normal letters"));
		// The last entry of the menu's private objects list, taken as the next pop-up's Take
		// button.
		GUIObject take = Get<List<GUIObject>>(AchievmentGotMenu.instance, "objects").Last();
		// Its width is already above 0, so it has begun to grow.
		Assert.True(take.sizeInMeters.x > 0);
		Tap(take.gameObject);
		// One tap on it closes the whole menu, with no wait.
		Assert.Null(AchievmentGotMenu.instance);

		Assert.True(Until(() => AfterWinMenu.instance != null, 5));
		// No achievement pop-up background is left behind.
		Assert.Empty(All("Textures/Interface/AchievmentMenu/Background"));
	}

	[Fact]
	public void Progress_SurvivesRestart() {
		Start();
		ToMap();
		Tap(Find("Textures/Interface/Options"));
		Wait(1);
		Tap(Find("Textures/Interface/Options/MusicOn"));
		Tap(Text("Back"));
		WaitWords();
		Tap(Find("Textures/Interface/Map/Inventory"));
		Wait(1);
		Tap(All(buy).OrderByDescending(g => g.transform.position.z).First());
		Tap(Text("Back"));
		Wait(1);
		OpenLevel(0);
		Tap(Text("Play"));
		Wait(4.5f);
		Trace(FindWord(3));
		Wait(2);

		// A new process reads the same preferences file.
		Start(clearPrefs: false);
		// Music was switched off before the restart, so the theme does not start.
		Assert.False(Playing("theme"));
		ToMap();
		// The 70 coins left after the purchase were kept.
		Assert.NotNull(Text("70"));
		// Two open icons: the level 1 win was saved.
		Assert.Equal(2, All("Textures/LevelIcon").Count);
		OpenLevel(0);
		Assert.NotNull(Text("30"));
		Assert.Single(All("Textures/Interface/AfterWinMenu/Star"));
		Assert.Equal(4, Settings.GetSkillCount("Skill1"));
		// 3, the three normal tiles of the one word, counted from the preferences the first Start
		// cleared.
		Assert.Equal(3, PlayerPrefs.GetInt("AchievmentProgressStandart1"));
		Assert.False(Settings.music);
	}
}
