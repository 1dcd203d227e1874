/*
 * Shows a spinning loading image over a dimming backdrop until a caller-supplied condition becomes
 * true. The constructor builds the elements and stores their base sizes and offsets for Scale. It
 * then registers an update that scales them in over about half a second, rotates the image and
 * polls checker on every step. When checker returns true, Destroy is scheduled; it stops that
 * update and starts another that shrinks and fades everything, then destroys it.
 */
using System.Collections.Generic;

public class LoadingMenu {

	public static LoadingMenu instance;
	private List<GUIObject> objects;
	private List<UnityEngine.Vector2> sizes;
    private List<UnityEngine.Vector2> positions;

    private GUIObject black;
	private float allSize;

	public LoadingMenu (Actions.BoolVoid checker, float deltaLayer = 0) {

		objects = new List<GUIObject> ();
		sizes = new List<UnityEngine.Vector2> ();
		positions = new List<UnityEngine.Vector2> ();
        instance = this;

		black = new GUIImageAlpha ("Textures/Black", -0.2f + deltaLayer, new UnityEngine.Vector2 (0, 0) + CameraController.cameraPosition, new UnityEngine.Vector2 (CameraController.widthInMeters, CameraController.heightInMeters), true);
		black.color = new UnityEngine.Color (1f, 1f, 1f, 0f);
		black.isClickable = true;

		objects.Add (new GUIImage ("Textures/Interface/Loading", -0.1f + deltaLayer, new UnityEngine.Vector2 (0, 0), new UnityEngine.Vector2 (-1f, -1f), true));

		foreach (GUIObject obj in objects) {
			sizes.Add (obj.sizeInMeters);
			positions.Add (obj.positionInMeters);
		}

		allSize = 0f;
		bool isScaled = false;
		Scale (0);

		UpdateController.AddFixedUpdatable ("LoadingMenu", delegate (float deltaTime) {
			allSize += deltaTime * 2f;
			if (!isScaled) {
				if (allSize > 1f) {
					allSize = 1f;
					isScaled = true;
				}
				Scale (allSize);
			}

            // objects[0] is the loading image, the only element in the list; its rotation grows by
            // 50 per unit of summed deltaTime for as long as this update runs.
            objects[0].rotation += deltaTime * 50f;

			black.color = new UnityEngine.Color (1f, 1f, 1f, allSize);
			black.positionInMeters = CameraController.cameraPosition;
            
            // Destroy is passed to UpdateController.Timer with zero delay rather than called
            // directly inside this update.
            if (checker()) {
                UpdateController.Timer(0f, Destroy);
            }
		});

	}

	void Scale(float allSizes) {
		for (int i = 0; i < objects.Count; i++) {
			objects [i].sizeInMeters = sizes [i] * allSizes;
			objects [i].positionInMeters = positions [i] * allSizes + CameraController.cameraPosition;
		}
	}

	public void Destroy () {

        // Once closing has started, instance is null, so a repeat call from checker returning true
        // again returns here and does not restart the fade.
        if (instance == null) {
            return;
        }

		// allSize keeps rising past 1 after opening, so it is clamped before the fade-out counts
		// down from it.
		allSize = UnityEngine.Mathf.Min(allSize, 1f);
		Scale (allSize);
        instance = null;

		UpdateController.RemoveFixedUpdatable ("LoadingMenu");
		UpdateController.AddFixedUpdatable("LoadingMenuDestroying", delegate (float deltaTime) {
			allSize -= deltaTime * 2;
			if (allSize <= 0) {
				foreach (GUIObject obj in objects) {
					obj.Destroy ();
				}

				black.Destroy ();

				UpdateController.RemoveFixedUpdatable ("LoadingMenuDestroying");
			}
			else {
				Scale (allSize);
				black.color = new UnityEngine.Color (1f, 1f, 1f, allSize * 0.7f);
				black.positionInMeters = CameraController.cameraPosition;
			}
		});

	}

}
