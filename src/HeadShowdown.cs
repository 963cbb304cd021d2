/*
 * Makes the head piece ride on the "henry" Isom once henry touches it from below. Attach sets a
 * static flag, unlocks cheat code 20 and clears the room's blockers. Each move tick after that
 * places this Isom on henry's head and copies his facing. HeelsShowdown reads the same flag, so
 * whichever piece attaches second makes the group immortal and deadly.
 */
using UnityEngine;
using System.Collections.Generic;

public class HeadShowdown : MonoBehaviour {

	public Isom isom;
	/// <summary>
	/// Static so HenryOK and HeelsShowdown can read it without a reference; Awake resets it each
	/// time a new instance loads.
	/// </summary>
	public static bool attached = false;
	public static HeadShowdown main;
	public Isom henry;
	void Awake () {
		isom = GetComponent<Isom> ();
		isom.OnMoveTick += new Isom.MoveTickHandler( MoveTick );
		isom.OnTouchingEvent += new Isom.OnTouchingHandler (OnTouching);
		isom.OnDeath += new Isom.OnDeathHandler( OnDead );
		attached = false;
		main = this;
	}
	
	public void OnTouching( Isom other, Dir inDir ) {
		// Attach runs at most once per instance.
		if( attached ) return;
		if( other.item != "henry" ) return;
		if( inDir != Dir.Down ) return;
		Attach ();
	}

	public void OnDead() {
		if( attached && henry != null ) {
			henry.Die();
		}
	}

	public void Attach() {
		attached = true;
		HROKGame.main.UnlockCheatCode(20);
		henry = Room.AllIsoms.Find( delegate( Isom iso ) { return iso.item == "henry"; } );
		// This branch runs only for the second piece to attach, since the first one still sees
		// HeelsShowdown.attached as false.
		if( HeelsShowdown.attached ) {
			henry.mortal = false;
			isom.mortal = false;
			henry.deadly = true;
			isom.deadly = true;
			Isom heels = Room.AllIsoms.Find( delegate( Isom iso ) { return iso.item == "heels"; } );
			if( heels != null ) {
				heels.mortal = false;
				heels.deadly = true;
			}
			List<Isom> baddies = Room.AllIsoms.FindAll( delegate( Isom iso ) { return iso.item == "baddie"; } );
			foreach( Isom baddie in baddies ) {
				baddie.mortal = true;
			}
		}
		List<Isom> movingBlocks = Room.AllIsoms.FindAll( delegate( Isom iso ) { return iso.item == "moving block"; } );
		foreach( Isom block in movingBlocks ) {
			block.Die ();
		}
		Isom head = Room.AllIsoms.Find( delegate( Isom iso ) { return iso.item == "head platform"; } );
		if( head != null ) {
			head.Die ();
		}
		Isom cretin = Room.AllIsoms.Find( delegate( Isom iso ) { return iso.item == "cretin"; } );
		if( cretin != null ) {
			cretin.GetComponent<CretinOK>().Panic ();
		}
	}

	public void MoveTick() {
		if( attached && henry != null ) {
			// rawHeight lifts the head to henry's top surface, and this runs every tick so the
			// head follows his movement.
			isom.Place (henry.coords + new Vector3(0, henry.rawHeight, 0));
			isom.Face( henry.facing );
		}
	}


}
