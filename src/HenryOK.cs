/*
 * Reads player input for henry and reacts to his Isom events. Each move tick checks for a jump,
 * applies the four direction moves and keeps the walk animation and sound matched to his movement.
 * The jump is stronger while HeadShowdown is attached, and steps are larger while HeelsShowdown is
 * attached or sprint is on. On death it also kills any attached showdown pieces before a life is
 * lost. On room exit it tells HROKGame and then loads the new room.
 */
using UnityEngine;

public class HenryOK : MonoBehaviour {

	public Isom isom;
	void Awake() {
		isom = GetComponent<Isom>();
		isom.OnExit += new Isom.OnExitHandler( ExitRoom );
		isom.OnDeath += new Isom.OnDeathHandler( OnDead );
		isom.OnLand += new Isom.OnLandHandler( OnLand );
		isom.OnMoveTick += new Isom.MoveTickHandler( MoveTick );
		// The component needs at least four AudioSources, in the order walk, jump, fall, splat;
		// with fewer, the indexing below throws.
		AudioSource[] audios = GetComponents<AudioSource>();
		walk = audios[0];
		jump = audios[1];
		fall = audios[2];
		splat = audios[3];
	}

	public void ExitRoom( int newRoom ) {
		// HROKGame is told about the exit before Room loads the new room.
		HROKGame.main.ExitRoom(newRoom);
		Room.main.LoadRoom( newRoom );
	}

	public void OnDead() {
		// The static attached flags show which showdown pieces are riding with henry; each of
		// those dies with him.
		if( HeadShowdown.attached ) {
			HeadShowdown.main.isom.Die ();
		}
		if( HeelsShowdown.attached ) {
			HeelsShowdown.main.isom.Die ();
		}
		splat.Play ();
		HROKGame.main.LoseLife ();
	}

	public void OnLand( float landingVelocity ) {
	}

	public AudioSource walk;
	public AudioSource jump;
	public AudioSource fall;
	public AudioSource splat;

	private int framesGrounded = 0;
	public float jumpVel = 0.35f;

	public void MoveTick() {

		Vector3 diff = Vector3.zero;
		bool input = false;
		
		// With the head attached, the jump velocity doubles, from 0.35 to 0.7.
		float hsFactor = HeadShowdown.attached? 2 : 1;

		if( isom.isFloating ) framesGrounded = 0;
		else framesGrounded++;
		// Henry may jump only after two consecutive grounded ticks, unless HROKGame.springy lifts
		// that limit.
		if( framesGrounded > 1 || HROKGame.springy ) {
			input = false;
			if( HROKGame.main.jumpKey != " " && HROKGame.main.jumpKey != "~" && HROKGame.main.jumpKey != "|" && Input.GetKey( HROKGame.main.jumpKey )  ) input = true;
			if( HROKGame.main.jumpKey == " " && Input.GetKey(KeyCode.Space)  ) input = true;
			if( HROKGame.main.jumpKey == "~" && Input.GetKey(KeyCode.Return)  ) input = true;
			if( HROKGame.main.jumpKey == "|" && Input.GetKey(KeyCode.Backspace)  ) input = true;
			if( input ) {
				diff = isom.Move (new Vector3( 0, jumpVel * hsFactor, 0 ));
				// The jump sound plays only if Move actually changed the height, so a blocked jump
				// stays silent.
				if( diff.y != 0 ) jump.Play ();
			}
		}		
		// With the heels attached or sprint on, each step is three one-pixel moves instead of one.
		float multFactor = HeelsShowdown.attached || HROKGame.sprint ? 3 : 1;
		input = false;
		if( HROKGame.main.upKey != " " && HROKGame.main.upKey != "~" && HROKGame.main.upKey != "|" && Input.GetKey( HROKGame.main.upKey )  ) input = true;
		if( HROKGame.main.upKey == " " && Input.GetKey(KeyCode.Space)  ) input = true;
		if( HROKGame.main.upKey == "~" && Input.GetKey(KeyCode.Return)  ) input = true;
		if( HROKGame.main.upKey == "|" && Input.GetKey(KeyCode.Backspace)  ) input = true;
		if( Input.GetKey( KeyCode.UpArrow )  ) input = true;
		if( input ) {
			isom.Face( Dir.NE );
			diff = isom.Move( Isom.OnePixelNE * multFactor );
		}
		input = false;
		if( HROKGame.main.downKey != " " && HROKGame.main.downKey != "~" && HROKGame.main.downKey != "|" && Input.GetKey( HROKGame.main.downKey )  ) input = true;
		if( HROKGame.main.downKey == " " && Input.GetKey(KeyCode.Space)  ) input = true;
		if( HROKGame.main.downKey == "~" && Input.GetKey(KeyCode.Return)  ) input = true;
		if( HROKGame.main.downKey == "|" && Input.GetKey(KeyCode.Backspace)  ) input = true;
		if( Input.GetKey( KeyCode.DownArrow )  ) input = true;
		if( input ) {
			isom.Face( Dir.SW );
			diff = isom.Move( Isom.OnePixelSW * multFactor );
		}
		input = false;
		if( HROKGame.main.leftKey != " " && HROKGame.main.leftKey != "~" && HROKGame.main.leftKey != "|" && Input.GetKey( HROKGame.main.leftKey )  ) input = true;
		if( HROKGame.main.leftKey == " " && Input.GetKey(KeyCode.Space)  ) input = true;
		if( HROKGame.main.leftKey == "~" && Input.GetKey(KeyCode.Return)  ) input = true;
		if( HROKGame.main.leftKey == "|" && Input.GetKey(KeyCode.Backspace)  ) input = true;
		if( Input.GetKey( KeyCode.LeftArrow ) ) input = true;
		if( input ) {
			isom.Face( Dir.NW );
			diff = isom.Move( Isom.OnePixelNW * multFactor );
		}
		input = false;
		if( HROKGame.main.rightKey != " " && HROKGame.main.rightKey != "~" && HROKGame.main.rightKey != "|" && Input.GetKey( HROKGame.main.rightKey )  ) input = true;
		if( HROKGame.main.rightKey == " " && Input.GetKey(KeyCode.Space)  ) input = true;
		if( HROKGame.main.rightKey == "~" && Input.GetKey(KeyCode.Return)  ) input = true;
		if( HROKGame.main.rightKey == "|" && Input.GetKey(KeyCode.Backspace)  ) input = true;
		if( Input.GetKey( KeyCode.RightArrow )  ) input = true;
		if( input ) {
			isom.Face( Dir.SE );
			diff = isom.Move( Isom.OnePixelSE * multFactor );
		}	
		// diff holds only the last Move made in this tick, so that move decides both the walk
		// animation and whether the walk sound starts or stops.
		if( diff.x != 0 || diff.z != 0 ) {
			isom.AnimateWalk ();
			if( !walk.isPlaying ) walk.Play();
		} else {
			isom.StopWalkAnim ();
			walk.Stop();
		}
	}

}
