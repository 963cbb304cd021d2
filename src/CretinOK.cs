/*
 * Drives a boss that alternates between wandering and charging at the Isom tagged "henry". A
 * charge that reaches the room edge drops debris, wanderer baddies spawn every 20 seconds, and the
 * boss panics when the showdown head or heels attach. MoveTick, fired by the Isom each move tick,
 * picks between a tantrum, idling toward henry, or the timed wander/charge cycle. All phase timers
 * compare Time.time against a stamp plus a duration. The static defeated and vulnerable flags are
 * shared with other code. On death the room is cleared except for henry and invisible blocks
 * before the defeat is reported.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CretinOK : MonoBehaviour {
	public Isom isom;
	private Isom henry;
	public GameObject debrisPrefab;
	public GameObject baddieWandererPrefab;
	/// <summary>
	/// Static and shared across instances; read from the wanderer prefab in Awake and used as the
	/// clearance footprint at spawn points.
	/// </summary>
	static float baddieRad;
	static float baddieHeight;

	// special vars
	public static bool defeated;
	/// <summary>
	/// Set three seconds after both parts attach; while true, a downward hit from above by henry,
	/// head or heels kills the boss.
	/// </summary>
	public static bool vulnerable;


	// general phase management
	private int phase;
	/// <summary>
	/// Phase 0 is wander and 1 is charge; MoveTick switches between them once phaseDuration has
	/// passed since phaseTimeStamp.
	/// </summary>
	private float phaseTimeStamp;
	private float phaseDuration;

	/// <summary>
	/// Shorter timer inside a phase: the turn interval while wandering or in a tantrum, and the
	/// one-second wind-up before a charge moves.
	/// </summary>
	private float subTimeStamp;
	private float subDuration;
	public float walkSpeed;



	private bool charging; // flag: once it's started charging
	private bool finishedCharge; // flag: if the charge is over

	private bool panic; // if cretin is panicking and turning into a mini-cretin
	/// <summary>
	/// Number of attached parts (0 to 2), set by Panic. A value of 2 keeps panicking true for good,
	/// and 1 starts an eight-second tantrum.
	/// </summary>
	private int panicLevel;
	private float tantrumTimeStamp;
	private float tantrumDuration;

	public int health;

	/// <summary>
	/// Spawn points indexed like the quadrant numbers in SpawnBaddies: low x/low z is 0, low x/high
	/// z is 1, high x/low z is 2, high x/high z is 3.
	/// </summary>
	static readonly Vector3[] cornerCoords = new Vector3[] {

		new Vector3(1, 0, 1),
		new Vector3(1, 0, 8),
		new Vector3(8, 0, 1),
		new Vector3(8, 0, 8)
	};


	/// <summary>
	/// Subscribes to the Isom events and starts in the wander phase. It resets the static flags,
	/// which would otherwise keep values left by an earlier boss.
	/// </summary>
	private void Awake () {
		isom = GetComponent<Isom>();
		isom.OnMoveTick += MoveTick;
		isom.OnTouchingEvent += OnTouching;
		FindHenry();
		SetupWander();

		// Overrides the random length SetupWander just chose, so the first charge can come after
		// two seconds.
		phaseDuration = 2f;
		panicLevel = 0;
		vulnerable = false;
		defeated = false;

		baddieRad    = baddieWandererPrefab.GetComponent<Isom>().radius;
		baddieHeight = baddieWandererPrefab.GetComponent<Isom>().height;

		isom.OnDeath += OnDead;

		// The spawn loop only starts if the key was already held when this boss woke; nothing here
		// starts it later.
		if (HROKGame.gotKey) {
			StartCoroutine(SpawnBaddies());
		}
	}
	

	/// <summary>
	/// Retries the lookup every frame for as long as henry is missing.
	/// </summary>
	private void Update () {
		if (henry == null) {
			FindHenry();
		}
	}

	void FindHenry () {

		henry = Room.AllIsoms.Find(iso => iso.item == "henry");
	}


	/// <summary>
	/// Every 20 seconds, if the room holds fewer than 80 Isoms, henry exists and no tantrum is
	/// running, spawns a wanderer in a corner quadrant that neither the boss nor henry occupies.
	/// </summary>
	IEnumerator SpawnBaddies () {

		// Cretin cannot spawn baddies during panic phase!

		while (true) {

			yield return new WaitForSeconds(20f);

			if (Room.AllIsoms.Count < 80 && henry != null && !panicking) {

				// Quadrant is taken from the 4.5 midpoint: coords (2, 0, 7) have low x and high z,
				// giving corner 1.
				int cretinCorner = isom.coords.x <= 4.5f
					? (isom.coords.z <= 4.5f ? 0 : 1)
					: (isom.coords.z <= 4.5f ? 2 : 3);

				int henryCorner  = henry.coords.x <= 4.5f 
					? (henry.coords.z <= 4.5f ? 0 : 1) 
					: (henry.coords.z <= 4.5f ? 2 : 3);

				List<int> corners = new List<int>(new int[] {0,1,2,3});
				// Removing a value already gone does nothing, so if both share a quadrant three
				// corners remain, otherwise two.
				corners.Remove(cretinCorner);
				corners.Remove(henryCorner);

				int chosenCorner = corners[Random.Range(0, corners.Count)];

				Vector3 spawnCoords = cornerCoords[chosenCorner];

				// Anything already overlapping the spawn footprint is killed so the new wanderer
				// does not start inside it.
				List<Isom> allToClear = Room.AllIsoms.FindAll(iso => iso.IsOverlapping(spawnCoords, baddieRad, baddieHeight));
				foreach (Isom toClear in allToClear) {
					toClear.Die();
				}

				Room.main.LoadObject(baddieWandererPrefab, spawnCoords);
			}

		}
	}
	

	/// <summary>
	/// Registered on isom.OnDeath. It detaches and kills head and heels, then kills every other
	/// Isom except henry and invisible blocks. It then loads an invisible block before flagging the
	/// defeat and calling the game's handlers.
	/// </summary>
	public void OnDead () {

		HeadShowdown.attached = false;
		Isom head = Room.AllIsoms.Find(iso => iso.item == "head");
		if (head != null) head.Die();

		HeelsShowdown.attached = false;
		Isom heels = Room.AllIsoms.Find(iso => iso.item == "heels");
		if (heels != null) heels.Die();

		foreach (Isom other in Room.AllIsoms) {

			if (other.item == "henry" || other.item == "invisible block") {
				// don't destroy
			}
			else {
				other.Die();
			}
		}

		Blueprints.main.LoadPrefabBlock(Blueprints.main.invisibleBlockPrefab, 1f, 0f, 0f, 
		                        3, 3, 1);

		defeated = true;
		HROKGame.CretinDefeated();
		Blueprints.main.SendPresent();
	}

	/// <summary>
	/// Doors and invisible blocks are ignored, and player parts matter only when stomping. Anything
	/// else touching except with inDir Down is killed during a tantrum or an active charge.
	/// </summary>
	public void OnTouching (Isom other, Dir inDir) {

		if (other.item.Contains("door") || other.item == "invisible block") {
			// get out of the way
			return;
		}

		if (other.item == "henry" || other.item == "head" || other.item == "heels") {
			// Requires all of: vulnerable set, the toucher moving downward, contact with inDir Up,
			// and both showdown parts still attached.
			if (vulnerable && other.velocity.y < 0 && inDir == Dir.Up &&
				HeadShowdown.attached && HeelsShowdown.attached) {
				isom.Die();
			}

			return;
		}

		if (inDir == Dir.Down) {
			return; // if something falls on this thing, let it be
		}

		if (panicking || (charging && !finishedCharge)) {
			other.Die();
		}

	}







	#region MOVEMENT
	
	/// <summary>
	/// Order of priority: a tantrum first, then idling while key, head or heels is missing, then
	/// the timed wander/charge cycle.
	/// </summary>
	public void MoveTick () {

		if (panicking) {
			DoTantrum();
			return;
		}

		if (!HROKGame.gotKey || !HROKGame.gotHead || !HROKGame.gotHeels) {
			TurnToHenry();
			// Resetting the wander phase on every tick keeps its timer from expiring, so no charge
			// starts until all three are collected.
			SetupWander();
			return;
		}

		// set up phases
		if (Time.time - phaseTimeStamp >= phaseDuration) {

			// switch phases
			if (phase == 0) {
				SetupCharge();
			}
			else if (phase == 1) {
				SetupWander();
			}
		}

		// do phases
		if (phase == 0) {
			Wander();
		}
		else if (phase == 1) {
			Charge();
		}
	}



	/// <summary>
	/// True for good once both parts are attached; otherwise true only inside the tantrum window,
	/// and false while tantrumDuration is still 0.
	/// </summary>
	public bool panicking {
		get {
			return (panicLevel > 1 || Time.time - tantrumTimeStamp < tantrumDuration);
		}
	}

	void SetupWander () {
		
		phase = 0;
		phaseTimeStamp = Time.time;
		phaseDuration = Random.Range(4f, 8f);

		subTimeStamp = Time.time;
		subDuration = Random.Range(0.5f, 2f);
		
		isom.animDelay = 0.2f;
		walkSpeed = 0.5f;
	}

	void Wander () {
		Vector3 movementNeeded = Isom.TranslateMove(Isom.OnePixelNE * walkSpeed, isom.facing);
		Vector3 successfulMove = isom.Move(movementNeeded);
		
		// Turns when blocked or when the sub-timer runs out, then picks a new 0.5 to 2 second
		// interval.
		if (successfulMove == Vector3.zero || Time.time - subTimeStamp >= subDuration) {

			subTimeStamp = Time.time;
			subDuration = Random.Range(0.5f, 2f);
			
			// The integer Random.Range excludes 3, so -1, 1 and 2 each have a one-in-three chance
			// as the turn argument.
			int turnRand = Random.Range(0, 3);
			if (turnRand == 0) {
				turnRand = -1;
			}
			isom.Turn(turnRand);
		}

		Animate(successfulMove);
	}
	

	/// <summary>
	/// Enters phase 1 with a one-second wind-up. The 20-second duration only holds until Charge
	/// restamps the timer during the wind-up.
	/// </summary>
	void SetupCharge () {
		phase = 1;
		phaseTimeStamp = Time.time;
		phaseDuration = 20f;

		subTimeStamp = Time.time;
		subDuration = 1f;

		isom.animDelay = 0.1f;
		walkSpeed = 2f;

		charging = false;
		finishedCharge = false;
	}


	void Charge () {
		Vector3 successfulMove = Vector3.zero;

		// During the wind-up the boss keeps facing henry and restamping the phase timer. Once the
		// wind-up ends, the charge has 6.5 / 2 = 3.25 seconds before MoveTick returns to wander.
		if (Time.time - subTimeStamp < subDuration) {
			phaseTimeStamp = Time.time;
			phaseDuration = 6.5f / walkSpeed;

			TurnToHenry();
		}
		else {
			charging = true;

			if (!finishedCharge) {
				Vector3 movementNeeded = Isom.TranslateMove(Isom.OnePixelNE * walkSpeed, isom.facing);
				successfulMove = isom.Move(movementNeeded);
				
				// The boundary distance is negated when facing NW or SW; the charge counts as done
				// once the result is zero or less.
				float dist = Room.DistanceToBoundary(isom, isom.facing);
				if (isom.facing == Dir.NW || isom.facing == Dir.SW) {
					dist = -dist;
				}
				bool done = dist <= 0;
				
				// Reaching the edge drops debris once and leaves a two-second pause before
				// wandering. finishedCharge stops further movement and stops touches from killing.
				if (done) {
					phaseTimeStamp = Time.time;
					phaseDuration = 2f;
					finishedCharge = true;

					TriggerDebris();
				}
			}
		}

		Animate(successfulMove);
	}


	/// <summary>
	/// Faces along the axis with the larger gap to henry, and ties go to z. For example, boss x 6
	/// and henry x 3 with equal z give offset.x 3, so the boss faces NW.
	/// </summary>
	void TurnToHenry () {
		if (henry == null) {
			FindHenry();
		}
		if (henry == null) {
			// no henry to be found?!
			return;
		}

		Vector3 offset = isom.coords - henry.coords;
		if (Mathf.Abs(offset.x) > Mathf.Abs(offset.z)) {

			isom.Face(offset.x > 0 ? Dir.NW : Dir.SE);
		}
		else {

			isom.Face(offset.z > 0 ? Dir.SW : Dir.NE);
		}
	}


	/// <summary>
	/// Drops 8 to 12 pieces (the integer Random.Range excludes 13), capped so the room stays at or
	/// under 80 Isoms. The pieces are scattered around one random centre.
	/// </summary>
	public void TriggerDebris () {

		int debrisCount = Random.Range(8, 13);
		int spaceLeft = Mathf.Max(0, 80 - Room.AllIsoms.Count);
		debrisCount = Mathf.Min(debrisCount, spaceLeft);

		float scatterX = Random.Range(3f, 6f);
		float scatterZ = Random.Range(3f, 6f);
		
		for (int i=0; i<debrisCount; i++) {
			
			float startX = Random.Range(-1.5f, 1.5f);
			float startZ = Random.Range(-1.5f, 1.5f);
			
			// Piece i starts at height 8 + 1.5i, so the fourth (i = 3) starts at 12.5. Each piece
			// sits within 1.5 of the shared centre before snapping.
			Vector3 startPos = new Vector3(scatterZ + startZ, 8f + i*1.5f, scatterX + startX);
			startPos = Isom.SnapCoords(startPos);
			
			Room.main.LoadObject(debrisPrefab, startPos);
			
		}
	}
	
	
	#endregion



	/// <summary>
	/// Recounts attached parts from the showdown flags on each call; with none attached, panicLevel
	/// returns to 0. One part starts an eight-second tantrum, and two start the three-second
	/// countdown to vulnerability.
	/// </summary>
	public void Panic () {

		panicLevel = 0;
		if (HeadShowdown.attached) {
			panicLevel++;
		}
		if (HeelsShowdown.attached) {
			panicLevel++;
		}

		if (panicLevel == 1) {
			tantrumTimeStamp = Time.time;
			tantrumDuration = 8f;
		}
		if (panicLevel == 2) {
			StartCoroutine(BecomeVulnerable());
		}
	}

	IEnumerator BecomeVulnerable () {
		yield return new WaitForSeconds(3f);
		vulnerable = true;
	}



	/// <summary>
	/// Uses the same random walk as Wander but at charge speed, with shorter 0.5 to 1.5 second turn
	/// intervals; OnTouching kills what it hits meanwhile.
	/// </summary>
	void DoTantrum () {
		walkSpeed = 2f;
		isom.animDelay = 0.1f;
		
		Vector3 movementNeeded = Isom.TranslateMove(Isom.OnePixelNE * walkSpeed, isom.facing);
		Vector3 successfulMove = isom.Move(movementNeeded);
		
		if (successfulMove == Vector3.zero || Time.time - subTimeStamp >= subDuration) {
			
			subTimeStamp = Time.time;
			subDuration = Random.Range(0.5f, 1.5f);
			
			int turnRand = Random.Range(0, 3);
			if (turnRand == 0) {
				turnRand = -1;
			}
			isom.Turn(turnRand);
		}
		
		Animate(successfulMove);
	}




	/// <summary>
	/// Each call removes one point, and death comes at zero or below, so a starting health of 0
	/// dies on the first hit.
	/// </summary>
	public void Hurt () {

		health -= 1;
		if (health <= 0) {
			isom.Die();
		}
	}






	/// <summary>
	/// Only horizontal movement counts as walking; a purely vertical result stops the walk
	/// animation.
	/// </summary>
	void Animate (Vector3 moveResult) {
		if (moveResult.x != 0 || moveResult.z != 0) {
			isom.AnimateWalk();
		}
		else {
			isom.StopWalkAnim();
		}
	}

}
