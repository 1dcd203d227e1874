/*
 * Builds the level-complete panel and animates it open and closed. The panel holds the level
 * title, window, up to three stars, score, move count, best word, and back, next and replay
 * buttons. Every element is kept in objects, with its original size and camera-relative offset in
 * the parallel sizes and positions lists. Scale multiplies both by one factor to grow or shrink
 * the whole panel around the camera. The constructor registers a fixed-update step that grows the
 * factor from 0 to 1, and Destroy swaps it for one that shrinks it back to 0 and then destroys
 * every element.
 */
using UnityEngine;
using System.Collections.Generic;

using Actions;

public class AfterWinMenu
{
	/// <summary>
	/// Points at the panel that is currently open; Destroy sets it back to null.
	/// </summary>
	public static AfterWinMenu instance;
	private List<GUIObject> objects;
	private List<Vector2> sizes, positions;
	private VoidVoid onEnd;
	/// <summary>
	/// Shared scale factor for all elements: 0 is collapsed and 1 is full size. The opening step
	/// keeps adding to it after it reaches 1, even though Scale is no longer called then.
	/// </summary>
	private float allSize;

	/// <summary>
	/// deltaLayer is subtracted from every element's layer, so the whole panel shifts by the same
	/// amount. _onEnd runs only when Destroy is called with useOnEnd true, which only the back
	/// button does.
	/// </summary>
	public AfterWinMenu(int level, int stars, int score, int moves, string bestWord, VoidVoid _onEnd = null, float deltaLayer = 0)
	{
		AudioController.instance.CreateAudio("Window");
		objects = new List<GUIObject>();
		sizes = new List<Vector2>();
		positions = new List<Vector2>();

		instance = this;
		onEnd = _onEnd;

		objects.Add(new GUIText(Settings.GetText("Level") + " " + (level + 1), -0.5f - deltaLayer, new Vector2(0, 7.75f), new Vector2(0.3f, 0.3f), GUIText.FontName.Font5));
		objects.Add(new GUIImage("Textures/Interface/AfterWinMenu/Window", -1 - deltaLayer, new Vector2(0, 0f), new Vector2(-1, -1), true));
		// Stars are added cumulatively. For example, stars = 2 passes the first two checks and
		// adds the left and middle stars. Any value above 3 shows all three, and 0 or less shows
		// none.
		if(stars > 0)
		{
			GUIImage star1 = new GUIImage("Textures/Interface/AfterWinMenu/Star", -0.9f - deltaLayer, new Vector2(-4.675f, 11), new Vector2(-1, -1));
			star1.gameObject.transform.rotation = Quaternion.Euler(90, 333.22f, 0);
			objects.Add(star1);
		}
		if (stars > 1)
		{
			GUIImage star2 = new GUIImage("Textures/Interface/AfterWinMenu/Star", -0.9f - deltaLayer, new Vector2(0, 12.6f), new Vector2(-1, -1));
			objects.Add(star2);
		}
		if (stars > 2)
		{
			GUIImage star3 = new GUIImage("Textures/Interface/AfterWinMenu/Star", -0.9f - deltaLayer, new Vector2(4.7f, 11), new Vector2(-1, -1));
			star3.gameObject.transform.rotation = Quaternion.Euler(90, 26.61f, 0);
			objects.Add(star3);
		}

		GUIText scores = new GUIText(score.ToString(), -0.5f - deltaLayer, new Vector2(0, 3), new Vector2(0.3f, 0.3f), GUIText.FontName.Font5);
		objects.Add(scores);

		GUIText movesText = new GUIText(Settings.GetText("Moves") + ": " + moves, -0.5f - deltaLayer, new Vector2(-7.32f, 0.27f), new Vector2(0.2f, 0.2f), GUIText.FontName.Font5, false, TextAnchor.UpperLeft);
		movesText.color = new Color(255, 255, 255);
		objects.Add(movesText);
		GUIText bestWordText = new GUIText(Settings.GetText("BestWord") + ": " + bestWord, -0.5f - deltaLayer, new Vector2(-7.32f, -1.75f), new Vector2(0.2f, 0.2f), GUIText.FontName.Font5, false, TextAnchor.UpperLeft);
		bestWordText.color = new Color(255, 255, 255);
		objects.Add(bestWordText);

		GUIButton back = new GUIButton("Textures/Interface/AfterWinMenu/Back", -0.7f - deltaLayer, new Vector2(4.58f, -6.55f), new Vector2(-1, -1), true);
		back.OnButtonDown = delegate
		{
			back.textureName = "Textures/Interface/AfterWinMenu/BackPushed";
		};
		back.OnButtonUp = delegate
		{
			back.textureName = "Textures/Interface/AfterWinMenu/Back";
		};
		back.OnClick = delegate
		{
			AudioController.instance.CreateAudio("Click");
			Destroy();
		};

		GUIButton next = new GUIButton("Textures/Interface/AfterWinMenu/Next", -0.7f - deltaLayer, new Vector2(0, -9.71f), new Vector2(-1, -1), true);
		next.OnButtonDown = delegate
		{
			next.textureName = "Textures/Interface/AfterWinMenu/NextPushed";
		};
		next.OnButtonUp = delegate
		{
			next.textureName = "Textures/Interface/AfterWinMenu/Next";
		};
		next.OnClick = delegate
		{
			AudioController.instance.CreateAudio("Click");
			// When the current level is in levelsToShowAds, closing and advancing wait for the
			// ad's callback; otherwise they run at once. Destroy(false) skips onEnd on both paths.
			if (Settings.levelsToShowAds.Contains(Settings.level))
				AdsController.instance.Show(delegate
				{
					Destroy(false);
					Settings.nextLevel();
				});
			else
			{
				Destroy(false);
				Settings.nextLevel();
			}
		};

		GUIButton replay = new GUIButton("Textures/Interface/AfterWinMenu/Replay", -0.7f - deltaLayer, new Vector2(-4.58f, -6.55f), new Vector2(-1, -1), true);
		replay.OnButtonDown = delegate
		{
			replay.textureName = "Textures/Interface/AfterWinMenu/ReplayPushed";
		};
		replay.OnButtonUp = delegate
		{
			replay.textureName = "Textures/Interface/AfterWinMenu/Replay";
		};
		replay.OnClick = delegate
		{
			AudioController.instance.CreateAudio("Click");
			Destroy(false);
			Settings.replayLevel();
		};

		objects.Add(back);
		objects.Add(next);
		objects.Add(replay);


		// This loop must run after every element is added. Scale pairs objects[i] with sizes[i]
		// and positions[i] by index, so an element added later would have no entry and would index
		// past the end of the lists.
		foreach (GUIObject obj in objects)
		{
			sizes.Add(obj.sizeInMeters);
			positions.Add(obj.positionInMeters);
		}

		// Starting at 0 collapses everything onto the camera position. Each fixed step adds 2·f,
		// so the panel reaches full size once the steps' f values sum to 0.5. For example, with f
		// = 0.02 that takes 25 steps.
		allSize = 0;
		bool isScaled = false;
		Scale(0);

		UpdateController.AddFixedUpdatable("AfterWinMenu", delegate (float f)
		{
			allSize += f * 2;
			if (!isScaled)
			{
				if (allSize > 1)
				{
					allSize = 1;
					isScaled = true;
				}
				Scale(allSize);
			}
		});
	}

	/// <summary>
	/// Example: at allSizes = 0.5, the middle star stored at offset (0, 12.6) is placed at the
	/// camera position plus (0, 6.3), at half its stored size.
	/// </summary>
	void Scale(float allSizes)
	{
		for (int i = 0; i < objects.Count; i++)
		{
			objects[i].sizeInMeters = sizes[i] * allSizes;
			objects[i].positionInMeters = positions[i] * allSizes + CameraController.cameraPosition;
		}
	}

	/// <summary>
	/// The factor is clamped to 1 because the opening step may have pushed it above 1, and the
	/// shrink must start from full size. The opening step is removed before the closing one is
	/// added, so the two never both change allSize.
	/// </summary>
	public void Destroy(bool useOnEnd = true)
	{
		// The win screen's own buttons may have closed it already.
		if (WinMenu.instance != null)
			WinMenu.instance.Destroy();
		new WordsController(true);

		allSize = Mathf.Min(allSize, 1);
		Scale(allSize);

		// instance is cleared before onEnd runs, so code inside onEnd sees no open panel.
		instance = null;

		if (onEnd != null && useOnEnd)
			onEnd();

		UpdateController.RemoveFixedUpdatable("AfterWinMenu");

		// This step shrinks at the same rate as opening. At or below 0 it destroys every element
		// and unregisters itself, so it does not run again.
		UpdateController.AddFixedUpdatable("AfterWinMenuDestroying", delegate (float f)
		{
			allSize -= f * 2;
			if (allSize <= 0)
			{
				foreach (GUIObject obj in objects)
					obj.Destroy();
				UpdateController.RemoveFixedUpdatable("AfterWinMenuDestroying");
				return;
			}

			Scale(allSize);
		});
	}

}
