using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// HROK object that exists in 3 dimensions.
/// </summary>
public class Isom : MonoBehaviour {

    /// <summary>
    /// Log of actions in a certain move cycle. Reset each cycle. 
    /// </summary>
    public static string log;

	/// No pshysical effect, just an ID for instantiated objects
	public int id;
	/// <summary>
	/// Shared counter behind id; only Awake advances it, so each instance in a run gets a distinct
	/// id, which Equals and GetHashCode depend on.
	/// </summary>
	static int nextID;
	
	/// <summary>
	/// Purely for inspector viewing; set elsewhere, not used
	/// </summary>
	public Vector3 coordsInsp;
	
	/// <summary>
	/// Invariant given coordinates. Add this to all hex coordinates for rendering in 3D space.
	/// Values measured in pixels.
	/// </summary>
	public static readonly Vector3 OriginWorldPos = new Vector3(-5.76f, -0.96f, 0);
	
	/// <summary>
	/// When moving, this counter adds up all of the amounts this object moved in each in order to calculate
	/// the appropriate amount to move back when an object is cut short by an obstacle
	/// </summary>
	public Vector3 pushCounter = Vector3.zero;
	
	/// <summary>
	/// What was 'coords' on the last move tick; used in calculating velocity for the landing animation
	/// </summary>
	public Vector3 lastCoords;
	
	/// <summary>
	/// Precomputed boundaries surrounding our coords, allocated on first access
	/// </summary>
	Vector3[] _bounds;
	
	/// <summary>
	/// Time of the last move tick
	/// </summary>
	public static float moveStamp = 0;
	
	/// <summary>
	/// Set to true every cycle of object movement. Between updates, false
	/// </summary>
	public static bool moveTick = false;
	
	/// <summary>
	/// Experimental. Allows moving in extra directions.
	/// </summary>
	public bool debugMove;
	
	/// <summary>
	/// Whether or not this object should be moved when something bumps into it
	/// </summary>
	public bool pushable;
	
	/// <summary>
	/// Whether or not this object will die when mortal things touch it
	/// </summary>
	public bool deadly;
	
	/// <summary>
	/// Whether or not this object will die when deadly things touch it
	/// </summary>
	public bool mortal;
	
	/// <summary>
	/// Whether or not this object will be affected by inertia and free fall without support
	/// </summary>
	public bool affectedByGravity;
	
	/// <summary>
	/// Whether or not this object should react to being outside of a room's boundaries
	/// </summary>
	public bool canLeaveRoom;
	
	/// <summary>
	/// Whether or not this object is an NPC
	/// </summary>
	public bool living;
	
	/// <summary>
	/// Intangible objects never overlap, touch or block anything, since every overlap and
	/// separation check returns early on this flag.
	/// </summary>
	public bool intangible;
	/// <summary>
	/// When set, Orient never mirrors the sprite and always picks the outward-facing materials.
	/// </summary>
	public bool noMirrorImage;

	public delegate void MoveTickHandler ();
	public event MoveTickHandler OnMoveTick;
	
	public delegate void OnTouchingHandler (Isom other, Dir inDir);
	public event OnTouchingHandler OnTouchingEvent;
	
	public delegate void OnDeathHandler ();
	public event OnDeathHandler OnDeath;
	
	public delegate void OnExitHandler (int newRoom);
	public event OnExitHandler OnExit;
	
	public delegate void OnLandHandler (float landVelocity);
	public event OnLandHandler OnLand;
	
	Dir _facing;

	/// "Standing on"
	public string item;
	
	/// <summary>
	/// DO NOT USE OUTSIDE OF Height
	/// Unmodified height of the body; not including "item"
	/// </summary>
	public float rawHeight;
	
	/// <summary>
	/// Bounding radius on the XZ plane
	/// </summary>
	public float radius;
	
	/// <summary>
	/// The size of one pixel in the game
	/// </summary>
	public static readonly float PixelWorldSize = 0.125f;

	/// <summary> 
	/// The precomputed value of moving one pixel in each cardinal direction based on max move distance.
	/// </summary>
	public static readonly Vector3 OnePixelForward = new Vector3(0,0,Isom.PixelWorldSize);
	public static readonly Vector3 OnePixelBackward = new Vector3(0,0,-Isom.PixelWorldSize);
	public static readonly Vector3 OnePixelLeft = new Vector3(-Isom.PixelWorldSize,0,0);
	public static readonly Vector3 OnePixelRight = new Vector3(Isom.PixelWorldSize,0,0);
	public static readonly Vector3 OnePixelUp = new Vector3(0,Isom.PixelWorldSize,0);
	public static readonly Vector3 OnePixelDown = new Vector3(0,-Isom.PixelWorldSize,0);
	public static readonly Vector3 OnePixelNE = new Vector3(0,0,Isom.PixelWorldSize);
	public static readonly Vector3 OnePixelSW = new Vector3(0,0,-Isom.PixelWorldSize);
	public static readonly Vector3 OnePixelNW = new Vector3(-Isom.PixelWorldSize,0,0);
	public static readonly Vector3 OnePixelSE = new Vector3(Isom.PixelWorldSize,0,0);

	/// <summary>
	/// Set when this object should die on the next LateUpdate cycle
	/// </summary>
	bool dying;

	/// <summary>
	/// Registers the static update routines with the update hooks
	/// </summary>
	static Isom() {
		// A static constructor runs once per type, so the static early and late routines fire once
		// per frame for all Isoms, not once per instance.
		EarlyUpdateHook.OnEarlyUpdate += StaticEarlyUpdate;
		LateUpdateHook.OnLateUpdate += StaticLateUpdate;
	}

	Vector3 _coords = Vector3.zero;

	/// <summary> private setcoords - logical coordinates on the floor </summary>
	public Vector3 coords {
		get {
			return _coords;
		}
		private set {
			// Snapping example: 0.4373 * 40 = 17.49, which rounds to 17, giving 0.425.
			// Sometimes we go beyond the single pixels; we snap to a 1/40th to get decent accuracy anyway
			float x = Mathf.Round(value.x * 40f) * 0.025f;
			float y = Mathf.Round(value.y * 40f) * 0.025f;
			float z = Mathf.Round(value.z * 40f) * 0.025f;
			
			_coords = new Vector3(x, y, z);
			gameObject.name = this.item + "@ " + this.coords.ToString();
			transform.position = WorldPos;
			// The box bottom sits 0.5 below coords.y and its top rawHeight above that; radius
			// widens it on X and Z. With coords (2, 1, 3), radius 0.5 and height 1 the box runs
			// from (1.5, 0.5, 2.5) to (2.5, 1.5, 3.5). All overlap and touch tests read these, so
			// position changes must go through this setter.
			coordsInsp = _coords;
			
			// Handle special case for show down
			if(item == "henry" && HeelsShowdown.attached)
			  bounds[0] = new Vector3(_coords.x - radius, _coords.y - 0.5f - Blueprints.heelsHeight,
			                        _coords.z - radius);
			else
			  bounds[0] = new Vector3(_coords.x - radius, _coords.y - 0.5f, _coords.z - radius);
			if(item == "henry" && HeadShowdown.attached)
			  bounds[1] = new Vector3(_coords.x + radius,
			                        _coords.y - 0.5f + height + Blueprints.headHeight, _coords.z + radius);
			else
			  bounds[1] = new Vector3(_coords.x + radius, _coords.y - 0.5f + height, _coords.z + radius);

			// Only records the target room; the object leaves in LateUpdate, outside the loop that
			// moved it.
			if (canLeaveRoom)
				leavingRoom = Room.CheckDoorExit(this);
		}
	}

	/// <summary>
	/// Places the specified object at the specified position.
	/// </summary>
	/// <param name="pos">Position.</param>
	public void Place(Vector3 pos) {
		// Setting lastCoords too keeps the next velocity reading at zero instead of a jump from
		// the old spot.
		coords = pos;
		lastCoords = pos;
	}

	/// <summary>
	/// Converts logical coordinates to world coordinates
	/// </summary>
	/// <returns>World coordinates relative to this object's root</returns>
	/// <param name="offset">Logical coordinates</param>
	public Vector3 CoordsToWorld(Vector3 offset) {
		// Rendering snaps to the 1/8 grid even though coords keep 1/40 steps, so sprites step in
		// whole pixels.
		offset = Isom.SnapCoords(offset);

		// Offset (1, 0, 2) gives x = 3 * 0.64 = 1.92 and y = 1 * 0.32 = 0.32. Depth is taken from
		// the transform as it stands, not from the coordinates.
		float x = (offset.z + offset.x) * 0.64f;
		float y = (offset.z - offset.x) * 0.32f + offset.y * 0.64f;
		float z = this.transform.position.z;
		
		return new Vector3(x, y, z);
	}

	/// <summary>
	/// Snaps the coordinates to a 1/8 grid; provided cause it overrides what Room has
	/// as an actual 'SnapWorldCoords'
	/// </summary>
	/// <returns>The coords.</returns>
	/// <param name="pos">Position.</param>
	public static Vector3 SnapCoords(Vector3 pos) {
		// Example: 0.3 * 8 = 2.4, which rounds to 2, giving 0.25.
		pos.x = Mathf.Round(pos.x * 8.0f) * PixelWorldSize;
		pos.y = Mathf.Round(pos.y * 8.0f) * PixelWorldSize;
		pos.z = Mathf.Round(pos.z * 8.0f) * PixelWorldSize;
		return pos;
	}

	/// <summary>
	/// Returns the world coordinates of our logical position
	/// </summary>
	public Vector3 WorldPos {
		get {
			return OriginWorldPos + CoordsToWorld(coords);
		}
	}

	/// <summary>
	/// Bounding box as logical coordinates for drawing
	/// </summary>
	public Vector3[] bounds {
		get {
			// Allocated lazily because the coords setter writes into this array the first time it
			// runs.
			if(_bounds == null) {
				_bounds = new Vector3[2];
				_bounds[0] = Vector3.zero;
				_bounds[1] = Vector3.zero;
			}
			return _bounds;
		}
		private set {
			_bounds = value;
		}
	}

	/// <summary>
	/// The direction that this object is facing - it will inevitably move forward in the
	/// direction that it's facing, and may need to appear to do so.
	/// </summary>
	public Dir facing {
		get {
			return _facing;
		}
		private set {
			// Only the four horizontal directions are kept; Up and Down are ignored, so facing
			// never becomes vertical through this setter.
			if (value == Dir.Up || value == Dir.Down) {
				return;
			}
			
			_facing = value;
			
			Orient();
			SetMaterial();
		}
	}

	// Face in a certain direction
	public void Face(Dir dir) {
		facing = dir;
	}

	/// <summary>
	/// Turns us to either a relative direction, or not at all based on input
	/// </summary>
	/// <param name="turn">Turn.</param>
	public void Turn(int turn) {
		// Turn relative to our current facing direction, or not at all
		if (facing == Dir.Up || facing == Dir.Down) {
			return;
		}
		
		// Avoid an invalid turn
		int newDir = (int)facing + turn;
		
		// Wraps into 0..3, so the horizontal directions must be enum values 0 to 3. Facing 3 with
		// turn 2 gives 5, then 1; a turn of any size ends in range.
		while (newDir < 0 || newDir > 3) {
			if (newDir < 0)
				newDir += 4;
			else if (newDir > 3)
				newDir -= 4;
		}
		
		facing = (Dir)newDir;
	}

	/// <summary>
	/// Returns a given direction reversed
	/// </summary>
	/// <returns>If fwd = -> Left, for instance, this will spit out <-</returns>
	/// <param name="fwd">Fwd.</param>
	public static Dir Reverse(Dir fwd) {
		if (fwd == Dir.SE) { 
			return Dir.NW;
		} else if (fwd == Dir.NW) {
			return Dir.SE;
		} else if (fwd == Dir.NE) {
			return Dir.SW;
		} else if (fwd == Dir.SW) {
			return Dir.NE;
		} else if (fwd == Dir.Up) {
			return Dir.Down;
		} else {
			// Anything not matched above, including Down, maps to Up.
			return Dir.Up;
		}
	}
	
	/// <summary>
	/// Determines if a given direction is a positive one
	/// </summary>
	/// <returns>If it's SE, Up, or North, for instance, this will return true</returns>
	/// <param name="dir">Direction to check</param>
	public static bool IsPositiveDir(Dir dir) {
		// These are the directions that grow z, x and y, matching how Move maps NE, SE and Up onto
		// axes.
		return dir == Dir.NE || dir == Dir.SE || dir == Dir.Up;
	}
	
	/// <summary>
	/// Returns a 1 or a -1 based on whether or not the direction goes in a positive direction
	/// </summary>
	/// <returns>1 or -1</returns>
	/// <param name="dir">Direction for sign to reflect</param>
	public static int DirSign(Dir dir) {
		return IsPositiveDir(dir) ? 1 : -1;
	}

	public float height { 
		get {
			return rawHeight;
		} 
	}

	/// <summary>
	/// Translates the move by direction
	/// </summary>
	/// <param name="move">Move.</param>
	/// <param name="dir">Dir.</param>
	public static Vector3 TranslateMove(Vector3 move, Dir dir) {
		// Rotates a move written relative to NE into the given facing: move (1, 0, 2) turned SE
		// gives (2, 0, -1). NE, Up and Down return it unchanged.
		if (dir == Dir.SE) {
			return new Vector3(move.z, move.y, -move.x);
		} else if (dir == Dir.SW) {
			return new Vector3(-move.x, move.y, -move.z);
		} else if (dir == Dir.NW) {
			return new Vector3(-move.z, move.y, move.x);
		} else {
			return move;
		}
	}

	public override string ToString()
	{
		// Prints as "[item id](coords)": argument 2 is the id and argument 1 the coords.
		return string.Format("[{0} {2}]({1})",item,coords,id);
	}

	public override bool Equals(object o)
	{
		// Identity is the id alone, so Distinct and list lookups treat two components with one id
		// as the same object.
		if(o == null || !(o is Isom))
			return false;
		return id == (o as Isom).id;
	}

	public override int GetHashCode()
	{
		return id;
	}

	/// <summary>
	/// Strict comparisons mean boxes that only share a face do not overlap. The other box is taken
	/// to start 0.5 below its coords, like bounds.
	/// </summary>
	public bool IsOverlappingX(Vector3 otherCoords, float otherRad) {
		return this.bounds[0].x < (otherCoords.x + otherRad) && this.bounds[1].x > (otherCoords.x - otherRad);
	}
	public bool IsOverlappingY(Vector3 otherCoords, float otherHeight) {
		return this.bounds[0].y < (otherCoords.y - 0.5f + otherHeight) && this.bounds[1].y > (otherCoords.y - 0.5f);
	}
	public bool IsOverlappingZ(Vector3 otherCoords, float otherRad) {
		return this.bounds[0].z < (otherCoords.z + otherRad) && this.bounds[1].z > (otherCoords.z - otherRad);
	}
	public bool IsOverlapping(Vector3 otherCoords, float otherRad, float otherHeight) {
		return IsOverlappingX(otherCoords, otherRad) && IsOverlappingY(otherCoords, otherHeight) &&
			IsOverlappingZ(otherCoords, otherRad);
	}
	/// <summary>
	/// Self and intangible objects never overlap, which also keeps them out of IsTouching.
	/// </summary>
	public bool IsOverlappingX(Isom other) {
		// Fail checks
		if(object.ReferenceEquals(this, other) || this.intangible || other.intangible)
			return false;
		return this.bounds[0].x < other.bounds[1].x && this.bounds[1].x > other.bounds[0].x;
	}
	public bool IsOverlappingY(Isom other) {
		// Fail checks
		if(object.ReferenceEquals(this, other) || this.intangible || other.intangible)
			return false;
		return this.bounds[0].y < other.bounds[1].y && this.bounds[1].y > other.bounds[0].y;
	}
	public bool IsOverlappingZ(Isom other) {
		// Fail checks
		if(object.ReferenceEquals(this, other) || this.intangible || other.intangible)
			return false;
		return this.bounds[0].z < other.bounds[1].z && this.bounds[1].z > other.bounds[0].z;
	}
	public float AmountOverlappingX(Isom other) {
		// Fail checks
		if(object.ReferenceEquals(this, other) || this.intangible || other.intangible)
			return 0.0f;
        // Smallest of the two crossing gaps and both widths, covering partial overlap and
        // containment. With this on 0..2 and other on 1..4 the candidates are 1, 4, 2 and 3,
        // giving 1. A negative result means apart and clamps to 0.
        float ret = (new float[]{bounds[1].x - other.bounds[0].x, other.bounds[1].x - bounds[0].x,
                bounds[1].x - bounds[0].x, other.bounds[1].x - other.bounds[0].x}).Min();
		return Mathf.Max(ret, 0.0f);
	}
	public float AmountOverlappingY(Isom other) {
		// Fail checks
		if(object.ReferenceEquals(this, other) || this.intangible || other.intangible)
			return 0.0f;
		float ret = (new float[]{bounds[1].y - other.bounds[0].y, other.bounds[1].y - bounds[0].y,
				bounds[1].y - bounds[0].y, other.bounds[1].y - other.bounds[0].y}).Min();
		return Mathf.Max(ret, 0.0f);
	}
	public float AmountOverlappingZ(Isom other) {
		// Fail checks
		if(object.ReferenceEquals(this, other) || this.intangible || other.intangible)
			return 0.0f;
		float ret = (new float[]{bounds[1].z - other.bounds[0].z, other.bounds[1].z - bounds[0].z,
                bounds[1].z - bounds[0].z, other.bounds[1].z - other.bounds[0].z}).Min();
		return Mathf.Max(ret, 0.0f);
	}
	/// <summary>
	/// Touching means overlapping on the other two axes with the facing sides within half a pixel,
	/// 0.0625, either way, so slight interpenetration still counts.
	/// </summary>
	public bool IsTouching(Isom other, Dir moving) {
		if(object.ReferenceEquals(this, other))
			return false;
		
		if(moving == Dir.SE)
			return IsOverlappingY(other) && IsOverlappingZ(other) &&
				Mathf.Abs(bounds[1].x - other.bounds[0].x) < PixelWorldSize/2;
		
		if(moving == Dir.NW)
			return IsOverlappingY(other) && IsOverlappingZ(other) &&
				Mathf.Abs(bounds[0].x - other.bounds[1].x) < PixelWorldSize/2;
		
		if(moving == Dir.NE)
			return IsOverlappingY(other) && IsOverlappingX(other) &&
				Mathf.Abs(bounds[1].z - other.bounds[0].z) < PixelWorldSize/2;
		
		if(moving == Dir.SW)
			return IsOverlappingY(other) && IsOverlappingX(other) &&
				Mathf.Abs(bounds[0].z - other.bounds[1].z) < PixelWorldSize/2;
		
		if(moving == Dir.Up)
			return IsOverlappingX(other) && IsOverlappingZ(other) &&
				Mathf.Abs(bounds[1].y - other.bounds[0].y) < PixelWorldSize/2;
		
		// must be down
		return IsOverlappingX(other) && IsOverlappingZ(other) &&
			Mathf.Abs(bounds[0].y - other.bounds[1].y) < PixelWorldSize/2;
	}
	public bool IsTouching(Isom other) {
		// Tries every Dir value, including Up and Down.
		foreach(Dir dir in Enum.GetValues(typeof(Dir))) {
			if(this.IsTouching(other, dir))
				return true;
		}
		return false;
	}

	/// <summary>
	/// Whether this object on it's own would go into free-fall
	/// </summary>
	public bool isFloating {
		get {
			// Resting exactly on the floor level counts as supported without scanning other
			// objects.
			if(this.bounds[0].y == Room.floorLevel) {
				return false;
			}
			else {
				// Otherwise supported by any object whose top lies within half a pixel of our
				// bottom and overlaps us on X and Z.
				IEnumerable<Isom> query =
					from iso in Room.AllIsoms where this.IsTouching(iso, Dir.Down) select iso;
				
				List<Isom> support = query.ToList<Isom>();
				
				if (support.Count == 0) {
					return true;
				}
				else {
					return false;
				}
			}
		}
	}
	
	/// <summary>
	/// Computes distance between two objects on a given moving axis. Snaps to nearest
	/// pixel, which is overkill for how close they need to be.
	/// </summary>
	/// <returns>The separation.</returns>
	/// <param name="other">Other.</param>
	/// <param name="moving">Moving.</param>
	public float GetSeparation(Isom other, Dir moving) {
		// Fail checks
		if(object.ReferenceEquals(this, other) || this.intangible || other.intangible)
			return -1.0f;
		
		// Returns the gap ahead when the other object is in line on the other two axes; -1 means
		// not in line, self or intangible. Callers skip zero and negative values.
		if(moving == Dir.SE)
			return IsOverlappingY(other) && IsOverlappingZ(other) ?
				other.bounds[0].x - this.bounds[1].x : -1.0f;
		
		if(moving == Dir.NW)
			return IsOverlappingY(other) && IsOverlappingZ(other) ?
				this.bounds[0].x - other.bounds[1].x : -1.0f;
		
		if(moving == Dir.NE)
			return IsOverlappingY(other) && IsOverlappingX(other) ?
				other.bounds[0].z - this.bounds[1].z : -1.0f;
		
		if(moving == Dir.SW)
			return IsOverlappingY(other) && IsOverlappingX(other) ?
				this.bounds[0].z - other.bounds[1].z : -1.0f;
		
		if(moving == Dir.Up)
			return IsOverlappingX(other) && IsOverlappingZ(other) ?
				other.bounds[0].y - this.bounds[1].y : -1.0f;
		
		else // Down
			return IsOverlappingX(other) && IsOverlappingZ(other) ?
				this.bounds[0].y - other.bounds[1].y : -1.0f;
	}

	/// <summary>
	/// Called when this object comes into contact with another
	/// </summary>
	/// <param name="other">The other object</param>
	/// <param name="inDir">Direction that the other object is touching us</param>
	void OnTouching(Isom other, Dir inDir) {
		// Die only raises a flag; removal waits for LateUpdate, and listeners still hear about
		// this touch.
		if(mortal && other.deadly) {
		   Die();
		}
		if(OnTouchingEvent != null)
		  OnTouchingEvent(other, inDir);
	}

	/// <summary>
	/// Instantly kills the specified Isom
	/// </summary>
	/// <param name="isom">Isom to kill</param>
	public static void Kill(Isom isom){
		// Null is ignored. Die only flags the object, which is removed in the next LateUpdate so
		// the room's object list is not changed while loops walk it. Repeat calls are ignored, and
		// the henry item never dies in god mode.
		if(isom != null)
			isom.Die();
	}

	/// <summary>
	/// Instantly kills this Isom
	/// </summary>
	public void Die() {
		// dont die twice
		if(dying)
			return;
		
		// Check overrides
		if (item == "henry" && HROKGame.godMode)
			return;
		
		// Set flag
		dying = true;
	}
	/// <summary>
	/// When we're dying on the next LateUpdate cycle, actuall execute death
	/// </summary>
	void Dead() {
		// Listeners run before the object is removed, while it still has its coordinates.
		if(OnDeath != null)
			OnDeath();
		
		// Make the burst
		if(item != "death burst") {
			// Skipped for the burst itself, which would otherwise spawn another burst when it
			// dies.
			Isom burst = Room.main.LoadObject(Blueprints.main.deathBurstPrefab, coords, facing);
			burst.radius = 0.1f;
			burst.rawHeight = 0.5f;
		}

		// Clear ourself
		Room.main.ClearObject(this);
	}
	/// <summary>
	/// Leaves the room and spawns in a new one; triggered on late update cycle
	/// </summary>
	public void Exit(int newRoom) {
		// Clear ourself
		Room.main.ClearObject(this);
		
		// Runs after ClearObject, so handlers are called with the object already cleared.
		if(OnExit != null)
			OnExit(newRoom);
	}

	/// <summary>
	/// Manages movement with sensitivity to touching objects; must come before OnTouching
	/// </summary>
	void Inertia() {
		// Dont do anything to the player while debugging movement
		if (debugMove)
			return;
		
		// Instant stop if not affected, and dont bother with the rest
		if (!affectedByGravity)
			return;
		
		// Round away IEEE accumulation errors then apply
		velocity.y = Mathf.Round((velocity.y - gravity) * 40f) * 0.025f;
		// velocity.y is last tick's real vertical displacement, written in LateUpdate, minus
		// gravity and snapped to 0.025: from rest it runs 0, -0.05, -0.1 and so on while the fall
		// is unblocked.
		Vector3 moved = Move(new Vector3(0f, velocity.y, 0f));

		// Lands when something is directly below, when a fall was cut short (Move returned less
		// than asked) or when the bottom reached the floor.
		IEnumerable<Isom> query = from crushed in Room.AllIsoms where this.IsTouching(crushed, Dir.Down) select crushed;
		if (query.ToList<Isom>().Find(delegate(Isom crushed) {
				return IsTouching(crushed, Dir.Down);
			}) != null || (moved.y != velocity.y && velocity.y < 0f) || this.bounds[0].y <= Room.floorLevel) {
			// Land snaps y to the 1/8 grid: 1.43 * 8 = 11.44, which rounds to 11, giving 1.375.
			// The speed passed is the attempted fall speed, not the distance moved.
			Land(Mathf.Abs(velocity.y));
		}
	}

	/// <summary>
	/// Handling hitting the ground or another object
	/// </summary>
	void Land(float landingVelocity) {
		// Snap to a pixel, because area of collision's unknown and weird
		coords = new Vector3(this.coords.x, Mathf.Round(this.coords.y * 8f) * PixelWorldSize, this.coords.z);
		if(OnLand != null) {
			OnLand(landingVelocity);
		}
	}

	/// <summary>
	/// Moves the adhoc object with the magnitudes supplied in move.
	/// </summary>
	/// <param name="move">Move.</param>
	public Vector3 Move(Vector3 move) { 
		// Self-driven move: objects that are not pushable can still move themselves.
		return Move(move, false);
	}
	public Vector3 Move(Vector3 move, bool beingPushed) {
		// Nothing to move
		if (move == Vector3.zero) {
			return Vector3.zero;
		}
		
		// Cant move pushables this way
		if (beingPushed && !pushable && !debugMove) {
			return Vector3.zero;
		}
		
		Vector3 done = Vector3.zero;
		
		// Axes run in the fixed order Up, SE, NE, each seeing positions left by the one before.
		// The result holds the distance actually moved per axis, which may be shorter than asked
		// or zero.
		done.y = MoveAlongAxis(Dir.Up, move.y, beingPushed);
		done.x = MoveAlongAxis(Dir.SE, move.x, beingPushed);
		done.z = MoveAlongAxis(Dir.NE, move.z, beingPushed);

		return done;
	}

	/// <summary>
	/// Moves the adhoc object along a certain axis by a certain distance, unless stopped
	/// </summary>
	/// <param name="moving">A movement direction</param>
	/// <param name="dist">Distance to move in movement direction</param>
	/// <param name="beingPushed">If set to <c>true</c>, being moved by an Isom</param>
	/// <returns>How much this attempt to move actually moved the Isom</returns>
	public float MoveAlongAxis(Dir moving, float dist, bool beingPushed) {
		// dist keeps its sign throughout; the direction is flipped below to agree with it, so SE
		// with -0.125 becomes NW and dist stays -0.125.
		if(dist == 0f)
			return 0f;
		// check that we're not pushing something that shouldn't be movable
		if(beingPushed && !pushable && !debugMove)
			return 0f;
		
		// always think about things in terms of forward-moving, backward-restricted
		if (((moving == Dir.SE || moving == Dir.NE || moving == Dir.Up) && dist < 0f) ||
			((moving == Dir.SW || moving == Dir.NW || moving == Dir.Down) && dist > 0f))
			moving = Reverse(moving);
		
		// Account for prior movements in this cycle
		if(moving == Dir.NE && pushCounter.z > 0f)
			dist = Mathf.Max(dist - pushCounter.z, 0f);
		// Subtracts what was already moved on this axis this tick, never reversing past zero:
		// after being pushed NE by 0.125, a second NE push of 0.125 moves nothing. pushCounter is
		// cleared only at the start of a move tick.
		if(moving == Dir.SW && pushCounter.z < 0f)
			dist = Mathf.Min(dist - pushCounter.z, 0f);
		if(moving == Dir.SE && pushCounter.x > 0f)
			dist = Mathf.Max(dist - pushCounter.x, 0f);
		if(moving == Dir.NW && pushCounter.x < 0f)
			dist = Mathf.Min(dist - pushCounter.x, 0f);
		if(moving == Dir.Up && pushCounter.y > 0f)
			dist = Mathf.Max(dist - pushCounter.y, 0f);
		if(moving == Dir.Down && pushCounter.y < 0f)
			dist = Mathf.Min(dist - pushCounter.y, 0f);
		
		

		// Calculate floor/ceiling/spatial distance; if we assume that we move no more than a pixel
		// each cycle, this computation will never break (short of an invalid level design, which
		// there are precautions against anyways)
		// Bounds of other objects are checked according to similarity of position - see Room
		float distToBoundary = Room.DistanceToBoundary(this, moving);
		
		// We're finna hit the boundary
		if(Mathf.Abs(distToBoundary) < Mathf.Abs(dist)) {
			dist = distToBoundary;
			
			// if we hit the boundary, we stop
			if (dist == 0) {
				return 0f;
			}
		}

		// Calculate other Isoms in the way, if they're in the way either directly,
		// or if something's pushing them thats in the way
		foreach(Isom other in Room.AllIsoms) {
			// Any positive gap ahead shorter than the move limits it, with the sign restored: a gap
			// of 0.05 moving NW turns -0.125 into -0.05.
			float gap = this.GetSeparation(other, moving);
			if(gap <= 0 || gap >= Mathf.Abs(dist))
				continue;
			
			dist = gap * DirSign(moving);
		}

		// Find anything that's in the path of this movement for us to push
		IEnumerable<Isom> query =
			from other in Room.AllIsoms
				where this.IsTouching(other, moving)
					select other;
				
		List<Isom> infront = query.ToList<Isom>();
		
		// On the way down we rest on top of things in the way
		if (moving == Dir.Down && infront.Count > 0) {
			// Falling onto something stops the object without pushing it downward.
			return 0f;
		} 
		// Any in the way need to be moved
		else {
			foreach (Isom isom_f in infront) {
				// Objects in front are pushed first; if one moves less, our move shrinks to its
				// distance, and a blocked one blocks us entirely.
				float moved = isom_f.MoveAlongAxis(moving, dist, true);
				if(Mathf.Abs(moved) < Mathf.Abs(dist)) {
					dist = moved;
					if(dist == 0)
						return 0f;
				}
			}
		}


		// Above always moves when this moves attempts to move (goes into free-fall)
		query =
			     from other in Room.AllIsoms
					where this.IsTouching(other, Dir.Up)
						select other;
		
		// Gathered before we move, while they still rest on us; each is carried by the same
		// distance whatever it manages to move.
		List<Isom> above = query.ToList<Isom>();
		foreach (Isom isom_a in above) {
			isom_a.MoveAlongAxis(moving, dist, true);
		}
		
		// Finally move ourself
		if (moving == Dir.SE || moving == Dir.NW) {
			// pushCounter adds up this axis's moves for later pushes in the same tick.
			this.coords += new Vector3(dist, 0f, 0f);
			this.pushCounter.x += dist;
		}
		if (moving == Dir.NE || moving == Dir.SW) {
			this.coords += new Vector3(0f, 0f, dist);
			this.pushCounter.z += dist;
		}
		if (moving == Dir.Up || moving == Dir.Down) {
			this.coords += new Vector3(0f, dist, 0f);
			this.pushCounter.y += dist;
		}

		// Signed distance actually moved; zero when blocked.
		return dist;
	}

	/// <summary>
	/// Returns all the Isoms we're currently standing on in order to run our Inertia() routine
	/// </summary>
	/// <returns>The all stacked Isoms</returns>
	public List<Isom> GetAllStackedIsoms() {
		// Everything stacked on top, directly or through others. Duplicates from shared supports
		// are removed through Equals, which compares ids.
		List<Isom> ret = new List<Isom>();
		
		// All those directly above us
		List<Isom> above = Room.AllIsoms.FindAll(delegate(Isom iso) {
			return IsTouching(iso, Dir.Up);
		});
		ret.AddRange(above);
		
		// Recursive call, returning all those above us that might be moving with us
		foreach (Isom iso in above) {
			ret.AddRange(iso.GetAllStackedIsoms());
		}

		// Dumb distinctness is the only way I can remember how to get these unique
		return ret.Distinct<Isom>().ToList<Isom>();
	}

	// Orients the isom about the y axis, without thinking
	public void Orient() {
		// NE and SE keep the sprite as drawn; NW and SW mirror it with a negative x scale.
		if (noMirrorImage || facing == Dir.NE || facing == Dir.SE) {
			transform.localScale = new Vector3(1f, 1f, 1f);
		} else {
			transform.localScale = new Vector3(-1f, 1f, 1f);
		}
		
		// SE and SW use materialsOut; NE and NW use materialsIn.
		facingOut = noMirrorImage || facing == Dir.SE || facing == Dir.SW;
	}


	// Work with the animation frames 
	public Material[] materialsIn;
	public Material[] materialsOut;
	public float animDelay;
	public bool walking {
		get;
		private set;
	}
	
	int spriteIndex = 0;
	bool facingOut = false;

	/// <summary>
	/// Loops until StopWalkAnim; StopCoroutine by name only stops it because it is also started by
	/// name.
	/// </summary>
	IEnumerator CycleAnim() {
		while (true) {
			SetAnimFrame(spriteIndex + 1);
			yield return new WaitForSeconds(animDelay);
		}
	}
	/// <summary>
	/// Set the animation frame directly
	/// </summary>
	/// <param name="f">Frame to set</param>
	public void SetAnimFrame(int f) {
		// Wraps by materialsOut length; SetMaterial wraps again by the length of the set it uses,
		// so the two sets may differ in length.
		spriteIndex = f % materialsOut.Length;
		SetMaterial();
	}

	/// <summary>
	/// Place the movement cycle on loop
	/// </summary>
	public void AnimateWalk() {
		if (walking) return;
		
		walking = true;		
		StartCoroutine("CycleAnim");
	
	}

	/// <summary>
	/// Ends the current walk cycle
	/// </summary>
	public void StopWalkAnim() {
		if (!walking) return;
		
		walking = false;
		StopCoroutine("CycleAnim");
		// Stopping returns to frame 0.
		spriteIndex = 0;
		SetMaterial();
	}

	public void SetMaterial() {
		if(facingOut) {
			renderer.material = materialsOut[spriteIndex % materialsOut.Length];
		} else {
			renderer.material = materialsIn[spriteIndex % materialsIn.Length];
		}
	}
	
	/// <summary>
	/// Make the 3D mesh for rendering the image as an object
	/// </summary>
	public void MakeMesh() {
		
		// Sized from the texture of whatever material is assigned when this runs.
		int width = renderer.material.mainTexture.width;
		int height = renderer.material.mainTexture.height;
		
		// Each pixel is worth 0.01 units, ignoring scale
		float sizeX = width / 100f;
		float sizeY = height / 100f;
		Vector3[] vertices = new Vector3[4];
		
		// Place the base of the sprite above the floor, compensating for HROK height
		float pivot = -((sizeX + 1.28f) / 4f);

		// 100 texture pixels per unit: a 64 by 96 texture gives a 0.64 by 0.96 quad with pivot
		// -(0.64 + 1.28) / 4 = -0.48, spanning y -0.48 to 0.48.
		vertices[0] = new Vector3(-sizeX / 2f, pivot, 0);
		vertices[1] = new Vector3(sizeX / 2f, pivot, 0);
		vertices[2] = new Vector3(-sizeX / 2f, sizeY + pivot, 0);
		vertices[3] = new Vector3(sizeX / 2f, sizeY + pivot, 0);

		Vector2[] uv = new Vector2[4];
		uv[0] = new Vector2(0, 0);
		uv[1] = new Vector2(1, 0);
		uv[2] = new Vector2(0, 1);
		uv[3] = new Vector2(1, 1);

		// Clockwise as seen from negative z, which Unity treats as the front face.
		int[] triangles = new int[6] { 0, 2, 1, 2, 3, 1 };
		
		Mesh mesh = GetComponent<MeshFilter>().mesh;
		mesh.vertices = vertices;
		mesh.uv = uv;
		mesh.triangles = triangles;
		mesh.RecalculateNormals();
	}

	/// <summary>
	/// Logical coordinates of corner closest to camera
	/// </summary>
	Vector3 HexBottom {
		get {
			return new Vector3(bounds[1].x, bounds[0].y, bounds[0].z);
		}
	}
	/// <summary>
	/// Logical coordinates of corner furthest from camera
	/// </summary>
	Vector3 HexTop {
		get {
			return new Vector3(bounds[0].x, bounds[1].y, bounds[1].z);
		}
	}

	/// <summary>
	/// Determine if our bounding box and another overlap along the x,z axis with Y accounted for
	/// </summary>
	/// <returns>Do we overlap?</returns>
	/// <param name="other">Isom to check overlap with</param>
	public bool IsOverlappingOnScreen(Isom other) {
		// The world doesn't draw Isoms this far apart.
		Vector3 dist1 = bounds[0] - other.bounds[1];
		// x + z drives screen x (CoordsToWorld multiplies it by 0.64), so if one box's smallest x
		// + z reaches the other's largest they are apart on screen.
		Vector3 dist2 = other.bounds[0] - bounds[1];
		if (dist1.x + dist1.z >= 0 || dist2.x + dist2.z >= 0) {
			return false;
		}
		
		// Project boxes up or down, whichever contains the other one, and see if screen space overlaps
		float distY = this.HexBottom.y - other.HexTop.y;
		// (1, 1, -1) leaves the screen position unchanged: x gets (-1 + 1) * 0.64 = 0 and y gets
		// (-1 - 1) * 0.32 + 0.64 = 0. Sliding a corner along it changes its height without moving
		// it on screen.
		Vector3 projectDown = other.HexTop + new Vector3(distY, distY, -distY);
        distY = this.HexTop.y - other.HexBottom.y;
        Vector3 projectUp = other.HexBottom + new Vector3(distY, distY, -distY);

        if (projectDown.x >= this.HexBottom.x ||
            projectDown.z <= this.HexBottom.z || projectUp.x <= this.HexTop.x || projectUp.z >= this.HexTop.z)
            return false;
		else
			return true;
	}

	/// <summary>
	/// Sees if our object is closer to the camera than another; valid for objects either on-screen or off.
	/// </summary>
	/// <returns>The closer than.</returns>
	/// <param name="other">Other.</param>
	public bool isCloserThan(Isom other) {
		// False for self, when not rendered or when not overlapping on screen, so both directions
		// can be false. Stacked objects sort by height; otherwise a larger x - z sits lower on
		// screen and counts as closer.
		if(object.ReferenceEquals(this, other))
			return false;
		
		// If he's never in view it doesn't matter
		if (!renderer.enabled)
			return false;
		
		// If they arent overlapping, it really doesn't matter
		if (!IsOverlappingOnScreen(other))
			return false;
		
		// If standing on top it doesn't matter - this could maybe be refined
		if (IsOverlappingX(other) && IsOverlappingZ(other))
			return coords.y > other.coords.y;
		
		// if y is higher by some offset double the base by n
		return coords.x - other.coords.x - (coords.z - other.coords.z) > 0;
	}


	/// <summary>
	/// Accounts for straggling objects with their own 'update' routine
	/// </summary>
	void Update() {
		// Does nothing between move ticks, so movement follows the tick rate, not the frame rate.
		if (!moveTick)
			return;

		// Gravity first, then tick listeners, then debug keys.
		if (isFloating && affectedByGravity) {
			Inertia();
		}
		if (OnMoveTick != null)
			OnMoveTick();
		
		// Make the debug move
		if (debugMove) {
			if (Input.GetKey(KeyCode.UpArrow))
				Move(Isom.OnePixelNE);
			if (Input.GetKey(KeyCode.DownArrow))
				Move(Isom.OnePixelSW);
			if (Input.GetKey(KeyCode.LeftArrow))
				Move(Isom.OnePixelNW);
			if (Input.GetKey(KeyCode.RightArrow))
				Move(Isom.OnePixelSE);
			
			if (Input.GetKey(KeyCode.P))
				Move(Isom.OnePixelUp);
			if (Input.GetKey(KeyCode.L))
				Move(Isom.OnePixelDown);
		}
	}

	/// <summary>
	/// Late handling of actually dying or exiting so as not to break the loop
	/// </summary>
	int leavingRoom = -1; // Not leaving
	void Awake() {
		// Ids follow Awake order and are never reused within a run.
		id = nextID++;
		leavingRoom = -1;
		// Falls back to the renderer's own material so neither set is empty; SetMaterial's modulo
		// would throw on an empty array.
		if(this.materialsIn == null || this.materialsIn.Length == 0) {
			this.materialsIn = new Material[1];
			this.materialsIn[0] = renderer.material;
		}
		if(this.materialsOut == null || this.materialsOut.Length == 0) {
			this.materialsOut = new Material[1];
			this.materialsOut[0] = renderer.material;
		}
		// Placing at the origin fills bounds, the transform and lastCoords before anything reads
		// them.
		MakeMesh();
		Place(Vector3.zero);
		SetMaterial();
	}
	void LateUpdate() {
		// Exit is handled before death, and both after every Update, so no object is removed
		// mid-move.
		if (canLeaveRoom && leavingRoom != -1) {
			int l = leavingRoom;
			leavingRoom = -1; // Not leaving
			Exit(l);
		}
		if(dying)
			Dead();
		
		if (moveTick) {
			// Real displacement over the tick; Inertia builds the next fall speed from it.
			velocity = coords - lastCoords;
			lastCoords = coords;
		}
	}

    /// <summary>
	/// Pull together objects that are overlapping but can't be rectified in mid-move
	/// </summary>
	public static void StaticEarlyUpdate() {
		if (Time.time - moveStamp >= HROKGame.main.moveDelay) {
			moveTick = true;
			// Advances by the delay rather than to Time.time, keeping ticks on schedule; after a
			// stall one tick fires per frame until caught up. With delay 0.1 and stamp 0, a frame
			// at 0.25 ticks and sets 0.1, the next at 0.26 ticks again and sets 0.2.
			moveStamp += HROKGame.main.moveDelay;
		}
		
		if (moveTick) {
			// Reset push counters; we want to run a little loop determining overlapping objects
			// without actually changing their positions.
			foreach(Isom iso in Room.AllIsoms) {
				iso.pushCounter = Vector3.zero;
			}
			
			// Find two objects overlapping
			foreach(Isom iso in Room.AllIsoms)
				foreach(Isom iso2 in Room.AllIsoms) {
					if(object.ReferenceEquals(iso, iso2))
						continue;
					// Every ordered pair and every matching direction is reported, so one contact
					// reaches both objects and may repeat for the same pair.
					foreach(Dir dir in Enum.GetValues(typeof(Dir))) {
					    // Notify objects that are touching
					    if(iso.IsTouching(iso2, dir)) {
						    iso.OnTouching(iso2, dir);
					    }
					}
				}
			
			// Reset push counters
			foreach(Isom iso in Room.AllIsoms) {
				// Cleared on both sides of the touch pass, so moves made by touch handlers do not
				// count against the tick's Update moves.
				iso.pushCounter = Vector3.zero;
			}
		}
	}
	/// <summary>
	/// Late update stuff for objects
	/// </summary>
	public static void StaticLateUpdate() {
		// Ends the tick after the frame's updates, so each tick lasts one frame.
		log = string.Empty;
		moveTick = false;
	}

	/// <summary>
	/// Our velocity from the last cycle; just for the landing animation
	/// </summary>
	public Vector3 velocity;
	
	/// <summary>
	/// The gravity value - determined empirically
	/// </summary>
	public static readonly float gravity = 0.05f;
	
	/// <summary>
	/// The terminal velocity that an Isom can reach - determines limit on overkill velocity
	/// as well impact with the floor
	/// </summary>
	public static readonly float terminalVelocity = -1f;
}
