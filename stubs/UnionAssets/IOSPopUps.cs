// Stand-in for the iOS plugin's native pop-ups (not the plugin): a message is printed to
// stdout; the rate-us pop-up waits until a test answers it (answer), then dispatches "complete".
using System;
using UnityEngine;

namespace UnionAssets.FLE {

	public static class IOSNativePopUpManager {
		public static void showMessage(string title, string message) {
			Console.WriteLine(title + ": " + message);
		}
	}

	public class IOSRateUsPopUp : EventDispatcher {
		// On a GameObject named "IOSRateUsPopUp" until answered.
		public static IOSRateUsPopUp Create(string title, string message, string rate, string remind, string declined) {
			return new GameObject("IOSRateUsPopUp").AddComponent<IOSRateUsPopUp>();
		}

		// Test hook: result is "RATED", "REMIND" or "DECLINED".
		public void answer(string result) {
			if (result != "RATED" && result != "REMIND" && result != "DECLINED")
				throw new ArgumentException("RATED, REMIND or DECLINED", "result");
			dispatch("complete", result);
			Destroy(gameObject);
		}
	}
}
