/*
 * Runs the game's top-level flow as one MonoBehaviour whose instance is published through the
 * static main. That flow covers a splash sequence, a main menu, key redefinition and play, each
 * chosen per frame by static flags that both Update and OnGUI read. Items picked up in a room are
 * held provisionally until the player leaves it, when they become permanent and unlock a cheat
 * code; a death in the room drops them. Text typed during play is matched against cheat strings,
 * and unlocked codes are saved to PlayerPrefs and shown on rotating menu cards. HardReset returns
 * the static game state to its starting values and is called by starting, losing, winning, the
 * splash screen and Escape.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class HROKGame : MonoBehaviour {
	public bool webPlayer;
	public static HROKGame main;
	public AudioSource splat, triumph;
	/// <summary>
	/// The got flags last for the rest of the game, while the ForNow flags mark an item picked up
	/// in the current room, which ExitRoom makes permanent and ResetGots drops on death.
	/// </summary>
	public static bool gotHead = false, gotHeels = false, gotKey = false, gotHeadForNow = false, gotHeelsForNow = false, gotKeyForNow = false;
	/// <summary>
	/// Doubles the user's delay while the slow cheat, index 18, is on; for example 0.1 becomes 0.2.
	/// </summary>
	public float moveDelay {	get {
		return slow? userMoveDelay * 2 : userMoveDelay;
	} }
	public GameObject gotHeadGUI, gotHeelsGUI, gotKeyGUI;
	/// <summary>
	/// Static so that the static pickup methods can add bonus lives; HardReset sets it back to
	/// startingLives.
	/// </summary>
	public static int lives;
	public int startingLives;
	public float userMoveDelay;
	bool slow = false;
	
	/// <summary>
	/// The menu, redefine and splash branches each return early, so at most one of them is handled
	/// per frame. Escape calls HardReset, which clears playing, so the menu appears once no other
	/// mode claims the frame.
	/// </summary>
	void Update () {
		if (playing) {
			CheatModeCheck();
			if (Input.GetKeyDown(KeyCode.Escape)) HardReset();
		}
		if (mainMenu) {
			if (Input.GetKeyDown(KeyCode.Return)) StartGame();
			if (Input.GetKeyDown(KeyCode.R)) Redefine();
			return;
		}
		if (redefining) {
			RedefineKey(Input.inputString);
			return;
		}
		if (showingSplash) {
			// Any key skips to the next card, and SplashSeq's timer keeps advancing from there.
			if (Input.anyKeyDown) splashCard++;
			return;
		}
	}
	//Cheats:
	public string kbInput;
	public static bool godMode = false, springy = false, sprint = false;
	public string[] cheatStrings;
	bool[] cheatCodesUnlocked;
	List<string> cheatStringsUnlocked;
	public string[] cheats;
	public float cheatCodesUnlockedTimeStamp;
	/// <summary>
	/// Appends this frame's typed text, then compares the buffer with every cheat string over their
	/// common length. If none agrees, the buffer restarts from this frame's text alone, so a wrong
	/// key begins a new attempt with that key. Example: with cheat strings "abc" and "xyz", typing
	/// a then b keeps "ab"; a following q makes "abq", which fits neither, so the buffer becomes
	/// "q". An exact match clears the buffer and fires the cheat with that index.
	/// </summary>
	public void CheatModeCheck () {
		kbInput += Input.inputString;
		if (kbInput.Length == 0) return;
		bool matches = true;
		foreach (string s in cheatStrings) {
			int l = Mathf.Min(kbInput.Length, s.Length);
			// Despite its name, matches is cleared when this cheat string and the buffer agree
			// over their shared length.
			if (kbInput.Substring(0, l) == s.Substring(0, l)) { matches = false; }
		}
		if (matches) {
			kbInput = string.Empty;
			kbInput += Input.inputString;
		}
		for (int i = 0; i < cheatStrings.Length; i++) {
			if (kbInput == cheatStrings[i]) {
				kbInput = string.Empty;
				ActivateCheat(i);
			}
		}
	}
	/// <summary>
	/// Stamps the time only on a first unlock, which drives the five-second CODE UNLOCKED banner in
	/// OnGUI; every call rebuilds the menu cards and rewrites the saved string.
	/// </summary>
	public void UnlockCheatCode (int cheat) {
		if (!cheatCodesUnlocked[cheat]) cheatCodesUnlockedTimeStamp = Time.time;
		cheatCodesUnlocked[cheat] = true;
		UpdateCheatCards();
		PlayerPrefs.SetString("CheatCodesUnlocked", CheatSaveStr());
	}
	/// <summary>
	/// Encodes one character per cheat, Y for unlocked and - otherwise; three cheats with only the
	/// second unlocked give "-Y-".
	/// </summary>
	string CheatSaveStr () {
		string s = string.Empty;
		for (int i = 0; i < cheatCodesUnlocked.Length; i++) {
			s += cheatCodesUnlocked[i] ? "Y" : "-";
		}
		return s;
	}
	/// <summary>
	/// Restores unlocks saved by CheatSaveStr, reading the string by position. Index 23 is unlocked
	/// whenever any saved string exists, whatever its character. The stamp is pushed back
	/// afterwards so loading does not show the CODE UNLOCKED banner: at Time.time 0 the gap is 10,
	/// not under 5.
	/// </summary>
	void UnlockCheatCodesFromPrefs () {
		string s = PlayerPrefs.GetString("CheatCodesUnlocked");
		if (s == string.Empty) return;
		for (int i = 0; i < cheatCodesUnlocked.Length; i++) {
			if (s[i] == 'Y' || i == 23) UnlockCheatCode(i);
		}
		cheatCodesUnlockedTimeStamp = -10;
	}
	/// <summary>
	/// Each index is tested by its own if, so only the block for the given index runs. Item cheats
	/// 2, 3 and 4 act only while their item is not yet kept, and they remove the matching item from
	/// the current room.
	/// </summary>
	void ActivateCheat (int cheat) {
		if (cheat == 0 && lives < 999) {
			lives = 999;
			triumph.Play();
		}
		if (cheat == 1) {
			godMode = !godMode;
			if (godMode) triumph.Play();
			Room.main.MakeHenryImmortal();
		}
		// Besides taking the key, in room 2 it removes the door blocks lying at z equal to 2.
		if (cheat == 2 && !gotKey) {
			KeepKey();
			Isom key = Room.AllIsoms.Find(delegate (Isom iso) { return iso.item == "key"; });
			if (key != null) key.Die();
			if (Room.room == 2) {
				List<Isom> blocks = Room.AllIsoms.FindAll(delegate (Isom iso) { return iso.item == "door block" && iso.coords.z == 2; });
				foreach (Isom b in blocks) {
					b.Die();
				}
			}
			triumph.Play();
		}
		// Unlike cheat 2, this removes every door block in room 2, not only those at z equal to 2.
		if (cheat == 3 && !gotHead) {
			KeepKey();
			KeepHead();
			Isom head = Room.AllIsoms.Find(delegate (Isom iso) { return iso.item == "head"; });
			if (head != null) head.Die();
			triumph.Play();
			if (Room.room == 2) {
				List<Isom> blocks = Room.AllIsoms.FindAll(delegate (Isom iso) { return iso.item == "door block"; });
				foreach (Isom b in blocks) {
					b.Die();
				}
			}
		}
		if (cheat == 4 && !gotHeels) {
			KeepKey();
			KeepHeels();
			Isom heels = Room.AllIsoms.Find(delegate (Isom iso) { return iso.item == "heels"; });
			if (heels != null) heels.Die();
			triumph.Play();
		}
		// Grants everything at once. In room 8 the head and heels objects are left in place. Each
		// showdown is attached there if its item is kept and it is not yet attached, loading the
		// showdown prefab first when no such item is in the room.
		if (cheat == 5) {
			lives = 999;
			springy = true;
			sprint = true;
			godMode = true;
			Room.main.MakeHenryImmortal();
			KeepHead();
			if (Room.room != 8) {
				Isom head = Room.AllIsoms.Find(delegate (Isom iso) { return iso.item == "head"; });
				if (head != null) head.Die();
			}
			KeepHeels();
			if (Room.room != 8) {
				Isom heels = Room.AllIsoms.Find(delegate (Isom iso) { return iso.item == "heels"; });
				if (heels != null) heels.Die();
			}
			KeepKey();
			Isom key = Room.AllIsoms.Find(delegate (Isom iso) { return iso.item == "key"; });
			if (key != null) key.Die();
			if (Room.room == 2) {
				List<Isom> blocks = Room.AllIsoms.FindAll(delegate (Isom iso) { return iso.item == "door block"; });
				foreach (Isom b in blocks) {
					b.Die();
				}
			}
			if (Room.room == 8 && gotHead && !HeadShowdown.attached) {
				if (Room.AllIsoms.Find(delegate (Isom iso) { return iso.item == "head"; }) == null) {
					Room.main.LoadObject(Blueprints.main.headShowdownPrefab, 1, 12, 1, Dir.SE);
				}
				HeadShowdown.main.Attach();
			}
			if (Room.room == 8 && gotHeels && !HeelsShowdown.attached) {
				if (Room.AllIsoms.Find(delegate (Isom iso) { return iso.item == "heels"; }) == null) {
					Room.main.LoadObject(Blueprints.main.heelsShowdownPrefab, 8, 12, 8, Dir.SW);
				}
				Isom henry = Room.AllIsoms.Find(delegate (Isom iso) { return iso.item == "henry"; });
				// Henry is moved one unit up before the heels showdown attaches; cheat 7 does the
				// same.
				henry.Place(henry.coords + new Vector3(0, 1, 0));
				HeelsShowdown.main.Attach();
			}
			triumph.Play();
		}
		if (cheat == 6 && Room.room == 8 && gotHead && !HeadShowdown.attached) {
			HeadShowdown.main.Attach();
			triumph.Play();
		}
		if (cheat == 7 && Room.room == 8 && gotHeels && !HeelsShowdown.attached) {
			Isom henry = Room.AllIsoms.Find(delegate (Isom iso) { return iso.item == "henry"; });
			henry.Place(henry.coords + new Vector3(0, 1, 0));
			HeelsShowdown.main.Attach();
			triumph.Play();
		}
		// Indices 9 to 17 drop provisional items and load rooms 0 to 8, passing the same room as
		// both arguments.
		if (cheat == 8) {
			ZXCrash.main.Crash();
		}
		if (cheat == 9) {
			ResetGots();
			Room.main.LoadRoom(0, 0);
		}
		if (cheat == 10) {
			ResetGots();
			Room.main.LoadRoom(1, 1);
		}
		if (cheat == 11) {
			ResetGots();
			Room.main.LoadRoom(2, 2);
		}
		if (cheat == 12) {
			ResetGots();
			Room.main.LoadRoom(3, 3);
		}
		if (cheat == 13) {
			ResetGots();
			Room.main.LoadRoom(4, 4);
		}
		if (cheat == 14) {
			ResetGots();
			Room.main.LoadRoom(5, 5);
		}
		if (cheat == 15) {
			ResetGots();
			Room.main.LoadRoom(6, 6);
		}
		if (cheat == 16) {
			ResetGots();
			Room.main.LoadRoom(7, 7);
		}
		if (cheat == 17) {
			ResetGots();
			Room.main.LoadRoom(8, 8);
		}
		// Toggles the doubling applied in moveDelay.
		if (cheat == 18) {
			slow = !slow;
		}
		if (cheat == 19) {
			lives = 1;
		}
		if (cheat == 20) {
			springy = !springy;
			if (springy) triumph.Play();
		}
		if (cheat == 21) {
			sprint = !sprint;
			if (sprint) triumph.Play();
		}
		if (cheat == 22) {
			KeepKey();
			KeepHead();
			KeepHeels();
			Room.main.LoadRoom(8, 8);
		}
		// Clears hazards differently in each room. This is also the code GameOver unlocks, so it
		// becomes available after the first lost game. In rooms 0 and 5, dissolving blocks are
		// replaced by plain blocks at the same coordinates before they die.
		if (cheat == 23) {
			if (Room.room == 0) {
				List<Isom> baddies = Room.AllIsoms.FindAll(delegate (Isom iso) { return iso.item == "baddie"; });
				baddies.ForEach(Isom.Kill);
				List<Isom> blist = Room.AllIsoms.FindAll(delegate (Isom iso) { return iso.item == "death block" && iso.coords.y > 2; });
				blist.ForEach(Isom.Kill);
				List<Isom> doomed = Room.AllIsoms.FindAll(delegate (Isom iso) { return iso.item == "dissolving block"; });
				foreach (Isom d in doomed) {
					Room.main.LoadObject(Blueprints.main.blockPrefab, d.coords);
					d.Die();
				}
			}
			if (Room.room == 1) {
				Isom pink = Room.AllIsoms.Find(delegate (Isom iso) { return iso.item == "death block"; });
				if (pink != null) pink.Die();
			}
			if (Room.room == 2) {
				List<Isom> blist = Room.AllIsoms.FindAll(delegate (Isom iso) { return iso.item == "death block"; });
				blist.ForEach(Isom.Kill);
			}
			if (Room.room == 3) {
				List<Isom> blist = Room.AllIsoms.FindAll(delegate (Isom iso) { return iso.item == "death block"; });
				blist.ForEach(Isom.Kill);
			}
			if (Room.room == 4) {
				Isom pink = Room.AllIsoms.Find(delegate (Isom iso) { return iso.item == "block" && iso.coords == new Vector3(7, 0.5f, 4); });
				if (pink != null) pink.Die();
			}
			if (Room.room == 5) {
				List<Isom> objects = Room.AllIsoms.FindAll(delegate (Isom iso) { return iso.item == "block" && iso.coords.x == 2 && iso.coords.z == 2 && iso.coords.y >= 1; });
				foreach (Isom o in objects) {
					o.Die();
				}
				List<Isom> disints = Room.AllIsoms.FindAll(delegate (Isom iso) { return iso.item == "dissolving block" && iso.coords.x >= 3; });
				foreach (Isom d in disints) {
					Room.main.LoadObject(Blueprints.main.blockPrefab, d.coords);
					d.Die();
				}
				Isom baddie = Room.AllIsoms.Find(delegate (Isom iso) { return iso.item == "baddie" && iso.coords.x > 3; });
				if (baddie != null) baddie.Die();
			}
			if (Room.room == 6) {
				List<Isom> blist = Room.AllIsoms.FindAll(delegate (Isom iso) { return iso.item == "death block" && iso.coords.y < 0; });
				foreach (Isom b in blist) {
					b.renderer.enabled = true;
					b.Die();
				}
			}
			if (Room.room == 8) {
				// With all three items kept, every baddie dies; otherwise only those with x
				// outside 2.5 to 5.5 are removed, leaving the middle ones.
				if (gotKey && gotHead && gotHeels) {
					List<Isom> baddies = Room.AllIsoms.FindAll(delegate (Isom iso) { return iso.item == "baddie"; });
					foreach (Isom b in baddies) {
						b.Die();
					}
				} else {
					List<Isom> baddies = Room.AllIsoms.FindAll(delegate (Isom iso) { return iso.item == "baddie" && (iso.coords.x < 2.5f || iso.coords.x > 5.5f); });
					baddies.ForEach(Isom.Kill);
				}
			}
		}
	}
	/// <summary>
	/// Marks the head as held for now, shows its icon and adds bonusLives once per game, since
	/// headBonusTaken is cleared only by HardReset. GetHeels and GetKey follow the same pattern.
	/// </summary>
	public static void GetHead () {
		gotHeadForNow = true;
		main.gotHeadGUI.renderer.enabled = true;
		if (!headBonusTaken) lives += main.bonusLives;
		headBonusTaken = true;
		main.triumph.Play();
	}
	/// <summary>
	/// Makes the head permanent and unlocks cheat 3; it is called by ExitRoom and by the cheats.
	/// KeepHeels and KeepKey unlock 4 and 2.
	/// </summary>
	public static void KeepHead () {
		gotHead = true;
		gotHeadForNow = false;
		main.gotHeadGUI.renderer.enabled = true;
		main.UnlockCheatCode(3);
	}
	public static void GetHeels () {
		gotHeelsForNow = true;
		main.gotHeelsGUI.renderer.enabled = true;
		if (!heelsBonusTaken) lives += main.bonusLives;
		heelsBonusTaken = true;
		// Picking up the heels also spawns a lift through newLift.
		main.StartCoroutine(main.newLift());
		main.triumph.Play();
	}
	
	/// <summary>
	/// Waits until the end of the frame, then loads a non-pushable moving block at 4, 10, 2 and
	/// appends four moves to its FixedMover: two Down entries followed by two Up entries.
	/// </summary>
	IEnumerator newLift () {
		yield return new WaitForEndOfFrame();
		Isom lift = Room.main.LoadObject(Blueprints.main.movingBlockPrefab, 4, 10, 2);
		lift.pushable = false;
		FixedMover mover = lift.GetComponent<FixedMover>();
		mover.moves.Add(new FixedMove(Dir.Down, 0));
		mover.moves.Add(new FixedMove(Dir.Down, 5, true));
		mover.moves.Add(new FixedMove(Dir.Up, 3));
		mover.moves.Add(new FixedMove(Dir.Up, 1, true));
	}
	public static void KeepHeels () {
		gotHeels = true;
		gotHeelsForNow = false;
		main.gotHeelsGUI.renderer.enabled = true;
		main.UnlockCheatCode(4);
	}
	public static void GetKey () {
		gotKeyForNow = true;
		main.gotKeyGUI.renderer.enabled = true;
		if (!keyBonusTaken) lives += main.bonusLives;
		keyBonusTaken = true;
		main.triumph.Play();
	}
	public static void KeepKey () {
		gotKey = true;
		gotKeyForNow = false;
		main.gotKeyGUI.renderer.enabled = true;
		main.UnlockCheatCode(2);
	}
	/// <summary>
	/// Order matters here. The unlock array must exist before saved unlocks are read, and main must
	/// be set before SplashScreen, which reaches the instance through it. The first two
	/// AudioSources on this object become splat and triumph, in component order.
	/// </summary>
	void Awake () {
		cheatStringsUnlocked = new List<string>();
		cheatCodesUnlocked = new bool[cheats.Length];
		cheatCodesUnlockedTimeStamp = -10;
		UnlockCheatCodesFromPrefs();
		UpdateCheatCards();
		main = this;
		AudioSource[] sounds = GetComponents<AudioSource>();
		splat = sounds[0];
		triumph = sounds[1];
		SplashScreen();
	}
	/// <summary>
	/// Does not clear won, lost or gamesLost, so the menu can still show the last result; StartGame
	/// clears won and lost.
	/// </summary>
	public void HardReset () {
		// A death still waiting out its delay belongs to the game that ends here.
		StopCoroutine("HenryDie");
		Room.main.ClearRoom();
		lives = startingLives;
		godMode = false;
		springy = false;
		sprint = false;
		gotHeadForNow = false;
		gotHead = false;
		main.gotHeadGUI.renderer.enabled = false;
		gotHeelsForNow = false;
		gotHeels = false;
		main.gotHeelsGUI.renderer.enabled = false;
		gotKeyForNow = false;
		gotKey = false;
		main.gotKeyGUI.renderer.enabled = false;
		HeadShowdown.attached = false;
		HeelsShowdown.attached = false;
		headBonusTaken = false;
		heelsBonusTaken= false;
		keyBonusTaken = false;
		playing = false;
		// Restarts the menu card rotation so it begins at page 1.
		cheatCardsTimeStamp = Time.time;
		kbInput = string.Empty;
	}
	/// <summary>
	/// Builds the menu cards from unlocked cheats, five entries per page, closing a page at every
	/// fifth entry or at the last one. With 7 unlocked, page 1 holds entries 0 to 4 and page 2
	/// holds 5 and 6; both headings read "of 2" because CeilToInt(7/5f) is 2. With none unlocked
	/// the list stays empty.
	/// </summary>
	void UpdateCheatCards () {
		cheatStringsUnlocked = new List<string>();
		for (int i = 0; i < cheatCodesUnlocked.Length; i++) {
			if (cheatCodesUnlocked[i]) {
				cheatStringsUnlocked.Add(cheats[i] + "\n" + cheatStrings[i]);
			}
		}
		cheatCards = new List<string>();
		int cc = cheatStringsUnlocked.Count;
		string thisCard = string.Empty;
		for (int i = 0; i < cc; i++) {
			thisCard += cheatStringsUnlocked[i] + "\n\n";
			if (i % 5 == 4 || i >= cc - 1) {
				thisCard = "Cheat Codes (page " + (cheatCards.Count + 1).ToString() + " of " + Mathf.CeilToInt(cc / 5f).ToString() + "):\n\n" + thisCard;
				cheatCards.Add(thisCard);
				thisCard = string.Empty;
			}
		}
	}
	/// <summary>
	/// Bonus lives are granted once per item per game, and HardReset clears these flags.
	/// </summary>
	static bool headBonusTaken, heelsBonusTaken, keyBonusTaken;
	public int bonusLives;
	List<string> cheatCards;
	public static bool playing = false;
	public string[] splashCards;
	/// <summary>
	/// Zero means no splash; values 1 to splashCards.Length select the card shown, counted from 1.
	/// </summary>
	static int splashCard = 0;
	static bool won, lost;
	/// <summary>
	/// Counts games lost since the last win and picks the lose message.
	/// </summary>
	static int gamesLost;
	/// <summary>
	/// Ignored outside play. The death is started by name so that HardReset can stop it with
	/// StopCoroutine.
	/// </summary>
	public void LoseLife () {
		if (!playing) return;
		StartCoroutine("HenryDie");
	}
	/// <summary>
	/// Promotes every item held for now to kept, which also unlocks its cheat code.
	/// </summary>
	public void ExitRoom (int newRoom) {
		if (gotHeadForNow && !gotHead) KeepHead();
		if (gotHeelsForNow && !gotHeels) KeepHeels();
		if (gotKeyForNow && !gotKey) KeepKey();
	}
	/// <summary>
	/// Plays the splat, waits 1.5 seconds, then takes a life and drops provisional items. At zero
	/// lives the game ends; otherwise the current room is reloaded with the previous room passed as
	/// the second argument.
	/// </summary>
	IEnumerator HenryDie () {
		splat.Play();
		yield return new WaitForSeconds(1.5f);
		lives--;
		ResetGots();
		if (lives == 0) {
			GameOver();
		}
		else Room.main.LoadRoom(Room.room, Room.previousRoom);
	}
	/// <summary>
	/// Icons stay visible for items that are already kept.
	/// </summary>
	void ResetGots () {
		gotHeadForNow = false;
		if (!gotHead) main.gotHeadGUI.renderer.enabled = false;
		gotHeelsForNow = false;
		if (!gotHeels) main.gotHeelsGUI.renderer.enabled = false;
		gotKeyForNow = false;
		if (!gotKey) main.gotKeyGUI.renderer.enabled = false;
	}
	/// <summary>
	/// Hides all three item icons and switches off the spring, sprint and god cheats.
	/// </summary>
	public static void CretinDefeated () {
		main.gotHeadGUI.renderer.enabled = false;
		main.gotHeelsGUI.renderer.enabled = false;
		main.gotKeyGUI.renderer.enabled = false;
		main.triumph.Play();
		sprint = false;
		springy = false;
		godMode = false;
	}
	public string upKey, downKey, leftKey, rightKey, jumpKey;
	static string 	upKeyFake,
					downKeyFake,
					leftKeyFake,
					rightKeyFake,
					jumpKeyFake;
	/// <summary>
	/// Lists the keys the player may pick; ~ and | stand for Return and Backspace, as RedefineKey
	/// maps them and keyName shows them.
	/// </summary>
	const string admissableKeys = "1234567890qwertyuiopasdfghjklzxcvbnm -=[];',./~|";
	/// <summary>
	/// choosableKeys loses each key once it is chosen, so no two actions share a key, and fakeKeys
	/// loses each key drawn at random.
	/// </summary>
	static string fakeKeys, choosableKeys;
	static int keyToRedefine = 0;
	
	/// <summary>
	/// Start time for the cheat card rotation on the menu.
	/// </summary>
	static float cheatCardsTimeStamp;
	public static void SplashScreen () {
		main.HardReset();
		playing = false;
		main.StartCoroutine(main.SplashSeq());
	}
	/// <summary>
	/// True only when no other mode or crash is active, so Update and OnGUI fall through to the
	/// menu when nothing else claims the frame.
	/// </summary>
	public static bool mainMenu { get { return !playing && !showingSplash && !redefining && !ZXCrash.main.crashing && !ZXCrash.crashed; } }
	/// <summary>
	/// Ignored during play. HardReset runs first so a new game starts from the starting values,
	/// then the starting room is loaded as both rooms.
	/// </summary>
	static void StartGame () {
		if (playing) return;
		main.HardReset();
		won = false;
		lost = false;
		playing = true;
		Room.main.LoadRoom(Room.main.startingRoom, Room.main.startingRoom);
	}
	/// <summary>
	/// Ignored outside play, so a second call after HardReset does nothing.
	/// </summary>
	public static void GameOver () {
		if (!playing) return;
		gamesLost++;
		lost = true;
		main.UnlockCheatCode(23);
		main.HardReset();
	}
	/// <summary>
	/// Unlocks every cheat code, resets, then triggers the crash sequence. gamesLost restarts so
	/// that the next loss shows the first lose message.
	/// </summary>
	public static void Win () {
		won = true;
		gamesLost = 0;
		for (int i = 0; i < main.cheatCodesUnlocked.Length; i++) {
			main.UnlockCheatCode(i);
		}
		main.HardReset();
		ZXCrash.main.Crash();
	}
	
	public static bool showingSplash { get { return splashCard > 0 && splashCard <= main.splashCards.Length; } }
	/// <summary>
	/// Advances one card every two seconds. A key press in Update also advances it, so the loop can
	/// end early once splashCard passes the last card. Ending resets splashCard to 0 and restarts
	/// the cheat card rotation.
	/// </summary>
	IEnumerator SplashSeq () {
		splashCard = 1;
		while (splashCard <= splashCards.Length) {
			yield return new WaitForSeconds(2);
			splashCard++;
		}
		splashCard = 0;
		cheatCardsTimeStamp = Time.time;
	}
	/// <summary>
	/// Values 1 to 5 wait for a key; 6 holds the finished list on screen until AfterRedefine resets
	/// the count to 0.
	/// </summary>
	static bool redefining { get { return keyToRedefine >= 1 && keyToRedefine <= 6; } }
	static string keyName (string k) {
		if (k == "~") return "Return";
		if (k == "|") return "Backspace";
		if (k == " ") return "Space";
		return k.ToUpper();
	}
	/// <summary>
	/// Starts at the up key with every admissible key available again.
	/// </summary>
	static void Redefine () {
		keyToRedefine = 1;
		choosableKeys = admissableKeys;
		fakeKeys = admissableKeys;
	}
	/// <summary>
	/// Takes only the first character of the frame's input, after mapping Return and Backspace to ~
	/// and |. The check is case-sensitive against the lowercase list, so an uppercase letter is
	/// ignored. Example: pressing w while keyToRedefine is 1 stores "w" as upKey, removes w from
	/// choosableKeys and moves on to 2. After the fifth key the count reaches 6 and AfterRedefine
	/// starts.
	/// </summary>
	static void RedefineKey (string input) {
		if (input == string.Empty || !redefining || keyToRedefine == 6) return;
		if (input == "\n") input = "~";
		if (input == "\b") input = "|";
		input = input[0].ToString();
		if (!choosableKeys.Contains(input)) return;
		choosableKeys = choosableKeys.Replace(input, string.Empty);
		if (keyToRedefine == 1) {
			main.upKey = input.ToLower();
			upKeyFake = GetFakeKey();
		}
		if (keyToRedefine == 2) {
			main.downKey = input.ToLower();
			downKeyFake = GetFakeKey();
		}
		if (keyToRedefine == 3) {
			main.leftKey = input.ToLower();
			leftKeyFake = GetFakeKey();
		}
		if (keyToRedefine == 4) {
			main.rightKey = input.ToLower();
			rightKeyFake = GetFakeKey();
		}
		if (keyToRedefine == 5) {
			main.jumpKey = input.ToLower();
			jumpKeyFake = GetFakeKey();
		}
		keyToRedefine++;
		if (keyToRedefine > 5) {
			main.StartCoroutine(main.AfterRedefine());
		}
	}
	/// <summary>
	/// The one-second wait keeps the full key list visible before the menu returns.
	/// </summary>
	IEnumerator AfterRedefine () {
		yield return new WaitForSeconds(1);
		cheatCardsTimeStamp = Time.time;
		keyToRedefine = 0;
	}
	/// <summary>
	/// Draws a random key without replacement from fakeKeys. Random.Range with int bounds excludes
	/// the upper value, so r is a valid index while fakeKeys is not empty.
	/// </summary>
	static string GetFakeKey () {
		int r = Random.Range(0, fakeKeys.Length);
		string k = fakeKeys[r].ToString();
		fakeKeys = fakeKeys.Remove(r, 1);
		return k;
	}
	public string[] loseMsgs;
	public GUIStyle style1, style2, style3, style4, style5, style6;
	public int guiX, guiY, guiW, guiH;
	/// <summary>
	/// Draws the mode Update handles, checked in the same order, and each branch returns after
	/// drawing. Screens wider than 820 pixels use the second style of each pair.
	/// </summary>
	void OnGUI () {
		GUIStyle style;
		if (showingSplash) {
			style = Screen.width > 820? style4 : style3;
			string text = splashCards[splashCard - 1];
			guiW = Screen.width;
			guiH = 100;
			guiX = Screen.width / 2 - guiW / 2;
			guiY = Screen.height / 2 - guiH / 2;
			Rect rect = new Rect(guiX, guiY, guiW, guiH);
			GUI.Label(rect, text, style);
			return;
		}
		if (redefining) {
			style = Screen.width > 820? style4 : style3;
			guiW = Screen.width;
			guiH = 30;
			guiX = 0;
			guiY = Screen.height / 8;
			Rect rect = new Rect(guiX, guiY, guiW, guiH);
			GUI.Label(rect, "REDEFINE KEYS", style);
			style = Screen.width > 820? style2 : style1;
			string rl = string.Empty;
			// The left column lists prompts up to the current one, and the right column only the
			// keys already chosen. At keyToRedefine 3, for example, it shows UP, DOWN and LEFT
			// beside the up and down keys.
			if (keyToRedefine >= 1) rl += "UP";
			if (keyToRedefine >= 2) rl += "\n\nDOWN";
			if (keyToRedefine >= 3) rl += "\n\nLEFT";
			if (keyToRedefine >= 4) rl += "\n\nRIGHT";
			if (keyToRedefine >= 5) rl += "\n\nJUMP";
			guiW = Screen.width / 4;
			guiH = Screen.height / 2;
			guiX = Screen.width / 4;
			guiY = Screen.height * 3/8;
			rect = new Rect(guiX, guiY, guiW, guiH);
			GUI.Label(rect, rl, style);
			string kl = string.Empty;
			if (keyToRedefine > 1) kl += keyName(upKey);
			if (keyToRedefine > 2) kl += "\n\n" + keyName(downKey);
			if (keyToRedefine > 3) kl += "\n\n" + keyName(leftKey);
			if (keyToRedefine > 4) kl += "\n\n" + keyName(rightKey);
			if (keyToRedefine > 5) kl += "\n\n" + keyName(jumpKey);
			guiW = Screen.width / 4;
			guiH = Screen.height / 2;
			guiX = Screen.width * 5/8;
			guiY = Screen.height * 3/8;
			rect = new Rect(guiX, guiY, guiW, guiH);
			GUI.Label(rect, kl, style);
			return;
		}
		if (mainMenu) {
			style = Screen.width > 820? style4 : style3;
			string text = "Press Return to start\n\nPress R to redefine keys";
			// gamesLost counts from 1 here, so with three messages the fourth loss wraps back to
			// index 0.
			if (lost) text = loseMsgs[(gamesLost - 1) % loseMsgs.Length] + "\nPress Return to play again\n\nPress R to redefine keys";
			if (won) text = "YOU WON!\nPress Return to play again\n\nPress R to redefine keys";
			guiW = Screen.width;
			guiH = 100;
			guiX = Screen.width / 2 - guiW / 2;
			// The prompt moves to the top when there are cheat cards to show below it.
			guiY = cheatCards.Count > 0? Screen.height / 16 : Screen.height / 2 - guiH / 2;
			Rect rect = new Rect(guiX, guiY, guiW, guiH);
			GUI.Label(rect, text, style);
			if (cheatCards.Count == 0) return;
			style = Screen.width > 820? style6 : style5;
			// Cards change every ten seconds, counted from cheatCardsTimeStamp; with two cards, 25
			// seconds in gives slide 2 % 2 = 0.
			float time = Mathf.Max(0, Time.time - cheatCardsTimeStamp);
			int slide = Mathf.FloorToInt(time/10) % cheatCards.Count;
			guiW = Screen.width;
			guiH = Screen.height * 3/4;
			guiX = Screen.width / 2 - guiW / 2;
			guiY = Screen.height * 3/8;
			rect = new Rect(guiX, guiY, guiW, guiH);
			GUI.Label(rect, cheatCards[slide], style);
			return;
		}
		if (playing) {
			style = Screen.width > 820? style2 : style1;
			guiW = 500;
			guiH = Screen.width > 820? 32 : 24;
			// The margin of one fortieth of the width is also used from the bottom, and labels
			// stack upward by guiH. At 800 pixels wide, x is 20, each row is 24 high and the first
			// row sits 44 pixels above the bottom.
			guiX = Screen.width / 40;
			guiY = Screen.height - guiX - guiH;
			Rect rect = new Rect(guiX, guiY, guiW, guiH);
			// The three labels are drawn bottom-up, so they read as one message from top to
			// bottom.
			if (CretinOK.defeated) {
				GUI.Label(rect, "y'all!", style);
				rect.y -= guiH;
				GUI.Label(rect, "ZX Party", style);
				rect.y -= guiH;
				GUI.Label(rect, "Have a", style);
				return;
			}
			// For five seconds after a new unlock, the banner replaces the lives count.
			if (Time.time - cheatCodesUnlockedTimeStamp < 5) {
				GUI.Label(rect, "CODE UNLOCKED", style);
			} else {
				GUI.Label(rect, "Lives: " + lives.ToString(), style);
			}
			if (springy) {
				rect.y -= guiH;
				GUI.Label(rect, "SPRING", style);
			}
			if (sprint) {
				rect.y -= guiH;
				GUI.Label(rect, "SPRINT", style);
			}
			if (godMode) {
				rect.y -= guiH;
				GUI.Label(rect, "GOD", style);
			}
			return;
		}
	}
}
