/*
 * Holds the game's state in statics: per-smashy arrays indexed by smashy number, most of them
 * sized from smashies so that all thirteen line up, plus the coins, the current and trial smashy
 * and a revive timer. Living and dead counts look only at unlocked smashies, and Save writes each
 * field as a PlayerPrefs int or as a comma-joined string.
 */
using System;
using System.Linq;
using UnityEngine;

public static class GameManager {

	/// <summary>
	/// The position in this list is the smashy number that every per-smashy array uses; its length,
	/// 13, sizes most of them.
	/// </summary>
	public static string[] smashies = { "Flamey", "Bomby", "Puffy", "Shotty", "Zip Zappy", "Cacty", "Spidey", "Steve", "Bunny", "Greedy", "Spooky", "Bully", "Dunkey" };
	// smashy -> slot on the chooser's slider, and slot -> smashy: Steve waits in slot 11
	public static int[] smashysort = { 0, 1, 2, 3, 4, 5, 6, 11, 7, 8, 9, 10, 12 };
	/// <summary>
	/// The inverse of smashysort: smashysort[7] = 11 and reversesort[11] = 7, while smashy 8 moves
	/// down to slot 7 and reversesort[7] = 8 leads back.
	/// </summary>
	public static int[] reversesort = { 0, 1, 2, 3, 4, 5, 6, 8, 9, 10, 11, 7, 12 };

	/// <summary>
	/// Written out by hand, so it must stay as long as smashies; only smashy 0 starts unlocked.
	/// </summary>
	public static bool[] unlockedsmashies = { true, false, false, false, false, false, false, false, false, false, false, false, false };
	public static bool[] boughtsmashies = new bool[smashies.Length];
	/// <summary>
	/// Every smashy starts at 3 of 3 hearts; the counts below treat 0 or fewer as dead.
	/// </summary>
	public static int[] smashyhearts = Enumerable.Repeat(3, smashies.Length).ToArray();
	public static int[] smashyMAXhearts = Enumerable.Repeat(3, smashies.Length).ToArray();
	public static int[] smashylove = new int[smashies.Length];
	public static int[] activeChallenges = new int[smashies.Length];
	// 0: the first-play tutorial has been shown
	public static bool[] FLAGS = new bool[1];

	public static int coins;
	public static int currentSmashy;
	public static int trialSmashy;
	public static DateTime revive_timer;
	public static float recentAd;
	public static int adAccumulator;

	public static void refreshAllHearts() {
		for (int i = 0; i < smashies.Length; i++) {
			// Locked smashies are refilled too, each to its own max, so one whose max is 10 gets
			// 10.
			smashyhearts[i] = smashyMAXhearts[i];
		}
	}

	public static int getSmashiesAlive() {
		// A locked smashy is never counted as alive or dead, whatever its hearts.
		return Enumerable.Range(0, smashies.Length).Count(i => unlockedsmashies[i] && smashyhearts[i] > 0);
	}

	public static int getSmashiesDead() {
		return Enumerable.Range(0, smashies.Length).Count(i => unlockedsmashies[i] && smashyhearts[i] <= 0);
	}

	public static void unlockAll() {
		for (int i = 0; i < smashies.Length; i++) {
			unlockedsmashies[i] = true;
		}
	}

	public static void Save() {
		PlayerPrefs.SetInt("coins", coins);
		PlayerPrefs.SetInt("currentSmashy", currentSmashy);
		PlayerPrefs.SetInt("trialSmashy", trialSmashy);
		PlayerPrefs.SetInt("adAccumulator", adAccumulator);
		// Bools join as "True,False,...", ints as "3,3,..."; revive_timer uses the round-trip "o"
		// format, so the exact time can be read back.
		PlayerPrefs.SetString("unlockedsmashies", string.Join(",", unlockedsmashies));
		PlayerPrefs.SetString("boughtsmashies", string.Join(",", boughtsmashies));
		PlayerPrefs.SetString("smashyhearts", string.Join(",", smashyhearts));
		PlayerPrefs.SetString("smashyMAXhearts", string.Join(",", smashyMAXhearts));
		PlayerPrefs.SetString("smashylove", string.Join(",", smashylove));
		PlayerPrefs.SetString("activeChallenges", string.Join(",", activeChallenges));
		PlayerPrefs.SetString("FLAGS", string.Join(",", FLAGS));
		PlayerPrefs.SetString("revive_timer", revive_timer.ToString("o"));
	}

	public static GameObject smashyResourceLoader(int i) {
		// Asset i under SmashyMeshes is taken to be smashy i's mesh, so the load order must match
		// smashy order.
		return (GameObject)Resources.LoadAll("SmashyMeshes")[i];
	}
}
