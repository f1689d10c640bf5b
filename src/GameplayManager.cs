using UnityEngine;

public class GameplayManager : MonoBehaviour {

	public static GameplayManager instance;

	void Awake() {
		instance = this;
	}

	// the current smashy comes into play as the ball
	public void spawnBall() {
		Instantiate(GameManager.smashyResourceLoader(GameManager.currentSmashy));
		LevelManager.instance.balls++;
	}
}
