using System.Collections.Generic;
using Actions;

/// <summary>
/// Pop-ups. Queued ones (achievements, the win screen) show one at a time: the next is created when
/// the shown one calls RemoveQueuedMenu. RemoveMenus closes the open pop-ups.
/// </summary>
public static class MenusController {
	private static Queue<VoidVoid> queue = new Queue<VoidVoid>();
	private static bool isShowing;

	public static void CreateQueuedMenu(VoidVoid create) {
		queue.Enqueue(create);
		if (!isShowing)
			RemoveQueuedMenu();
	}
	public static void RemoveQueuedMenu() {
		isShowing = queue.Count > 0;
		if (isShowing)
			queue.Dequeue()();
	}

	/// <summary>
	/// Says whether a pop-up was open, so Escape leaves a screen only when there was none to close.
	/// </summary>
	public static bool RemoveMenus() {
		bool removed = false;
		if (AuthorsMenu.instance != null) {
			AuthorsMenu.instance.Destroy();
			removed = true;
		}
		if (OptionsMenu.instance != null) {
			OptionsMenu.instance.Destroy();
			removed = true;
		}
		if (SelectLevelMenu.instance != null) {
			SelectLevelMenu.instance.Destroy();
			removed = true;
		}
		if (InventoryMenu.instance != null) {
			InventoryMenu.instance.Destroy();
			removed = true;
		}
		if (AchievmentGotMenu.instance != null) {
			AchievmentGotMenu.instance.Destroy();
			removed = true;
		}
		if (AfterWinMenu.instance != null) {
			AfterWinMenu.instance.Destroy();
			removed = true;
		}
		return removed;
	}
}
