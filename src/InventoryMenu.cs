/*
 * Builds a pop-up shop window where the player spends Settings.money on three skill counts, and
 * animates it open and closed. The constructor creates a dimming backdrop, the window, a back
 * button, a money label and three purchase rows through CreateLine. It records each element's base
 * size and offset, then registers an update that raises allSize from 0 at two units per second.
 * Scale multiplies the stored sizes and offsets by that factor around the camera position. Destroy
 * reverses the animation under a second update key and destroys the elements once allSize reaches
 * zero.
 */
using System.Collections.Generic;

public class InventoryMenu {

	/// <summary>
	/// Points at the most recently constructed menu; Destroy clears it as soon as closing starts.
	/// </summary>
	public static InventoryMenu instance;
	/// <summary>
	/// objects, sizes and positions are parallel lists: index i of sizes and positions holds the
	/// unscaled size and camera-relative offset of objects[i], and Scale relies on that pairing.
	/// </summary>
	private List<GUIObject> objects;
	private List<UnityEngine.Vector2> sizes;
    private List<UnityEngine.Vector2> positions;
	/// <summary>
	/// One count label per purchase row, indexed by the row number passed to CreateLine.
	/// </summary>
	private List <GUIText> skillCountTexts;
    private Actions.VoidVoid onEnd;

	private GUIText moneyText;
	/// <summary>
	/// The full-screen backdrop is kept out of objects, so Scale never resizes it; its alpha and
	/// position are set directly on each step.
	/// </summary>
	private GUIObject black;
	/// <summary>
	/// Animation factor where 0 is collapsed and 1 is full size; after opening finishes it keeps
	/// increasing past 1.
	/// </summary>
	private float allSize;

	public InventoryMenu (Actions.VoidVoid onMoneyChange = null, Actions.VoidVoid _onEnd = null, float deltaLayer = 0) {

		AudioController.instance.CreateAudio ("Window", false, false);

		objects = new List<GUIObject> ();
		sizes = new List<UnityEngine.Vector2> ();
		positions = new List<UnityEngine.Vector2> ();
		skillCountTexts = new List<GUIText> ();
        onEnd = _onEnd;
        instance = this;

		black = new GUIImageAlpha ("Textures/Black", -1.2f + deltaLayer, new UnityEngine.Vector2 (0, 0) + CameraController.cameraPosition, new UnityEngine.Vector2 (CameraController.widthInMeters, CameraController.heightInMeters), true);
		black.color = new UnityEngine.Color (1f, 1f, 1f, 0f);
		black.isClickable = true;

		objects.Add (new GUIImage ("Textures/Interface/Inventory/Window", -1.1f + deltaLayer, new UnityEngine.Vector2 (0, 0), new UnityEngine.Vector2 (-1f, -1f), true));

        GUIText backText = new GUIText (Settings.GetText ("Back"), -0.4f + deltaLayer, new UnityEngine.Vector2 (0, -10.35f), new UnityEngine.Vector2 (0.35f, 0.35f), GUIText.FontName.Font5, false, UnityEngine.TextAnchor.MiddleCenter, false);
		backText.color = new UnityEngine.Color (255f, 255f, 255f);

		GUIButton back = new GUIButton ("Textures/Interface/Button", -1f + deltaLayer, new UnityEngine.Vector2 (0, -10.35f), new UnityEngine.Vector2 (-1f, -1f));
		back.OnButtonDown = delegate () {
				back.textureName = "Textures/Interface/ButtonPushed";
			};
		back.OnButtonUp = delegate () {
				back.textureName = "Textures/Interface/Button";
			};
		back.OnClick = delegate () {
				AudioController.instance.CreateAudio ("Click", false);
				Destroy ();
			};
		objects.Add (back);
		objects.Add (backText);

		moneyText = new GUIText (Settings.money.ToString (), -0.5f + deltaLayer, new UnityEngine.Vector2 (0.5f, 8.75f), new UnityEngine.Vector2 (0.3f, 0.3f), GUIText.FontName.Font5, true, UnityEngine.TextAnchor.MiddleCenter, false);
		moneyText.color = new UnityEngine.Color (255f, 255f, 255f);
		objects.Add (moneyText);

		CreateLine (onMoneyChange, 0, Settings.GetText ("Skill1BuyDescription"), 30, " x1", deltaLayer);
		CreateLine (onMoneyChange, 1, Settings.GetText ("Skill2BuyDescription"), 50, " x1", deltaLayer);
		CreateLine (onMoneyChange, 2, Settings.GetText ("Skill3BuyDescription"), 75, " x1", deltaLayer);

		// Base values are captured only after every element is in objects; an element added later
		// would have no matching entry in sizes and positions.
		foreach (GUIObject obj in objects) {
			sizes.Add (obj.sizeInMeters);
			positions.Add (obj.positionInMeters);
		}

		allSize = 0f;
		bool isScaled = false;
		// Collapses everything at once so nothing shows at full size before the first update step.
		Scale (0);

		// At two units per second, allSize passes 1 after about 0.5 s of summed deltaTime, is
		// clamped to 1 and scaling stops, while the backdrop alpha keeps following allSize. The
		// key must match the one Destroy removes.
		UpdateController.AddFixedUpdatable ("BankMenu", delegate (float deltaTime) {
				allSize += deltaTime * 2f;
				if (!isScaled) {
					if (allSize > 1f) {
						allSize = 1f;
						isScaled = true;
					}
					Scale (allSize);
				}

				black.color = new UnityEngine.Color (1f, 1f, 1f, allSize);
				black.positionInMeters = CameraController.cameraPosition;
		});

	}

	/// <summary>
	/// Each element sits at its stored offset times allSizes from the camera position, with its
	/// stored size times allSizes; for example, the back button at offset (0, -10.35) lands at (0,
	/// -5.175) plus the camera position when allSizes is 0.5.
	/// </summary>
	void Scale(float allSizes) {
		for (int i = 0; i < objects.Count; i++) {
			objects [i].sizeInMeters = sizes [i] * allSizes;
			objects [i].positionInMeters = positions [i] * allSizes + CameraController.cameraPosition;
		}
	}

	void CreateLine (Actions.VoidVoid onMoneyChange, int number, string description, int moneyToSpend, string currency, float deltaLayer) {
		// Rows stack 4.75 apart downward: numbers 0, 1 and 2 give deltaHeight 5.55, 0.8 and -3.95.
		float deltaHeight = 5.55f - number * 4.75f;
		GUIText skillText = new GUIText (description, -0.5f + deltaLayer, new UnityEngine.Vector2 (-3.36f, 0.25f + deltaHeight), new UnityEngine.Vector2 (0.125f, 0.125f), GUIText.FontName.Font5, true, UnityEngine.TextAnchor.UpperLeft, false);
		skillText.color = new UnityEngine.Color (255f, 231f, 0f);
		objects.Add (skillText);

		// The skill key is one-based, so row 0 reads Skill1.
		GUIText skillCountText = new GUIText (Settings.GetText("x") + Settings.GetSkillCount ("Skill" + (number + 1).ToString ()).ToString (), -0.5f + deltaLayer, new UnityEngine.Vector2 (-3.36f, -1.76f + deltaHeight), new UnityEngine.Vector2 (0.18f, 0.18f), GUIText.FontName.Font5, true, UnityEngine.TextAnchor.UpperLeft, false);
		// Rows are created with numbers 0, 1 and 2 in that order, so the list index equals number,
		// which the buy handler uses to find this label.
		skillCountTexts.Add (skillCountText);
		objects.Add (skillCountText);

		GUIText moneyToBuyText = new GUIText ("", -0.5f + deltaLayer, new UnityEngine.Vector2 (4.55f, -0.25f + deltaHeight), new UnityEngine.Vector2 (0.13f, 0.13f), GUIText.FontName.Font5, true, UnityEngine.TextAnchor.MiddleCenter, false);
		moneyToBuyText.gameObject.GetComponent<UnityEngine.TextMesh> ().text = Settings.TranslateText (moneyToSpend.ToString () + " " + currency, true, "English");
		moneyToBuyText.color = new UnityEngine.Color (255f, 231f, 0f);
		objects.Add (moneyToBuyText);

		GUIText buyText = new GUIText (Settings.GetText ("Buy"), -0.5f + deltaLayer, new UnityEngine.Vector2 (4.51f, -1.62f + deltaHeight), new UnityEngine.Vector2 (0.13f, 0.13f), GUIText.FontName.Font5, true, UnityEngine.TextAnchor.MiddleCenter, false);
		buyText.color = new UnityEngine.Color (255f, 255f, 255f);
					
		GUIButton buy = new GUIButton ("Textures/Interface/Bank/Buy", -0.6f + deltaLayer, new UnityEngine.Vector2 (4.51f, -1.78f + deltaHeight), new UnityEngine.Vector2 (-0.75f, -0.75f));
		buy.OnClick = delegate () {
				AudioController.instance.CreateAudio ("Click", false);
				// With too little money only the click sound plays. Otherwise the price is
				// deducted, the money label and this row's count label refresh from Settings, and
				// onMoneyChange runs if one was given.
				if (Settings.money >= moneyToSpend) {
					Settings.money -= moneyToSpend;
					moneyText.text = Settings.money.ToString ();
					Settings.AddSkillCount ("Skill" + (number + 1).ToString (), 1);
					skillCountTexts [number].text = Settings.GetText ("x") + Settings.GetSkillCount ("Skill" + (number + 1).ToString ()).ToString ();

					if (onMoneyChange != null) {
						onMoneyChange ();
					}
				}
			};
		buy.OnButtonDown = delegate () {
				buy.textureName = "Textures/Interface/Bank/BuyPushed";
			};
		buy.OnButtonUp = delegate () {
				buy.textureName = "Textures/Interface/Bank/Buy";
			};
		objects.Add (buy);
		objects.Add (buyText);
	}

	public void Destroy () {
        // allSize has usually grown past 1 while the menu was open, so clamping makes the closing
        // animation start from full size straight away.
        allSize = UnityEngine.Mathf.Min(allSize, 1f);
        Scale(allSize);
        instance = null;

        // onEnd runs when closing starts, before the fade-out finishes and before the elements are
        // destroyed.
        if (onEnd != null) {
            onEnd();
        }

		// The opening update is removed first; otherwise both updates would write allSize and the
		// backdrop on every step.
		UpdateController.RemoveFixedUpdatable ("BankMenu");
		UpdateController.AddFixedUpdatable("BankMenuDestroying", delegate (float deltaTime) {
			allSize -= deltaTime * 2;
			// After about half a second allSize reaches zero; every element and the backdrop are
			// then destroyed, and this update unregisters itself.
			if (allSize <= 0) {
				foreach (GUIObject obj in objects) {
					obj.Destroy ();
				}

				black.Destroy ();

				UpdateController.RemoveFixedUpdatable ("BankMenuDestroying");
			}
			else {
				Scale (allSize);
				// The backdrop alpha falls from 0.7 to zero together with the scale.
				black.color = new UnityEngine.Color (1f, 1f, 1f, allSize * 0.7f);
				black.positionInMeters = CameraController.cameraPosition;
			}
		});

	}

}
