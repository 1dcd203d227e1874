/*
 * Builds a modal options window from GUI objects, lets the player cycle the language and toggle
 * vibration, music and sounds, and animates the window growing out of and shrinking back into the
 * camera center. The constructor records each object's base size and position, then a fixed-update
 * callback registered as "OptionsMenu" raises a shared scale factor by twice the step delta until
 * it reaches 1, and Scale applies that factor to every object. Destroy swaps the callback for
 * "OptionsMenuDestroying", which runs the factor back down and destroys the objects and the
 * dimming overlay once it reaches zero.
 */
using System.Collections.Generic;
using UnityEngine;

public class OptionsMenu
{
	/// <summary>
	/// Non-null only from construction of the newest menu until Destroy clears it.
	/// </summary>
	public static OptionsMenu instance = null;
	private List<GUIObject> objects;
	/// <summary>
	/// Base sizes and camera-relative offsets of each entry in objects, in the same order; Scale
	/// multiplies them by the current factor.
	/// </summary>
	private List<Vector2> sizes;
	private List<Vector2> positions;
	private Actions.VoidVoid onEnd;
	/// <summary>
	/// Full-screen overlay kept out of objects, so Scale never resizes it; its alpha follows the
	/// factor, capped at 0.7.
	/// </summary>
	private GUIObject black;
	/// <summary>
	/// Shared scale factor: rises from 0 while opening and falls from its clamped value to 0 while
	/// closing.
	/// </summary>
	private float allSize;

	/// <summary>
	/// firstAction and secondAction are the labels of the two wide buttons, onFirstAction runs when
	/// the first is clicked, _onEnd runs when Destroy starts, deltaLayer is subtracted from every
	/// layer value, and isShort leaves out the language arrows.
	/// </summary>
	public OptionsMenu(string firstAction, string secondAction, Actions.VoidVoid onFirstAction = null, Actions.VoidVoid _onEnd = null, float deltaLayer = 0, bool isShort = false)
	{
		AudioController.instance.CreateAudio("Window");

		objects = new List<GUIObject>();
		sizes = new List<Vector2>();
		positions = new List<Vector2>();

		instance = this;
		onEnd = _onEnd;

		new SlideController(0, 0, SlideController.Mode.ReadOnly, 3);

		black = new GUIImageAlpha("Textures/Black", -1.1f - deltaLayer, new Vector2(0f, 0f), new Vector2(CameraController.widthInMeters, CameraController.heightInMeters));
		black.color = new Color(1f, 1f, 1f, 0);
		black.isClickable = true;

		objects.Add(new GUIImage("Textures/Interface/Options/Window", -1f - deltaLayer, new Vector2(0f, 0f), new Vector2(-1f, -1f), true));
		objects.Add(new GUIImage("Textures/Interface/Options/Panel", -0.6f - deltaLayer, new Vector2(0f, 6f), new Vector2(-1f, -1f), true));

		GUIText languageText = new GUIText(Settings.GetText(Settings.language), -0.4f - deltaLayer, new Vector2(0f, 6f), new Vector2(0.2f, 0.2f), GUIText.FontName.Font5, false, TextAnchor.MiddleCenter, false);
		languageText.color = new Color(255f, 255f, 255f);

		GUIText authorsText = new GUIText(firstAction, -0.4f - deltaLayer, new Vector2(0f, 0.83f), new Vector2(0.2f, 0.20f), GUIText.FontName.Font5, false, TextAnchor.MiddleCenter, true);
		authorsText.color = new Color(255f, 255f, 255f);

		GUIText backText = new GUIText(secondAction, -0.4f - deltaLayer, new Vector2(0f, -13.34f), new Vector2(0.2f, 0.20f), GUIText.FontName.Font5, false, TextAnchor.MiddleCenter, true);
		backText.color = new Color(255f, 255f, 255f);

		GUIText optionsText = new GUIText("Options", -0.4f - deltaLayer, new Vector2(0f, 12.20f), new Vector2(0.2f, 0.20f), GUIText.FontName.Font5, false, TextAnchor.MiddleCenter, true);

		objects.Add(languageText);
		objects.Add(authorsText);
		objects.Add(backText);
		objects.Add(optionsText);

		// The arrows exist only in the full layout, so objects has two fewer entries when isShort
		// is true; sizes and positions are built from objects later, so their indexes stay aligned
		// either way.
		if (!isShort)
		{
			GUIButton left = new GUIButton("Textures/Interface/Options/Left", -0.5f - deltaLayer, new Vector2(-5.01f, 6f));
			left.OnButtonDown = () =>
			{
				left.textureName = "Textures/Interface/Options/LeftPushed";
			};
			left.OnButtonUp = () =>
			{
				left.textureName = "Textures/Interface/Options/Left";
			};
			left.OnClick = () =>
			{
				AudioController.instance.CreateAudio("Click");
				// Settings.language is written before the label is refreshed, so the text shows
				// the language just chosen.
				Settings.language = PreviousLanguage(Settings.language);
				languageText.text = Settings.GetText(Settings.language);
			};

			GUIButton right = new GUIButton("Textures/Interface/Options/Right", -0.5f - deltaLayer, new Vector2(5.01f, 6f));
			right.OnButtonDown = () =>
			{
				right.textureName = "Textures/Interface/Options/RightPushed";
			};
			right.OnButtonUp = () =>
			{
				right.textureName = "Textures/Interface/Options/Right";
			};
			right.OnClick = () =>
			{
				AudioController.instance.CreateAudio("Click");
				Settings.language = NextLanguage(Settings.language);
				languageText.text = Settings.GetText(Settings.language);
			};

			objects.Add(left);
			objects.Add(right);
		}

		GUIButton authors = new GUIButton("Textures/Interface/Button", -0.6f - deltaLayer, new Vector2(0f, 0.83f));
		authors.OnButtonDown = () =>
		{
			authorsText.positionInMeters += new Vector2(0, -0f);
			authors.textureName = "Textures/Interface/ButtonPushed";
		};
		authors.OnButtonUp = () =>
		{
			// On release the label goes back to its base offset plus the camera position, which
			// matches where Scale puts it at factor 1.
			authorsText.positionInMeters = new Vector2(0f, 0.83f) + CameraController.cameraPosition;
			authors.textureName = "Textures/Interface/Button";
		};
		authors.OnClick = () =>
		{
			AudioController.instance.CreateAudio("Click");
			if (onFirstAction != null)
			{
				onFirstAction();
			}
		};

		GUIButton back = new GUIButton("Textures/Interface/ButtonGreen", -0.7f - deltaLayer, new Vector2(0f, -13.34f));
		back.OnButtonDown = () =>
		{
			backText.positionInMeters += new Vector2(0, 0f);
			back.textureName = "Textures/Interface/ButtonGreenPushed";
		};
		back.OnButtonUp = () =>
		{
			backText.positionInMeters = new Vector2(0f, -13.34f) + CameraController.cameraPosition;
			back.textureName = "Textures/Interface/ButtonGreen";
		};
		back.OnClick = () =>
		{
			AudioController.instance.CreateAudio("Click");
			Destroy();
		};

		objects.Add(authors);
		objects.Add(back);

		// The texture name is rebuilt from the current flag on each press and release, so after a
		// click flips Settings.vibration the image shows the new state at the next press or
		// release.
		GUIButton vibration = new GUIButton("Textures/Interface/Options/Vibration" + (Settings.vibration ? "On" : "Off"), -0.4f - deltaLayer, new Vector2(-5f, -5.03f));
		vibration.OnButtonDown = () =>
		{
			vibration.textureName = "Textures/Interface/Options/Vibration" + (Settings.vibration ? "On" : "Off") + "Pushed";
		};
		vibration.OnButtonUp = () =>
		{
			vibration.textureName = "Textures/Interface/Options/Vibration" + (Settings.vibration ? "On" : "Off");
		};
		vibration.OnClick = () =>
		{
			AudioController.instance.CreateAudio("Click");
			Settings.vibration = !Settings.vibration;
		};

		objects.Add(vibration);

		GUIButton music = new GUIButton("Textures/Interface/Options/Music" + (Settings.music ? "On" : "Off"), -0.4f - deltaLayer, new Vector2(0f, -5.03f));
		music.OnButtonDown = () =>
		{
			music.textureName = "Textures/Interface/Options/Music" + (Settings.music ? "On" : "Off") + "Pushed";
		};
		music.OnButtonUp = () =>
		{
			music.textureName = "Textures/Interface/Options/Music" + (Settings.music ? "On" : "Off");
		};
		music.OnClick = () =>
		{
			AudioController.instance.CreateAudio("Click");
			Settings.music = !Settings.music;
			// Music is muted through AudioController at once; the vibration and sounds clicks only
			// store their flags.
			AudioController.instance.MuteMusic(!Settings.music);
		};

		objects.Add(music);

		GUIButton sounds = new GUIButton("Textures/Interface/Options/Sound" + (Settings.sounds ? "On" : "Off"), -0.4f - deltaLayer, new Vector2(5f, -5.03f));
		sounds.OnButtonDown = () =>
		{
			sounds.textureName = "Textures/Interface/Options/Sound" + (Settings.sounds ? "On" : "Off") + "Pushed";
		};
		sounds.OnButtonUp = () =>
		{
			sounds.textureName = "Textures/Interface/Options/Sound" + (Settings.sounds ? "On" : "Off");
		};
		sounds.OnClick = () =>
		{
			AudioController.instance.CreateAudio("Click");
			Settings.sounds = !Settings.sounds;
		};

		objects.Add(sounds);

		// Captured only after every entry is added; an object added after this loop would leave
		// sizes shorter than objects, and Scale would index past its end.
		foreach (GUIObject obj in objects)
		{
			sizes.Add(obj.sizeInMeters);
			positions.Add(obj.positionInMeters);
		}

		allSize = 0;
		bool isScaled = false;

		// Collapses every object to zero size at the camera position, so the window grows from
		// nothing.
		Scale(0);

		// Each step adds twice the delta, so opening takes about half a second: with 0.02 s steps
		// the factor reaches 1 after 25 steps. After isScaled is set, allSize keeps growing past
		// 1, which is why the overlay alpha is capped with Mathf.Min and Destroy clamps the factor
		// first.
		UpdateController.AddFixedUpdatable("OptionsMenu", (float f) =>
		{
			allSize += f * 2f;
			if (!isScaled)
			{
				if (allSize > 1f)
				{
					allSize = 1f;
					isScaled = true;
				}
				Scale(allSize);
			}

			black.color = new Color(1f, 1f, 1f, Mathf.Min(allSize * 0.7f, 0.7f));
			// The overlay is moved to the camera each step, so it keeps covering the view if the
			// camera moves.
			black.positionInMeters = CameraController.cameraPosition;
		});
	}

	/// <summary>
	/// Positions are offsets from the camera center, so scaling draws every object toward it: at
	/// factor 0.5 an object based at (0, 6) sits at camera + (0, 3) at half its size.
	/// </summary>
	private void Scale(float allSizes)
	{
		for (int i = 0; i < objects.Count; ++i)
		{
			objects[i].sizeInMeters = sizes[i] * allSizes;
			objects[i].positionInMeters = positions[i] * allSizes + CameraController.cameraPosition;
		}
	}

	private string NextLanguage(string language)
	{
		return LanguageController.NextLanguage(language);
	}

	private string PreviousLanguage(string language)
	{
		return LanguageController.PreviousLanguage(language);
	}

	/// <summary>
	/// Clamps the factor to 1, because the opening callback lets it exceed 1, and applies it so the
	/// shrink starts from the full layout. instance is cleared and onEnd runs right away, while the
	/// objects are still on screen; they are destroyed only when the closing callback brings the
	/// factor to zero.
	/// </summary>
	public void Destroy()
	{
		new WordsController(true);

		allSize = Mathf.Min(allSize, 1f);
		Scale(allSize);

		instance = null;

		if (onEnd != null)
		{
			onEnd();
		}

		// The opening callback is removed before the closing one is added, so the two never both
		// change allSize in one step.
		UpdateController.RemoveFixedUpdatable("OptionsMenu");

		UpdateController.AddFixedUpdatable("OptionsMenuDestroying", (float f) =>
		{
			allSize -= f * 2f;

			// At or below zero every object and the overlay are destroyed and the callback removes
			// itself; until then the overlay alpha falls with the factor from 0.7.
			if (allSize <= 0)
			{
				foreach (GUIObject o in objects)
				{
					o.Destroy();
				}

				black.Destroy();

				UpdateController.RemoveFixedUpdatable("OptionsMenuDestroying");
			}
			else
			{
				Scale(allSize);
				black.color = new Color(1f, 1f, 1f, allSize * 0.7f);
				black.positionInMeters = CameraController.cameraPosition;
			}
		});
	}
}
