/*
 * Runs one level of a word game on a 6 by 7 board of letter tiles. The constructor hooks Update
 * and FixedUpdate into UpdateController and calls Create, which builds the interface, fills the
 * board, plants words and shows the level targets. As the player drags over adjacent tiles, Select
 * grows selectedString and its drawings; OnButtonUp then calls DestroySelection. If IsWord accepts
 * the string, RemoveWord widens the selection by shields and coolness effects, shrinks the tiles
 * away while AddScore counts them, refills the board through MoveDownLetters and has FindWord pick
 * a new hint path. Forbid and Allow share a counter and named flags that pause idle timing and
 * sliding during animations and scripted selections.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using System.IO;
using System;
using System.Linq;

using Actions;

public class GameController {
	public enum Platform {
		PC, Phone
	}
	public static Platform platform;
	/// <summary>
	/// Set by the constructor; the static input handlers and DestroySelection reach the running
	/// game only through it.
	/// </summary>
	public static GameController instance;
	/// <summary>
	/// Count of unnamed Forbid calls not yet matched by Allow; IsForbidden adds it to the number of
	/// raised named flags.
	/// </summary>
	private int forbidLevel;
	/// <summary>
	/// Named locks: repeating Forbid with one name keeps a single true entry, so one Allow with
	/// that name clears it, unlike the nesting counter above.
	/// </summary>
	private Dictionary<string, bool> forbids;

	#region CreatingField
	private const int width = 6; //ширина игрового поля
	private const int height = 7; //высота игрового поля
	/// <summary>
	/// Grid path of a word known to lie on the board; when several are found it holds the shortest,
	/// and the idle hint shows it.
	/// </summary>
	private List<Vector2> wordToFind3; //слово для поиска 
	/// <summary>
	/// Counterpart of wordToFind3 holding the longest found path; the first skill selects it.
	/// </summary>
	private List<Vector2> wordToFind4; //слово для поиска
	/// <summary>
	/// Raised once per removal with a non-empty selected string, saved as a record and shown after
	/// a win.
	/// </summary>
	private int wordsCount;
	public GameObject gameMusic;
	/// <summary>
	/// Raised by the third skill; the next release that ends with one tile held calls
	/// selectedCellFunction with that tile's grid cell instead of checking a word.
	/// </summary>
	private bool isSelectingCell;
	private VoidVector2 selectedCellFunction;
	public List<IUpdatable> updatables;
	/// <summary>
	/// Running tween animations; FixedUpdate advances them and drops each one whose Update returns
	/// false.
	/// </summary>
	private List<MoveObject> moveObjects;

    /// <summary>
    /// Tiles of the current trace in drag order; selectedWhite holds one marker per tile and
    /// selectedArrows and selectedLines one per link, so they stay one shorter, which the
    /// truncation in Select relies on.
    /// </summary>
    private List<GUILetter> selected;
	private static List<GUIObject> selectedArrows;
	private static List<GUIObject> selectedLines;
	private static List<GUIObject> selectedWhite;
	//False
	private List<GUILetter> selectedFalse;
	/// <summary>
	/// Drawings of the hint path, kept apart from the player's so DestroySelectionFalse can clear
	/// them alone.
	/// </summary>
	private static List<GUIObject> selectedArrowsFalse;
	private static List<GUIObject> selectedLinesFalse;
	private static List<GUIObject> selectedWhiteFalse;
	//BeforeLevelTargets
	private List<GUIObject> beforeLevelTargets;
	//Идет ли выделение
	private static Color selectedWhiteColor;
	/// <summary>
	/// Direction of the alpha pulse FixedUpdate applies to selectedWhiteColor; it flips whenever
	/// alpha reaches 0 or 1.
	/// </summary>
	private static bool isSelectedWhiteColorUp;
	//выделенная строка, в ней хранится вся информация об выделенных буквах
	private string _selectedString;
	/// <summary>
	/// Longest string removed this level, passed to AfterWinMenu; an empty one is replaced by the
	/// WithoutWords text.
	/// </summary>
	private string bestWord = string.Empty;
	#endregion

	private int points; //кол-во очков за уровень
	private bool isGameOver; //игра закончена?

	//Targets
	public class LevelTargets {
		/// <summary>
		/// Order matters: the LevelTargets constructor assigns keys by incrementing from Standart,
		/// and other code casts 0 to 2 to these values.
		/// </summary>
		public enum LevelTarget {
			Standart, Ice, Legend
		}
		public Dictionary<LevelTarget, int> targets;
		/// <summary>
		/// Parses counts separated by '&amp;' into Standart, Ice and Legend in that order, so
		/// "30&amp;5&amp;0" gives 30, 5 and 0; int.Parse throws on a part that isn't a number, and
		/// CreateTargets, CheckScore and LetterTypeByChance read all three keys, so the string
		/// needs three parts.
		/// </summary>
		public LevelTargets(string str) {
			LevelTarget lt = LevelTarget.Standart;
			string[] strTargets = str.Split('&');
			targets = new Dictionary<LevelTarget, int>();
			for (int i = 0; i < strTargets.Length; i++) {
				targets.Add(lt, int.Parse(strTargets[i]));
				lt++;
			}
		}
	}
	/// <summary>
	/// Create seeds an entry of 0 for every key in Settings.levelTargets.targets, including targets
	/// of 0, which CheckScore then counts as met at once.
	/// </summary>
	private Dictionary<LevelTargets.LevelTarget, int> score; //хранит информацию о сбитых буквах
	/// <summary>
	/// Holds a text only for targets above zero, as CreateTargets skips the rest.
	/// </summary>
	private Dictionary<LevelTargets.LevelTarget, GUITextGROBOLD> targetTexts; //текст целей

	//Score text
	public GUIText scoreText;
	public GUIText selectedStringText;

	#region Data
	/// <summary>
	/// Indexed [x][y], with x the column from 0 to 5 and y the row from 0 to 6, row 0 on top; tiles
	/// are swapped between cells as they fall or shuffle, so a tile's cell is found by searching
	/// with GetMatrixPosition.
	/// </summary>
	private List<List<GUILetter>> objects; //матрица кнопок-букв
	/// <summary>
	/// Rebuilt by every MoveDownLetters pass; true marks a cell emptied or already moved in that
	/// pass, which IsOnlyFallingDown reads to tell which columns are falling anyway.
	/// </summary>
	private List<List<bool>> moveDownLettersMap; //матрица клеток, которые упали

	/// <summary>
	/// Scratch grid shared by SetWords, SetWord, Swap and IsHereAWord, where " " marks a free cell;
	/// each entry point rebuilds it before use, so its contents don't carry over between them.
	/// </summary>
	private List<List<String>> map; //матрица для создания слов
	/// <summary>
	/// Seconds without a removal, counted only while IsForbidden is false and reset by RemoveWord
	/// and by showing a hint; idlesCount picks the next threshold from Settings.hintCooldowns.
	/// </summary>
	private float timeIdle;
	private int idlesCount;
	#endregion

	//анимация перемещения и изменения размера объекта
	public class MoveObject {
		private GUIObject target;
		private readonly Vector2 startPosition;
		private readonly Vector2 endPosition;
		private readonly Vector2 startSize;
		private readonly Vector2 endSize;
		private readonly float maxTime;
		private readonly bool isMoving;
		private readonly FloatFloat interpolator;
		private readonly VoidVoid onEnd;
		private readonly VoidFloat onUpdate;
		/// <summary>
		/// Counted down before any change, so nothing moves until it runs out; the frame in which
		/// it runs out doesn't move the target either.
		/// </summary>
		private float delay;
		/// <summary>
		/// Set to -1 once finished, so later Update calls return false without calling onEnd a
		/// second time.
		/// </summary>
		private float time;

		/// <summary>
		/// Moves target in a straight line from start to end position over maxTime, after the
		/// delay; this constructor leaves the interpolator unset and the sizes at zero.
		/// </summary>
		public MoveObject(Vector2 _startPosition, Vector2 _endPosition, GUIObject _target, float _maxTime, float _delay = 0, VoidVoid _onEnd = null, VoidFloat _onUpdate = null, FloatFloat _interpolator = null) {
			startPosition = _startPosition;
			endPosition = _endPosition;
			target = _target;
			maxTime = _maxTime;
			time = 0;
			onEnd = _onEnd;
			onUpdate = _onUpdate;
			delay = _delay;
			isMoving = true;
		}
		/// <summary>
		/// Resizes target instead of moving it, easing the blend through interpolator, which maps
		/// the elapsed fraction to the weight of endSize.
		/// </summary>
		public MoveObject(Vector2 _startSize, Vector2 _endSize, GUIObject _target, float _maxTime, FloatFloat _interpolator, float _delay = 0, VoidVoid _onEnd = null, VoidFloat _onUpdate = null) {
			startSize = _startSize;
			endSize = _endSize;
			target = _target;
			maxTime = _maxTime;
			time = 0;
			onEnd = _onEnd;
			onUpdate = _onUpdate;
			interpolator = _interpolator;
			delay = _delay;
			isMoving = false;
		}
		/// <summary>
		/// Returns true while waiting or running and false once done; onEnd fires on the first call
		/// after time has reached maxTime, not on the step that reaches it, and onUpdate gets the
		/// elapsed fraction after each step.
		/// </summary>
		public bool Update(float deltaTime) {
			if (delay > 0) {
				delay -= deltaTime;
				return true;
			}
			if (time == -1)
				return false;
			if (time >= maxTime) {
				if (onEnd != null)
					onEnd();
				time = -1;
				return false;
			}
			time += deltaTime;
			if (isMoving) {
				if (target is GUILetter)
					( target as GUILetter ).positionInMeters = ( 1 - time / maxTime ) * startPosition + time / maxTime * endPosition;
				else
					target.positionInMeters = ( 1 - time / maxTime ) * startPosition + time / maxTime * endPosition;
			} else {
				target.sizeInMeters = ( 1 - interpolator( time / maxTime ) ) * startSize + interpolator( time / maxTime ) * endSize;
			}
			if (onUpdate != null)
				onUpdate( time / maxTime );
			return true;
		}
	}

	/// <summary>
	/// instance is assigned first, because Create and the callbacks it sets up reach the game
	/// through it; Create runs last, after the controllers it uses exist.
	/// </summary>
	public GameController() { //инициализирует данные
		instance = this;
		UpdateController.toUpdate = Update;
		UpdateController.toFixedUpdate = FixedUpdate;
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		Settings.scene = Settings.Scene.Game;
		updatables = new List<IUpdatable>();
        AnimationBox.LoadAnimations();
		AnimationController.Create();
		new GamePullController();
		new GUIController();
		new SlideController(21.6f, 38.4f, SlideController.Mode.ReadOnly, 3);
		CameraController.ResizeCamera(21.6f, true);
		Create();
	}

	/// <summary>
	/// Must be matched by one Allow; the counter nests, so two Forbid calls need two Allow calls.
	/// </summary>
	public void Forbid() {
		forbidLevel++;
	}
	/// <summary>
	/// Raises a named flag; the name is kept after Allow with its value set to false.
	/// </summary>
	public void Forbid(string type) {
		if (forbids.ContainsKey( type )) {
			forbids[type] = true;
		} else {
			forbids.Add( type, true );
		}
	}
	public void Allow() {
		forbidLevel--;
	}
	public void Allow(string type) {
		if (forbids.ContainsKey( type )) {
			forbids[type] = false;
		} else {
			forbids.Add( type, false );
		}
	}
	/// <summary>
	/// Counts the unnamed level plus raised flags, so forbidLevel 0 with moveObjects true and Bomb
	/// false gives 1 and the game counts as forbidden.
	/// </summary>
	private bool IsForbidden() {
		int ans = forbidLevel;
		foreach (KeyValuePair<string, bool> kvp in forbids) {
			if (kvp.Value)
				ans++;
		}

		return ans > 0;
	}
	/// <summary>
	/// Every assignment, including += and Remove in Select, redraws the on-screen text, so the
	/// display follows each step of the trace.
	/// </summary>
	private string selectedString {
		get { return _selectedString; }
		set {
			_selectedString = value;
			selectedStringText.text = NormalSelectedString( _selectedString );
		}
	}
	/// <summary>
	/// Shows each '☺' wildcard as '?', so "c☺t" displays as "c?t".
	/// </summary>
	private string NormalSelectedString(string target) {
		string ans = string.Empty;
		for (int i = 0; i < target.Length; i++)
			ans += (target[i] == '☺'? '?' : target[i]);
		return ans;
	}
	//добавляет очки, обновляет информацию targets
	private void AddScore(GUILetter.Type type) {
		LevelTargets.LevelTarget lt = LevelTargets.LevelTarget.Standart;
		switch (type) {
			case GUILetter.Type.Standart:
				lt = LevelTargets.LevelTarget.Standart;
				points += 10;
				break;
			case GUILetter.Type.Ice:
				lt = LevelTargets.LevelTarget.Ice;
				points += 20;
				break;
			case GUILetter.Type.Legend:
				lt = LevelTargets.LevelTarget.Legend;
				points += 30;
				break;
		}
		scoreText.text = points + string.Empty;
		// A non-empty result is passed on as the achievement to announce in a queued menu.
		string targetAchievment = AchievmentController.AddProgressToGroup( lt.ToString(), 1 );
		if (targetAchievment != string.Empty) {
			MenusController.CreateQueuedMenu(
					() => {
				new AchievmentGotMenu(targetAchievment);
					});
		}
		if (score.ContainsKey( lt ))
			score[lt]++;
		else
			score.Add( lt, 1 );
		// targetTexts has an entry only for targets above zero, so the counter updated here must
		// be one of those.
		int target = Settings.levelTargets.targets[lt];
		targetTexts[lt].text = score[lt] + " / " + target;

		//Проверка условий победы
		CheckScore();
	}

	/// <summary>
	/// The level is won once every score entry has reached its target; isGameOver stops a second
	/// win, because AddScore keeps firing for tiles still shrinking after the winning one.
	/// </summary>
	private void CheckScore() {
		if (isGameOver)
			return;
		bool result = true;
		foreach (KeyValuePair<LevelTargets.LevelTarget, int> kvp in score) {
			if (kvp.Value < Settings.levelTargets.targets[kvp.Key])
				result = false;
		}
		if (result) {
			isGameOver = true;
			// Stars come from the thresholds in pointsToStars.x, y and z: with 100, 200 and 300, a
			// score of 250 passes x and y and gives 2.
			int stars = 0;
			if (points >= Settings.pointsToStars.x)
				stars = 1;
			if (points >= Settings.pointsToStars.y)
				stars = 2;
			if (points >= Settings.pointsToStars.z)
				stars = 3;
			Settings.SetRecordWords(wordsCount);
			Settings.SetRecordPoints(points);
			// LevelEnd is held for 0.5 s before the stars are saved and the win menus are queued;
			// AfterWinMenu appears 2.8 s after WinMenu.
			Forbid("LevelEnd");
			UpdateController.Timer(0.5f,
				() => {
					Allow("LevelEnd");
					Settings.SetRecordStars(stars,
					()=> {
						MenusController.CreateQueuedMenu(
						()=> {
							Debug.Log("OnWinMenu");
							new WinMenu( null, -1.6f );
							UpdateController.Timer(2.8f,
							() => {
								new AfterWinMenu(
									Settings.level,
									stars, 
									points,
									wordsCount,
									(bestWord.Length > 0? bestWord : Settings.GetText("WithoutWords")),
									()=> {
										// Loads the location select scene only when RemoveMenus
										// returns false, then stops the game music whether or not
										// the scene was loaded.
										if (!MenusController.RemoveMenus()) {
											ScenePassageController.instance.LoadScene<SelectLocationController>(
												(VoidVoid a)=> {
													Destroy();
													a();});
										}

										if (gameMusic != null) {
											AudioController.instance.RemoveAudio( gameMusic );
											gameMusic = null;
										}
								});
							});
							// Releases the menu queue right after WinMenu is created, while
							// AfterWinMenu is still waiting on its timer.
							MenusController.RemoveQueuedMenu();
						});
					});
				});
		}
	}
    //обработка кликов
    public static void OnClick(Vector2 position) {
		// Casts up to 100 units and passes on hits only on objects whose name contains
		// "GUIButton".
		Ray touchRay = Camera.main.ScreenPointToRay(position);
		RaycastHit touchHit;
		if (Physics.Raycast(touchRay, out touchHit, 100))
		{
			if (touchHit.transform.gameObject.name.Contains("GUIButton"))
			{
				GUIController.OnClick(touchHit.transform.gameObject);
			}
		}
	}
	public static void OnButtonDown(Vector2 position)
	{
		Ray touchRay = Camera.main.ScreenPointToRay(position);
		RaycastHit touchHit;
		if (Physics.Raycast(touchRay, out touchHit, 100))
		{
			if (touchHit.transform.gameObject.name.Contains("GUIButton"))
			{
				// A press counts only when the hit point lies within 0.7 times the object's x
				// scale from its centre.
				if (Vector3.Distance(touchHit.point, touchHit.transform.position) < touchHit.transform.localScale.x * 0.7f)
				{
					GUIController.OnButtonDown(touchHit.transform.gameObject);
				}
			}
		}
	}
	public static void OnOver(Vector2 position)
	{
		Ray touchRay = Camera.main.ScreenPointToRay(position);
		RaycastHit touchHit;
		if (Physics.Raycast(touchRay, out touchHit, 100))
		{
			if (touchHit.transform.gameObject.name.Contains("GUIButton"))
			{
				// A tighter radius than for presses, so a drag must pass near a tile's centre
				// before it reaches it.
				if (Vector3.Distance(touchHit.point, touchHit.transform.position) < touchHit.transform.localScale.x * 0.3f)
				{
					GUIController.OnOver(touchHit.transform.gameObject);
				}
			}
		}

	}
    //очистка поля
	private static void DestroySelection(bool isReal = true) {
		foreach (GUIObject guio in selectedArrows)
			guio.Destroy();
		foreach (GUIObject guio in selectedLines)
			guio.Destroy();
		foreach (GUIObject guio in selectedWhite)
			guio.Destroy();
		selectedArrows.Clear();
		selectedWhite.Clear();
		selectedLines.Clear();
		if (instance.IsWord( instance.selectedString ) && isReal) {
			AudioController.instance.CreateAudio( "FoundWord" );
			instance.RemoveWord();
		}
		else {
			foreach (GUILetter gui in instance.selected)
				if (gui.gameObject != null)
					instance.DeSelect( gui );
			instance.selectedString = string.Empty;
			instance.selected = new List<GUILetter>();
		}

	}

	//очистка анимированного выбора
	private static void DestroySelectionFalse() {
		foreach (GUIObject guio in selectedArrowsFalse)
			guio.Destroy();
		foreach (GUIObject guio in selectedLinesFalse)
			guio.Destroy();
		foreach (GUIObject guio in selectedWhiteFalse)
			guio.Destroy();
		selectedLinesFalse.Clear();
		selectedArrowsFalse.Clear();
		selectedWhiteFalse.Clear();
		foreach (GUILetter gui in instance.selectedFalse)
			instance.DeSelect( gui );
		// With no hint letters left the string is the player's, so the hint's end leaves it.
		if (instance.selectedFalse.Count > 0)
			instance.selectedString = string.Empty;
		instance.selectedFalse = new List<GUILetter>();
	}

	/// <summary>
	/// GUIController is told of the release in every scene; the word check runs only in the game
	/// scene and only when a trace exists.
	/// </summary>
	public static void OnButtonUp(Vector2 position) {
		GUIController.OnButtonUp();
		if (Settings.scene == Settings.Scene.Game) {
			if (instance.selected.Count == 0)
				return;
			// In cell mode Select keeps a single tile in selected, so this branch takes the chosen
			// cell, restores the tile and leaves cell mode without touching words.
			if (instance.isSelectingCell && instance.selected.Count == 1) {
				instance.DeSelect( instance.selected[0] );
				instance.selectedCellFunction( instance.GetMatrixPosition( instance.selected[0] ) );
				instance.isSelectingCell = false;
				instance.selectedString = string.Empty;
				instance.selected = new List<GUILetter>();
			}
			else
				DestroySelection();
		}

	}
    //отрисовка целей
	private void CreateTargets(Vector2 startPosition) {
		float layer = 2.4f;
		int num = -1;
		for (int i = 0; i < 3; i++) {
			if (Settings.levelTargets.targets[(LevelTargets.LevelTarget)i] == 0)
				continue;
			num++;
			GUIImage guii = new GUIImage();
			guii.layer = -3 - layer;
			guii.texture = ResourcesController.Load( "Textures/Interface/" + (LevelTargets.LevelTarget)i ) as Texture;
			guii.sizeInMeters = new Vector2( -1, -1 );
			guii.positionInMeters = startPosition - new Vector2( 4.8f, -1.9f ) + new Vector2( num * 2.5f, 0 );
			guii.isStatic = true;
			int target = Settings.levelTargets.targets[(LevelTargets.LevelTarget)i];
			GUITextGROBOLD guit = new GUITextGROBOLD( "0 / " + target,
					-3 - layer,
					guii.positionInMeters - new Vector2( 0, 1 ),
					new Vector2( 0.105f, 0.105f ), GUITextGROBOLD.FontName.Font5, true );
			guit.color = new Color( 255, 255, 255 );
			targetTexts.Add( (LevelTargets.LevelTarget)i, guit );
		}
	}
	private void DestroyBeforeLevelTargetsPosition() {
		foreach (GUIObject guii in beforeLevelTargets) {
			guii.Destroy();
		}
	}
	/// <summary>
	/// Expects the order built by CreateBeforeLevelTargets: background, title, then an image and
	/// text pair per target above zero.
	/// </summary>
	private void SetBeforeLevelTargetsPosition(Vector2 zero) {
		beforeLevelTargets[0].positionInMeters = new Vector2( 0, 0 ) + zero;
		beforeLevelTargets[1].positionInMeters = new Vector2( 0, 3.5f ) + zero;
		int num = -1;
		// Centres the pairs: each nonzero target lowers the shift by 0.5, so one target sits at x
		// 0.5 from zero, two at -2.5 and 3.5, and three at -5.5, 0.5 and 6.5.
		float optShift = 1.5f;
		for (int i = 0; i < 3; i++) {
			if (Settings.levelTargets.targets[(LevelTargets.LevelTarget)i] == 0)
				continue;
			optShift -= 0.5f;
		}
		for (int i = 0; i < 3; i++) {
			if (Settings.levelTargets.targets[(LevelTargets.LevelTarget)i] == 0)
				continue;
			num++;
			beforeLevelTargets[2 + num * 2].positionInMeters = zero - new Vector2( 5.5f, 1.1f ) + new Vector2( (num + optShift) * 6, 0 );
			// Each count text sits 1.2 m left of and 2.5 m below its icon.
			beforeLevelTargets[2 + num * 2 + 1].positionInMeters = beforeLevelTargets[2 + num * 2].positionInMeters + new Vector2( -1.2f, -2.5f );
		}
	}
	/// <summary>
	/// Texts start far off screen at (-1000, -1000) until SetBeforeLevelTargetsPosition places
	/// them; single-digit counts get a leading space to keep their width.
	/// </summary>
	private void CreateBeforeLevelTargets() {
		AudioController.instance.CreateAudio( "Window" );
		beforeLevelTargets = new List<GUIObject>();
		beforeLevelTargets.Add( new GUIImage() );
		beforeLevelTargets[0].layer = -1;
		beforeLevelTargets[0].texture = ResourcesController.Load( "Textures/Interface/Targets/Background" ) as Texture;
		beforeLevelTargets[0].sizeInMeters = new Vector2( -1, -1 );
		beforeLevelTargets.Add( new GUIText( Settings.GetText( "Target" ), -0.5f, new Vector2( -1000, -1000 ), new Vector2( 0.36f, 0.36f ), GUIText.FontName.Font5 ) );
		float layer = -2.5f;
		int num = -1;
		for (int i = 0; i < 3; i++) {
			if (Settings.levelTargets.targets[(LevelTargets.LevelTarget)i] == 0)
				continue;
			num++;
			beforeLevelTargets.Add( new GUIImage() );
			beforeLevelTargets[2 + num * 2].layer = -3 - layer;
			beforeLevelTargets[2 + num * 2].texture = ResourcesController.Load( "Textures/Interface/" + (LevelTargets.LevelTarget)i ) as Texture;
			beforeLevelTargets[2 + num * 2].sizeInMeters = new Vector2( -1, -1 )*3;
			int target = Settings.levelTargets.targets[(LevelTargets.LevelTarget)i];
			beforeLevelTargets.Add( new GUIText( ( target < 10 ? " " : string.Empty ) + target + string.Empty,
			-3 - layer, new Vector2( -1000, -1000 ), new Vector2( 0.3f, 0.3f ), GUIText.FontName.Font5, false, TextAnchor.UpperLeft ) );
		}

	}
    //инициализация данных
	public void Create() {
		// The selection lists are static, so each level clears them here along with the per-level
		// counters and flags.
		isGameOver = false;
		timeIdle = 0;
		idlesCount = 0;
		points = 0;
		forbidLevel = 0;
		forbids = new Dictionary<string, bool>();
		targetTexts = new Dictionary<LevelTargets.LevelTarget, GUITextGROBOLD>();
		isSelectingCell = false;
		wordsCount = 0;
		selectedArrows = new List<GUIObject>();
		selectedLines = new List<GUIObject>();
		selectedWhite = new List<GUIObject>();
		selectedArrowsFalse = new List<GUIObject>();
		selectedLinesFalse = new List<GUIObject>();
		selectedWhiteFalse = new List<GUIObject>();
		selectedFalse = new List<GUILetter>();
		selectedWhiteColor = new Color( 1, 1, 1, 1 );
		isSelectedWhiteColorUp = false;
        if (AudioController.instance) {
			AudioController.instance.PauseAudio( MainMenuController.instance.themeMusic );
            gameMusic = AudioController.instance.CreateAudio("gameplay", true, true);
        }
        #region Interface
        //low
        GUIImage backPlane = new GUIImage();
		backPlane.layer = -8;
		backPlane.texture = ResourcesController.Load( "Textures/Interface/Gameplay/Background" ) as Texture;
		backPlane.positionInMeters = new Vector2( 0, 0 );
		backPlane.sizeInMeters = new Vector2( -1, -1 );
		backPlane.isStatic = true;

		GUIImage backPlane1 = new GUIImage();
		backPlane1.layer = -7;
		backPlane1.texture = ResourcesController.Load( "Textures/Interface/Gameplay/TopBar" ) as Texture;
		backPlane1.sizeInMeters = new Vector2( -1, -1 );
		// Pins the top bar to the top edge: half the camera height minus half the bar height,
		// raised by 0.4 m.
		backPlane1.positionInMeters = new Vector2( 0, CameraController.heightInMeters / 2 - backPlane1.sizeInMeters.y / 2 + 0.4f );
		backPlane1.isStatic = true;
		
		this.selectedStringText = new GUIText( string.Empty, -3.5f, new Vector2( backPlane1.positionInMeters.x, backPlane1.positionInMeters.y - 1.6f ), new Vector2( 0.2f, 0.2f ), GUIText.FontName.Font5, true );
		selectedStringText.color = new Color( 255, 255, 255 );
		this.scoreText = new GUIText( points + string.Empty, -3.5f, new Vector2( 3.9f, backPlane1.positionInMeters.y + 1.1f ), new Vector2( 0.18f, 0.18f ), GUIText.FontName.Font3, true );
		scoreText.color = new Color( 255, 255, 255 );

		CreateTargets( new Vector2( -2.75f, backPlane1.positionInMeters.y - 0.525f ) );

		GUIImage backPlane3 = new GUIImage();
		backPlane3.layer = -7.5f;
		backPlane3.texture = ResourcesController.Load( "Textures/Interface/Gameplay/SkillBar" ) as Texture;
		backPlane3.sizeInMeters = new Vector2( -1, -1 );
		backPlane3.positionInMeters = new Vector2( 0, -CameraController.heightInMeters / 2 + backPlane3.sizeInMeters.y / 2 + 0.5f );
		backPlane3.isStatic = true;

		GUIButton skill1 = new GUIButton();
		skill1.layer = -7;
		skill1.texture = ResourcesController.Load( "Textures/Interface/Gameplay/Skill1" ) as Texture;
		skill1.sizeInMeters = new Vector2( -1, -1 );
		skill1.positionInMeters = new Vector2( -5.2f, backPlane3.positionInMeters.y + 0.23f );
		skill1.isStatic = true;
		skill1.OnButtonDown = () => {
			skill1.texture = ResourcesController.Load( "Textures/Interface/Gameplay/Skill1Pushed" ) as Texture;
		};
		skill1.OnButtonUp = () => {
			skill1.texture = ResourcesController.Load( "Textures/Interface/Gameplay/Skill1" ) as Texture;
		};
		// A false result from AddSkillCount opens InventoryMenu instead of using the skill.
		skill1.OnClick = () => {
			AudioController.instance.CreateAudio( "Click" );
			if (Settings.AddSkillCount( "Skill1" , -1 ))
				SelectWordFound( wordToFind4 ); 
			else
				new InventoryMenu();
		};

		GUIButton skill2 = new GUIButton();
		skill2.layer = -7;
		skill2.texture = ResourcesController.Load( "Textures/Interface/Gameplay/Skill2" ) as Texture;
		skill2.sizeInMeters = new Vector2( -1, -1 );
		skill2.positionInMeters = new Vector2( 0, backPlane3.positionInMeters.y + 0.23f );
		skill2.isStatic = true;
		skill2.OnButtonDown = () => {
			skill2.texture = ResourcesController.Load( "Textures/Interface/Gameplay/Skill2Pushed" ) as Texture;
		};
		skill2.OnButtonUp = () => {
			skill2.texture = ResourcesController.Load( "Textures/Interface/Gameplay/Skill2" ) as Texture;
		};
		skill2.OnClick = () => {
			AudioController.instance.CreateAudio( "Click" );
			if (Settings.AddSkillCount( "Skill2",-1 ))
				Swap(); 
			else
				new InventoryMenu();
		};

		GUIButton skill3 = new GUIButton();
		skill3.layer = -7;
		skill3.texture = ResourcesController.Load( "Textures/Interface/Gameplay/Skill3" ) as Texture;
		skill3.sizeInMeters = new Vector2( -1, -1 );
		skill3.positionInMeters = new Vector2( 5.4f, backPlane3.positionInMeters.y + 0.23f );
		skill3.isStatic = true;
		skill3.OnButtonDown = () => {
			skill3.texture = ResourcesController.Load( "Textures/Interface/Gameplay/Skill3Pushed" ) as Texture;
		};
		skill3.OnButtonUp = () => {
			skill3.texture = ResourcesController.Load( "Textures/Interface/Gameplay/Skill3" ) as Texture;
		};
		// Only arms cell mode; the bomb fires on the next release through selectedCellFunction,
		// clearing that cell's row.
		skill3.OnClick = () => {
			AudioController.instance.CreateAudio( "Click" );
			if (Settings.AddSkillCount( "Skill3", -1 )) {
				isSelectingCell = true;
				selectedCellFunction = (v) => { Bomb( (int)v.x, (int)v.y ); };
			} else
				new InventoryMenu();
		};
		#endregion
		#region Game
		// Every key in the parsed targets starts at 0, including those with a target of 0.
		score = new Dictionary<LevelTargets.LevelTarget, int>();
		foreach (KeyValuePair<LevelTargets.LevelTarget, int> kvp in Settings.levelTargets.targets) {
			score.Add( kvp.Key, 0 );
		}
		selected = new List<GUILetter>();
		selectedString = string.Empty;
		objects = new List<List<GUILetter>>();
		moveObjects = new List<MoveObject>();
		for (int i = 0; i < width; i++) {
			objects.Add( new List<GUILetter>() );
			for (int j = 0; j < height; j++) {
				objects[i].Add( CreateLetter( i, j, RandomLetter() ) );
			}
		}
		// Blocker cells get the "-" letter and Standart type; being non-normal, they stay fixed
		// through SetWords, Swap and falling.
		for (int i = 0; i < Settings.blockers.Count; i++) {
			objects[(int)Settings.blockers[i].x][(int)Settings.blockers[i].y].letter = "-";
			objects[(int)Settings.blockers[i].x][(int)Settings.blockers[i].y].type = GUILetter.Type.Standart;
			objects[(int)Settings.blockers[i].x][(int)Settings.blockers[i].y].SetTexture();
		}
		// Runs after the blockers are placed, so planted words avoid them; the wildcard and
		// shields placed below may cover letters of planted words.
		SetWords();
		// At most one wildcard appears at the start, with probability emptyChance, on any cell
		// that isn't a blocker.
		if (UnityEngine.Random.value < Settings.emptyChance) {
			int x, y;
			do {
				x = UnityEngine.Random.Range( 0, width );
				y = UnityEngine.Random.Range( 0, height );
			} while (objects[x][y].letter == "-");
			objects[x][y].letter = "☺";
		}
		// Settings.shiledsCount shields go only on inner cells, x 1..4 and y 1..5, over normal
		// letters; the count is kept for a replay. The loop needs at least one normal letter there.
		for (int shields = Settings.shiledsCount; shields > 0; shields--) {
			int x, y;
			do {
				x = UnityEngine.Random.Range( 1, 5 );
				y = UnityEngine.Random.Range( 1, 6 );
			} while (!IsNormalLetter( objects[x][y].letter ));
			objects[x][y].letter = "shield3";
			objects[x][y].type = GUILetter.Type.Standart;
			objects[x][y].SetTexture();
		}
		#endregion
		#region beforeLevelTargets
		GUIImageAlpha backPlane2 = new GUIImageAlpha( false );
		backPlane2.layer = -1.5f;
		backPlane2.texture = ResourcesController.Load( "Textures/Black" ) as Texture;
		backPlane2.sizeInMeters = backPlane.sizeInMeters;
		backPlane2.positionInMeters = new Vector2( 0, 0 );
		backPlane2.isStatic = true;
		backPlane2.isClickable = false;
		backPlane2.color = new Color( 1, 1, 1, 0 );
		CreateBeforeLevelTargets();

		// Both animations move the background panel of the intro: the first drops it from y 26 to
		// 0 over 1 s after 0.7 s while the black overlay fades in, and the second, starting at 2.7
		// s, slides it to -26 while fading out, so it rests for 1 s; onUpdate keeps the other
		// intro items aligned with it.
		UpdateController.Timer( 0,
			() => {
				moveObjects.Add( new MoveObject(
					new Vector2( 0, 26 ), new Vector2( 0, 0 ), beforeLevelTargets[0], 1, 0.7f,
					() => { },
					(f) => {
						SetBeforeLevelTargetsPosition( beforeLevelTargets[0].positionInMeters );
						backPlane2.color = new Color( 1, 1, 1, f );
					} ) );
				moveObjects.Add( new MoveObject(
					new Vector2( 0, 0 ), new Vector2( 0, -26 ), beforeLevelTargets[0], 1, 2.7f,
					() => {
						// The intro items are destroyed only when the slide-out finishes; the
						// overlay stays, fully transparent.
						DestroyBeforeLevelTargetsPosition();
					},
					(f) => {
						SetBeforeLevelTargetsPosition( beforeLevelTargets[0].positionInMeters );
						backPlane2.color = new Color( 1, 1, 1, 1 - f );
					} ) );


			} );
		#endregion
		GUIButton options = new GUIButton( "Textures/Interface/Options", -4, new Vector2( 8, backPlane1.positionInMeters.y + 1.1f ), new Vector2( -1, -1 ), true,
			null, null, null, null );
		options.OnButtonDown = () => { options.texture = ResourcesController.Load( "Textures/Interface/OptionsPushed" ) as Texture; };
		options.OnButtonUp = () => { options.texture = ResourcesController.Load( "Textures/Interface/Options" ) as Texture; };
		options.OnClick = () => { new OptionsMenu( "ToLevels"
			, "Continue", () => { MenusController.RemoveMenus(); ScenePassageController.instance.LoadScene<SelectLocationController>( (VoidVoid a) => { Destroy(); a(); } ); } ); };
	}
	/// <summary>
	/// Maps a cell to world metres with 3.5 m spacing and row 0 on top: (0, 0) gives (-8.7, 10.35)
	/// and (5, 6) gives (8.8, -10.65), while row -1 at y 13.85 is where new tiles spawn.
	/// </summary>
	private Vector2 GetPosition(int x, int y) {
		return new Vector2( -8.7f, 10.35f ) + new Vector2( x * 3.5f, -y * 3.5f );
	}
	//находим позиции в матрице букв
	private Vector2 GetMatrixPosition(GUILetter l) {
		// Scans the grid by reference and returns (-100, -100) for a tile no longer in objects.
		for (int i = 0; i < width; i++)
			for (int j = 0; j < height; j++)
				if (objects[i][j] == l)
					return new Vector2( i, j );
		return new Vector2( -100, -100 );
	}
	//Эффект пуска
	private void AddCoolAffectedToSelected4(GUILetter cool) {
		Vector2 v = GetMatrixPosition( cool );
		int y = (int)v.y;
		Vector2 s = new Vector2( -CameraController.widthInMeters / 2 - 1, cool.positionInMeters.y );
		Vector2 e = new Vector2( CameraController.widthInMeters / 2 + 1, cool.positionInMeters.y );
		LightningController.Attack( s, e, -1.5f, 0.5f );
		for (int i = 0; i < width; i++)
			if (!selected.Contains( objects[i][y] ))
				selected.Add( objects[i][y] );
	}
    //эффект базуки
    private void AddCoolAffectedToSelected5(GUILetter cool) {
		Vector2 v = GetMatrixPosition( cool );
		int y = (int)v.y;
		int x = (int)v.x;
		Vector2 s = new Vector2( -CameraController.widthInMeters / 2 - 1, cool.positionInMeters.y );
		Vector2 e = new Vector2( CameraController.widthInMeters / 2 + 1, cool.positionInMeters.y );
		LightningController.Attack( s, e, -1.5f, 0.5f );
		s = new Vector2( cool.positionInMeters.x, -CameraController.heightInMeters / 2 - 1 );
		e = new Vector2( cool.positionInMeters.x, CameraController.heightInMeters / 2 + 1 );
		LightningController.Attack( s, e, -1.5f, 0.5f );
		for (int i = 0; i < width; i++)
			if (!selected.Contains( objects[i][y] ))
				selected.Add( objects[i][y] );
		for (int i = 0; i < height; i++)
			if (!selected.Contains( objects[x][i] ))
				selected.Add( objects[x][i] );
	}
    //эффект импульса
    private void AddCoolAffectedToSelected6(GUILetter cool) {
		Vector2 v = GetMatrixPosition( cool );
		int y = (int)v.y;
		int x = (int)v.x;
		Vector2 s = new Vector2( -CameraController.widthInMeters / 2 - 1, cool.positionInMeters.y );
		Vector2 e = new Vector2( CameraController.widthInMeters / 2 + 1, cool.positionInMeters.y );
		LightningController.Attack( s, e, -1.5f, 0.5f );
		s = new Vector2( cool.positionInMeters.x, -CameraController.heightInMeters / 2 - 1 );
		e = new Vector2( cool.positionInMeters.x, CameraController.heightInMeters / 2 + 1 );
		LightningController.Attack( s, e, -1.5f, 0.5f );
		s = new Vector2( cool.positionInMeters.x - CameraController.widthInMeters - 1, cool.positionInMeters.y - CameraController.heightInMeters - 1 );
		e = new Vector2( cool.positionInMeters.x + CameraController.widthInMeters / 2 + 1, cool.positionInMeters.y + CameraController.heightInMeters + 1 );
		LightningController.Attack( s, e, -1.5f, 0.5f );
		s = new Vector2( cool.positionInMeters.x + CameraController.widthInMeters / 2 - 1, cool.positionInMeters.y + CameraController.heightInMeters - 1 );
		e = new Vector2( cool.positionInMeters.x - CameraController.widthInMeters / 2 + 1, cool.positionInMeters.y - CameraController.heightInMeters + 1 );
		LightningController.Attack( s, e, -1.5f, 0.5f );
		for (int i = 0; i < width; i++)
			if (!selected.Contains( objects[i][y] ))
				selected.Add( objects[i][y] );
		for (int i = 0; i < height; i++)
			if (!selected.Contains( objects[x][i] ))
				selected.Add( objects[x][i] );
		for (int i = -Math.Max( width, height ); i <= Math.Max( width, height ); i++) {
			if (x + i < 0 || x + i >= width)
				continue;
			if (y + i >= 0 && y + i < height)
				if (!selected.Contains( objects[i + x][i + y] ))
					selected.Add( objects[i + x][i + y] );
			if (y - i >= 0 && y - i < height)
				if (!selected.Contains( objects[i + x][-i + y] ))
					selected.Add( objects[i + x][-i + y] );
		}
	}
    //эффект супер-пуска
    private void AddCoolAffectedToSelected7(GUILetter cool) {
		AddCoolAffectedToSelected6( cool);
	}
    //только падает, матричные доп. операции
	private bool IsOnlyFallingDown(int x, int y) {
		if (y < 0 || x < 0 || x >= width  || objects[x][y].gameObject != null && ( objects[x][y].letter == "-" || objects[x][y].letter.Contains( "shield" ) ))
			return true;
		for (int i = y; i < height; i++) {
			if (objects[x][i].letter == "-" || objects[x][i].letter.Contains( "shield" ))
				return false;
			if (moveDownLettersMap[x][i])
				return true;
		}
		return false;
	}
    //заблокировал блок
	private bool IsBlockedCell(int x, int y) {
		// True for cells outside the grid to the left, right or above, and for cells holding a
		// blocker or shield.
		if (y < 0 || x < 0 || x >= width  || objects[x][y].gameObject != null && ( objects[x][y].letter == "-" || objects[x][y].letter.Contains( "shield" ) ))
			return true;
		return false;
	}
    //сдвиг букв вниз с анимацией
	private void MoveDownLetters(VoidVoid onEnd) {
		float time = 0.5f;
		bool isMoveDown = false;
		moveDownLettersMap = new List<List<bool>>();
		for (int i = 0; i < width; i++) {
			moveDownLettersMap.Add( new List<bool>() );
			for (int j = 0; j < height; j++) {
				moveDownLettersMap[i].Add( false );
			}
		}
		Stack<Vector2> s = new Stack<Vector2>();
		List<bool> mapColumnIsEmptyFirstLetter = new List<bool>();
		for (int i = 0; i < width; i++) mapColumnIsEmptyFirstLetter.Add( false );

		//Бежим по нижним клеткам
		for (int j = 0; j < height; j++) {
			// RemoveWord leaves removed tiles in place with a null game object, which is what
			// marks a cell as empty here.
			for (int i = 0; i < width; i++) {
				//если там была буква, движемся дальше, иначе запускаем стек
				if (objects[i][j].gameObject == null) {
					s.Push( new Vector2( i, j ) );
					moveDownLettersMap[i][j] = true;
					isMoveDown = true;
				}
			}
		}

		while (s.Count > 0) {
			int x = (int)s.Peek().x;
			int y = (int)s.Peek().y;
			s.Pop();
			bool isEmpty = false;
			// Only the cell directly above decides the branch: a blocker or shield there forces a
			// diagonal or sideways pull.
			if (y != 0) {
				if (objects[x][y - 1].letter == "-" || objects[x][y - 1].letter.Contains( "shield" ))
					isEmpty = true;
			}
			moveDownLettersMap[x][y] = true;

			//то смотрим на верхний блок
			//Если верхний пуст, то присоединяем верхние по диагоналям
			if (isEmpty) {
				List<Vector2> avaibledCells = new List<Vector2>();
				if (!IsOnlyFallingDown( x - 1, y - 1 ))
					avaibledCells.Add( new Vector2( x - 1, y - 1 ) );
				if (!IsOnlyFallingDown( x + 1, y - 1 ))
					avaibledCells.Add( new Vector2( x + 1, y - 1 ) );
				//Если две верхние заблокированы, то присоединеям одну из верхних боковых блоков
				if (IsBlockedCell( x - 1, y - 1 ) && IsBlockedCell( x + 1, y - 1 )) {
					if (!IsOnlyFallingDown( x - 1, y ))
						avaibledCells.Add( new Vector2( x - 1, y ) );
					if (!IsOnlyFallingDown( x + 1, y ))
						avaibledCells.Add( new Vector2( x + 1, y ) );
				}
				if (avaibledCells.Count > 0) {
					//Если есть доступные ячейки, перемещаем верхний кубик в случайную одну из списка и одно заполнение матриц
					Vector2 aC = avaibledCells[UnityEngine.Random.Range( 0, avaibledCells.Count )];
					// A diagonal pull marks the source column from the source row up to the top as
					// moving, so later checks treat that column as falling.
					if (y != aC.y)
						for (int i = (int)aC.y; i >= 0; i--) {
							moveDownLettersMap[(int)aC.x][i] = true; //move flag
						}
					GUILetter tmp = objects[x][y];
					// The empty tile trades cells with the pulled one, so the source cell now
					// holds the empty tile and is pushed to be filled in turn.
					objects[x][y] = objects[(int)aC.x][(int)aC.y];
					objects[(int)aC.x][(int)aC.y] = tmp;
					GUILetter currentL = objects[x][y];
					if (currentL.gameObject != null) {
						//анимация
						MoveObject newMO = new MoveObject( GetPosition( (int)aC.x, (int)aC.y ), GetPosition( x, y ), currentL, time * 0.5f,
						0, () => { } );
						moveObjects.Add( newMO );
					};
					if (!s.Contains( aC )) //добавляем
						s.Push( aC );
				}
			//Если верхний не пустой. присоединяем этот блок к стеку и меняем местами (анимация)
			} else if (y == 0 ) {
				mapColumnIsEmptyFirstLetter[x] = true;
			} else {
				GUILetter tmp = objects[x][y];
				objects[x][y] = objects[x][y - 1];
				objects[x][y - 1] = tmp;
				if (!s.Contains( new Vector2( x, y - 1 ) )) //добавляем
					s.Push( new Vector2( x, y - 1 ) );
				GUILetter currentL = objects[x][y];
				if (currentL.gameObject != null) {
					MoveObject newMO = new MoveObject( GetPosition( x, y - 1 ), GetPosition( x, y ), currentL, time * 0.5f,
							0, () => { } );
					moveObjects.Add( newMO );
				} ;
			}
		}

		for (int i = 0; i < width; i++) {
			if (mapColumnIsEmptyFirstLetter[i]) {
				// Fresh tiles are wildcards with a tenth of emptyChance, otherwise random letters,
				// and slide in from row -1 over 0.25 s.
				objects[i][0] = CreateLetter( i, -1, ( UnityEngine.Random.value < Settings.emptyChance/10 ? "☺" : RandomLetter() ) );
				MoveObject newMO = new MoveObject( GetPosition( i, -1 ), GetPosition( i, 0 ), objects[i][0], time * 0.5f, 0, null );
				moveObjects.Add( newMO );
			}
		}
		if (isMoveDown)//рекурсия
			UpdateController.Timer( time*0.5f,
				() => { MoveDownLetters(onEnd); } );
		else
			onEnd();
	}
    //действия при удалении слова, комбо, неприятные эффекты
	private void RemoveWord() {
		timeIdle = 0;
		List<GUILetter> lettersDestroyed = new List<GUILetter>();
		for (int j = 0; j < selected.Count; j++) {
			if (IsNormalLetter( selected[j].letter )) {
				Vector2 v = GetMatrixPosition( selected[j] );
				int x = (int)v.x;
				int y = (int)v.y;
				for (int fromX = -1; fromX <= 1; fromX++) {
					if (x + fromX < 0 || x + fromX >= width)
						continue;
					for (int fromY = -1; fromY <= 1; fromY++) {
						// Skips the cell itself: all eight neighbours count.
						if (fromX == fromY && fromX == 0)
							continue;
						if (y + fromY < 0 || y + fromY >= height)
							continue;
						// lettersDestroyed lets each neighbour gain at most one count per call, so
						// a shield beside two tiles of one word gains 1 and needs three separate
						// removals around it to reach 3 and be taken.
						if (!lettersDestroyed.Contains( objects[x + fromX][y + fromY] )) objects[x + fromX][y + fromY].neighboursDestroyed++;
						lettersDestroyed.Add( objects[x + fromX][y + fromY] );
						if (objects[x + fromX][y + fromY].letter.Contains( "shield" ) && objects[x + fromX][y + fromY].neighboursDestroyed >= 3 && !selected.Contains( objects[x + fromX][y + fromY] )) {
							selected.Add( objects[x + fromX][y + fromY] );
						}
					}
				}
            }
            // Coolness is the length of an earlier word: 4 clears a row, 5 a row and column, 6 to
            // 8 add both diagonals, and any other value adds nothing.
            switch (selected[j].coolness) {
				case 0:
					break;
				case 4:
					AddCoolAffectedToSelected4( selected[j] );
					break;
				case 5:
					AddCoolAffectedToSelected5( selected[j] );
					break;
				case 6:
					AddCoolAffectedToSelected6( selected[j] );
					break;
				case 7:
					AddCoolAffectedToSelected7( selected[j] );
					break;
				case 8:
					AddCoolAffectedToSelected7( selected[j] );
					break;
			}
        }

		// Blockers pulled in by effects are skipped and stay; every other tile is handed to a copy
		// that shrinks with quadratic easing over 0.7 s, returns the object to the pool and scores
		// its type at the end.
		foreach (GUILetter guil in selected) {
			if (guil.letter == "-")
				continue;
			guil.RemoveCoolEffect();
			GUILetter cgl = new GUILetter( false ) { gameObject = guil.gameObject, type = guil.type, layer = guil.layer, positionInMeters = guil.positionInMeters };
			MoveObject newMO = new MoveObject( cgl.sizeInMeters, new Vector2( 0.2f, 0.2f ), cgl, 0.7f,
				(a) => { return a*a; }, 0, () => { GamePullController.DestroyLetter( cgl.gameObject ); AddScore( cgl.type ); } );
			moveObjects.Add( newMO );
			GUIController.Remove( guil.gameObject, guil );
			// The null game object marks this cell empty for MoveDownLetters.
			guil.gameObject = null;
		}
		selected = new List<GUILetter>();
		// The achievement name counts letters beyond three, so a 5-letter word advances "Length2".
		if (this.selectedString.Length >= 4 && AchievmentController.AddProgress( "Length" + ( selectedString.Length - 3 ), 1 )) {
			string achievmentName = "Length" + ( selectedString.Length - 3 );
			MenusController.CreateQueuedMenu(
				()=> { new AchievmentGotMenu( achievmentName ); });
		}
		// The 0.7 s wait matches the shrink animation, so the board falls after the tiles vanish.
		UpdateController.Timer( 0.7f, () => {
			//сдвигаем вниз
			MoveDownLetters( () => {
				if (selectedString.Length > 0)
					wordsCount++;
				// A word of 4 or more letters gives its length as coolness to a random normal tile
				// without one; the search repeats until it finds such a tile, so it needs one on
				// the board.
				if (this.selectedString.Length >= 4) {
					int x, y;
					do {
						x = UnityEngine.Random.Range( 0, width );
						y = UnityEngine.Random.Range( 0, height );
					} while (objects[x][y].coolness > 0 || !IsNormalLetter( objects[x][y].letter ));
					objects[x][y].coolness = this.selectedString.Length;

				}
				CheckSelectedStringForAchievment();
				if (this.selectedString.Length > bestWord.Length)
					bestWord = selectedString;
				instance.selectedString = string.Empty;
				instance.selected = new List<GUILetter>();
				// The string is cleared before FindWord, which then picks a hint path on the
				// refilled board.
				FindWord();
			} );
		} );
	}
	/// <summary>
	/// Compares the string with the localized text of each key; the key's position gives the
	/// achievement, so a match on the third key advances "Word3", and the search stops at the first
	/// match.
	/// </summary>
	private void CheckSelectedStringForAchievment() {
		string[] words = {
			"Viking", "Keel", "Island", "Thor", "Odin", "Shield",
			"Helmet", "Frida", "Fjord", "Saga", "Cove", "Runes",
			"Marching", "Olaf", "Axe", "Sail", "Dragon", "Troll",
			"Courage", "Battle"
		};
		for (int i = 0; i < words.Length; i++) {
			if (this.selectedString == Settings.GetText( words[i] )) {
				string achievmentName = "Word" + ( i + 1 );
				if (AchievmentController.AddProgress( achievmentName , 1 )) {
					MenusController.CreateQueuedMenu(
						() => {	new AchievmentGotMenu( achievmentName );});
				}
				break;
			}
		}
	}
	//бежим по найденному слову, выбираем кубики. Полуповторяет методы Select и SelectFalse
	private void SelectWordFound(List<Vector2> wordToSelect, bool isHint = false) {
		if (wordToSelect == null)
			return;
		if (isHint) {
			Debug.Log( isHint + " " + UpdateController.timeSinceLevelLoad );
			if (selected.Count > 0 || selectedFalse.Count > 0 || isSelectingCell)
				return;
		}
		float delay = 0.2f;
		Forbid( "SelectWordFound" );
		if (isHint)
			for (int i = 0; i < wordToSelect.Count; i++) {
				// The tile is read when scheduled, and declaring it inside the loop gives each
				// timer its own tile.
				GUILetter toSelect = objects[(int)wordToSelect[i].x][(int)wordToSelect[i].y];
				UpdateController.Timer( delay * i,
					() => {
						SelectFalse( toSelect );
					} );
			}
		else
			for (int i = 0; i < wordToSelect.Count; i++) {
				GUILetter toSelect = objects[(int)wordToSelect[i].x][(int)wordToSelect[i].y];
				UpdateController.Timer( delay * i,
					() => {
						Select( toSelect );
					} );
			}

		// Cleanup runs 1 s after the last step, so a 4-tile path is cleared at 1.8 s; the
		// SelectWordFound lock is held until then, and the non-hint path ends with
		// DestroySelection(false), so no tiles are removed.
		if (isHint)
			UpdateController.Timer( delay * wordToSelect.Count + 1,
				() => {
					DestroySelectionFalse();
					Allow( "SelectWordFound" );
				} );
		else
			UpdateController.Timer( delay * wordToSelect.Count + 1,
				() => {
					DestroySelection( false );
					Allow( "SelectWordFound" );
				} );
	}
    //эффект бомбы
    private void Bomb(int x, int y) {
		selected = new List<GUILetter>();
		Forbid( "Bomb" );
		Vector2 s = new Vector2( -CameraController.widthInMeters / 2 - 1, objects[x][y].positionInMeters.y );
		Vector2 e = new Vector2( CameraController.widthInMeters / 2 + 1, objects[x][y].positionInMeters.y );
		LightningController.Attack( s, e, -1.5f, 0.5f );

		UpdateController.Timer( 0,
				() => {
					Allow( "Bomb" );
					for (int i = 0; i < width; i++) {
						if (objects[i][y].letter == "-" || objects[i][y].letter.Contains( "shield" ))
							continue;
						selected.Add( objects[i][y] );
					}
					RemoveWord();
				} );
	}
    //логика перетасовки слов
	private bool FindWordsInList(int length, ref List<KeyValuePair<char,int>> lettersList, ref List<string> words, int state, string found = "", bool isFirst = true) {
		if (WordsController.instance.NextState( state, ' ' ) != -1 && found.Length >= 3) {
			words.Add( found );
			return true;
		}
		if (length == 0)
			return false;
		for (int j = 0; j < lettersList.Count; j++) {
			if (lettersList[j].Value <= 0)
				continue;
			lettersList[j] = new KeyValuePair<char, int>( lettersList[j].Key, lettersList[j].Value - 1 );
			int state1 = WordsController.instance.NextState( state, lettersList[j].Key );
			if (state1 != -1) {
				// Below the top level a success returns at once without restoring the count, so
				// the found word's letters stay taken from lettersList.
				if ( FindWordsInList( length - 1, ref lettersList, ref words, state1, found + lettersList[j].Key, false ) ) {
					if (!isFirst)
						return true;
					// At the top level the extra decrement cancels the restore below, so the
					// word's first letter also stays taken and the search moves on to the next
					// starting letter.
					lettersList[j] = new KeyValuePair<char, int>( lettersList[j].Key, lettersList[j].Value -1 );
				}
			}
			lettersList[j] = new KeyValuePair<char, int>( lettersList[j].Key, lettersList[j].Value +1 );
		}
		return false;
	}
    //типы кубиков 
	private bool IsNormalLetter(string letter) {
		if (letter == "-")
			return false;
		if (letter == " ")
			return false;
		if (letter.Contains( "shield" ))
			return false;
		return true;
	}
    //Перетасовка букв
	private void Swap() {
		map = new List<List<string>>();
		for (int i = 0; i < width; i++) {
			map.Add( new List<string>() );
			for (int j = 0; j < height; j++) {
				map[i].Add( " " );
			}
		}
		//собираем информацию для перетасовки
		Dictionary<char, int> lettersCount = new Dictionary<char, int>();
		Dictionary<char, List<GUILetter>> mapGUIByChars = new Dictionary<char, List<GUILetter>>();
		for (int i = 0; i < width; i++) {
			for (int j = 0; j < height; j++) {
				if (IsNormalLetter( objects[i][j].letter )) {
					lettersCount[objects[i][j].letter[0]] = (lettersCount.ContainsKey( objects[i][j].letter[0] ) ? lettersCount[objects[i][j].letter[0]] + 1 : 1);
				} else {
					map[i][j] = objects[i][j].letter;
				}
				// Every tile, fixed or not, is grouped by the first character of its letter, so
				// the final loop can hand each cell a tile of the right character.
				if (mapGUIByChars.ContainsKey( objects[i][j].letter[0] )) {
					mapGUIByChars[objects[i][j].letter[0]].Add( objects[i][j] );
				} else {
					mapGUIByChars.Add( objects[i][j].letter[0], new List<GUILetter>() );
					mapGUIByChars[objects[i][j].letter[0]].Add( objects[i][j] );
				}
			}
		}
		//перетасовываем слова в простом массиве
		List<KeyValuePair<char,int>> lettersCountSorted = new List<KeyValuePair<char, int>>();
		List<string> words = new List<string>();
		foreach (KeyValuePair<char, int> kvp in lettersCount) {
			lettersCountSorted.Add( new KeyValuePair<char, int>( kvp.Key, kvp.Value ) );
		}
		// A length of 4 limits the search to words of 3 or 4 letters, starting from the same state
		// as IsHereAWord.
		FindWordsInList( 4, ref lettersCountSorted, ref words, WordsController.instance.NextState( 0, ' ' ) );

		//раскидываем слова случайно по матрице
		List<Vector2> mapCoords = new List<Vector2>();
        for (int i = 0; i < width; i++)
            for (int j = 0; j < height; j++)
                mapCoords.Add(new Vector2(i, j));
        mapCoords = RandomShuffle(mapCoords);
		wordToFind4 = null;
		wordToFind3 = null;

        foreach (string word in words) {
			bool containThisWord = false;
			for (int i = 0; i < mapCoords.Count && !containThisWord; i++) {
                List<Vector2> sW = SetWord((int)mapCoords[i].x, (int)mapCoords[i].y, word);
				if (sW != null) {
					if (wordToFind4 == null || sW.Count > wordToFind4.Count)
						wordToFind4 = sW;
					if (wordToFind3 == null || sW.Count < wordToFind3.Count)
						wordToFind3 = sW;
					containThisWord = true;
                }
			}
            //возвращаем слова, которые не удалось разместить
			if (!containThisWord) {
				foreach (char c in word) {
					for (int j = 0; j < lettersCountSorted.Count; j++) {
						if (lettersCountSorted[j].Key == c) {
							lettersCountSorted[j] = new KeyValuePair<char, int>( c, lettersCountSorted[j].Value + 1 );
						}
					}
				}
			}
		}
		//заполняем оставшиеся блоки
		List<String> shuffle = new List<String>();
		foreach (KeyValuePair<char, int> kvp in lettersCountSorted) {
			for (int i = 0; i < kvp.Value; i++)
				shuffle.Add( kvp.Key.ToString() );
		}
		shuffle = RandomShuffle( shuffle );
		// Free cells in map always match the letters left in shuffle, as placed words take one
		// letter per cell they fill.
		int count = 0;
		for (int i = 0; i < width; i++) {
			for (int j = 0; j < height; j++) {
				if (map[i][j] == " ") {
					map[i][j] = shuffle[count];
					count++;
				}
			}
		}
        for (int i = 0; i < width; i++) {
			for (int j = 0; j < height; j++) {
				// Takes the last tile of the matching group; tiles keep their type and coolness
				// and jump to the new cell without animation.
				objects[i][j] = mapGUIByChars[map[i][j][0]][mapGUIByChars[map[i][j][0]].Count - 1];
				mapGUIByChars[map[i][j][0]].RemoveAt( mapGUIByChars[map[i][j][0]].Count - 1 );
				objects[i][j].positionInMeters = GetPosition( i, j );
			}
		}
	}
    //поиск найти хоть одно слово любой длины
    private void FindWord() {
        List<Vector2> mapCoords = new List<Vector2>();
        for (int i = 0; i < width; i++)
            for (int j = 0; j < height; j++)
                mapCoords.Add(new Vector2(i, j));
        mapCoords = RandomShuffle(mapCoords);
		wordToFind4 = null;
		wordToFind3 = null;
		List<Vector2> words;
        foreach (Vector2 c in mapCoords) {
            words = IsHereAWord((int)c.x, (int)c.y);
            if (words != null) {
				if (wordToFind4 == null || wordToFind4.Count < words.Count)
					wordToFind4 = words;
				if (wordToFind3 == null || words.Count < wordToFind3.Count)
					wordToFind3 = words;
                return;
            }
        }
		Debug.Log( "OMG NO WORDS CALL A POLICE!!" );
    }
    //заполняет клетки случайными буквами, пока среди них не найдется слово
    private void SetLettersToBeAWord(List<Vector2> toSet) {
        for (int it = 0; it < 200; it++) {
            for (int i = 0; i < toSet.Count; i++)
            {
                objects[(int)toSet[i].x][(int)toSet[i].y].letter = RandomLetter();
            }
            List<Vector2> isWord = new List<Vector2>();
            for (int i = 0; i < toSet.Count; i++)
            {
                isWord = IsHereAWord((int)toSet[i].x, (int)toSet[i].y);
                if (isWord != null)
                {
                    return;
                }
            }
        }
		Debug.Log( "OMG NO WORDS CALL A POLICE!!" );

    }
    //находит слова любой длины
    private List<Vector2> IsHereAWord(int x, int y) {
		map = new List<List<string>>();
		for (int i = 0; i < width; i++) {
			map.Add( new List<string>() );
			for (int j = 0; j < height; j++) {
				map[i].Add( " " );
			}
		}
		return IsHereAWord(x,y, WordsController.instance.NextState(0,' '));
	}
    //находит слова длиной 3/4/5
	private List<Vector2> IsHereAWord(int x, int y, int state, int length = 0, string word = "") {
		List<Vector2> ans = new List<Vector2>();

		// This check comes before the length cap, so words of 3, 4 or 5 letters are accepted; the
		// empty list signals success and the callers add cells in front of it.
		if (length >= 3) {
			if (WordsController.instance.NextState( state, ' ' ) != -1)
				return ans;
		}
		if (length >= 5)
			return null;
		map[x][y] = string.Empty;

		for (int fromX = -1; fromX <= 1; fromX++) {
			if (x + fromX < 0 || x + fromX >= width)
				continue;
			for (int fromY = -1; fromY <= 1; fromY++) {
				if (fromX == fromY && fromX == 0)
					continue;
				if (y + fromY < 0 || y + fromY >= height)
					continue;
				if (map[x + fromX][y + fromY] == " " && IsNormalLetter( objects[x + fromX][y + fromY].letter )) {
					int state1 = WordsController.instance.NextState( state, objects[x + fromX][y + fromY].letter[0] );
					ans = (state1 == -1 ? null : IsHereAWord( x + fromX, y + fromY, state1, length + 1, word + objects[x + fromX][y + fromY].letter ));
					if (state1 != -1 && ans != null) {
						ans.Insert( 0, new Vector2( x + fromX, y + fromY ) );
						return ans;
					}
				}
			}
		}

		// Unmarks the cell on a dead end so other branches may pass through it.
		map[x][y] = " ";

		return null;
	}
    //только с вероятностями
	private string RandomLetter() {
		return WordsController.instance.LetterByChance();
	}
    //правда ли?
	private bool IsWord(string word, int checkedCount = 0) {
		if (checkedCount >= word.Length)
			return word.Length > 2 && WordsController.instance.Contains( word );
		string newWord;
		while (word[checkedCount] == '☺') {
			string left = (checkedCount == 0 ? string.Empty : word.Substring( 0, checkedCount ));
			string right = (checkedCount == word.Length - 1 ? string.Empty : word.Substring( checkedCount + 1, word.Length - checkedCount - 1 ));
			for (int i = 0; i < WordsController.instance.lettersByChance.Count; i++) {
				newWord = left + WordsController.instance.lettersByChance[i] + right;
				if (IsWord( newWord ,checkedCount + 1 ))
					return true;
			}
			return false;
		}
		return IsWord( word ,checkedCount + 1 );
		
	}
    //true, если буквы рядом
	private bool IsNear(GUILetter a, GUILetter b) {
		// Tiles sit 3.5 m apart, about 4.95 m diagonally and 7 m two cells away, so the 5.4 m
		// limit accepts exactly the eight neighbours.
		return Vector2.Distance( a.positionInMeters, b.positionInMeters ) < 5.4f;
	}
    //выделение кубика
	private void Select(GUILetter obj) {
		//Выделить букву в селектед или не реагировать, если состоится победа
		if (isSelectingCell) {
			// In cell mode the trace is replaced by this one tile, and nothing is drawn.
			if (selected.Count > 0)
				selected.Clear();
			selectedString = string.Empty;
			selected.Add( obj );
			return;
		}
		if (selected.Contains( obj )) {
			//Удалить все после найденной буквы селектед в стринг и групе и выделить всё остальное, если не пустая все последующие
			if (selected.Count >= 2 && obj != selected[selected.Count - 1]) {
				for (int i = selected.Count - 1; obj != selected[i]; i--) {
					DeSelect( selected[i] );
					selected.RemoveAt( i );
					selectedString = selectedString.Remove( selectedString.Length - 1 );

					selectedArrows[selectedArrows.Count - 1].Destroy();
					selectedArrows.RemoveAt( selectedArrows.Count - 1 );

					selectedLines[selectedLines.Count - 1].Destroy();
					selectedLines.RemoveAt( selectedLines.Count - 1 );

					selectedWhite[selectedWhite.Count - 1].Destroy();
					selectedWhite.RemoveAt( selectedWhite.Count - 1 );
				}
				if (IsWord( selectedString )) {
					foreach (GUILetter gui in selected) 
						gui.texture = GUILetter.selectedTexture;
					AudioController.instance.CreateAudio( "SelectedWord" );
				}
			}
		} else {
			//Добавить в стринг всё, чтобы только не попадались знаки - и пробел
			//рисуем стрелочки
			if (( selected.Count < 1 || IsNear( selected[selected.Count - 1], obj ) )) {
				// Tracing takes over from a hint being shown: its letters leave the string.
				if (selected.Count < 1 && selectedFalse.Count > 0)
					DestroySelectionFalse();
				AudioController.instance.CreateAudio( "SelectedLetter" );
				selectedString += obj.letter;
				obj.sizeInMeters = new Vector2( 3.5f, 3.5f ) * 0.9f;
				selected.Add( obj );
				selectedWhite.Add( CreateSelectedWhite( selected[selected.Count - 1] ) );
				if (selected.Count > 1) {
					selectedArrows.Add( CreateSelectedArrow( selected[selected.Count - 2],
						-GetMatrixPosition( selected[selected.Count - 1] ) + GetMatrixPosition( selected[selected.Count - 2] ) ) );
					selectedLines.Add( CreateSelectedLine( selected[selected.Count - 2],
						-GetMatrixPosition( selected[selected.Count - 1] ) + GetMatrixPosition( selected[selected.Count - 2] ) ) );
				}
				if (IsWord( selectedString )) {
					foreach (GUILetter gui in selected)
						gui.texture = GUILetter.selectedTexture;
					AudioController.instance.CreateAudio( "SelectedWord" );
				}
			}
		}
		// Only a complete word keeps the highlight texture; any other string returns every traced
		// tile to its normal look.
		if (!IsWord( selectedString )) {
			foreach (GUILetter gui in selected)
				gui.SetTexture();
		}
	}
    //выделение буквы подсказки. Частично повторяет логику обычного выделения пальцем (выше)
	private void SelectFalse(GUILetter obj) {
		// The hint adds letters only to a string of its own, not to a word the player traces.
		if (isSelectingCell || selectedFalse.Count == 0 && selectedString.Length > 0)
			return;
		if (selectedFalse.Contains( obj )) {
			//Удалить все после найденной буквы селектед в стринг и групе и выделить всё остальное, если не пустая все последующие
			if (selectedFalse.Count >= 2 && obj != selectedFalse[selectedFalse.Count - 1]) {
				for (int i = selectedFalse.Count - 1; obj != selectedFalse[i]; i--) {
					DeSelect( selectedFalse[i] );
					selectedFalse.RemoveAt( i );
					selectedString = selectedString.Remove( selectedString.Length - 1 );
					selectedArrowsFalse[selectedArrowsFalse.Count - 1].Destroy();
					selectedArrowsFalse.RemoveAt( selectedArrowsFalse.Count - 1 );
					selectedLinesFalse[selectedLinesFalse.Count - 1].Destroy();
					selectedLinesFalse.RemoveAt( selectedLinesFalse.Count - 1 );
					selectedWhiteFalse[selectedWhiteFalse.Count - 1].Destroy();
					selectedWhiteFalse.RemoveAt( selectedWhiteFalse.Count - 1 );
				}
			}
		} else {
			//Добавить в стринг всё, чтобы только не попадались знаки - и пробел
			//рисуем стрелочки
			if (( selectedFalse.Count < 1 || IsNear( selectedFalse[selectedFalse.Count - 1], obj ) )) {
				selectedString += obj.letter;
				obj.sizeInMeters = new Vector2( 3.5f, 3.5f ) * 0.9f;
				selectedFalse.Add( obj );
				selectedWhiteFalse.Add( CreateSelectedWhite( selectedFalse[selectedFalse.Count - 1] ) );
				if (selectedFalse.Count > 1) {
					selectedArrowsFalse.Add( CreateSelectedArrow( selectedFalse[selectedFalse.Count - 2],
						-GetMatrixPosition( selectedFalse[selectedFalse.Count - 1] ) + GetMatrixPosition( selectedFalse[selectedFalse.Count - 2] ) ) );
					selectedLinesFalse.Add( CreateSelectedLine( selectedFalse[selectedFalse.Count - 2],
						-GetMatrixPosition( selectedFalse[selectedFalse.Count - 1] ) + GetMatrixPosition( selectedFalse[selectedFalse.Count - 2] ) ) );
				}
			}
		}
		if (IsWord( selectedString )) {
			foreach (GUILetter gui in selectedFalse)
				gui.texture = GUILetter.selectedTexture;
		} else {
			foreach (GUILetter gui in selectedFalse)
				gui.SetTexture();
		}

	}
    //отмена буквы
	private void DeSelect(GUILetter obj) {
		obj.sizeInMeters = new Vector2 ( 3.5f, 3.5f );
		obj.SetTexture();
	}
    //тип буквы
	private GUILetter.Type LetterTypeByChance() {
		int sum = 0;
		for (int i = 0; i < 3; i++)
			sum += Settings.levelTargets.targets[(LevelTargets.LevelTarget)i];
		int x = UnityEngine.Random.Range( 0, sum );
		if (x < Settings.levelTargets.targets[GameController.LevelTargets.LevelTarget.Standart])
			return GUILetter.Type.Standart;
		x -= Settings.levelTargets.targets[GameController.LevelTargets.LevelTarget.Standart];
		if (x < Settings.levelTargets.targets[GameController.LevelTargets.LevelTarget.Ice])
			return GUILetter.Type.Ice;
		x -= Settings.levelTargets.targets[GameController.LevelTargets.LevelTarget.Ice];
		if (x < Settings.levelTargets.targets[GameController.LevelTargets.LevelTarget.Legend])
			return GUILetter.Type.Legend;
		x -= Settings.levelTargets.targets[GameController.LevelTargets.LevelTarget.Legend];
		return GUILetter.Type.Standart;
	}

    //создание новой буквы
	private GUILetter CreateLetter(int x, int y, string letterValue) {
		GUILetter letter = new GUILetter(LetterTypeByChance());
		letter.layer = -3;
		letter.OnButtonDownOver = () => {
			if (!IsNormalLetter( letter.letter ))
				return;
			Select( letter );
		};
		letter.sizeInMeters = new Vector2( 3.5f, 3.5f );
		letter.positionInMeters = GetPosition( x, y );
		letter.letter = letterValue;
		return letter;
	}
    //перетасовка массива
	private static List<T> RandomShuffle<T>(List<T> array) {
		T temporaryValue;
		int randomIndex;
		for (int currentIndex = array.Count; currentIndex != 0;) {
			randomIndex = (int)Mathf.Floor( UnityEngine.Random.value * currentIndex );
			currentIndex -= 1;
			temporaryValue = array[currentIndex];
			array[currentIndex] = array[randomIndex];
			array[randomIndex] = temporaryValue;
		}
		return array;
	}
    //раскладываем слова в матрице
	private void SetWords() { 
		map = new List<List<string>>();
		for (int i = 0; i < width; i++) {
			map.Add( new List<string>() );
			for (int j = 0; j < height; j++) {
				map[i].Add( ( IsNormalLetter( objects[i][j].letter ) ? " " : objects[i][j].letter ) );
			}
		}
        List<Vector2> mapCoords = new List<Vector2>();
        for (int i = 0; i < width; i++)
            for (int j = 0; j < height; j++)
                mapCoords.Add(new Vector2(i, j));
        mapCoords = RandomShuffle(mapCoords);
		wordToFind3 = null;
		wordToFind4 = null;
        for (int i = 0; i < mapCoords.Count; i++) {
			string word = string.Empty;
			do { word = WordsController.instance.RandomWord();
			} while (word.Length > 5 || word.Length < 3);
			if (UnityEngine.Random.value > Settings.wordsToAddOnStart)
				continue;
			List<Vector2> wordWasAdded = SetWord((int)mapCoords[i].x, (int)mapCoords[i].y, word);
			if (wordWasAdded != null) {
					if (wordToFind4 == null || wordWasAdded.Count > wordToFind4.Count)
						wordToFind4 = wordWasAdded;
					if (wordToFind3 == null || wordWasAdded.Count < wordToFind3.Count)
						wordToFind3 = wordWasAdded;
				}
		}

		for (int i = 0; i < width; i++) {
			for (int j = 0; j < height; j++) {
				if (map[i][j] != " ")
					objects[i][j].letter = map[i][j];
			}
		}
	}
    //Определяем слово в карте
	private List<Vector2> SetWord(int x, int y, string word) {
		//если буква на карте установлена
		string old = map[x][y];
		if (old != " ")
			return null;
		List<Vector2> ans = new List<Vector2>();
		map[x][y] = word[0] + string.Empty;
		if (word.Length == 1) {
			ans.Add( new Vector2( x, y ) );
			return ans;
		}
		List<KeyValuePair<int,int>> mapCorrods = new List<KeyValuePair<int,int>>();

		for (int fromX = -1; fromX <= 1; fromX++) {
			if (x + fromX < 0 || x + fromX >= width)
				continue;
			for (int fromY = -1; fromY <= 1; fromY++) {
				if (fromX == fromY && fromX == 0)
					continue;
				if (y + fromY < 0 || y + fromY >= height)
					continue;
				if (map[x + fromX][y + fromY] == " ") {
					mapCorrods.Add( new KeyValuePair<int, int>(x + fromX,  y + fromY ));
				}
			}
		}
		mapCorrods = RandomShuffle( mapCorrods );
		for (int i = 0; i < mapCorrods.Count; i++) {
			ans = SetWord( mapCorrods[i].Key, mapCorrods[i].Value, word.Substring( 1 ) );
			if (ans != null) {
				ans.Insert( 0, new Vector2( x, y ) );
				return ans;
			}
		}
		//если тупик
		map[x][y] = old;
		return null;
	}


	/// <summary>
	/// Negating x turns the grid step into the world direction from the previous tile to the new
	/// one: from (2, 3) to (3, 3) the step (-1, 0) becomes (1, 0) and the arrow points right; to
	/// (2, 2) it stays (0, 1) and points up.
	/// </summary>
	private GUIObject CreateSelectedArrow(GUILetter target, Vector2 direction) {
		GUIImage guii = new GUIImage();
		guii.layer = -2;
		guii.texture = ResourcesController.Load( "Textures/Interface/Gameplay/SelectionArrow" ) as Texture;
		guii.sizeInMeters = new Vector2( -1, -1 );
		direction = new Vector2( -direction.x, direction.y );
		if (direction == new Vector2( 1, 0 )) {
			// Arrows sit 1.5 m from the previous tile's centre, or 1.07 m along each axis on
			// diagonals, about the same distance.
			guii.positionInMeters = target.positionInMeters + new Vector2( 1.5f, 0 );
		} else if (direction == new Vector2( -1, 0 )) {
			guii.Mirror( true, false );
			guii.positionInMeters = target.positionInMeters - new Vector2( 1.5f, 0 );
		} else if (direction == new Vector2( 1, 1 )) {
			guii.rotation = 45;
			guii.positionInMeters = target.positionInMeters + new Vector2( 1.07f, 1.07f );
		} else if (direction == new Vector2( -1, -1 )) {
			guii.rotation = 225;
			guii.positionInMeters = target.positionInMeters - new Vector2( 1.07f, 1.07f );
		} else if (direction == new Vector2( 1, -1 )) {
			guii.rotation = -45;
			guii.positionInMeters = target.positionInMeters + new Vector2( 1.07f, -1.07f);
		} else if (direction == new Vector2( -1, 1 )) {
			guii.rotation = -225;
			guii.positionInMeters = target.positionInMeters - new Vector2( 1.07f, -1.07f);
		} else if (direction == new Vector2( 0, 1 )) {
			guii.rotation = 90;
			guii.positionInMeters = target.positionInMeters + new Vector2( 0, 1.5f );
		} else if (direction == new Vector2( 0, -1 )) {
			guii.rotation = -90;
			guii.positionInMeters = target.positionInMeters - new Vector2( 0, 1.5f );
		}
		return guii;

	}
	/// <summary>
	/// Uses the direction mapping of CreateSelectedArrow with a 3 m segment, or 4 m on diagonals,
	/// centred half its length from the previous tile.
	/// </summary>
	private GUIObject CreateSelectedLine(GUILetter target, Vector2 direction) {
		GUIImage guii = new GUIImage( "Textures/Interface/Gameplay/SelectionLine", -3.5f, new Vector2(), new Vector2( 3, -1 ), false );
		direction = new Vector2( -direction.x, direction.y );
		if (direction == new Vector2( 1, 0 )) {
			guii.positionInMeters = target.positionInMeters + new Vector2( guii.sizeInMeters.x, 0 ) / 2;
		} else if (direction == new Vector2( -1, 0 )) {
			guii.positionInMeters = target.positionInMeters - new Vector2( guii.sizeInMeters.x, 0 ) / 2;
		} else if (direction == new Vector2( 1, 1 )) {
			guii.rotation = 45;
			guii.sizeInMeters = new Vector2( 4, -1 );
			guii.positionInMeters = target.positionInMeters + new Vector2( guii.sizeInMeters.x, guii.sizeInMeters.x ) / 2;
		} else if (direction == new Vector2( -1, -1 )) {
			guii.rotation = 225;
			guii.sizeInMeters = new Vector2( 4, -1 );
			guii.positionInMeters = target.positionInMeters - new Vector2( guii.sizeInMeters.x, guii.sizeInMeters.x ) / 2;
		} else if (direction == new Vector2( 1, -1 )) {
			guii.rotation = -45;
			guii.sizeInMeters = new Vector2( 4, -1 );
			guii.positionInMeters = target.positionInMeters + new Vector2( guii.sizeInMeters.x, -guii.sizeInMeters.x ) / 2;
		} else if (direction == new Vector2( -1, 1 )) {
			guii.rotation = -225;
			guii.sizeInMeters = new Vector2( 4, -1 );
			guii.positionInMeters = target.positionInMeters - new Vector2( guii.sizeInMeters.x, -guii.sizeInMeters.x ) / 2;
		} else if (direction == new Vector2( 0, 1 )) {
			guii.rotation = 90;
			guii.positionInMeters = target.positionInMeters + new Vector2( 0, guii.sizeInMeters.x ) / 2;
		} else if (direction == new Vector2( 0, -1 )) {
			guii.rotation = -90;
			guii.positionInMeters = target.positionInMeters - new Vector2( 0, guii.sizeInMeters.x ) / 2;
		}
		return guii;

	}
    //белые ячейки выделения
    private GUIObject CreateSelectedWhite(GUILetter target) {
		GUIButtonAlpha guiw = new GUIButtonAlpha();
		guiw.layer = -2.5f;
		guiw.texture = ResourcesController.Load( "Textures/Interface/Gameplay/WhiteSelection" ) as Texture;
		guiw.sizeInMeters = new Vector2( -1, -1 );
		guiw.positionInMeters = target.positionInMeters;
		guiw.isClickable = false;
		guiw.color = selectedWhiteColor;
		return guiw;
	}
    //обновление
	private void FixedUpdate(float deltaTime) {
		for (int i = updatables.Count - 1; i >= 0; i--)
			updatables[i].Update( deltaTime );
		// The moveObjects lock is raised every tick and cleared only once no animation remains,
		// which keeps the hint timer and sliding paused while tiles move.
		Forbid( "moveObjects" );
		for (int i = moveObjects.Count - 1; i >= 0; i--) {
			if (!moveObjects[i].Update( deltaTime ))
				moveObjects.RemoveAt( i );
		}
		if (moveObjects.Count <= 0)
			Allow( "moveObjects" );

		if (isSelectedWhiteColorUp && selectedWhiteColor.a <= 1) {
			// Alpha moves by 0.015 per fixed step, so a full swing between 0 and 1 takes about 67
			// steps.
			selectedWhiteColor += new Color( 0, 0, 0, 0.015f );
			if (selectedWhiteColor.a >= 1)
				isSelectedWhiteColorUp = !isSelectedWhiteColorUp;
		}
		if (!isSelectedWhiteColorUp && selectedWhiteColor.a >= 0) {
			selectedWhiteColor -= new Color( 0, 0, 0, 0.015f );
			if (selectedWhiteColor.a <= 0)
				isSelectedWhiteColorUp = !isSelectedWhiteColorUp;
		}
		foreach (GUIObject guio in selectedWhite)
			guio.color = selectedWhiteColor;
	}
	private void Update(float deltaTime) {

		foreach (List<GUILetter> li in objects)
			foreach (GUILetter l in li)
				l.Update( deltaTime );

		//через время показывает возможное слово
		if (timeIdle >= (idlesCount >= Settings.hintCooldowns.Count ? Settings.hintCooldowns[Settings.hintCooldowns.Count - 1] : Settings.hintCooldowns[idlesCount])) {
			if (selected.Count > 0) {
				// While the player is tracing, the idle time is set 1 s short of the threshold, so
				// the hint is tried again about a second after the trace ends.
				timeIdle = (idlesCount >= Settings.hintCooldowns.Count ? Settings.hintCooldowns[Settings.hintCooldowns.Count - 1] : Settings.hintCooldowns[idlesCount]) - 1;
			} else {
				SelectWordFound( wordToFind3, true );
				timeIdle = 0;
				idlesCount++;
			}
		}
		//esc
		if (Input.GetKeyDown( KeyCode.Escape ) && !MenusController.RemoveMenus() ) {
			ScenePassageController.instance.LoadScene<SelectLocationController>( (VoidVoid a) => { Destroy(); a(); } );
		}
		AnimationController.Update( deltaTime );
		if (!IsForbidden()) {
			timeIdle += deltaTime;
			SlideController.frictionDelta = CameraController.widthInMeters / Screen.width;
			SlideController.instance.Update( deltaTime );
		}
	}
	/// <summary>
	/// Used by the scene-load callbacks before they call on, releasing the tiles, the pooled
	/// letters, every pending timer and the level music.
	/// </summary>
	public void Destroy() {
		for (int i = 0; i < width; i++)
			for (int j = 0; j < height; j++)
				objects[i][j].Destroy();
		GamePullController.Destroy();
		UpdateController.StopAllTimers();
		if (gameMusic != null)
			AudioController.instance.RemoveAudio( gameMusic );
		gameMusic = null;
	}
}
