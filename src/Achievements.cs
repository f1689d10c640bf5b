/*
 * Adds amount to the PlayerPrefs total kept under "achievement" plus the id, starting from 0.
 */
using UnityEngine;

public static class Achievements {

	public static void addToAchievement(int id, int amount) {
		PlayerPrefs.SetInt("achievement" + id, PlayerPrefs.GetInt("achievement" + id, 0) + amount);
	}
}
