using UnityEngine;
using Actions;

/// <summary>
/// The main menu: its theme music, Play to the map, and Options, whose first button shows the
/// credits. Escape closes the open menus.
/// </summary>
public class MainMenuController {
	public static MainMenuController instance;
	public GameObject themeMusic;

	public MainMenuController() {
		// The theme is music, kept across scenes (the game pauses it), so the last one goes first.
		if (instance != null)
			AudioController.instance.RemoveAudio(instance.themeMusic);
		instance = this;
		UpdateController.toUpdate = Update;
		Settings.scene = Settings.Scene.Menu;
		new GUIController();
		CameraController.ResizeCamera(21.6f, true);
		themeMusic = AudioController.instance.CreateAudio("theme", true, true);

		new GUIImage("Textures/Interface/MainMenu/Background", -8f, new Vector2(0f, 0f), new Vector2(-1f, -1f), true);
		CreateButton("Play", new Vector2(0f, 2f), () => {
			ScenePassageController.instance.LoadScene<SelectLocationController>((a) => { a(); });
		});
		CreateButton("Options", new Vector2(0f, -2f), () => {
			new OptionsMenu("Authors", "Back", () => {
				MenusController.RemoveMenus();
				new AuthorsMenu();
			});
		});
	}

	private void CreateButton(string text, Vector2 position, VoidVoid onClick) {
		GUIButton button = new GUIButton("Textures/Interface/Button", -4f, position, new Vector2(-1f, -1f), true);
		button.OnButtonDown = () => { button.textureName = "Textures/Interface/ButtonPushed"; };
		button.OnButtonUp = () => { button.textureName = "Textures/Interface/Button"; };
		button.OnClick = () => {
			AudioController.instance.CreateAudio("Click");
			onClick();
		};
		new GUIText(text, -3.9f, position, new Vector2(0.25f, 0.25f), GUIText.FontName.Font5, false, TextAnchor.MiddleCenter, true);
	}

	private void Update(float deltaTime) {
		if (Input.GetKeyDown(KeyCode.Escape))
			MenusController.RemoveMenus();
	}
}
