// Plain stand-in of the ad services (no ad network here): no ad is shown, the callback runs at once.
using Actions;

public class AdsController {
	private static AdsController _instance;
	public static AdsController instance {
		get {
			if (_instance == null)
				_instance = new AdsController();
			return _instance;
		}
	}

	public void Show(VoidVoid onFinished) {
		onFinished();
	}
	public void ShowUnityAd(VoidVoid onFinished) {
		onFinished();
	}
}
