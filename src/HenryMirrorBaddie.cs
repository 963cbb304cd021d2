/*
 * Drives a baddie from the same keys as the player, but with left and right swapped, so it mirrors
 * henry's sideways moves. Each move tick first tries a jump once the baddie has been grounded long
 * enough, then applies each held direction key in turn. Each direction can be bound to a named key
 * or to the arrow key. The walk animation follows the result of the last move made in the tick.
 */
using UnityEngine;

public class HenryMirrorBaddie : MonoBehaviour {

	public Isom isom;
	void Awake() {
		isom = GetComponent<Isom>();
		isom.OnMoveTick += new Isom.MoveTickHandler( MoveTick );
	}

	/// <summary>
	/// Counts consecutive move ticks on which isom.isFloating was false; any floating tick resets
	/// it to zero.
	/// </summary>
	private int framesGrounded = 0;

	public float jumpVel = 0.35f;

	public void MoveTick() {
		Vector3 diff = Vector3.zero;
		bool input = false;
		// Stays 1 here, so the jump is always jumpVel.
		float hsFactor = 1;
		if( isom.isFloating ) framesGrounded = 0;
		else framesGrounded++;
		// Jumping needs two grounded ticks in a row. After landing the count is 1, and on the next
		// grounded tick it is 2, which allows a jump. HROKGame.springy skips this check, so the
		// baddie can also jump while floating.
		if( framesGrounded > 1 || HROKGame.springy ) {
			input = false;
			// " " stands for Space, "~" for Return and "|" for Backspace because those keys go
			// through KeyCode, not the name string.
			if( HROKGame.main.jumpKey != " " && HROKGame.main.jumpKey != "~" && HROKGame.main.jumpKey != "|" && Input.GetKey( HROKGame.main.jumpKey )  ) input = true;
			if( HROKGame.main.jumpKey == " " && Input.GetKey(KeyCode.Space)  ) input = true;
			if( HROKGame.main.jumpKey == "~" && Input.GetKey(KeyCode.Return)  ) input = true;
			if( HROKGame.main.jumpKey == "|" && Input.GetKey(KeyCode.Backspace)  ) input = true;
			if( input ) {
				diff = isom.Move (new Vector3( 0, jumpVel * hsFactor, 0 ));
			}
		}		
		// HROKGame.sprint triples each one-pixel step.
		float multFactor = HROKGame.sprint ? 3 : 1;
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
			// Left moves this baddie SE, which is the opposite of what left does in HenryOK, so
			// the baddie mirrors henry.
			isom.Face( Dir.SE );
			diff = isom.Move( Isom.OnePixelSE * multFactor );
		}
		input = false;
		if( HROKGame.main.rightKey != " " && HROKGame.main.rightKey != "~" && HROKGame.main.rightKey != "|" && Input.GetKey( HROKGame.main.rightKey )  ) input = true;
		if( HROKGame.main.rightKey == " " && Input.GetKey(KeyCode.Space)  ) input = true;
		if( HROKGame.main.rightKey == "~" && Input.GetKey(KeyCode.Return)  ) input = true;
		if( HROKGame.main.rightKey == "|" && Input.GetKey(KeyCode.Backspace)  ) input = true;
		if( Input.GetKey( KeyCode.RightArrow )  ) input = true;
		if( input ) {
			// Right moves NW, the opposite of henry's SE.
			isom.Face( Dir.NW );
			diff = isom.Move( Isom.OnePixelNW * multFactor );
		}	
		// diff is overwritten by each Move call, so only the last move made in this tick decides
		// whether the walk animation plays.
		if( diff.x != 0 || diff.z != 0 )
			isom.AnimateWalk ();
		else
			isom.StopWalkAnim ();
	}



}
