/*
 * Shows a level-start window with the level number, up to three earned stars, the score, a close
 * button and a play button, using the same grow-and-shrink animation as the options window.
 * Objects are collected in a list whose base sizes and positions are captured once, and a
 * fixed-update callback named "SelectLevelMenu" scales them from 0 to 1 around the camera
 * position. Destroy replaces it with "SelectLevelMenuDestroying", which shrinks the objects and
 * destroys them at zero, while the dimming overlay is destroyed at once.
 */
using System.Collections.Generic;
using UnityEngine;

public class SelectLevelMenu
{
	public static SelectLevelMenu instance = null;
	private List<GUIObject> objects;
	private List<Vector2> sizes;
	private List<Vector2> positions;
	private GUIObject black;
	private Actions.VoidVoid onEnd;
	private float allSize;

	/// <summary>
	/// level is zero-based; stars sets how many star images appear (0 or less shows none, 3 or more
	/// shows all three); onPlay runs on Play after the window starts closing; _onEnd runs from
	/// Destroy unless it is called with false.
	/// </summary>
	public SelectLevelMenu(int level, int stars, int score, Actions.VoidVoid onPlay = null, Actions.VoidVoid _onEnd = null, float deltaLayer = 0)
	{
		AudioController.instance.CreateAudio("Window");

		objects = new List<GUIObject>();
		sizes = new List<Vector2>();
		positions = new List<Vector2>();

		instance = this;
		new SlideController(0f, 0f, SlideController.Mode.ReadOnly, 3);
		onEnd = _onEnd;

		black = new GUIImageAlpha("Textures/Black", -1.1f - deltaLayer, new Vector2(0f, 0f), new Vector2(CameraController.widthInMeters, CameraController.heightInMeters));
		black.color = new Color(1f, 1f, 1f, 0);
		black.isClickable = true;

		// The parentheses add 1 before string concatenation, so level 0 shows the localized word
		// followed by " 1".
		objects.Add(new GUIText(Settings.GetText("Level") + " " + (level + 1), -0.5f - deltaLayer, new Vector2(0f, 8.1f), new Vector2(0.3f, 0.3f), GUIText.FontName.Font5, false, TextAnchor.MiddleCenter, false));

		GUIButton exit = new GUIButton("Textures/Interface/SelectLevelMenu/Close", -0.5f - deltaLayer, new Vector2(8.53f, 8.35f), new Vector2(-1.75f, -1.75f), true);
		exit.OnButtonDown = () =>
		{
			exit.textureName = "Textures/Interface/SelectLevelMenu/ClosePushed";
		};
		exit.OnButtonUp = () =>
		{
			exit.textureName = "Textures/Interface/SelectLevelMenu/Close";
		};
		exit.OnClick = () =>
		{
			// A tap while the window already shrinks does nothing.
			if (instance != this)
				return;
			AudioController.instance.CreateAudio("Click");
			Destroy();
		};
		objects.Add(exit);

		objects.Add(new GUIImage("Textures/Interface/SelectLevelMenu/Window", -1f - deltaLayer, new Vector2(0f, 0f), new Vector2(-1f, -1f), true));

		// Stars are added cumulatively: stars = 2 adds the left and top ones, and each side star
		// gets its own Y-axis rotation.
		if (stars > 0)
		{
			GUIImage star = new GUIImage("Textures/Interface/AfterWinMenu/Star", -0.9f - deltaLayer, new Vector2(-4.675f, 1.63f), new Vector2(-1f, -1f), false);
			star.gameObject.transform.rotation = Quaternion.Euler(90, 333.22f, 0);
			objects.Add(star);
		}

		if (stars > 1)
		{
			GUIImage star = new GUIImage("Textures/Interface/AfterWinMenu/Star", -0.9f - deltaLayer, new Vector2(0f, 3.22f), new Vector2(-1f, -1f), false);
			objects.Add(star);
		}

		if (stars > 2)
		{
			GUIImage star = new GUIImage("Textures/Interface/AfterWinMenu/Star", -0.9f - deltaLayer, new Vector2(4.7f, 1.63f), new Vector2(-1f, -1f), false);
			star.gameObject.transform.rotation = Quaternion.Euler(90, 26.61f, 0);
			objects.Add(star);
		}

		GUIText scoreText = new GUIText(score.ToString(), -0.5f - deltaLayer, new Vector2(0f, -1.75f), new Vector2(0.3f, 0.3f), GUIText.FontName.Font5, false, TextAnchor.MiddleCenter, false);
		scoreText.color = new Color(255f, 255f, 255f);
		objects.Add(scoreText);

		GUIText playText = new GUIText("Play", -0.4f - deltaLayer, new Vector2(0f, -6.83f), new Vector2(0.25f, 0.25f), GUIText.FontName.Font5, false, TextAnchor.MiddleCenter, true);
		playText.color = new Color(255f, 255f, 255f);

		GUIButton play = new GUIButton("Textures/Interface/Button", -0.6f - deltaLayer, new Vector2(0f, -6.83f));
		play.OnButtonDown = () =>
		{
			// Pressing lifts the label 0.3 m; release puts it back at its base offset plus the
			// camera position.
			playText.positionInMeters += new Vector2(0, 0.3f);
			play.textureName = "Textures/Interface/ButtonPushed";
		};
		play.OnButtonUp = () =>
		{
			playText.positionInMeters = new Vector2(0f, -6.83f) + CameraController.cameraPosition;
			play.textureName = "Textures/Interface/Button";
		};
		// Destroy(true) runs before onPlay, so when onPlay executes instance is already null,
		// _onEnd has already run and the window is shrinking.
		play.OnClick = () =>
		{
			if (instance != this)
				return;
			AudioController.instance.CreateAudio("Click");
			Destroy(true);
			if (onPlay != null)
			{
				onPlay();
			}
		};
		objects.Add(play);
		objects.Add(playText);

		// Captured after every entry is added, keeping sizes and positions index-aligned with
		// objects for Scale.
		foreach (GUIObject obj in objects)
		{
			sizes.Add(obj.sizeInMeters);
			positions.Add(obj.positionInMeters);
		}

		allSize = 0;
		bool isScaled = false;

		Scale(0);

		// Same opening ramp as the options window: about half a second to factor 1, after which
		// allSize keeps rising, hence the alpha cap and the clamp in Destroy.
		UpdateController.AddFixedUpdatable("SelectLevelMenu", (float f) =>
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
			black.positionInMeters = CameraController.cameraPosition;
		});
	}

	private void Scale(float allSizes)
	{
		for (int i = 0; i < objects.Count; ++i)
		{
			objects[i].sizeInMeters = sizes[i] * allSizes;
			objects[i].positionInMeters = positions[i] * allSizes + CameraController.cameraPosition;
		}
	}

	/// <summary>
	/// useOnEnd lets a caller close the window without running _onEnd. The overlay is destroyed
	/// immediately rather than faded, so the dimming vanishes as the shrink begins.
	/// </summary>
	public void Destroy(bool useOnEnd = true)
	{
		allSize = Mathf.Min(allSize, 1f);
		Scale(allSize);

		instance = null;

		if (onEnd != null && useOnEnd)
		{
			onEnd();
		}

		black.Destroy();

		UpdateController.RemoveFixedUpdatable("SelectLevelMenu");

		UpdateController.AddFixedUpdatable("SelectLevelMenuDestroying", (float f) =>
		{
			allSize -= f * 2f;

			if (allSize <= 0)
			{
				foreach (GUIObject o in objects)
				{
					o.Destroy();
				}

				UpdateController.RemoveFixedUpdatable("SelectLevelMenuDestroying");
			}
			else
			{
				Scale(allSize);
			}
		});
	}
}
