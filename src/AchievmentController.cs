/*
 * Tracks achievement progress in PlayerPrefs and builds the scrollable achievements screen.
 * AddProgress and AddProgressToGroup add to a counter stored under "AchievmentProgress" plus the
 * achievement name, then call CheckProgress. CheckProgress compares that counter with a threshold
 * for each name. The first time the threshold is met, it sets "AchievmentState" plus the name to 1
 * and adds GetReward's amount to Settings.money. The constructor sets up the menu scene and hooks
 * Update into UpdateController, then Create draws one line per achievement in a fixed order.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Named, initially empty list of textures.
/// </summary>
public class TextureList{
	public List<Texture> textures;
	public string name;
	public TextureList(string name_){
		name = name_;
		textures = new List<Texture>();
	}
}
public class AchievmentController {

	/// <summary>
	/// Sizes only the slide range; Create builds 20+6+7+7+5+5 = 50 lines, so this value has to
	/// equal that total for the scroll limit to match the content.
	/// </summary>
	const int achievmentsCount = 50;

	public static AchievmentController instance;
	/// <summary>
	/// Counts the lines drawn as unlocked; Create resets it and CreateAchievmentLine increments it.
	/// </summary>
	private static int gotAchievments;
	
	/// <summary>
	/// Static so that Update can move it to the camera position every frame.
	/// </summary>
	private static GUIObject background = null;
	
	public AchievmentController(){
		instance = this;

		// Replaces the previous scene's per-frame hooks before any of this screen's objects exist.
		UpdateController.toUpdate = Update;
		UpdateController.toFixedUpdate = null;
		
		Settings.scene = Settings.Scene.Menu;
		
		new GamePullController();
		new GUIController();
		CameraController.ResizeCamera(21.6f, false);

		// Lower slide bound is -(halfHeight - 5 - lineHeight * 50 - 24.75 - 3) and upper is
		// halfHeight; e.g. a half height of 10.8 and a 2 m line give -(10.8 - 5 - 100 - 27.75) =
		// 121.95.
		new SlideController(new Vector2(0, 0), new Vector2(-(CameraController.heightInMeters / 2f - 5f - ((Texture)ResourcesController.Load("Textures/Interface/SelectLevel/LevelLine", false)).height / GUIObject.pixelsInMeter * achievmentsCount - 24.75f - 3f), CameraController.heightInMeters / 2f), SlideController.Mode.Slide, 3);

		Create();
	}

	#region public
	/// <summary>
	/// Starts the counter at toAdd or adds to the stored value, so progress keeps growing even
	/// after unlocking; returns true only if this call unlocked it.
	/// </summary>
	public static bool AddProgress(string target, int toAdd){
		if(PlayerPrefs.HasKey("AchievmentProgress" + target)){
			PlayerPrefs.SetInt("AchievmentProgress" + target, PlayerPrefs.GetInt("AchievmentProgress" + target) + toAdd);
		} else {
			PlayerPrefs.SetInt("AchievmentProgress" + target, toAdd);
		}
		return CheckProgress(target);
	}
	/// <summary>
	/// Adds the same amount to every tier of a group: Standart 1-6, Ice 1-7, Legend 1-7 or Stars
	/// 1-5. It returns the highest tier unlocked by this call, or an empty string for no unlock or
	/// an unknown group. Example: Standart counters at 24 plus 30 give 54, so Standart1 (25) and
	/// Standart2 (50) both unlock and pay out, and "Standart2" is returned.
	/// </summary>
	public static string AddProgressToGroup(string group, int toAdd){
		string got = string.Empty;
		switch(group){
		case "Standart":
			for(int i = 1; i < 7; i++){
				if(AddProgress("Standart" + i, toAdd)){
					got = "Standart" + i;
				}
			}
			break;
		case "Ice":
			for(int i = 1; i < 8; i++){
				if(AddProgress("Ice" + i, toAdd)){
					got = "Ice" + i;
				}
			}
			break;
		case "Legend":
			for(int i = 1; i < 8; i++){
				if(AddProgress("Legend" + i, toAdd)){
					got = "Legend" + i;
				}
			}
			break;
		case "Stars":
			for(int i = 1; i < 6; i++){
				if(AddProgress("Stars" + i, toAdd)){
					got = "Stars" + i;
				}
			}
			break;
		}
		return got;
	}
	#endregion

	#region private
	/// <summary>
	/// Returns true only on the single call that first meets the threshold; names absent from the
	/// switch leave got false and never unlock.
	/// </summary>
	private static bool CheckProgress(string target){
		//check that key exist
		if(!PlayerPrefs.HasKey("AchievmentProgress" + target)){
			return false;
		}
		int progress = PlayerPrefs.GetInt("AchievmentProgress" + target);

		//check that achievment is not got yet
		bool got = IsAchievmentGot(target);
		// An unlocked achievement returns false here, so its reward can never be paid twice.
		if(got){
			return false;
		}

		//check if achievment is got
		switch(target){
		case "Word1":
		case "Word2":
		case "Word3":
		case "Word4":
		case "Word5":
		case "Word6":
		case "Word7":
		case "Word8":
		case "Word9":
		case "Word10":
		case "Word11":
		case "Word12":
		case "Word13":
		case "Word14":
		case "Word15":
		case "Word16":
		case "Word17":
		case "Word18":
		case "Word19":
		case "Word20":
			// Any progress of at least 1 unlocks these.
			got = progress >= 1;
			break;
		case "Standart1":
			got = progress >= 25;
			break;
		case "Standart2":
			got = progress >= 50;
			break;
		case "Standart3":
			got = progress >= 100;
			break;
		case "Standart4":
			got = progress >= 250;
			break;
		case "Standart5":
			got = progress >= 500;
			break;
		case "Standart6":
			got = progress >= 1000;
			break;
		case "Ice1":
			got = progress >= 10;
			break;
		case "Ice2":
			got = progress >= 20;
			break;
		case "Ice3":
			got = progress >= 50;
			break;
		case "Ice4":
			got = progress >= 100;
			break;
		case "Ice5":
			got = progress >= 200;
			break;
		case "Ice6":
			got = progress >= 500;
			break;
		case "Ice7":
			got = progress >= 1000;
			break;
		case "Legend1":
			got = progress >= 15;
			break;
		case "Legend2":
			got = progress >= 30;
			break;
		case "Legend3":
			got = progress >= 50;
			break;
		case "Legend4":
			got = progress >= 100;
			break;
		case "Legend5":
			got = progress >= 200;
			break;
		case "Legend6":
			got = progress >= 500;
			break;
		case "Legend7":
			got = progress >= 1000;
			break;
		case "Stars1":
			got = progress >= 5;
			break;
		case "Stars2":
			got = progress >= 25;
			break;
		case "Stars3":
			got = progress >= 50;
			break;
		case "Stars4":
			got = progress >= 100;
			break;
		case "Stars5":
			got = progress >= 300;
			break;
		case "Length1":
			got = progress >= 1;
			break;
		case "Length2":
			got = progress >= 1;
			break;
		case "Length3":
			got = progress >= 1;
			break;
		case "Length4":
			got = progress >= 1;
			break;
		case "Length5":
			got = progress >= 1;
			break;
		}
		
		// The state flag and the money are written together, once, on the unlocking call only.
		if(got){
			//reward
			PlayerPrefs.SetInt("AchievmentState" + target, 1);
			Settings.money += GetReward(target);
		}

		return got;
	}
	private static bool IsAchievmentGot(string target){
		if(PlayerPrefs.HasKey("AchievmentState" + target)){
			return (PlayerPrefs.GetInt("AchievmentState" + target) == 1);
		} else {
			return false;
		}
	}
	#endregion

	/// <summary>
	/// Draws the fixed chrome first, then one line per achievement; a line's list index decides its
	/// vertical position.
	/// </summary>
	private void Create(){
		background = new GUIImage(true);
		background.layer = -7;
		background.texture = (Texture)ResourcesController.Load("Textures/Interface/SelectLevel/Background", false);
		background.sizeInMeters = new Vector2(-1, -1);
		background.positionInMeters = new Vector2(0, 0);
		background.isClickable = false;

		new GUIImage("Textures/Interface/SelectLevel/TopBar", 540f, 115.5f, null, null, 922, 231, -2.5f);

		GUIButton options = new GUIButton("Textures/Interface/Options", null, 138f, 158f, null, 140f, 140f, -2, true, null, null, null, null);
		// The press and release handlers swap between the normal and pushed textures.
		options.OnButtonDown = () => {
			options.texture = (Texture)ResourcesController.Load("Textures/Interface/OptionsPushed", false);
		};
		options.OnButtonUp = () => {
			options.texture = (Texture)ResourcesController.Load("Textures/Interface/Options", false);
		};
		options.OnClick = () => {
			// The first callback closes menus and loads the location selection scene; the second
			// rebuilds the SlideController with the same range as the constructor.
			new OptionsMenu("ToMap", "Back", () => {
				MenusController.RemoveMenus();
				ScenePassageController.instance.LoadScene<SelectLocationController>(
					a => {
						GamePullController.Destroy();
						a();
					}
				);
			}, () => {
				new SlideController(new Vector2(0, 0), new Vector2(-(CameraController.heightInMeters / 2f - 5f - ((Texture)ResourcesController.Load("Textures/Interface/SelectLevel/LevelLine", false)).height / GUIObject.pixelsInMeter * achievmentsCount - 24.75f - 3f), CameraController.heightInMeters / 2f), SlideController.Mode.Slide, 3);
			});
		};

		new GUIText(Settings.GetText("Achievments"), 240f, 100f, null, null, new Vector2(10, 10), GUIText.FontName.Font5, -2) {color = new Color(255, 255, 255)};

		// Reset here because each CreateAchievmentLine call that draws an unlocked line adds one.
		gotAchievments = 0;


		//Create achievments
		List<string> achievments = new List<string>();
		for(int i = 1; i <= 20; i++){//word
			achievments.Add("Word" + i);
		}
		for(int i = 1; i <= 6; i++){//standart
			achievments.Add("Standart" + i);
		}
		for(int i = 1; i <= 7; i++){//ice
			achievments.Add("Ice" + i);
		}
		for(int i = 1; i <= 7; i++){//legend
			achievments.Add("Legend" + i);
		}
		for(int i = 1; i <= 5; i++){//stars
			achievments.Add("Stars" + i);
		}
		for(int i = 1; i <= 5; i++){//length
			achievments.Add("Length" + i);
		}

		// Unlock state is read from PlayerPrefs only at build time, so unlocks made afterwards
		// appear only when the screen is rebuilt.
		for(int i = 0; i < achievments.Count; i++){
			CreateAchievmentLine(i, GetAchievmentIcon(achievments[i]), IsAchievmentGot(achievments[i]), GetReward(achievments[i]), GetAchievmentDescription(achievments[i]));
		}
	}
	private string GetAchievmentIcon(string target){
		return "Textures/Interface/Achievments/Got";
	}
	public static string GetAchievmentDescription(string target){
		return Settings.GetText(target + "Description");
	}
	/// <summary>
	/// Coin reward per achievement; any name not listed gets 1000.
	/// </summary>
	public static int GetReward(string target){
		switch(target){
		case"Word1":
			return 300;
		case"Word2":
			return 50;
		case"Word3":
			return 100;
		case"Word4":
			return 50;
		case"Word5":
			return 100;
		case"Word6":
			return 50;
		case"Word7":
			return 100;
		case"Word8":
			return 300;
		case"Word9":
			return 100;
		case"Word10":
			return 50;
		case"Word11":
			return 50;
		case"Word12":
			return 100;
		case"Word13":
			return 300;
		case"Word14":
			return 100;
		case"Word15":
			return 100;
		case"Word16":
			return 50;
		case"Word17":
			return 100;
		case"Word18":
			return 300;
		case"Word19":
			return 300;
		case"Word20":
			return 100;
		case"Standart1":
			return 20;
		case"Standart2":
			return 25;
		case"Standart3":
			return 50;
		case"Standart4":
			return 75;
		case"Standart5":
			return 100;
		case"Standart6":
			return 300;
		case"Ice1":
			return 10;
		case"Ice2":
			return 15;
		case"Ice3":
			return 30;
		case"Ice4":
			return 50;
		case"Ice5":
			return 75;
		case"Ice6":
			return 100;
		case"Ice7":
			return 300;
		case"Legend1":
			return 10;
		case"Legend2":
			return 20;
		case"Legend3":
			return 30;
		case"Legend4":
			return 50;
		case"Legend5":
			return 75;
		case"Legend6":
			return 100;
		case"Legend7":
			return 300;
		case"Stars1":
			return 10;
		case"Stars2":
			return 50;
		case"Stars3":
			return 75;
		case"Stars4":
			return 100;
		case"Stars5":
			return 300;
		case"Length1":
			return 10;
		case"Length2":
			return 30;
		case"Length3":
			return 50;
		case"Length4":
			return 100;
		case"Length5":
			return 300;
		}
		return 1000;
	}

	private void CreateAchievmentLine(int number, string icon, bool isGot, int reward, string description){
		float layerDelta = 2 - number / 100f;

		GUIImage line = new GUIImage(true);
		line.layer = -4 - layerDelta;
		line.texture = ResourcesController.LoadIgnore("Textures/Interface/Achievments/Line") as Texture;
		line.sizeInMeters = new Vector2(-1, -1);
		// y = halfHeight - 5 - h * (0.5 + number) - 0.5 * number, then shifted by (1, -2); e.g. h
		// = 2 and number 3 give halfHeight - 5 - 7 - 1.5 - 2 = halfHeight - 15.5.
		line.positionInMeters = new Vector2(0, CameraController.heightInMeters / 2 - 5f - line.sizeInMeters.y * (0.5f + number) - number * 0.5f) + new Vector2(1, -2);
		line.isStatic = true;

		new GUIText(description, -2 - layerDelta, line.positionInMeters + new Vector2(-5.4f, 1.4f), new Vector2(0.13f, 0.13f), GUIText.FontName.Font5, true);
		// Unlocked lines show the icon and a check mark; locked lines show a map tile and the
		// reward amount.
		if(isGot){
			new GUIImage(icon, -2 - layerDelta, line.positionInMeters - new Vector2(8.5f, 0), new Vector2(1340, 1405) / 250, true);
			new GUIImage("Textures/Interface/Achievments/Checked", -2 - layerDelta, line.positionInMeters + new Vector2(6.4f, 0), new Vector2(-1, -1), true);
			gotAchievments++;
		} else {
			GUIImage mapImage = new GUIImage(true);
			mapImage.layer = -2 - layerDelta;
			mapImage.texture = ResourcesController.Load("Textures/Interface/SelectLevel/SelectLevelMap", false) as Texture;
			// A scale of 0.2 with a v offset of 0.8 samples one fifth-by-fifth tile from the
			// top-left corner of the map texture.
			mapImage.gameObject.GetComponent<Renderer>().material.SetTextureScale("_MainTex", new Vector2(0.2f, 0.2f));
			mapImage.gameObject.GetComponent<Renderer>().material.SetTextureOffset("_MainTex", new Vector2(0, 0.8f));
			mapImage.sizeInMeters = new Vector2(-1, -1) / 5;
			mapImage.positionInMeters = line.positionInMeters - new Vector2(8.5f, 0);

			new GUIText(Settings.GetText("Reward"), -2 - layerDelta, line.positionInMeters + new Vector2(4.4f, 1.2f), new Vector2(0.13f, 0.13f), GUIText.FontName.Font5, true);
			new GUIImage("Textures/Interface/Achievments/Coin", -2 - layerDelta, line.positionInMeters + new Vector2(5f, -0.5f), new Vector2(-1, -1), true);
			new GUIText(reward.ToString(), -2 - layerDelta, line.positionInMeters + new Vector2(5.6f, -0.1f), new Vector2(0.13f, 0.13f), GUIText.FontName.Font5, true);
		}
	}

	/// <summary>
	/// Escape first tries to close open menus; the scene is left only when RemoveMenus returns
	/// false.
	/// </summary>
	private void Update(float deltaTime){
		if(Input.GetKeyDown(KeyCode.Escape)){
			if(!MenusController.RemoveMenus()){
				ScenePassageController.instance.LoadScene<SelectLocationController>(
					a => {
						GamePullController.Destroy();
						a();
					}
				);
			}
		}

		AnimationController.Update(deltaTime);

		// Meters per screen pixel, recomputed each frame; e.g. 12 m over 1080 px gives about
		// 0.0111.
		SlideController.frictionDelta = CameraController.widthInMeters / Screen.width;
		SlideController.instance.Update(deltaTime);

		// Keeps the background under the camera while the view slides.
		background.positionInMeters = CameraController.cameraPosition;
	}
}
