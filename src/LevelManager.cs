using UnityEngine;

public class LevelManager : MonoBehaviour {

	public static LevelManager instance;
	public static bool RELAY_MODE;
	public static bool[] RELAY_DEAD = new bool[13];
	public bool active;
	public int balls;

	void Awake() {
		instance = this;
	}
}
