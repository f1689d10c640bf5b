/*
 * Drives the chooser through Program's own scene loading and command handling, then checks the
 * menu, the game state and the console output. The constructor sets every non-constant static
 * field of the listed types back to the value captured when the class was first used, so one
 * test's changes never reach the next. Each test picks its starting smashy through Load, runs
 * commands through Program.Do or calls the chooser's handlers directly, and reads results from the
 * chooser, GameManager, PlayerPrefs and the text that Output captures.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using edu.huawei;
using Soomla.Store;
using Soomla.Store.Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine stand-in and the game's state are static: the tests run one at a time (one class), and each
// starts from a new game, with the scene loaded by the start's own code.
public class ChooserTests {

	// the game's state as a new game has it, taken before any test runs
	static (FieldInfo, object)[] newGame = new[] { typeof(GameManager), typeof(PlayerPrefs), typeof(LevelManager), typeof(StoreInfo), typeof(ChooseSmashy), typeof(GUIManager), typeof(Comm) }
		.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)).Where(f => !f.IsLiteral).Select(f => (f, f.GetValue(null))).ToArray();
	ChooseSmashy chooser;

	public ChooserTests() {
		foreach ((FieldInfo field, object value) in newGame) {
			// Arrays are put back as clones, so this test's writes never reach the captured copy;
			// dictionaries, such as the prefs and the store catalogue, are replaced by new empty
			// ones of the same type; any other value is set back as captured.
			field.SetValue(null, value is Array ? ((Array)value).Clone() : value is IDictionary ? Activator.CreateInstance(value.GetType()) : value);
		}
	}

	/// <summary>
	/// The current smashy is set before Program.Load, so the chooser opens on it, as the slider
	/// positions below show.
	/// </summary>
	void Load(int smashy) {
		GameManager.currentSmashy = smashy;
		Program.Load();
		chooser = Program.chooser;
	}

	string Look(int slot) {
		// Null means the slot's renderer still has its default, unnamed material.
		return chooser.slider.GetChild(slot).GetComponent<MeshRenderer>().material.name;
	}

	static string Output(Action action) {
		TextWriter console = Console.Out;
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		try {
			action();
		} finally {
			Console.SetOut(console);
		}
		return output.ToString();
	}

	[Fact]
	public void Opening_lays_out_the_slider_and_greys_locked_and_dead_smashies() {
		GameManager.unlockedsmashies[2] = true;
		GameManager.smashyhearts[2] = 0;
		Assert.Contains("[ad] native ad 7 shown", Output(() => Load(2)));
		// Slots are 1.2 apart: centring slot 2 puts the slider at -2.4, and slot 12 gives -14.4 in
		// the next test.
		Assert.Equal(-2.4, chooser.slider.position.x, 2);
		// Locked slot 1 is greyed out; slot 2 is unlocked but dead, keeps its material and is
		// expected to have its Animator stopped instead.
		Assert.Equal(new string[] { null, "greyout", null }, Enumerable.Range(0, 3).Select(Look));
		// Steve sits in slot 11 (smashysort[7]) and uses his own material.
		Assert.Equal("steveout", Look(11));
		Assert.Equal(0, chooser.slider.GetChild(2).GetComponent<Animator>().speed);
		// Coins start at 0, and the coin button is expected grey.
		Assert.Equal(Color.grey, chooser.coinbutton.GetComponent<Image>().color);
	}

	[Fact]
	public void Swiping_centres_the_nearest_smashy_within_the_ends() {
		Load(0);
		// -400 pixels is 20 frames of -20, expected to move one slot, onto locked smashy 1 with no
		// video watched yet.
		Program.Do("swipe -400");
		Assert.Equal(1, GameManager.currentSmashy);
		Assert.Equal("未解锁", chooser.text.text);
		Assert.Equal("视频领取0/3", chooser.price.text);
		Assert.True(chooser.paybutton.activeSelf && !chooser.button.activeSelf);
		// A very long swipe stops at the last slot, 12, at 12 × -1.2 = -14.4.
		Program.Do("swipe -20000");
		Assert.Equal(12, GameManager.currentSmashy);
		Assert.Equal(-14.4, chooser.slider.position.x, 1);
		Assert.Equal("直接领取", chooser.price.text);
		Assert.True(chooser.sharebutton.activeSelf && !chooser.paybutton.activeSelf);
	}

	[Fact]
	public void Locked_dead_and_trial_smashies_have_their_own_texts() {
		// Smashy 7 is locked, smashy 0 with no hearts is dead, and smashy 3 is on trial although
		// locked; each case gets its own title.
		Load(7);
		Assert.Equal("?", chooser.text.text);
		GameManager.smashyhearts[0] = 0;
		Load(0);
		Assert.Equal("心跳停止", chooser.text.text);
		Assert.True(chooser.adbutton.activeSelf && !chooser.button.activeSelf);
		GameManager.trialSmashy = 3;
		Load(3);
		Assert.Equal("试用", chooser.text.text);
	}

	[Fact]
	public void Choosing_spawns_the_ball_saves_and_closes_the_menu() {
		Load(0);
		// First choice: a ball is spawned, the tutorial opens because FLAGS[0] was false, and the
		// level stays inactive.
		Program.Do("tap pressButton");
		Assert.False(Program.MenuOpen());
		Assert.Equal(1, LevelManager.instance.balls);
		Assert.True(GUIManager.instance.tutorialWindow.activeSelf);
		Assert.False(LevelManager.instance.active);
		// Save writes one "True" or "False" per smashy.
		Assert.Equal("True,False,False,False,False,False,False,False,False,False,False,False,False", PlayerPrefs.GetString("unlockedsmashies", null));
		Program.Do("open");
		// With the tutorial already shown, a second choice makes the level active.
		Program.Do("tap pressButton");
		Assert.True(LevelManager.instance.active);
	}

	[Fact]
	public void Closing_returns_to_the_previous_smashy_if_it_is_alive_else_to_smashy_0() {
		GameManager.unlockedsmashies[2] = true;
		Load(2);
		// Swipes one slot on, so that returning to smashy 2 on escape is a real change back.
		Program.Do("swipe -400");
		Program.Do("escape");
		Assert.False(Program.MenuOpen());
		Assert.Equal(2, GameManager.currentSmashy);
		Assert.Equal(1, LevelManager.instance.balls);
		Assert.Equal(0, GUIManager.instance.fader.color.a);
		GameManager.smashyhearts[2] = 0;
		Load(2);
		Program.Do("swipe -400");
		// xout is called directly, so no frames run; with smashy 2 dead, the chooser falls back to
		// smashy 0.
		chooser.xout();
		Assert.Equal(0, GameManager.currentSmashy);
	}

	[Fact]
	public void Paying_unlocks_a_smashy_only_when_paid() {
		Load(2);
		Program.Do("tap pressPAYBUTTON");
		Assert.False(GameManager.unlockedsmashies[2]);
		Comm.paid = true;
		Program.Do("tap pressPAYBUTTON");
		Assert.True(GameManager.unlockedsmashies[2]);
		// Once paid, the smashy has 10 max hearts, shows the infinite heart and loses its greyout.
		Assert.Equal(10, GameManager.smashyMAXhearts[2]);
		Assert.True(chooser.infiniteheart.activeSelf && chooser.button.activeSelf);
		Assert.Null(Look(2));
	}

	[Fact]
	public void Smashy_1_unlocks_after_three_videos() {
		Load(1);
		// Each pay tap on smashy 1 counts one video: two taps give 2/3, and the third unlocks it.
		Program.Do("tap pressPAYBUTTON");
		Program.Do("tap pressPAYBUTTON");
		Assert.False(GameManager.unlockedsmashies[1]);
		Assert.Equal("视频领取2/3", chooser.price.text);
		Program.Do("tap pressPAYBUTTON");
		Assert.True(GameManager.unlockedsmashies[1]);
	}

	[Fact]
	public void Restoring_orders_unlocks_the_saved_smashy_or_all_for_100() {
		Load(0);
		// zjzplayerid picks what EvlalioBuDanSuccess restores: 4 unlocks smashy 4 next to smashy
		// 0, making 2 unlocked, and 100 unlocks all.
		PlayerPrefs.SetInt("zjzplayerid", 4);
		chooser.EvlalioBuDanSuccess("restored");
		Assert.Equal(2, GameManager.unlockedsmashies.Count(u => u));
		Assert.True(GameManager.unlockedsmashies[4]);
		PlayerPrefs.SetInt("zjzplayerid", 100);
		chooser.EvlalioBuDanSuccess("restored");
		Assert.All(GameManager.unlockedsmashies, Assert.True);
	}

	[Fact]
	public void Buying_all_unlocks_all_and_chooses_only_when_paid() {
		Load(0);
		// Unpaid, the menu stays open and only smashy 0 is unlocked.
		Program.Do("buyall");
		Assert.True(Program.MenuOpen());
		Assert.Equal(1, GameManager.unlockedsmashies.Count(u => u));
		Comm.paid = true;
		Program.Do("buyall");
		Assert.All(GameManager.unlockedsmashies, Assert.True);
		Assert.False(Program.MenuOpen());
	}

	[Fact]
	public void A_video_revives_a_dead_smashy() {
		GameManager.unlockedsmashies[2] = true;
		GameManager.smashyhearts[2] = 0;
		Load(2);
		// One tap brings dead smashy 2 back to its max of 3 hearts; the prefs start empty in each
		// test, so achievement 12 reads exactly 1.
		Program.Do("tap pressAD");
		Assert.Equal(3, GameManager.smashyhearts[2]);
		Assert.Equal(1, GameManager.smashylove[2]);
		Assert.Equal(1, PlayerPrefs.GetInt("achievement12", 0));
		Assert.Equal("小飞猪", chooser.text.text);
		Assert.Equal(1, chooser.slider.GetChild(2).GetComponent<Animator>().speed);
	}

	[Fact]
	public void A_failed_or_closed_ad_changes_nothing() {
		GameManager.smashyhearts[0] = 0;
		Load(0);
		PlayerPrefs.SetInt("zjzfuhuoid", 0);
		// zjzfuhuoid is set to 0 before the revive handler's answers are fed in: "adfail" shows a
		// toast, and "adclose" leaves smashy 0 dead.
		Assert.Contains("[toast] 暂无广告", Output(() => chooser.EvlalioFuHuoSuccess("adfail")));
		chooser.EvlalioFuHuoSuccess("adclose");
		Assert.Equal(0, GameManager.smashyhearts[0]);
		PlayerPrefs.SetInt("zjzplayerid", 2);
		// EvlalioBuySuccess gets the answer followed by a smashy number, for example "adclose 2";
		// neither answer unlocks smashy 2.
		chooser.EvlalioBuySuccess("adclose 2");
		Assert.Contains("[toast] 暂无广告", Output(() => chooser.EvlalioBuySuccess("adfail 2")));
		Assert.False(GameManager.unlockedsmashies[2]);
	}

	[Fact]
	public void Coins_revive_and_choose_a_dead_smashy_only_from_25() {
		GameManager.smashyhearts[0] = 0;
		// 24 coins is one short of the 25 that a revive costs.
		GameManager.coins = 24;
		Load(0);
		Program.Do("tap pressCOIN");
		Assert.Equal(0, GameManager.smashyhearts[0]);
		Assert.True(Program.MenuOpen());
		// 24 + 6 = 30 coins; paying 25 leaves 5, revives smashy 0 to 3 hearts and chooses it.
		Program.Do("coins 6");
		Program.Do("tap pressCOIN");
		Assert.Equal(5, GameManager.coins);
		Assert.Equal(3, GameManager.smashyhearts[0]);
		Assert.False(Program.MenuOpen());
		Assert.Equal(1, LevelManager.instance.balls);
	}

	[Fact]
	public void The_challenge_skin_toggles_at_5_only() {
		// Only a challenge value of 5 toggles; smashy 3, at 4, only plays its sound.
		GameManager.activeChallenges[0] = 5;
		GameManager.activeChallenges[3] = 4;
		GameManager.unlockedsmashies[3] = true;
		Load(0);
		Transform before = chooser.slider.GetChild(0);
		// Toggling to -5 rebuilds slot 0, so its child Transform is a new object; a second tap
		// gives 5 again.
		Program.Do("tap pressChallenge");
		Assert.Equal(-5, GameManager.activeChallenges[0]);
		Assert.NotSame(before, chooser.slider.GetChild(0));
		Program.Do("tap pressChallenge");
		Assert.Equal(5, GameManager.activeChallenges[0]);
		Load(3);
		Assert.Contains("[sound] smashy 3", Output(() => Program.Do("tap pressChallenge")));
		Assert.Equal(4, GameManager.activeChallenges[3]);
	}

	[Fact]
	public void Dunkey_shows_its_tutorial_and_locks_the_menu() {
		Load(0);
		Program.Do("tap pressDunkyButton");
		// While locked, escape does not close the menu.
		Assert.True(ChooseSmashy.locked);
		Assert.True(GUIManager.instance.tutorialDunky.activeSelf);
		Program.Do("escape");
		Assert.True(Program.MenuOpen());
	}

	[Fact]
	public void A_store_purchase_ends_the_trial_once_the_smashy_is_unlocked() {
		GameManager.trialSmashy = 2;
		Load(2);
		StoreEvents.OnMarketPurchase(null, "", null);
		Program.Frames(.5f);
		// Smashy 2 is still locked, so the trial goes on.
		Assert.Equal(2, GameManager.trialSmashy);
		GameManager.unlockedsmashies[2] = true;
		// Once smashy 2 is unlocked, the next half second ends the trial: its sound plays,
		// trialSmashy returns to 0 and its greyout goes.
		Assert.Contains("[sound] smashy 2", Output(() => Program.Frames(.5f)));
		Assert.Equal(0, GameManager.trialSmashy);
		Assert.Null(Look(2));
	}

	[Fact]
	public void The_price_label_comes_from_a_store_item_with_a_market_price() {
		MarketItem item = new MarketItem { Price = 0.99, MarketCurrencyCode = "USD" };
		// Registers a market item under smashy 2's product id "smashy_2"; every other test starts
		// with an empty catalogue.
		StoreInfo.catalogue[SmashyAssets.product(2)] = new PurchasableVirtualItem { PurchaseType = new PurchaseWithMarket { MarketItem = item } };
		Load(2);
		// Without MarketPriceAndCurrency the label shows Price alone; once that is set, it shows
		// Price and the currency code.
		Assert.Equal("0.99", chooser.price.text);
		item.MarketPriceAndCurrency = "$0.99";
		// Loading again reads the item afresh.
		Load(2);
		Assert.Equal("0.99 USD", chooser.price.text);
	}

	[Fact]
	public void A_passed_revive_timer_refills_every_heart_on_opening() {
		GameManager.smashyhearts[0] = GameManager.smashyhearts[5] = 0;
		// A timer one minute ahead leaves dead smashies dead; one minute in the past refills every
		// heart to its max of 3, for smashy 0 and smashy 5 alike.
		GameManager.revive_timer = DateTime.UtcNow.AddMinutes(1);
		Load(0);
		Assert.Equal(0, GameManager.smashyhearts[5]);
		GameManager.revive_timer = DateTime.UtcNow.AddMinutes(-1);
		Load(0);
		Assert.Equal(3, GameManager.smashyhearts[5]);
		Assert.Equal(3, GameManager.smashyhearts[0]);
	}

	[Fact]
	public void Relay_mode_greys_out_dead_relay_smashies() {
		GameManager.unlockedsmashies[2] = true;
		// In relay mode a smashy marked in RELAY_DEAD is greyed out even though it is unlocked
		// with full hearts.
		LevelManager.RELAY_MODE = true;
		LevelManager.RELAY_DEAD[2] = true;
		Load(0);
		Assert.Equal("greyout", Look(2));
	}
}
