/*
 * Keeps the newest GUI manager in a static next to the menu flags, adds coins straight to
 * GameManager.coins, fades the fader from black to clear and shows the three tutorial panels.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class GUIManager : MonoBehaviour {

	public static GUIManager instance;
	public static bool smashymenu;
	public static int newSmashy;
	public ParticleSystem loveParticle;
	public GameObject chooseSmashyButton;
	public bool flashing;
	public Image fader;
	public GameObject tutorialWindow;
	public GameObject tutorialDunky;
	public GameObject tutorialSmashy;

	void Awake() {
		instance = this;
	}

	public void addCoin(int n) {
		GameManager.coins += n;
	}

	public void fadeIn() {
		StartCoroutine(fade());
	}

	IEnumerator fade() {
		// Alpha falls by 2 × deltaTime a frame, 1/30 at 1/60 s, so the fade takes about 30 frames;
		// the last colour set in the loop is still slightly above zero, so the line after it sets
		// exactly 0.
		for (float a = 1; a > 0; a -= Time.deltaTime * 2) {
			fader.color = new Color(0, 0, 0, a);
			yield return null;
		}
		fader.color = new Color(0, 0, 0, 0);
	}

	// the first-play tutorial, shown once
	public bool showTutorialWindow() {
		// The first call sets FLAGS[0] and opens the window, and every later call returns false;
		// Save stores the flag among the prefs.
		if (GameManager.FLAGS[0]) {
			return false;
		}
		GameManager.FLAGS[0] = true;
		tutorialWindow.SetActive(true);
		return true;
	}

	public void showTutorialDunky() {
		tutorialDunky.SetActive(true);
	}

	public void showTutorialSmashy() {
		tutorialSmashy.SetActive(true);
	}
}
