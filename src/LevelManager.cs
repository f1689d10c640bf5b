/*
 * Keeps the newest level manager in a static, with its ball count, its active flag and the
 * relay-mode flags, one per smashy.
 */
using UnityEngine;

public class LevelManager : MonoBehaviour {

	public static LevelManager instance;
	public static bool RELAY_MODE;
	public static bool[] RELAY_DEAD = new bool[GameManager.smashies.Length];
	public bool active;
	public int balls;

	void Awake() {
		instance = this;
	}
}
