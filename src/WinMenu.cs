/*
 * Plays a victory screen: a dimming overlay, a rotating light that grows from nothing, a character
 * image that slides in and later out, and a fan of buttons that drop in, bounce and fly outward.
 * Each motion is a GameController.MoveObject queued in moveObjects, and the fixed-update callback
 * "WinMenu" first lets a local factor reach 1 while the overlay fades in, then advances the
 * motions and drops each one whose Update returns false. Clicking any button calls Destroy, which
 * removes every object at once, runs onEnd and unregisters the callback.
 */
using System.Collections.Generic;
using UnityEngine;

public class WinMenu
{
	public static WinMenu instance = null;
	private List<GUIObject> objects;
	private List<Vector2> sizes;
	private List<Vector2> positions;
	private GUIText moneyText;
	private Actions.VoidVoid onEnd;

	public WinMenu(Actions.VoidVoid _onEnd = null, float deltaLayer = 0)
	{
		objects = new List<GUIObject>();
		sizes = new List<Vector2>();
		positions = new List<Vector2>();

		List<GameController.MoveObject> moveObjects = new List<GameController.MoveObject>();

		onEnd = _onEnd;
		instance = this;

		// Unlike the other menus, the overlay is in objects, at index 0, so the callback can reset
		// its size from sizes[0]; deltaLayer is added to layer values here instead of subtracted.
		GUIImageAlpha black = new GUIImageAlpha("Textures/Black", -1.2f + deltaLayer, new Vector2(0f, 0f), new Vector2(CameraController.widthInMeters, CameraController.heightInMeters));
		black.color = new Color(1f, 1f, 1f, 0);
		black.isClickable = true;
		objects.Add(black);

		GUIImage light = new GUIImage("Textures/Interface/Light", -1.1f + deltaLayer, new Vector2(0f, 6f), new Vector2(Mathf.Max(CameraController.widthInMeters, CameraController.heightInMeters), Mathf.Max(CameraController.widthInMeters, CameraController.heightInMeters)), true);
		objects.Add(light);

		// Starts off screen at (-1000, -1000); the first motion brings it from (0, -30) to the
		// center.
		GUIImage frida = new GUIImage("Textures/Interface/WinMenu/Frida", -1f + deltaLayer, new Vector2(-1000f, -1000f), new Vector2(-1f, -1f), true);
		objects.Add(frida);

		moveObjects.Add(new GameController.MoveObject(-new Vector2(0f, 30f), new Vector2(0, 0), frida, 0.5f, 0, null, null, (float a) =>
		{
			return a;
		}));

		// delta pushes back the exit motions to 1.6 + 0.5 = 2.1, and deltaFin delays the light
		// growth and the button drops.
		float delta = 0.5f;
		float deltaFin = 0.5f;
		moveObjects.Add(new GameController.MoveObject(new Vector2(0f, 0f), -new Vector2(0f, 30f), frida, 0.5f, 1.6f + delta, null, null, (float a) =>
		{
			return a;
		}));
		// light.sizeInMeters is read as the target before the next line zeroes it, so the light
		// grows from zero to its constructed size.
		moveObjects.Add(new GameController.MoveObject(new Vector2(0f, 0f), light.sizeInMeters, light, 0.4f, (float a) =>
		{
			return a;
		}, 0f + deltaFin, null));
		light.sizeInMeters = new Vector2(0f, 0f);

		// The button count is half the number of assets in the language's WinMenu folder; buttons
		// are created from the highest number down, so index i loads image buttonCount - i.
		int buttonCount = Resources.LoadAll("$" + Settings.language + "/Interface/WinMenu/").Length / 2;

		// Buttons sit on an arc whose radius is half the overlay width minus 2, centered 2 m above
		// the origin.
		float radius = black.sizeInMeters.x / 2f - 2f;
		// minAngle is 144 degrees in radians; angles run evenly from (180 - 144) / 2 = 18 degrees
		// to 162, so three buttons land at 18, 90 and 162 degrees.
		float minAngle = 144f / 360f * 2 * Mathf.PI;

		for (int i = 0; i < buttonCount; ++i)
		{
			float angle = (Mathf.PI - minAngle) / 2f + minAngle * i / (buttonCount - 1);
			float x = radius * Mathf.Cos(angle);
			float y = 2f + radius * Mathf.Sin(angle);

			GUIButton button = new GUIButton("$" + Settings.language + "/Interface/WinMenu/" + (buttonCount - i), -0.7f + 0.01f * i + deltaLayer, new Vector2(x, y), new Vector2(-1f, -1f), false);
			objects.Add(button);

			button.OnClick = () =>
			{
				Destroy();
			};

			// Bounce height: larger for buttons lower on the arc, reduced by 1 m per step away
			// from the middle index.
			float delta2 = radius * 1.4f - y - Mathf.Abs(i - (buttonCount - 1) / 2f) * 1f;
			// A drop from 20 m above, then bounces of delta2, 0.6 and 0.3 of it, ending on the arc
			// point; each step lasts 0.2 s and starts at 0.3, 0.5, 0.7 and 0.9 plus deltaFin,
			// right where the previous one ends.
			moveObjects.Add(new GameController.MoveObject(button.positionInMeters + new Vector2(0f, 20f), button.positionInMeters - new Vector2(0f, delta2 * 1f), button, 0.3f, 0f + deltaFin, null, null, (float a) =>
			{
				return a * a;
			}));
			moveObjects.Add(new GameController.MoveObject(button.positionInMeters - new Vector2(0f, delta2 * 1f), button.positionInMeters + new Vector2(0f, delta2 * 1f), button, 0.2f, 0.3f + deltaFin, null, null, (float a) =>
			{
				return a;
			}));
			moveObjects.Add(new GameController.MoveObject(button.positionInMeters + new Vector2(0f, delta2), button.positionInMeters - new Vector2(0f, delta2 * 0.6f), button, 0.2f, 0.5f + deltaFin, null, null, (float a) =>
			{
				return a;
			}));
			moveObjects.Add(new GameController.MoveObject(button.positionInMeters - new Vector2(0f, delta2 * 0.6f), button.positionInMeters + new Vector2(0f, delta2 * 0.3f), button, 0.2f, 0.7f + deltaFin, null, null, (float a) =>
			{
				return a;
			}));
			moveObjects.Add(new GameController.MoveObject(button.positionInMeters + new Vector2(0f, delta2 * 0.3f), button.positionInMeters, button, 0.2f, 0.9f + deltaFin, null, null, (float a) =>
			{
				return a;
			}));

			// The exit carries each button 20 m further out along its own angle, starting at 2.1
			// together with the character's exit.
			float x3 = (radius + 20f) * Mathf.Cos(angle);
			float y3 = 2f + (radius + 20f) * Mathf.Sin(angle);
			moveObjects.Add(new GameController.MoveObject(button.positionInMeters, new Vector2(x3, y3), button, 0.7f, 1.6f + delta, null, null, (float a) =>
			{
				return a;
			}));
			// Moved off screen only after all its motions have read the arc point.
			button.positionInMeters = new Vector2(-1000f, -1000f);
		}

		// Captured after the buttons are moved away, so their entries hold (-1000, -1000);
		// sizes[0] keeps the overlay's full size.
		foreach (GUIObject obj in objects)
		{
			sizes.Add(obj.sizeInMeters);
			positions.Add(obj.positionInMeters);
		}

		float allSize = 0;
		bool isScaled = false;

		// allSize is a local captured by the callback; motions advance only once it has reached 1,
		// so every MoveObject timing counts from that point.
		UpdateController.AddFixedUpdatable("WinMenu", (float f) =>
		{
			allSize += f * 2f;
			if (!isScaled)
			{
				if (allSize > 1f)
				{
					allSize = 1f;
					isScaled = true;
				}
			}
			else
			{
				// Walking backward lets finished motions be removed without skipping the next one.
				for (int i = moveObjects.Count - 1; i >= 0; --i)
				{
					if (!moveObjects[i].Update(f))
					{
						moveObjects.RemoveAt(i);
					}
				}
			}

			black.sizeInMeters = sizes[0];
			black.color = new Color(1f, 1f, 1f, Mathf.Min(allSize * 0.7f, 0.7f));
			// The light turns 12.4 units per second of step delta for as long as the callback
			// runs.
			light.rotation += f * 12.4f;
		});
	}

	private void Scale(float allSizes)
	{
		for (int i = 0; i < objects.Count; ++i)
		{
			objects[i].sizeInMeters = sizes[i] * allSizes;
			objects[i].positionInMeters = positions[i] * allSizes;
		}
	}

	/// <summary>
	/// Removes all objects immediately with no shrink animation, then runs onEnd, unregisters the
	/// callback and clears instance.
	/// </summary>
	public void Destroy()
	{
		foreach (GUIObject o in objects)
		{
			o.Destroy();
		}

		if (onEnd != null)
		{
			onEnd();
		}

		UpdateController.RemoveFixedUpdatable("WinMenu");
		instance = null;
	}
}
