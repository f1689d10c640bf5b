// Stand-ins for the Java classes of the Android build that the chooser reaches through AndroidJavaClass:
// the ad SDK, the pay SDK (a billing stand-in: unpaid) and the buy-all offer. They can't run here.
using UnityEngine;

namespace edu {

	public static class Ka {
		public static void showKds(string kind, int id) {
			Debug.Log("[ad] " + kind + " ad " + id + " shown");
		}

		// plays a rewarded video, then answers "object,method,reward" as UnitySendMessage does
		public static void showKds(string kind, int id, string answer) {
			Debug.Log("[ad] " + kind + " " + id + " played");
			string[] parts = answer.Split(new[] { ',' }, 3);
			GameObject receiver = GameObject.Find(parts[0]);
			if (receiver != null) {
				receiver.SendMessage(parts[1], parts[2]);
			}
		}

		public static void toast(string text) {
			Debug.Log("[toast] " + text);
		}
	}
}

namespace edu.huawei {

	public static class Comm {
		// unpaid; only a test's own call sets it
		public static bool paid;

		public static void payWithSuc(string product, int amount, string description, string objectName, string methodName) {
			Debug.Log("[pay] " + description + ": " + (paid ? "paid" : "unpaid"));
			GameObject.Find(objectName).SendMessage(methodName, paid ? description : "fail");
		}
	}
}

namespace com.ralvelio.addwatchvideo {

	public static class AddBuyAllSkin {
		public static void RemoveBuyAllSkin() {
			Debug.Log("[pay] buy-all offer removed");
		}
	}
}
