/*
 * Shows the credits panel: a full-screen dark overlay, a window, a heading, the credits text and a
 * back button. It opens and closes with a grow and shrink animation driven by fixed-update steps.
 * Panel elements live in objects, with their original sizes and camera-relative offsets in
 * parallel lists that Scale multiplies by allSize. The overlay is kept outside objects so it is
 * never scaled; instead its alpha follows allSize, capped at 0.7. Destroy runs onEnd at once, then
 * shrinks and destroys everything, overlay included.
 */
using UnityEngine;
using System.Collections.Generic;

using Actions;

public class AuthorsMenu
{
	public static AuthorsMenu instance;
	private List<GUIObject> objects;
	private List<Vector2> sizes, positions;
	private VoidVoid onEnd;
	/// <summary>
	/// Overlay sized to the camera view. It is not in objects, so Scale leaves it alone and it has
	/// to be destroyed separately.
	/// </summary>
	private GUIObject black;
	private float allSize;

	public AuthorsMenu(VoidVoid _onEnd = null, float deltaLayer = 0, bool isShort = false)
	{
		AudioController.instance.CreateAudio("Window");
		objects = new List<GUIObject>();
		sizes = new List<Vector2>();
		positions = new List<Vector2>();

		instance = this;
		onEnd = _onEnd;

		new SlideController(0, 0, SlideController.Mode.ReadOnly, 3);

		black = new GUIImageAlpha("Textures/Black", -1.1f - deltaLayer, new Vector2(0, 0), new Vector2(CameraController.widthInMeters, CameraController.heightInMeters));
		// The overlay starts fully transparent, and the update steps raise its alpha.
		black.color = new Color(1, 1, 1, 0);
		black.isClickable = true;

		objects.Add(new GUIImage("Textures/Interface/Options/Window", -1 - deltaLayer, new Vector2(0, 0f), new Vector2(-1, -1), true));

		GUIText backText = new GUIText("Back", -0.4f - deltaLayer, new Vector2(0, -13.34f), new Vector2(0.2f, 0.2f), GUIText.FontName.Font5, false, TextAnchor.MiddleCenter, true);
		backText.color = new Color(255, 255, 255);
		objects.Add(backText);
		
		GUIButton back = new GUIButton("Textures/Interface/ButtonGreen", -0.7f - deltaLayer, new Vector2(0, -13.34f), new Vector2(-1, -1), true);
		back.OnButtonDown = delegate
		{
			backText.positionInMeters += new Vector2(0, 0);
			back.textureName = "Textures/Interface/ButtonGreenPushed";
		};
		back.OnButtonUp = delegate
		{
			// Puts the label back at its stored offset plus the camera position, which is where
			// Scale places it at full size.
			backText.positionInMeters = new Vector2(0, -13.34f) + CameraController.cameraPosition;
			back.textureName = "Textures/Interface/ButtonGreen";
		};
		back.OnClick = delegate
		{
			AudioController.instance.CreateAudio("Click");
			Destroy();
		};

		objects.Add(back);

		objects.Add(new GUIText(Settings.GetText("AuthorsTextTop"), -0.7f - deltaLayer, new Vector2(-7.34f, 8.37f), new Vector2(0.2f, 0.2f), GUIText.FontName.Font5, false, TextAnchor.UpperLeft));
		string authorsText = "Sample Game Studio\n";
		// This object is created with empty text; its TextMesh text is then set directly to the
		// credits string.
		GUITextGROBOLD authorsTextObj = new GUITextGROBOLD("", -0.7f - deltaLayer, new Vector2(-7.34f, 5.78f), new Vector2(0.16f, 0.14f), GUITextGROBOLD.FontName.Font5, false, TextAnchor.UpperLeft);
		authorsTextObj.gameObject.GetComponent<TextMesh>().text = authorsText;
		objects.Add(authorsTextObj);

		// This loop runs after all elements are added, so sizes and positions stay index-aligned
		// with objects for Scale.
		foreach(GUIObject obj in objects)
		{
			sizes.Add(obj.sizeInMeters);
			positions.Add(obj.positionInMeters);
		}

		allSize = 0;
		bool isScaled = false;
		Scale(0);

		// allSize keeps growing after opening ends, so the overlay alpha is capped. At allSize 0.5
		// the alpha is 0.35, and from 1 upward it stays at 0.7.
		UpdateController.AddFixedUpdatable("AuthorsMenu", delegate (float f)
		{
			allSize += f * 2;
			if(!isScaled)
			{
				if(allSize > 1)
				{
					allSize = 1;
					isScaled = true;
				}
				Scale(allSize);
			}
			black.color = new Color(1, 1, 1, Mathf.Min(allSize * 0.7f, 0.7f));
		});
	}

	void Scale(float allSizes)
	{
		for(int i = 0; i < objects.Count; i++)
		{
			objects[i].sizeInMeters = sizes[i] * allSizes;
			objects[i].positionInMeters = positions[i] * allSizes + CameraController.cameraPosition;
		}
	}

	/// <summary>
	/// Runs onEnd whenever it is set. allSize is clamped to 1 first, because the closing step's
	/// uncapped alpha of allSize·0.7 would otherwise start above 0.7.
	/// </summary>
	public void Destroy()
	{
		allSize = Mathf.Min(allSize, 1);
		Scale(allSize);

		instance = null;
		if (onEnd != null)
			onEnd();

		UpdateController.RemoveFixedUpdatable("AuthorsMenu");

		// Each step lowers allSize by 2·f and fades the overlay to alpha allSize·0.7. At 0 or
		// below, the panel elements and the overlay are destroyed and the step unregisters itself.
		UpdateController.AddFixedUpdatable("AuthorsMenuDestroying", delegate (float f)
		{
			allSize -= f * 2;
			if(allSize <= 0)
			{
				foreach (GUIObject obj in objects)
					obj.Destroy();
				black.Destroy();
				UpdateController.RemoveFixedUpdatable("AuthorsMenuDestroying");
				return;
			}

			Scale(allSize);
			black.color = new Color(1, 1, 1, allSize * 0.7f);
		});
	}
}
