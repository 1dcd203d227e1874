/*
 * Shows an earned achievement as a modal pop-up: a dimming black layer, a spinning light, a
 * background, a title, description and reward texts, and a take button. The constructor records
 * each element's full size and position. A fixed-update step then grows them all from scale 0 to 1
 * while fading in the black layer. Clicking the button calls Destroy, which frees the menu queue,
 * runs the callback and switches to a step that shrinks everything back to 0 before destroying it.
 */
using UnityEngine;
using System.Collections.Generic;

public class AchievmentGotMenu {
	public static AchievmentGotMenu instance;

	/// <summary>
	/// Parallel lists by index: Scale multiplies sizes[a] and positions[a] onto objects[a], so an
	/// object added after the capture loop is left unscaled.
	/// </summary>
	List<GUIObject> objects = new List<GUIObject>();
	List<Vector2> sizes = new List<Vector2>();
	List<Vector2> positions = new List<Vector2>();

	Actions.VoidVoid onEnd;

	GUIObject black;

	// Each pop-up steps under keys of its own: Destroy creates the next queued one before it removes
	// its grow step, and a pop-up may close while the one before it still shrinks.
	static int count;
	string key = "AchievemntGotMenu" + count++;

	public AchievmentGotMenu(string achievment,Actions.VoidVoid _onEnd = null,float deltaLayer = 0) {
		onEnd = _onEnd;

		instance = this;

		// Kept out of objects so Scale never shrinks it; each grow step sets its size to sizes[0],
		// the light's full size.
		black = new GUIImageAlpha("Textures/Black",-1.2f + deltaLayer,new Vector2(0,0),new Vector2(CameraController.widthInMeters,CameraController.heightInMeters),true,false);
		black.color = new Color(1,1,1,0);
		black.isClickable = true;
		GUIImage light = new GUIImage("Textures/Interface/Light",-1.1f+ deltaLayer,new Vector2(0,0),new Vector2(Mathf.Max(CameraController.widthInMeters,CameraController.heightInMeters),Mathf.Max(CameraController.widthInMeters,CameraController.heightInMeters)),true);
		objects.Add(light);
		objects.Add(new GUIImage("Textures/Interface/AchievmentMenu/Background",-1f+ deltaLayer,new Vector2(0,0),new Vector2(-1f,-1f),true));
		objects.Add(new GUIText(Settings.GetText("AchievmentGot"),-0.2f+ deltaLayer,new Vector2(0,4.25f),new Vector2(0.17f,0.17f),GUIText.FontName.Font5,true,TextAnchor.MiddleCenter));
		GUIText temp = new GUIText(AchievmentController.GetAchievmentDescription(achievment),-0.2f+ deltaLayer,new Vector2(0,-0.5f),new Vector2(0.2f,0.2f),GUIText.FontName.Font5,true,TextAnchor.MiddleCenter);
		temp.color = new Color(255,255,255);
		objects.Add(temp);
		temp = new GUIText(AchievmentController.GetReward(achievment).ToString(),-0.2f+ deltaLayer,new Vector2(0,-4f),new Vector2(0.2f,0.2f),GUIText.FontName.Font6,true,TextAnchor.MiddleCenter);
		temp.color = new Color(255,255,255);
		objects.Add(temp);

		GUIText takeText = new GUIText(Settings.GetText("Take"),-0.1f+ deltaLayer,new Vector2(0,-8.15f),new Vector2(0.25f,0.25f),GUIText.FontName.Font5,false,TextAnchor.MiddleCenter);
		takeText.color = new Color(255,255,255);
		objects.Add(takeText);

		GUIButton take = new GUIButton("Textures/Interface/Button",-0.2f+ deltaLayer,new Vector2(0,-8.2f),new Vector2(-1f,-1f));
		take.OnButtonDown = ()=>{
			take.texture = ResourcesController.Load("Textures/Interface/ButtonPushed") as Texture;
		};
		take.OnButtonUp = ()=>{
			takeText.positionInMeters = new Vector2(0f,-8.15f);
			take.texture = ResourcesController.Load("Textures/Interface/Button") as Texture;
		};
		take.OnClick = ()=>{
			AudioController.instance.CreateAudio("Click");
			Destroy();
		};
		objects.Add(take);

		foreach (GUIObject obj in objects) {
			sizes.Add(obj.sizeInMeters);
			positions.Add(obj.positionInMeters);
		}

		allSize = 0;
		bool isScaled = false;
		// Collapses every element to the centre before the first step; with f = 0.02, allSize
		// reaches 1 after 25 steps.
		Scale(0);
		UpdateController.AddFixedUpdatable(key,(float f)=>{
			// Keeps rising after the clamp, since only Scale is skipped once isScaled is true.
			allSize+= f*2;
			if (!isScaled) {
				if (allSize>1) {
					allSize = 1;
					isScaled = true;
				}
				Scale(allSize);
			}
			black.sizeInMeters = sizes[0];
			// Alpha is 0.7 times allSize, capped at 0.7; at allSize 0.5 it is 0.35.
			black.color = new Color(1,1,1,Mathf.Min(allSize*0.7f,0.7f));
			light.rotation+=f*12.4f;
		});
	}

	float allSize;

	void Scale(float allSizes) {
		for (int a = 0;a<objects.Count;a++) {
			objects[a].sizeInMeters = sizes[a] * allSizes;
			objects[a].positionInMeters = positions[a] * allSizes;
		}
	}

	public void Destroy() {
		// Brings the overshoot from the grow step back to 1, so the shrink starts from full size.
		allSize = Mathf.Min(allSize,1f);
		Scale(allSize);
		instance = null;
		MenusController.RemoveQueuedMenu();
		if (onEnd!=null) {
			onEnd();
		}
		// Removed before the shrink step is added, so the two steps never change allSize together.
		UpdateController.RemoveFixedUpdatable(key);
		UpdateController.AddFixedUpdatable(key + "Destroying",(float f)=>{
			allSize-= f*2;
			if (allSize <= 0) {
				foreach (GUIObject obj in objects) {
					obj.Destroy();
				}
				black.Destroy();
				UpdateController.RemoveFixedUpdatable(key + "Destroying");
			}else {
				Scale(allSize);
				black.color = new Color(1,1,1,allSize*0.7f);
			}
		});
	}
}
