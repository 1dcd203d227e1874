/*
 * Tests of the game rules that run the real game through Play. Before driving the game, each test
 * calls Start to reset statics, stored prefs and the random seed, then reaches screens by taps and
 * waits. Private game state is read or forced with Get, Set and Call, so a test can plant letters,
 * tile types, points or removed counts and then let the game's own checks run. Results are read
 * back from Settings, PlayerPrefs, pop-up instances and the texts or textures on screen. Tests of
 * later levels first store records for the earlier ones.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;
using Target = GameController.LevelTargets.LevelTarget;

/// <summary>
/// The rules the features rest on: words, scoring, winning, level data, achievements, skills, the shop,
/// menus, sliding and shields.
/// </summary>
public class RuleTests {
	/// <summary>
	/// The tests rely on a stored record for each earlier level to let the next one be opened:
	/// OpenLevels(3) writes RecordPoints0, 1 and 2, and StartLevel(3) follows it.
	/// </summary>
	static void OpenLevels(int count) {
		for (int level = 0; level < count; level++)
			PlayerPrefs.SetInt("RecordPoints" + level, 10);
	}

	[Fact]
	public void WordCheck_WholeDictionaryWordsOfThreeOrMore_WildcardStandsForAnyLetter() {
		Start();
		StartLevel(0);
		// IsWord is private, so it is reached through Call, with 0 as the second argument in every
		// check.
		bool IsWord(string word) => (bool)Call(Game, "IsWord", word, 0);

		// CAT is the plain case; the next four show that the wildcard may fill any position, or
		// all three.
		Assert.True(IsWord("CAT"));
		Assert.True(IsWord("☺AT"));
		Assert.True(IsWord("C☺T"));
		Assert.True(IsWord("CA☺"));
		Assert.True(IsWord("☺☺☺"));
		// A wildcard cannot make a word when the letters it sits between fit no word.
		Assert.False(IsWord("XQZ"));
		Assert.False(IsWord("Q☺Z"));
		// Parts of words are none: STA starts STAR, ACK ends BACK; two letters are never a word.
		Assert.False(IsWord("STA"));
		Assert.False(IsWord("ACK"));
		Assert.False(IsWord("CA"));
		Assert.False(IsWord("☺T"));
	}

	[Fact]
	public void Scoring_NormalIceLegend_10_20_30_EachCountedTowardsItsTarget() {
		Start();
		OpenLevels(3);
		StartLevel(3);
		// FindWord gives a real word on the seeded board, so the trace is accepted; its tile types
		// are then overwritten so the points come from the types alone.
		List<Vector2> word = FindWord(3);
		Tile(word[0]).type = GUILetter.Type.Standart;
		Tile(word[1]).type = GUILetter.Type.Ice;
		Tile(word[2]).type = GUILetter.Type.Legend;

		Trace(word);
		Wait(1.5f);
		// 10 for the normal tile + 20 for ice + 30 for legend = 60.
		Assert.Equal(60, Points);
		Assert.Equal(1, Removed[Target.Standart]);
		Assert.Equal(1, Removed[Target.Ice]);
		Assert.Equal(1, Removed[Target.Legend]);
		// On level 4 the targets are 15 normal, 5 ice and 5 legend, so one counter reads "1 / 15"
		// and two read "1 / 5".
		Assert.NotNull(Text("1 / 15"));
		Assert.Equal(2, Shown().Count(g => g.GetComponent<TextMesh>()?.text == "1 / 5"));
		Assert.NotNull(Text("60"));
	}

	// Level 1: three normal tiles to remove, stars at 30, 60 and 90 points; the best so far 45 points.
	[Theory]
	[InlineData(2, 200, false, 0)]
	[InlineData(3, 29, true, 0)]
	[InlineData(3, 30, true, 1)]
	[InlineData(3, 60, true, 2)]
	[InlineData(3, 90, true, 3)]
	public void WinCheck_AllTargetsMet_StarsByHighestThresholdReached_BestPointsKept(int removed, int points, bool won, int stars) {
		Start();
		// The record is stored before the level starts, so 45 is the best the win is compared
		// with.
		PlayerPrefs.SetInt("RecordPoints0", 45);
		StartLevel(0);
		// Removed returns the game's own dictionary, so writing to it changes what CheckScore
		// sees.
		Removed[Target.Standart] = removed;
		Set(Game, "points", points);

		Call(Game, "CheckScore");
		Wait(1);
		Assert.Equal(won, Get<bool>(Game, "isGameOver"));
		Assert.Equal(won, WinMenu.instance != null);
		// The best changes only on a win: 29 keeps 45, while 60 or 90 replaces it.
		Assert.Equal(won ? System.Math.Max(45, points) : 45, Settings.GetRecordPoints(0));
		Assert.Equal(stars, Settings.GetRecordStars(0));
	}

	[Fact]
	public void LevelData_TargetsThresholdsBlockersHintsShieldsFromLevelsTxt_IconFromMapTxt() {
		// The three numbers map in order to normal, ice and legend.
		Dictionary<Target, int> targets = new GameController.LevelTargets("20&5&0").targets;
		Assert.Equal(new[] { 20, 5, 0 }, new[] { targets[Target.Standart], targets[Target.Ice], targets[Target.Legend] });

		// Level 4: "0.6|0.5|100&200&300|15&5&5|0_6&5_6|5&10&15|2", its icon at (4, -5).
		Start();
		// A device whose decimal separator is a comma reads the same files.
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		OpenLevels(3);
		ToMap();
		OpenLevel(3);
		Assert.NotNull(Text("Level 4"));
		Tap(Text("Play"));
		Wait(1);

		// Settings.level is zero-based: icon 3 opens "Level 4".
		Assert.Equal(3, Settings.level);
		targets = Settings.levelTargets.targets;
		Assert.Equal(new[] { 15, 5, 5 }, new[] { targets[Target.Standart], targets[Target.Ice], targets[Target.Legend] });
		Assert.Equal(0.6f, Settings.wordsToAddOnStart);
		Assert.Equal(0.5f, Settings.emptyChance);
		Assert.Equal(new Vector3(100, 200, 300), Settings.pointsToStars);
		Assert.Equal(new[] { new Vector2(0, 6), new Vector2(5, 6) }, Settings.blockers);
		Assert.Equal(new[] { 5f, 10f, 15f }, Settings.hintCooldowns);
		// The 42 cells are listed column by column, 7 per column; the blockers 0_6 and 5_6 show as
		// "-", and the last field, 2, matches the two shield tiles counted below.
		List<string> board = Enumerable.Range(0, 42).Select(k => Tile(k / 7, k % 7).letter).ToList();
		Assert.Equal("-", Tile(0, 6).letter);
		Assert.Equal("-", Tile(5, 6).letter);
		Assert.Equal(2, board.Count(l => l == "-"));
		Assert.Equal(2, board.Count(l => l.StartsWith("shield")));
	}

	[Fact]
	public void Achievements_UnlockAtThreshold_RewardPaidOnce() {
		Start();
		// A fresh start holds 100 coins.
		Assert.Equal(100, Settings.money);

		// 24 stays below the first tier and the next 1 reaches it, so Standart1 unlocks at 25 and
		// pays 20 (100 to 120).
		Assert.Equal("", AchievmentController.AddProgressToGroup("Standart", 24));
		Assert.Equal("Standart1", AchievmentController.AddProgressToGroup("Standart", 1));
		Assert.Equal(120, Settings.money);
		// At 26 no new tier is reached, so nothing is paid.
		Assert.Equal("", AchievmentController.AddProgressToGroup("Standart", 1));
		Assert.Equal(120, Settings.money);
		// 26 + 74 = 100 reaches tiers 2 (50) and 3 (100): both paid, the highest named.
		Assert.Equal("Standart3", AchievmentController.AddProgressToGroup("Standart", 74));
		Assert.Equal(120 + 25 + 50, Settings.money);

		// Word1 pays 300: 495 - (120 + 25 + 50).
		Assert.True(AchievmentController.AddProgress("Word1", 1));
		Assert.Equal(495, Settings.money);
		Assert.False(AchievmentController.AddProgress("Word1", 1));
		Assert.Equal("", AchievmentController.AddProgressToGroup("Ice", 9));
		// Unknown groups and achievements return nothing and pay nothing.
		Assert.Equal("", AchievmentController.AddProgressToGroup("Unknown", 1000));
		Assert.False(AchievmentController.AddProgress("Unknown", 1000));
		Assert.Equal(495, Settings.money);
	}

	[Fact]
	public void RecordStars_KeepsBest_FeedsStarsAchievementsByStarsGained() {
		Start();
		int done = 0;

		Settings.level = 0;
		Settings.SetRecordStars(3, () => done++);
		// A lower result does not replace the 3 stars of level 0.
		Settings.SetRecordStars(2, () => done++);
		Assert.Equal(3, Settings.GetRecordStars(0));
		Settings.level = 1;
		Settings.SetRecordStars(1, () => done++);
		// Stars progress counts stars gained over all levels: 3 on level 0 + 1 on level 1 = 4,
		// still short of Stars1.
		Assert.Equal(4, PlayerPrefs.GetInt("AchievmentProgressStars1"));
		Assert.Equal(100, Settings.money);
		Assert.Null(AchievmentGotMenu.instance);

		// From 1 to 2 stars: one more, the fifth reaches "Stars1" (10 coins) and shows its pop-up.
		Settings.SetRecordStars(2, () => done++);
		Assert.Equal(5, PlayerPrefs.GetInt("AchievmentProgressStars1"));
		Assert.Equal(2, Settings.GetRecordStars(1));
		Assert.Equal(110, Settings.money);
		Assert.NotNull(AchievmentGotMenu.instance);
		// Every SetRecordStars call runs its callback, even the one that did not raise the record.
		Assert.Equal(4, done);
	}

	[Fact]
	public void SkillCount_NeverBelowZero() {
		Start();

		// Skill3 starts at 3: taking 4 is refused and changes nothing, while taking exactly 3 is
		// allowed and leaves 0.
		Assert.False(Settings.AddSkillCount("Skill3", -4));
		Assert.Equal(3, Settings.GetSkillCount("Skill3"));
		Assert.True(Settings.AddSkillCount("Skill3", -3));
		Assert.Equal(0, Settings.GetSkillCount("Skill3"));
		Assert.False(Settings.AddSkillCount("Skill3", -1));
		Assert.Equal(0, Settings.GetSkillCount("Skill3"));
	}

	[Fact]
	public void Shop_RefusesWhatItCannotPay() {
		Start();
		// 29 is one coin short of the 30-coin price.
		Settings.money = 29;
		ToMap();
		Tap(Find("Textures/Interface/Map/Inventory"));
		Wait(1);
		// The top line sells a word reveal for 30 coins.
		GameObject buy = All("Textures/Interface/Bank/Buy").OrderByDescending(g => g.transform.position.z).First();

		Tap(buy);
		// The refused buy leaves both the coins and Skill1 at their starting values.
		Assert.Equal(29, Settings.money);
		Assert.Equal(3, Settings.GetSkillCount("Skill1"));
		Assert.NotNull(Text("29"));
		Settings.money = 30;
		Tap(buy);
		Assert.Equal(0, Settings.money);
		// With 0 coins the second buy is refused, so Skill1 rises only once, from 3 to 4.
		Tap(buy);
		Assert.Equal(0, Settings.money);
		Assert.Equal(4, Settings.GetSkillCount("Skill1"));
		Assert.NotNull(Text("x4"));
	}

	[Fact]
	public void MenuQueue_ShowsOneAtATime_NextAfterRemove() {
		Start();
		List<string> shown = new List<string>();

		MenusController.CreateQueuedMenu(() => shown.Add("a"));
		MenusController.CreateQueuedMenu(() => shown.Add("b"));
		MenusController.CreateQueuedMenu(() => shown.Add("c"));
		// While a queued menu shows, later ones wait; each RemoveQueuedMenu shows the next.
		Assert.Equal(new[] { "a" }, shown);
		MenusController.RemoveQueuedMenu();
		Assert.Equal(new[] { "a", "b" }, shown);
		MenusController.RemoveQueuedMenu();
		// The third remove closes c with nothing left, so d below is shown at once.
		MenusController.RemoveQueuedMenu();
		Assert.Equal(new[] { "a", "b", "c" }, shown);
		// None showing: the next is shown at once.
		MenusController.CreateQueuedMenu(() => shown.Add("d"));
		Assert.Equal(new[] { "a", "b", "c", "d" }, shown);
	}

	[Fact]
	public void Taps_ClickOnlyWhenPressAndReleaseOnOneButton_OverlaysSwallowTaps() {
		Start();
		// The press lands on Options and the release on Play, so neither is clicked.
		Drag(ToScreen(Text("Options").transform.position), ToScreen(Text("Play").transform.position));
		Wait(1);
		Assert.Null(OptionsMenu.instance);
		Assert.Null(SelectLocationController.instance);

		ToMap();
		OpenLevel(0);
		SelectLevelMenu popup = SelectLevelMenu.instance;
		// Level 1's icon, outside the window, lies under the pop-up's dimming overlay.
		OpenLevel(0);
		Assert.Same(popup, SelectLevelMenu.instance);
		Assert.NotNull(Text("Level 1"));
	}

	[Fact]
	public void Escape_ClosesOpenPopupFirst_OnlyThenLeavesTheScreen() {
		Start();
		MainMenuController menu = MainMenuController.instance;
		Tap(Text("Options"));
		Wait(1);
		Key(KeyCode.Escape);
		Assert.Null(OptionsMenu.instance);
		Assert.Same(menu, MainMenuController.instance);
		// Closing options started word loading, which must end before the map tap below.
		WaitWords();

		ToMap();
		SelectLocationController map = SelectLocationController.instance;
		OpenLevel(0);
		Key(KeyCode.Escape);
		Assert.Null(SelectLevelMenu.instance);
		Assert.Same(map, SelectLocationController.instance);
		Wait(1);

		Tap(Find("Textures/Interface/Map/Achievments"));
		Wait(1);
		Tap(Find("Textures/Interface/Options"));
		Wait(1);
		// Options opened over the achievements list: the first Escape closes only options, the
		// next leaves the list and the map, giving a new map controller.
		Key(KeyCode.Escape);
		Assert.Null(OptionsMenu.instance);
		Assert.NotEmpty(All("Textures/Interface/Achievments/Line"));
		Wait(1);
		Key(KeyCode.Escape);
		Assert.Empty(All("Textures/Interface/Achievments/Line"));
		Assert.NotSame(map, SelectLocationController.instance);

		// From the map, Escape returns to a new main menu.
		Key(KeyCode.Escape);
		Assert.NotSame(menu, MainMenuController.instance);
		Assert.NotNull(Find("Textures/Interface/MainMenu/Background"));
	}

	[Fact]
	public void Slide_MapViewStaysInsideTheMap_ReadOnlyNeverMoves() {
		Start();
		ToMap();
		// edge is half the map height minus half the view height: the furthest the camera centre
		// can move with the view still on the map.
		float half = CameraController.heightInMeters / 2, edge = Find("Textures/Interface/Map/Map").transform.localScale.y / 2 - half;

		// Both long drags overshoot and are clamped, to +edge and then to -edge, with x held at 0.
		Drag(new Vector2(540, 1600), new Vector2(200, 400));
		Assert.Equal(new Vector2(0, edge), CameraController.cameraPosition);
		Drag(new Vector2(540, 400), new Vector2(900, 1500));
		Assert.Equal(new Vector2(0, -edge), CameraController.cameraPosition);

		// The level pop-up makes the map read-only until it closes.
		OpenLevel(0);
		Drag(new Vector2(540, 1000), new Vector2(540, 600));
		Assert.Equal(new Vector2(0, -edge), CameraController.cameraPosition);
		Tap(Find("Textures/Interface/SelectLevelMenu/Close"));
		Wait(1);
		Drag(new Vector2(540, 1000), new Vector2(540, 600));
		// Once the pop-up is closed, the same 400-pixel drag moves the view 8 up from the lower
		// edge, compared to 3 decimal places.
		Assert.Equal(-edge + 8, CameraController.cameraPosition.y, 3);
	}

	[Fact]
	public void Shield_BreaksAfterThreeWordsNextToIt_DiagonalsCount() {
		Start();
		OpenLevels(1);
		StartLevel(1);
		// Level 2 has blockers at (2, 3) and (3, 3); the shield goes at (3, 1).
		Vector2 shield = new Vector2(3, 1);
		// The number after "shield" is the hits left.
		Tile(shield).letter = "shield3";
		Tile(shield).type = GUILetter.Type.Standart;

		// Each word has one letter next to the shield: diagonally below right, above left, then right.
		Vector2[][] words = {
			new[] { new Vector2(4, 2), new Vector2(4, 3), new Vector2(4, 4) },
			new[] { new Vector2(2, 0), new Vector2(1, 0), new Vector2(0, 0) },
			new[] { new Vector2(4, 1), new Vector2(5, 1), new Vector2(5, 2) },
		};
		string[] after = { "shield2", "shield1" };
		for (int k = 0; k < 3; k++) {
			Put("CAT", words[k]);
			Trace(words[k].ToList());
			Wait(3);
			if (k < 2)
				Assert.Equal(after[k], Tile(shield).letter);
		}
		Assert.DoesNotContain("shield", Tile(shield).letter);
		// 3 words × 3 letters = 9 normal tiles, plus the broken shield, which was made a normal
		// tile, gives 10.
		Assert.Equal(10, Removed[Target.Standart]);
	}

	[Fact]
	public void Shields_PlacedAgainOnReplay() {
		Start();
		OpenLevels(2);
		StartLevel(2);
		System.Func<int> shields = () => Enumerable.Range(0, 42).Count(k => Tile(k / 7, k % 7).letter.Contains("shield"));
		// Level index 2 places one shield; replaying must place it again.
		Assert.Equal(1, shields());
		Settings.replayLevel();
		Wait(1);
		Assert.Equal(1, shields());
	}

	[Fact]
	public void PowerTile_FourLetterWordMakesOne_ItClearsItsRow() {
		Start();
		OpenLevels(1);
		StartLevel(1);
		Trace(FindWord(4));
		Wait(3);
		// The first 4-letter word also reaches an achievement: its pop-up covers the board.
		Tap(Text("Take"));
		Wait(1);
		List<Vector2> power = Enumerable.Range(0, 42).Select(k => new Vector2(k / 7, k % 7)).Where(c => Tile(c).coolness > 0).ToList();
		Assert.Single(power);
		// A coolness of 4 goes with two arrow markers on the board.
		Assert.Equal(4, Tile(power[0]).coolness);
		Assert.Equal(2, All("Textures/Interface/Gameplay/CoolLetterArrow").Count);

		// A word down its column takes the rest of its row along (blockers stay).
		Vector2 p = power[0];
		// top is capped at 4 so the three cells fit in rows 0 to 6 and include the power tile: at
		// row 6 they are rows 4, 5 and 6.
		float top = Mathf.Min(p.y, 4);
		Vector2[] column = { new Vector2(p.x, top), new Vector2(p.x, top + 1), new Vector2(p.x, top + 2) };
		Assert.All(column, c => Assert.NotEqual("-", Tile(c).letter));
		// rest counts the other tiles in the power tile's row that are not blockers.
		int rest = Enumerable.Range(0, 6).Count(x => x != p.x && Tile(x, (int)p.y).letter != "-");
		int before = Removed.Values.Sum();
		Put("CAT", column);
		Trace(column.ToList());
		Wait(3);
		// With no blockers in that row, rest is 5 and the total rises by 3 + 5 = 8.
		Assert.Equal(before + 3 + rest, Removed.Values.Sum());
		Assert.Empty(All("Textures/Interface/Gameplay/CoolLetterArrow"));
	}
}
