/*
 * Runs a horizontally scrolling character-selection menu. Start fills the slider with one object
 * per prefab in the SmashyMeshes resource folder, then greys out or freezes locked, relay-dead and
 * heartless characters. Update moves the slider by touch, springs it back toward the selected slot
 * and picks a centre child from the children's x positions. changeCenterObject then rebuilds the
 * labels, price, hearts and button visibility for that character and writes
 * GameManager.currentSmashy. Purchases, video rewards and revives arrive from UI buttons or as
 * string callbacks from Android Java classes that receive this object's name and a method name;
 * most of them update GameManager state, save, and refresh the slot through resetSmashy followed
 * by reset.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;
using Soomla.Store.Example;
using Soomla.Store;

/// <summary>
/// Awake publishes the newest menu in the static instance field, which EvlalioBuySuccess and
/// EvlalioAddtimes use to refresh the display.
/// </summary>
public class ChooseSmashy : MonoBehaviour {

	/// <summary>
	/// Coin cost of one revive. pressCOIN subtracts it, and Start and delayTheCoinALittleBit grey
	/// out the coin button while GameManager.coins is below it.
	/// </summary>
	const int revive_coins = 25;

	/// <summary>
	/// When this is true at pressButton, an analytics event is sent first. pressButton,
	/// HandleShowResult and pressCOIN all clear it.
	/// </summary>
	public static bool recentdeath;
	/// <summary>
	/// Parent of every character object. Slot k sits at local x = 1.2k, so slot k is centred on
	/// screen when the slider's x is -1.2k.
	/// </summary>
	public Transform slider;
	public Rigidbody2D sliderrigid;
	
	float prevpoint;
	public Text text;
	/// <summary>
	/// Replaces every material on locked or relay-dead characters in Start.
	/// </summary>
	public Material greyout;
	/// <summary>
	/// Replaces the materials of slot 11 while character 7 is still locked.
	/// </summary>
	public Material steveout;
	
	public GameObject button;
	public GameObject sharebutton;
	public GameObject paybutton;
	public GameObject adbutton;
	public GameObject coinbutton;
	
	/// <summary>
	/// The character object currently centred and scaled up. Start sets it through reset, and
	/// Update calls reset again if it becomes null.
	/// </summary>
	GameObject centerObject;
	
	public AudioClip menuScrollSFX;
	public AudioClip buttonFX;
	public AudioClip cash;
	public AudioClip[] sounds;
	public AudioClip[] dunkeysounds;
	
	public Text flavor;
	public string[] flavorText;
	
	/// <summary>
	/// Rigidbody drag captured in Start and restored while a finger drags. Otherwise Update forces
	/// drag to 12 so the slider settles quickly.
	/// </summary>
	float friction;
	
	/// <summary>
	/// One renderer per heart slot. checkHearts shows the first smashyMAXhearts of them.
	/// </summary>
	public MeshRenderer[] hearts;
	public Color yellow;
	public Color grey;
	public Color pink;
	public Color green;
	public Text price;
	public ParticleSystem greedy;
	public Material brokenheart;
	public GameObject infiniteheart;
	public Material beatingheart;
	public ParticleSystem exclusive;
	public ParticleSystem loveParticle;
	
	public Text revivetext;
	public Text revivealltext;
	/// <summary>
	/// Static, so it outlives this menu. While set, Update ignores input, xout does nothing and
	/// pressDunkyButton and pressChallenge refuse. pressDunkyButton sets it and EvlalioBuySuccess
	/// clears it.
	/// </summary>
	public static bool locked;
	/// <summary>
	/// Character that was current when the menu opened. xout returns to it if it still has hearts.
	/// </summary>
	int mysmashy;
	/// <summary>
	/// Once true, Update stops reading input and changeCenterObject stops changing the display, so
	/// a choice cannot be undone while the menu closes.
	/// </summary>
	bool chosen;
	
	public static ChooseSmashy instance;
	/// <summary>
	/// Deactivates the level while the menu is open, switches two button labels to the built-in
	/// Arial font, sets the use-button text and moves the close button to a fixed world position.
	/// </summary>
	void Awake()
	{
		if(LevelManager.instance != null)
			LevelManager.instance.active = false;
		instance = this;
		Transform canvas = transform.FindChild("Canvas");
		Text text1 = canvas.Find("Button/Text 1").GetComponent<Text>();
		text1.font =  Resources.GetBuiltinResource<Font>("Arial.ttf");
		Text text2 = canvas.Find("Share/Text 1").GetComponent<Text>();
		text2.font = Resources.GetBuiltinResource<Font>("Arial.ttf");
		text1.text="使用";
		canvas.Find("X").position = new Vector3 (-2.5f, 5.8f, -0.86f);
		Debug.Log("====>ChooseSmashy.awake");
	}
	void Start () {
		Debug.Log("====>ChooseSmashy.Start");
		AndroidJavaClass ajc = new AndroidJavaClass("edu.Ka");
		ajc.CallStatic("showKds", "native", 7);
		mysmashy = GameManager.currentSmashy;
		// Assigning null first drops handlers left by earlier menu instances, so a purchase
		// reaches only this menu's handler.
		StoreEvents.OnMarketPurchase = null;
		StoreEvents.OnMarketPurchase += onMarketPurchase;
		
		// Convert.ToDateTime of a null string returns DateTime.MinValue, which serves as "no
		// timer". If a timer is set and already lies in the past in UTC, all hearts are refilled
		// and the timer is cleared.
		if(!GameManager.revive_timer.Equals(Convert.ToDateTime((string)null)) && DateTime.Compare(GameManager.revive_timer, DateTime.UtcNow) < 0) {
			MonoBehaviour.print("revive!");
			GameManager.revive_timer = Convert.ToDateTime((string)null);
			GameManager.refreshAllHearts();
		}
		
		LevelManager.instance.balls = 0;
		// Centres the current character. For example, smashysort[currentSmashy] = 3 puts the
		// slider at x = -3.6.
		slider.position = new Vector3(-GameManager.smashysort[GameManager.currentSmashy]*1.2f, 0, 0);
		chosen = false;
		UnityEngine.Object[] sObjects = Resources.LoadAll("SmashyMeshes");
		for (int i=0; i<sObjects.Length; i++) {
			// Slot i gets the loaded object at reversesort[i]. The code treats reversesort as
			// slot-to-id and smashysort as id-to-slot, and relies on the resource order matching
			// character ids.
			GameObject sObject = Instantiate(sObjects[GameManager.reversesort[i]]) as GameObject;
			sObject.transform.parent = slider;
			sObject.transform.localPosition = new Vector3(1.2f*i, 0, -4);
			// Slot 11 gets steveout instead of the grey look while character 7 is locked. The grey
			// pass below skips counter 11, so this look is kept.
			if (i == 11 && !GameManager.unlockedsmashies[7]) {
				MeshRenderer[] meshes = sObject.transform.GetComponentsInChildren<MeshRenderer>();
				if (meshes.Length != 0) {
					for (int k = 0; k < meshes.Length; k++){
						int size = meshes[k].materials.Length;
						Material[] mats = new Material[size];
						for (int j = 0; j < size; j++){
							mats[j] = steveout;
						}
						meshes[k].materials = mats;
					}
				}
			}
		}
		// Must run before the loops below read centerObject-related state and before Update, which
		// would otherwise call reset itself.
		reset();
		int counter = 0;
		friction = sliderrigid.drag;
		GUIManager.instance.loveParticle.emissionRate = 0f;
		// Below the revive price, the coin button is tinted grey and its nested child is shown.
		if(GameManager.coins < revive_coins) {
			coinbutton.GetComponent<Image>().color = Color.grey;
			coinbutton.transform.GetChild(0).GetChild(0).gameObject.SetActive(true);
		}
		
		// Children are walked in slot order, and counter maps to a character id through
		// reversesort. Locked characters, and relay-dead ones in relay mode, get greyout on mesh
		// and skinned renderers (except slot 11) and frozen animators. Unlocked characters with
		// zero hearts keep their materials but are frozen.
		foreach(Transform t in slider){
			if(!GameManager.unlockedsmashies[GameManager.reversesort[counter]] ||
			   LevelManager.RELAY_MODE && LevelManager.RELAY_DEAD[GameManager.reversesort[counter]]) {
				if(counter != 11) {
					MeshRenderer[] meshes = t.GetComponentsInChildren<MeshRenderer>();
					if (meshes.Length != 0) {
						for (int k = 0; k < meshes.Length; k++){
							int size = meshes[k].materials.Length;
							Material[] mats = new Material[size];
							for (int j = 0; j < size; j++){
								mats[j] = greyout;
							}
							meshes[k].materials = mats;
						}
					}
					
					SkinnedMeshRenderer[] skinnedMeshes = t.GetComponentsInChildren<SkinnedMeshRenderer>();
					if (skinnedMeshes.Length != 0) {
						for (int k = 0; k < skinnedMeshes.Length; k++){
							int size = skinnedMeshes[k].materials.Length;
							Material[] mats = new Material[size];
							for (int j = 0; j < size; j++){
								mats[j] = greyout;
							}
							skinnedMeshes[k].materials = mats;
						}
					}
				}
				Animator[] anims = t.GetComponentsInChildren<Animator>();
				if (anims.Length != 0) {
					for (int j = 0; j < anims.Length; j++){
						anims[j].speed = 0;
					}
				}
			} else if(GameManager.smashyhearts[GameManager.reversesort[counter]] <= 0) {
				Animator[] anims = t.GetComponentsInChildren<Animator>();
				if (anims.Length != 0) {
					for (int j = 0; j < anims.Length; j++){
						anims[j].speed = 0;
					}
				}
			}
			counter++;
		}
		
	}
	
	void Update() {
		if(!chosen && !locked) {
			if(Input.GetKeyDown(KeyCode.Escape)) {
				xout();
			}
			// Only the first touch counts. Its horizontal pixel motion times deltaTime times 50
			// becomes force; a 10-pixel move at 60 fps pushes with about 8.3.
			if(Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Moved) {
				float xspeed = Input.GetTouch(0).deltaPosition.x;
				sliderrigid.AddForce(new Vector2(xspeed*Time.deltaTime*50,0));
				sliderrigid.drag = friction;
			} else {
				// Without a drag, velocity is nudged by 0.2 per frame toward the slot of
				// currentSmashy, with a 0.05 dead band. Because changeCenterObject rewrites
				// currentSmashy, the target follows whichever slot was picked last.
				if(slider.position.x < -GameManager.smashysort[GameManager.currentSmashy]*1.2f-.05f) {
					sliderrigid.velocity = sliderrigid.velocity + new Vector2(.2f,0f);
				} else if(slider.position.x > -GameManager.smashysort[GameManager.currentSmashy]*1.2f+.05f) {
					sliderrigid.velocity = sliderrigid.velocity - new Vector2(.2f,0f);
				}
				sliderrigid.drag = 12f;
			}
		}
		// Scans the slot children, comparing each child's x against the running shortest value.
		// When the chosen child differs from centerObject, changeCenterObject is called with its
		// slot index.
		float shortestdif = 10000;
		
		Transform currenttransform = null;
		if(centerObject != null) {
			currenttransform = centerObject.transform;
			int counter = 0;
			int smashy = 0;
			foreach(Transform t in slider) {
				float value = Mathf.Abs(t.position.x);
				if(t.position.x < shortestdif) {
					shortestdif = value;
					currenttransform = t;
					smashy = counter;
				}
				counter++;
			}
			if(centerObject != null && !currenttransform.Equals(centerObject.transform))
				changeCenterObject(currenttransform.gameObject,smashy);
		} else {
			reset();
		}
		
		// Clamps the slider between 0.5 and -(count*1.2 - 0.5); 13 characters give -15.1. Hitting
		// either bound snaps there and bounces inward at speed 3.
		if(slider.position.x > .5f) {
			slider.position = new Vector2(.5f,0);
			sliderrigid.velocity = new Vector2(-3,0);
		} else if(slider.position.x < -(GameManager.smashies.Length*1.2f-.5f)) {
			slider.position = new Vector2(-(GameManager.smashies.Length*1.2f-.5f),0);
			sliderrigid.velocity = new Vector2(3,0);
		}
	}
	
	/// <summary>
	/// Replaces the current slot object with a fresh prefab copy, which drops any grey materials or
	/// frozen animators. SetSiblingIndex with the old index pushes the old object one place later
	/// until Destroy removes it at frame end, so the reset that follows finds the new copy through
	/// GetChild.
	/// </summary>
	public void resetSmashy() {
		Transform t = slider.GetChild(GameManager.smashysort[GameManager.currentSmashy]);
		GameObject newSmashy = Instantiate(GameManager.smashyResourceLoader(GameManager.currentSmashy));
		newSmashy.name = name;
		newSmashy.transform.SetParent(t.parent);
		newSmashy.transform.localPosition = t.localPosition;
		newSmashy.transform.SetSiblingIndex(t.GetSiblingIndex());
		Destroy(t.gameObject);
	}
	
	/// <summary>
	/// Recentres on currentSmashy's slot and forces a full refresh of labels, hearts and buttons.
	/// It is called after every state change below.
	/// </summary>
	public void reset() {
		changeCenterObject(slider.GetChild(GameManager.smashysort[GameManager.currentSmashy]).gameObject,GameManager.smashysort[GameManager.currentSmashy]);
	}
	void changeCenterObject(GameObject newCO, int i) {
		if(i >= GameManager.smashies.Length) {
			i = GameManager.smashies.Length-1;
		}
		i = GameManager.reversesort[i];
		// Love particles only appear for unlocked, unbought, living characters other than id 0.
		// Their rate is smashylove/25, so 50 love emits 2 per second.
		if(!GameManager.boughtsmashies[i] && GameManager.smashyhearts[i] > 0 && i > 0 && GameManager.unlockedsmashies[i]) {
			loveParticle.Emit(1);
			loveParticle.emissionRate = GameManager.smashylove[i]/25f;
			loveParticle.Play();
		} else {
			loveParticle.emissionRate = 0f;
			loveParticle.Clear();
		}
		
		MonoBehaviour.print (GameManager.smashies[i]+" "+GameManager.smashylove[i]);
		MonoBehaviour.print (GameManager.smashyMAXhearts[i]);
		// After a choice only the particles update. Everything below, including the write to
		// currentSmashy, is skipped.
		if(!chosen) {
			if(centerObject != null) {
				centerObject.transform.localScale = new Vector3(1,1,1);
			}
			
			
			AudioManager.instance.playSound(menuScrollSFX);
			
			
			centerObject = newCO;
			
			// Fallback price label used when the store lookup fails. Id 1 shows its video progress
			// from zjzskinvideotimes out of 3, and id 12 and the other ids get fixed labels.
			string totalstring;
			if(i == 1) {
				totalstring = "视频领取" +PlayerPrefs.GetInt("zjzskinvideotimes", 0)+ "/3";
			} else {
				totalstring = "6元购买";
			}
			if (i == 12) {
				totalstring = "直接领取";
			}
			// Id 9 gets a green screen and its two particle systems; every other id resets to pink
			// and clears them.
			if(i == 9) {
				Transform t = transform.FindChild("screen");
				t.GetComponent<SpriteRenderer>().color = green;
				greedy.enableEmission = true;
				exclusive.enableEmission = true;
				totalstring = "6元购买";
			} else {
				Transform t = transform.FindChild("screen");
				t.GetComponent<SpriteRenderer>().color = pink;
				greedy.enableEmission = false;
				greedy.Clear();
				exclusive.enableEmission = false;
				exclusive.Clear();
			}
			// Searches all loaded fonts for one named Arial and gives it to the price label.
			foreach (UnityEngine.Object o in Resources.FindObjectsOfTypeAll(typeof(Font))) {
				if (o.name == "Arial") {
					price.font = (Font)o;
					
				}
			}
				try {
				// Any exception in the lookup, such as an unknown product or a purchase type that
				// is not PurchaseWithMarket, falls through to the catch and the fallback label.
				// The branch with a currency code also requires the price label to be non-empty
				// from its previous value.
				MarketItem mi = ((PurchaseWithMarket)StoreInfo.GetPurchasableItemWithProductId(SmashyAssets.product(i)).PurchaseType).MarketItem;
				if(mi != null) {
					if (mi.MarketPriceAndCurrency != null && !price.text.Equals(string.Empty)) {
						MonoBehaviour.print ("Price and code");
						price.text = mi.Price.ToString("n2") + " " + mi.MarketCurrencyCode;
					} else {
						MonoBehaviour.print ("Price but no code");
						price.text = mi.Price.ToString("n2");
					}
				} else {
					MonoBehaviour.print ("Can't find item");
					price.text = totalstring;
				}
				}	catch {
				MonoBehaviour.print ("Null error");
				price.text = totalstring;
			}
			
				Debug.Log("====>ChooseSmashy.changeCenterObject==="+i);
			// Three display cases follow: an unlocked living character shows its name and flavour
			// text; an unlocked character with no hearts and no unlockskin flag gets a grey screen
			// and a revive prompt; everything else gets the locked label and an unlock hint.
			if (GameManager.unlockedsmashies[i] && GameManager.smashyhearts[i] > 0) {
				Debug.Log("====>ChooseSmashy.changeCenterObject==="+GameManager.smashies[i]);
				string t ="";
				// Maps internal names to display labels. An unmatched name leaves an empty string.
				if (GameManager.smashies[i].Equals("Flamey")) {
					t = "火焰";
				} else if (GameManager.smashies[i].Equals("Bomby")) {
					t = "炸弹";
				} else if (GameManager.smashies[i].Equals("Puffy")) {
					t = "小飞猪";
				} else if (GameManager.smashies[i].Equals("Shotty")) {
					t = "菠萝";
				} else if (GameManager.smashies[i].Equals("Zip Zappy")) {
					t = "两兄弟";
				} else if (GameManager.smashies[i].Equals("Cacty")) {
					t = "多刺";
				} else if (GameManager.smashies[i].Equals("Spidey")) {
					t = "蜘蛛侠";
				} else if (GameManager.smashies[i].Equals("Steve")) {
					t = "发财猪";
				} else if (GameManager.smashies[i].Equals("Bunny")) {
					t = "兔子";
				} else if (GameManager.smashies[i].Equals("Greedy")) {
					t = "黑锅";
				} else if (GameManager.smashies[i].Equals("Spooky")) {
					t = "面具";
				} else if (GameManager.smashies[i].Equals("Bully")) {
					t = "莽撞牛";
				} else if (GameManager.smashies[i].Equals("Dunkey")) {
					t = "驴";
				}
				text.text = t;
				flavor.text = flavorText[i];
			} else if(GameManager.unlockedsmashies[i] && GameManager.smashyhearts[i] <= 0 && !PlayerPrefs.GetString("unlockskin"+i,"false").Equals("true")) {
				Transform t = transform.FindChild("screen");
				t.GetComponent<SpriteRenderer>().color = grey;
				text.text = "心跳停止";
				string s = "";
				if (GameManager.smashies[i].Equals("Flamey")) {
					s = "火焰";
				} else if (GameManager.smashies[i].Equals("Bomby")) {
					s = "炸弹";
				} else if (GameManager.smashies[i].Equals("Puffy")) {
					s = "小飞猪";
				} else if (GameManager.smashies[i].Equals("Shotty")) {
					s = "菠萝";
				} else if (GameManager.smashies[i].Equals("Zip Zappy")) {
					s = "两兄弟";
				} else if (GameManager.smashies[i].Equals("Cacty")) {
					s = "多刺";
				} else if (GameManager.smashies[i].Equals("Spidey")) {
					s = "蜘蛛侠";
				} else if (GameManager.smashies[i].Equals("Steve")) {
					s = "发财猪";
				} else if (GameManager.smashies[i].Equals("Bunny")) {
					s = "兔子";
				} else if (GameManager.smashies[i].Equals("Greedy")) {
					s = "黑锅";
				} else if (GameManager.smashies[i].Equals("Spooky")) {
					s = "面具";
				} else if (GameManager.smashies[i].Equals("Bully")) {
					s = "莽撞牛";
				} else if (GameManager.smashies[i].Equals("Dunkey")) {
					s = "驴";
				}
				flavor.text = "使用金币复活 "+s;
			} else {
				text.text = "未解锁";
				if(i == 9) {
					flavor.text = "贪婪将砖块变成硬币,会永远开心.发财猪呦!";
				} else if (i == 12) {
					flavor.text = "这是心爱的家伙!喜欢!.";
				} else {
					string s = "";
					if (GameManager.smashies[i].Equals("Flamey")) {
						s = "火焰";
					} else if (GameManager.smashies[i].Equals("Bomby")) {
						s = "炸弹";
					} else if (GameManager.smashies[i].Equals("Puffy")) {
						s = "小飞猪";
					} else if (GameManager.smashies[i].Equals("Shotty")) {
						s = "菠萝";
					} else if (GameManager.smashies[i].Equals("Zip Zappy")) {
						s = "两兄弟";
					} else if (GameManager.smashies[i].Equals("Cacty")) {
						s = "多刺";
					} else if (GameManager.smashies[i].Equals("Spidey")) {
						s = "蜘蛛侠";
					} else if (GameManager.smashies[i].Equals("Steve")) {
						s = "发财猪";
					} else if (GameManager.smashies[i].Equals("Bunny")) {
						s = "兔子";
					} else if (GameManager.smashies[i].Equals("Greedy")) {
						s = "黑锅";
					} else if (GameManager.smashies[i].Equals("Spooky")) {
						s = "面具";
					} else if (GameManager.smashies[i].Equals("Bully")) {
						s = "莽撞牛";
					} else if (GameManager.smashies[i].Equals("Dunkey")) {
						s = "驴";
					}
					flavor.text = "尝试游戏中解锁"+s;
				}
			}
			
			// currentSmashy must be written before checkHearts and the button logic, which read
			// it.
			GameManager.currentSmashy = i;
			checkHearts();
			// The use button needs an unlocked living character, the pay button a locked one and
			// the ad button a dead one.
			button.SetActive(GameManager.unlockedsmashies[i] && GameManager.smashyhearts[GameManager.currentSmashy] > 0);
			paybutton.SetActive(!GameManager.unlockedsmashies[i]);
			adbutton.SetActive(GameManager.smashyhearts[GameManager.currentSmashy] <= 0);
			adbutton.GetComponent<Animator>().SetTrigger("popup");
			
			string s1 = "";
			if (GameManager.smashies[i].Equals("Flamey")) {
				s1 = "火焰";
			} else if (GameManager.smashies[i].Equals("Bomby")) {
				s1 = "炸弹";
			} else if (GameManager.smashies[i].Equals("Puffy")) {
				s1 = "小飞猪";
			} else if (GameManager.smashies[i].Equals("Shotty")) {
				s1 = "菠萝";
			} else if (GameManager.smashies[i].Equals("Zip Zappy")) {
				s1 = "两兄弟";
			} else if (GameManager.smashies[i].Equals("Cacty")) {
				s1 = "多刺";
			} else if (GameManager.smashies[i].Equals("Spidey")) {
				s1 = "蜘蛛侠";
			} else if (GameManager.smashies[i].Equals("Steve")) {
				s1 = "发财猪";
			} else if (GameManager.smashies[i].Equals("Bunny")) {
				s1 = "兔子";
			} else if (GameManager.smashies[i].Equals("Greedy")) {
				s1 = "黑锅";
			} else if (GameManager.smashies[i].Equals("Spooky")) {
				s1 = "面具";
			} else if (GameManager.smashies[i].Equals("Bully")) {
				s1 = "莽撞牛";
			} else if (GameManager.smashies[i].Equals("Dunkey")) {
				s1 = "驴";
			}
			revivetext.text = "复活 "+ s1;
			revivealltext.text = "复活 "+s1;
			
			// Locked id 7 hides its name and all buttons. Locked id 12 offers only the share
			// button.
			sharebutton.SetActive(false);
			if(i == 7 && !GameManager.unlockedsmashies[7]) {
				text.text = "?";
				flavor.text = string.Empty;
				button.SetActive(false);
				paybutton.SetActive(false);
			} else if (i == 12 && !GameManager.unlockedsmashies[12]) {
				button.SetActive(false);
				paybutton.SetActive(false);
				sharebutton.SetActive(true);
			}
			
			if(GameManager.smashyhearts[GameManager.currentSmashy] > 0) {
				coinbutton.SetActive(false);
			}
			Invoke("delayTheCoinALittleBit",.25f); // make 'coins needed' text appear slightly delayed
			
			// Only living characters grow. Dead ones stay at scale 1, set when the previous centre
			// was shrunk.
			if(GameManager.smashyhearts[i] > 0) {
				StartCoroutine(grow(centerObject.transform,i));
			}
			
			// A trial character overrides the labels with the trial text, except for id 0.
			if(GameManager.trialSmashy == GameManager.currentSmashy && GameManager.currentSmashy != 0) {
				text.text = "试用";
				flavor.text = "你可以试用 "+GameManager.smashies[GameManager.trialSmashy]+" 直到游戏胜利!";
			}
			
			flavor.font=Resources.GetBuiltinResource<Font>("Arial.ttf");
		}
	}
	
	/// <summary>
	/// The coin button is shown here only for dead characters; changeCenterObject hides it for
	/// living ones.
	/// </summary>
	void delayTheCoinALittleBit() {
		if(GameManager.smashyhearts[GameManager.currentSmashy] <= 0) {
			coinbutton.SetActive(true);
		}
		if(GameManager.coins < revive_coins) {
			coinbutton.GetComponent<Animator>().SetBool("greyout",true);
		}
		coinbutton.GetComponent<Animator>().SetTrigger("popup");
	}
	
	/// <summary>
	/// Runs once per heart slot. The unlockskin flag raises the maximum to 10, which the middle
	/// branch turns into the infinite-heart icon.
	/// </summary>
	void checkHearts() {
		for (int i = 0; i < hearts.Length; i++) {
			if(PlayerPrefs.GetString("unlockskin"+GameManager.currentSmashy,"false").Equals("true")) {
				GameManager.smashyMAXhearts[GameManager.currentSmashy] = 10;
			}
			// Hearts are hidden for locked characters and for id 0 until FLAGS[0] is set.
			if(!GameManager.unlockedsmashies[GameManager.currentSmashy] || GameManager.currentSmashy == 0 && !GameManager.FLAGS[0]) {
				hearts[i].enabled = false;
				infiniteheart.SetActive(false);
			} else if(GameManager.currentSmashy == 0 || GameManager.boughtsmashies[GameManager.currentSmashy] || GameManager.smashyMAXhearts[GameManager.currentSmashy] > 5) {
				hearts[i].enabled = false;
				infiniteheart.SetActive(true);
			} else {
				infiniteheart.SetActive(false);
				if(GameManager.smashyMAXhearts[GameManager.currentSmashy] > i) {
					hearts[i].enabled = true;
				} else {
					hearts[i].enabled = false;
				}
				// Centres the row by its maximum: 3 hearts give x = 0 and 5 give x = -0.7.
				hearts[0].transform.parent.localPosition = new Vector3((GameManager.smashyMAXhearts[GameManager.currentSmashy]-3)*-0.35f, -1.3f, 0);
				// The first smashyhearts slots beat; the rest show broken hearts reset to scale 1.
				if(GameManager.smashyhearts[GameManager.currentSmashy] > i) {
					hearts[i].material = beatingheart;
					hearts[i].GetComponent<Animation>().Play();
				} else {
					hearts[i].material = brokenheart;
					hearts[i].GetComponent<Animation>().Stop();
					hearts[i].transform.localScale = new Vector3(1,1,1);
				}
			}
		}
	}
	
	/// <summary>
	/// Grows the object by 5% per frame while it is still the selection. From scale 1 this takes 15
	/// frames, since 1.05^15 is about 2.08. It then snaps to exactly 2, or back to 1 if the
	/// selection moved. The null checks stop it if resetSmashy destroyed the object.
	/// </summary>
	IEnumerator grow(Transform t, int i) {
		while(t != null && t.localScale.x < 2 && GameManager.currentSmashy == i){
			t.localScale *= 1.05f;
			yield return null;
		}
		if(t != null){
			if(GameManager.currentSmashy == i){
				t.localScale = new Vector3(2,2,2);
			} else {
				t.localScale = new Vector3(1,1,1);
			}	
		}
	}
	
	/// <summary>
	/// Locks the menu and opens the tutorial. The lock remains until a purchase success in
	/// EvlalioBuySuccess clears it.
	/// </summary>
	public void pressDunkyButton() {
		if(!chosen && GameManager.smashies.Length > GameManager.currentSmashy && !locked) {
			locked = true;
			GUIManager.instance.showTutorialDunky();
			AudioManager.instance.playSound(buttonFX);
			button.GetComponent<Animation>().Play();
		}
	}
	
	
	/// <summary>
	/// A one-shot confirm. chosen freezes input and display. The slider is stopped, the character
	/// jumps, and pbutton closes the menu a second later.
	/// </summary>
	public void pressButton() {
		Debug.Log("====>ChooseSmashy.pressButton====");
		if(!chosen && GameManager.smashies.Length > GameManager.currentSmashy) {
			chosen = true;
			
			if(recentdeath) {
				int aliveSmashies = GameManager.getSmashiesAlive();
				int deadSmashies = GameManager.getSmashiesDead();
				string eventName = "DifferentSmashyChosenOnDeath";
				Dictionary<string, object> props = new Dictionary<string, object>();
				props.Add("Coins", GameManager.coins);
				props.Add("Alive Smashies", aliveSmashies);
				props.Add("Dead Smashies", deadSmashies);
				Analytics.CustomEvent(eventName, props);
			}
			
			recentdeath = false;
			sliderrigid.velocity = Vector2.zero;
			
			AudioManager.instance.playSound(buttonFX);
			
			Animator mainAnimator = slider.GetChild(GameManager.smashysort[GameManager.currentSmashy]).GetComponentInChildren<Animator>();
			if(mainAnimator != null) {
				mainAnimator.SetTrigger("jump");
			}
			
			button.GetComponent<Animation>().Play();
			
			StartCoroutine(pbutton());
			
		}
	}
	/// <summary>
	/// Closes without confirming. It falls back to id 0 when the character held at opening has no
	/// hearts left. Unlike pressButton, it is not blocked by chosen.
	/// </summary>
	public void xout () {
		if(!locked) {
			if(GameManager.smashyhearts[mysmashy] > 0) {
				GameManager.currentSmashy = mysmashy;
			} else {
				GameManager.currentSmashy = 0;
			}
			chosen = true;
			Trampoline.killspeed = 7;
			GameplayManager.instance.spawnBall();
			AudioManager.instance.playSound(buttonFX);
			LevelManager.instance.active = true;
			GUIManager.smashymenu = false;
			GUIManager.instance.fadeIn();
			Destroy(gameObject);
		}
	}
	
	/// <summary>
	/// The voice plays only when sounds has an entry for every character; id 12 picks a random
	/// sound from dunkeysounds instead.
	/// </summary>
	IEnumerator pbutton() {
		if(sounds.Length >= GameManager.smashies.Length && sounds[GameManager.currentSmashy] != null){
			if(GameManager.currentSmashy != 12) {
				AudioManager.instance.playSound(sounds[GameManager.currentSmashy]);
			} else {
				AudioManager.instance.playSound(dunkeysounds[UnityEngine.Random.Range(0,dunkeysounds.Length)]);
			}
		}
		GameManager.trialSmashy = 0;
		sliderrigid.velocity = Vector2.zero;
		// The one-second wait lets the jump and the voice play before the menu is destroyed.
		yield return new WaitForSeconds(1);
		Trampoline.killspeed = 7f;
		GameplayManager.instance.spawnBall();
		GUIManager.smashymenu = false;
		// If a tutorial window opens, the level stays inactive and the GUI's choose-button
		// flashing is reset instead.
		if (!GUIManager.instance.showTutorialWindow()) {
			LevelManager.instance.active = true;
		} else {
			GUIManager.instance.flashing = false;
			GUIManager.instance.chooseSmashyButton.GetComponent<Animation>().Play("flashreset");
		}
		GUIManager.instance.fadeIn();
		GameManager.Save();
		// Choosing a newly unlocked character reopens the smashy tutorial and keeps the level
		// inactive.
		if(GUIManager.newSmashy > 0 && GameManager.currentSmashy == GUIManager.newSmashy) {
				GUIManager.newSmashy = 0;
				LevelManager.instance.active = false;
				GUIManager.smashymenu = true;
				GUIManager.instance.showTutorialSmashy();
		}
		Destroy(gameObject);
		
	}
	
	/// <summary>
	/// Stores the id in zjzplayerid because the asynchronous callbacks read it back. Ids other than
	/// 1 go to a native payment that reports to EvlalioBuySuccess.
	/// </summary>
	public void pressPAYBUTTON() {
		Debug.Log("====>ChooseSmashy.pressPAYBUTTON==="+name);
		int playerid = GameManager.currentSmashy;
		PlayerPrefs.SetInt("zjzplayerid", playerid);
		if(playerid != 1) {
			AndroidJavaClass ajc = new AndroidJavaClass("edu.huawei.Comm");
			ajc.CallStatic("payWithSuc", "pf1", 0, "购买皮肤"+playerid, name, "EvlalioBuySuccess");
			return;
		}
		Debug.Log("====>当前观看视频次数====="+PlayerPrefs.GetInt("zjzskinvideotimes", 0));
		// Id 1 is unlocked by videos. With a count of 0 or 1 the video reports to EvlalioAddtimes;
		// from a count of 2 on it reports to EvlalioBuySuccess with the unlock text, making the
		// third video the unlock.
		if(PlayerPrefs.GetInt("zjzskinvideotimes", 0) < 2) {
			AndroidJavaClass ajc = new AndroidJavaClass("edu.Ka");
			ajc.CallStatic("showKds", "video", 3, name+",EvlalioAddtimes,addtimes");
			return;
		}
		AndroidJavaClass kds = new AndroidJavaClass("edu.Ka");
		kds.CallStatic("showKds", "video", 3, name+",EvlalioBuySuccess,购买皮肤"+playerid);
	}
	
	/// <summary>
	/// Forwards to HandleShowResult.
	/// </summary>
	void loadAdvertisement2()
	{
		Debug.Log("====>ChooseSmashy.loadAdvertisement2");
		HandleShowResult();

	}
	/// <summary>
	/// Fully revives currentSmashy after a rewarded ad. It clears the revive timer, adds one love
	/// point, rebuilds and recentres the slot, restarts growth and unfreezes animators frozen in
	/// Start. resetSmashy and reset must run before grow so that centerObject is the fresh copy.
	/// </summary>
	void HandleShowResult()
	{
		Debug.Log("====>ChooseSmashy.HandleShowResult");
		recentdeath = false;
		int aliveSmashies = GameManager.getSmashiesAlive();
		int deadSmashies = GameManager.getSmashiesDead();
		string eventName = "ReviveAllPressed";
		Dictionary<string, object> props = new Dictionary<string, object>();
		props.Add("Coins", GameManager.coins);
		props.Add("Alive Smashies", aliveSmashies);
		props.Add("Dead Smashies", deadSmashies);
		Analytics.CustomEvent(eventName, props);

		for (int i = 0; i < hearts.Length; i++){
			
			hearts[i].material = beatingheart;
			hearts[i].GetComponent<Animation>().Play ();
		}
		loveParticle.Emit(10);
		GameManager.revive_timer = Convert.ToDateTime((String) null);
		if(PlayerPrefs.GetString("unlockskin"+GameManager.currentSmashy,"false").Equals("true")){
			GameManager.smashyhearts[GameManager.currentSmashy]=6;
		}
		GameManager.smashyhearts[GameManager.currentSmashy] = GameManager.smashyMAXhearts[GameManager.currentSmashy];
		GameManager.smashylove[GameManager.currentSmashy]++;
		resetSmashy();
		reset();
		
			StartCoroutine(grow(centerObject.transform,GameManager.currentSmashy));
			
			slider.GetChild(GameManager.smashysort[GameManager.currentSmashy]).GetComponent<Animation>().Play();
			Debug.Log("The ad was successfully shown.");
		Animator[] anims = centerObject.transform.GetComponentsInChildren<Animator>();
		if(anims.Length != 0){
			for (int i = 0; i < anims.Length; i++){
				anims[i].speed = 1;
			}
		}

		// Records the ad time and count, adds progress to achievement 12, then saves.
		GameManager.recentAd = Time.time;
		GameManager.adAccumulator++;
		Achievements.addToAchievement(12,1);
		GameManager.Save();
	
	}
	/// <summary>
	/// Receives a native result string. adclose returns silently and adfail shows a toast. Contains
	/// is a substring test, so for playerid 3 the string 购买皮肤3 matches the first branch.
	/// </summary>
	public void EvlalioBuySuccess(String re){
			Debug.Log("====>ChooseSmashy.EvlalioBuySuccess===="+re);
			int playerid = PlayerPrefs.GetInt("zjzplayerid",0);
			if(re.Contains("adclose")){
				return;
			}else if(re.Contains("adfail")){
				AndroidJavaClass ajc = new AndroidJavaClass("edu.Ka");
				ajc.CallStatic("toast", "暂无广告");
				return;
			}
			if(re.Contains(""+playerid)){
				AudioManager.instance.playSound(buttonFX);
				// Unlocks the character with a maximum of 10 hearts, saves, releases the lock and
				// refreshes the live menu. The unlockskin flag is written afterwards.
				GameManager.unlockedsmashies[playerid] = true;
				GameManager.smashyMAXhearts[playerid]=10 ;
				GameManager.Save();
				locked = false;
				if(instance != null){
					instance.resetSmashy();
					instance.reset();
				}
				PlayerPrefs.SetString("unlockskin"+playerid,"true" );
				return;
			}
			// Covers results that contain the purchase text but not the id digits.
			if(re.Contains("购买皮肤")){
				AudioManager.instance.playSound(buttonFX);
				GameManager.unlockedsmashies[playerid] = true;
				GameManager.smashyMAXhearts[playerid]=10 ;
				GameManager.Save();
				locked = false;
				if(instance != null){
					instance.resetSmashy();
					instance.reset();
				}
				PlayerPrefs.SetString("unlockskin"+playerid,"true" );
				return;
			}

	}
	/// <summary>
	/// The value 100 is written by BuyAllSkin. Any other id unlocks that one character; 100 writes
	/// the unlockskin flags for ids 0 to 99 and calls unlockAll.
	/// </summary>
	public void EvlalioBuDanSuccess(String re){
			Debug.Log("====>ChooseSmashy.EvlalioBuDanSuccess===="+re);
			int playerid = PlayerPrefs.GetInt("zjzplayerid",0);
			if(playerid!=100){
				AudioManager.instance.playSound(buttonFX);
				GameManager.unlockedsmashies[playerid] = true;
				GameManager.smashyMAXhearts[playerid]=10 ;
				GameManager.Save();
				PlayerPrefs.SetString("unlockskin"+playerid, "true");
				return;
			}else{
				//all unlock
				for(int i=0;i<playerid;i++){
					 PlayerPrefs.SetString("unlockskin"+i, "true");
				}
				GameManager.unlockAll();
				GameManager.Save();
			}
	}

	/// <summary>
	/// Only the exact string buyall starts the purchase. The result comes back to
	/// EvlalioBuyAllSuccess.
	/// </summary>
	public void BuyAllSkin(String re){
		if (re.Equals("buyall")) {
			PlayerPrefs.SetInt("zjzplayerid", 100);
			AndroidJavaClass ajc = new AndroidJavaClass("edu.huawei.Comm");
			ajc.CallStatic("payWithSuc", "pf1", 0,"解锁所有皮肤",name,"EvlalioBuyAllSuccess");
		}
	}

	/// <summary>
	/// Accepts either the result 1 or a string containing the unlock-all text. Flags are written
	/// for ids below zjzplayerid, which is 100 after BuyAllSkin. It then removes the native offer
	/// and confirms the current character through pressButton.
	/// </summary>
	public void EvlalioBuyAllSuccess(String re){
		Debug.Log("====>ChooseSmashy.EvlalioBuyAllSuccess===="+re);
		int playerid = PlayerPrefs.GetInt("zjzplayerid",0);
		if(re.Equals("1")){
			AudioManager.instance.playSound(buttonFX);
			for(int i=0;i<playerid;i++){
				PlayerPrefs.SetString("unlockskin"+i, "true");
			}
			GameManager.unlockAll();
			GameManager.Save();
			AndroidJavaClass ajc = new AndroidJavaClass("com.ralvelio.addwatchvideo.AddBuyAllSkin");
			ajc.CallStatic("RemoveBuyAllSkin");
			pressButton();
			return;
		}
		if(re.Contains("解锁所有皮肤")){
			AudioManager.instance.playSound(buttonFX);
			for(int i=0;i<playerid;i++){
				PlayerPrefs.SetString("unlockskin"+i, "true");
			}
			GameManager.unlockAll();
			GameManager.Save();
			AndroidJavaClass ajc = new AndroidJavaClass("com.ralvelio.addwatchvideo.AddBuyAllSkin");
			ajc.CallStatic("RemoveBuyAllSkin");
			pressButton();
			return;
		}
	}
	/// <summary>
	/// Restores the id that pressAD stored before the video, so the revive goes to the character
	/// that was centred when it was requested. This happens for every result, including failures.
	/// </summary>
	public void EvlalioFuHuoSuccess(String re){
		Debug.Log("====>ChooseSmashy.EvlalioFuHuoSuccess===="+re);
		GameManager.currentSmashy = PlayerPrefs.GetInt("zjzfuhuoid",0);
		if(re.Equals("fuhuo")){
			loadAdvertisement2();
			return;
		} else if(re.Contains("adfail")){
			AndroidJavaClass ajc = new AndroidJavaClass("edu.Ka");
			ajc.CallStatic("toast", "暂无广告");
			return;
		}
	}
	/// <summary>
	/// Counts one more watched video for id 1, reselects id 1 and refreshes the menu so the price
	/// label shows the new count out of 3.
	/// </summary>
	public void EvlalioAddtimes(String re){
		
		if(re.Equals("addtimes")){
			int zjzcurrenttimes = PlayerPrefs.GetInt("zjzskinvideotimes", 0);
			zjzcurrenttimes = zjzcurrenttimes+1;
			PlayerPrefs.SetInt("zjzskinvideotimes", zjzcurrenttimes);
			GameManager.currentSmashy=1;
			ChooseSmashy.instance.reset();
			return;
		} else if(re.Contains("adfail")){
			AndroidJavaClass ajc = new AndroidJavaClass("edu.Ka");
			ajc.CallStatic("toast", "暂无广告");
			return;
		}

	}
	/// <summary>
	/// Subscribed in Start.
	/// </summary>
	public void onMarketPurchase (PurchasableVirtualItem pvi, string payload, Dictionary<string, string> extra)
	{
			Debug.Log("====>ChooseSmashy.onMarketPurchase");
			StartCoroutine(waitForPurchase());
	}
	/// <summary>
	/// Polls every frame until currentSmashy becomes unlocked. Unity stops it if the menu is
	/// destroyed first. It then ends any trial for that character, rebuilds the slot and plays its
	/// voice and animation.
	/// </summary>
	IEnumerator waitForPurchase() {
		while(!GameManager.unlockedsmashies[GameManager.currentSmashy]) {
			yield return null;
		}
		if(GameManager.trialSmashy == GameManager.currentSmashy) {
			GameManager.trialSmashy = 0;
		}
		resetSmashy();
		reset();
		AudioManager.instance.playSound(sounds[GameManager.currentSmashy]);
		slider.GetChild(GameManager.smashysort[GameManager.currentSmashy]).GetComponent<Animation>().Play();
	}
	/// <summary>
	/// Sound 19 is played by numeric id. The current id is stored in zjzfuhuoid so
	/// EvlalioFuHuoSuccess can restore it.
	/// </summary>
	public void pressAD () {
			Debug.Log("====>ChooseSmashy.pressAD");
			AudioManager.instance.playSound(19);
			PlayerPrefs.SetInt("zjzfuhuoid", GameManager.currentSmashy);
			AndroidJavaClass ajc = new AndroidJavaClass("edu.Ka");
			ajc.CallStatic("showKds", "video",1, name+",EvlalioFuHuoSuccess,fuhuo");
	}
	/// <summary>
	/// Forwards to HandleShowResult.
	/// </summary>
	public void ShowResultAdColony()
	{
		Debug.Log("====>ChooseSmashy.ShowResultAdColony");
		HandleShowResult();
		
	}
	
	/// <summary>
	/// A challenge value of plus or minus 5 flips its sign, e.g. 5 becomes -5, and rebuilds the
	/// slot. Any other value just plays the character's voice.
	/// </summary>
	public void pressChallenge() {
		Debug.Log("====>ChooseSmashy.pressChallenge");
		if(GameManager.unlockedsmashies[GameManager.currentSmashy] && !locked) {
			if(Mathf.Abs(GameManager.activeChallenges[GameManager.currentSmashy]) == 5) {
				GameManager.activeChallenges[GameManager.currentSmashy] = -GameManager.activeChallenges[GameManager.currentSmashy];
				resetSmashy();
			} else {
				if(GameManager.currentSmashy != 12) {
					AudioManager.instance.playSound(sounds[GameManager.currentSmashy]);
				} else {
					AudioManager.instance.playSound(dunkeysounds[UnityEngine.Random.Range(0,dunkeysounds.Length)]);
				}
			}
		}
	}
	
	/// <summary>
	/// Needs 25 coins. It sends analytics, deducts the coins, refills hearts to the maximum, adds
	/// love and unfreezes the character.
	/// </summary>
	public void pressCOIN() {
		Debug.Log("====>ChooseSmashy.pressCOIN");
		if(GameManager.coins >= revive_coins) {
			recentdeath = false;
			int aliveSmashies = GameManager.getSmashiesAlive();
			int deadSmashies = GameManager.getSmashiesDead();
			string eventName = "ReviveSmashyPressed";
			Dictionary<string, object> props = new Dictionary<string, object>();
			props.Add("Smashy", GameManager.smashies[GameManager.currentSmashy]);
			props.Add("Coins", GameManager.coins);
			props.Add("Alive Smashies", aliveSmashies);
			props.Add("Dead Smashies", deadSmashies);
			Analytics.CustomEvent(eventName, props);

			GUIManager.instance.addCoin(-revive_coins);
			AudioManager.instance.playSound(12);
			
			foreach (MeshRenderer t in hearts){
			
				t.material = beatingheart;
				t.GetComponent<Animation>().Play ();
			
			}
			Animator[] anims = centerObject.transform.GetComponentsInChildren<Animator>();
			if (anims.Length != 0) {
				for (int i = 0; i < anims.Length; i++){
					anims[i].speed = 1;
				}
			}
			
			
			GameManager.revive_timer = Convert.ToDateTime((String) null);
			GameManager.smashyhearts[GameManager.currentSmashy] = GameManager.smashyMAXhearts[GameManager.currentSmashy];
			GameManager.smashylove[GameManager.currentSmashy]++;
			loveParticle.Emit(10);
			AudioManager.instance.playSound(cash);
			resetSmashy();
			// reset has to run before pressButton, because once chosen is true changeCenterObject
			// no longer refreshes the display; pressButton then closes the menu after pbutton's
			// delay.
			reset();
			pressButton ();
			StartCoroutine(grow(centerObject.transform,GameManager.currentSmashy));
			slider.GetChild(GameManager.smashysort[GameManager.currentSmashy]).GetComponent<Animation>().Play();
		}
	}
}
