/*
 * Makes the heels piece carry the "henry" Isom once henry touches it from above. Attach sets a
 * static flag, unlocks cheat code 21, centres henry and removes the heels platform. It mirrors
 * HeadShowdown: the second piece to attach turns the group immortal and deadly. While attached,
 * each move tick holds this Isom under henry.
 */
using UnityEngine;
using System.Collections.Generic;

public class HeelsShowdown : MonoBehaviour {

	public Isom isom;
	public static bool attached = false;
	public Isom henry;
	public static HeelsShowdown main;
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
		if( inDir != Dir.Up ) return;
		Attach ();
	}

	public void OnDead() {
		if( attached && henry != null ) {
			henry.Die();
		}
	}

	public void Attach() {
		attached = true;
		HROKGame.main.UnlockCheatCode(21);
		henry = Room.AllIsoms.Find( delegate( Isom iso ) { return iso.item == "henry"; } );
		// Henry is snapped to the cell centre only if he is within one unit of x=8 and z=8 on both
		// axes. For example, (7.6, y, 8.3) becomes (8, y, 8), while (6.9, y, 8) is left alone.
		if( Mathf.Abs (henry.coords.x - 8) < 1 ) {
			if( Mathf.Abs (henry.coords.z - 8) < 1 ) {
				henry.Place( new Vector3(8, henry.coords.y, 8));
			}
		}
		if( HeadShowdown.attached ) {
			henry.mortal = false;
			isom.mortal = false;
			henry.deadly = true;
			isom.deadly = true;
			Isom head = Room.AllIsoms.Find( delegate( Isom iso ) { return iso.item == "head"; } );
			if( head != null ) {
				head.mortal = false;
				head.deadly = true;
			}
			List<Isom> baddies = Room.AllIsoms.FindAll( delegate( Isom iso ) { return iso.item == "baddie"; } );
			foreach( Isom baddie in baddies ) {
				baddie.mortal = true;
			}
		}
		Isom heels = Room.AllIsoms.Find( delegate( Isom iso ) { return iso.item == "heels platform"; } );
		if( heels != null ) {
			heels.Die ();
		}
		Isom cretin = Room.AllIsoms.Find( delegate( Isom iso ) { return iso.item == "cretin"; } );
		if( cretin != null ) {
			cretin.GetComponent<CretinOK>().Panic ();
		}
	}

	public void MoveTick() {
		if( attached && henry != null ) {
			// The heels' own height is subtracted so their top meets henry's base.
			isom.Place (henry.coords + new Vector3(0, -isom.height, 0));
			isom.Face( henry.facing );
		}
	}


}
