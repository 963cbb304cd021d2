using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public enum Dir {

	NE = 0,
	SE = 1,
	SW = 2,
	NW = 3,

	Up = 4,
	Down = 5
}

/// <summary>
/// Static room state: room and previousRoom are static, while loading and clearing belong to this
/// instance, which all loads and clears run through.
/// </summary>
public class Room : MonoBehaviour {

	public static readonly float floorLevel = -0.5f;
	public static readonly float ceilingLevel = 12.5f;

	private static List<Isom> _AllIsoms;
	public static List<Isom> AllIsoms {
		get {
			if(_AllIsoms == null) {
				_AllIsoms = new List<Isom>();
			}
			return _AllIsoms;
		}
	}

	public static int room;
	public static int previousRoom;
	public int startingRoom;
	public static string[] floorLayout;

	public static Room main;

	public bool loading;

	public bool clearing;

	//========================================================================================================
	// "Is Ordered" sort
	//========================================================================================================

	void Awake() {
		main = this;
	}

	void LateUpdate() {
		SortDepth();
	}

	/// <summary>
	/// Insertion-style sort so that AllIsoms ends up ordered by isCloserThan, with closer objects
	/// earlier, then spread along z by list position.
	/// </summary>
	public static void SortDepth() {
		// If we have zero or 1, no sorting is needed
		int i = 1;

		// Main loop; i is the current index
		int loopStop = 0;
		// Empty and one-item lists skip the loop, since i starts at 1.
		while(i < AllIsoms.Count) {

			// Traverse all sorted entries to find where to move this to
			for(int j = 0; j < i; j++) {

				// Found the entry we need to move it to
				if(AllIsoms[i].isCloserThan(AllIsoms[j])) {
					Isom key = AllIsoms[i];

					// Remove the value from the list
					AllIsoms.RemoveAt(i);

					// Add it to the index we found
					AllIsoms.Insert(j, key);

					// After a move the scan resumes just past the inserted entry, because the
					// increment below runs after this break.
					i = j;
					break;
				}
			}

			// Increment
			i++;

			// Caps the sort at about 2000 passes, so an isCloserThan that is not consistent cannot
			// hang the frame.
			loopStop++;
			if(loopStop > 2000) {
				Debug.Log("breaking");
				break;
			}
		}

		// Exectue the sorting
		float counter = 0f;
		// Spreads z from 0 up to just under 99 by list order. With 4 objects the step is 24.75,
		// giving z = 0, 24.75, 49.5 and 74.25. An empty list divides by zero, but the loop then
		// never runs.
		float increment = 99f / AllIsoms.Count;
		foreach(Isom iso in AllIsoms) {
			Vector3 v3 = iso.transform.position;
			v3.z = counter;
			iso.transform.position = v3;

			counter += increment;
		}
	}

	//========================================================================================================
	// Implement floorplan reading
	//========================================================================================================

	public void LoadRoom(int newRoom)
	{
		// Records the current room before it is replaced, so the exit side is known to
		// Blueprints.Load.
		previousRoom = room;
		LoadRoom(newRoom, previousRoom);
	}

	public void LoadRoom(int newRoom, int oldRoom) {
		// A request made while a load is running is dropped, not queued.
		if(loading) { return; }
		loading = true;
		
		if(!clearing) {
			ClearRoom();
		}
		StartCoroutine(LoadRoomSeq(newRoom, oldRoom));
	}

	private IEnumerator LoadRoomSeq(int newRoom, int oldRoom) {

		// Wait until the room has been unloaded
		while(clearing) { yield return null; }

		// Set the room
		room = newRoom;
		// previousRoom is set again here because the two-argument overload can be called directly.
		previousRoom = oldRoom;

		// Display the floor
		GetComponent<Renderer>().enabled = true;
		GetComponent<Renderer>().material = Blueprints.main.roomMats[room];

		// Load the blueprints
		Blueprints.main.Load(newRoom, oldRoom);

		// Sort
		SortDepth();

		// Set henry's mortality
		if(HROKGame.godMode) { MakeHenryImmortal(); }

		// Done
		loading = false;
		// Stamps the time the room finished loading.
		Isom.moveStamp = Time.time;
	}

	public void MakeHenryImmortal() {
		Isom henry = AllIsoms.Find((iso) => iso.item == "henry");
		if(henry != null) {
			henry.mortal = !HROKGame.godMode;
		}
	}

	//========================================================================================================
	// Block Methods
	//========================================================================================================

	public void ClearObject(Isom isom) {
		// Only objects still in the list are destroyed, so clearing the same object twice does
		// nothing.
		if(AllIsoms.Remove(isom)) {
			DestroyObject(isom.gameObject);
		}
	}

	public void ClearRoom() {
		StartCoroutine("ClearRoomSeq");
	}

	private IEnumerator ClearRoomSeq() {
		// LoadRoomSeq polls this flag, so it must be set before the first yield.
		clearing = true;

		// Wait for any dependent states to realign
		HeadShowdown.attached = false;
		HeelsShowdown.attached = false;
		CretinOK.defeated = false;
		// Destruction waits one frame after the showdown and defeat flags are reset.
		yield return new WaitForEndOfFrame();

		// Get rid of ze floor
		GetComponent<Renderer>().enabled = false;

		// Delete all iso objects
		foreach(Isom isom in AllIsoms) {
			DestroyObject(isom.gameObject);
		}

		// Final clear
		AllIsoms.Clear();
		clearing = false;
	}

	//========================================================================================================
	// Object creation
	//========================================================================================================

	public Isom LoadObject(GameObject prefab, Vector3 coords) {
		return LoadObject(prefab, coords.x, coords.y, coords.z, Dir.SE);
	}
	public Isom LoadObject(GameObject prefab, Vector3 coords, Dir facing) {
		return LoadObject(prefab, coords.x, coords.y, coords.z, facing);
	}

	public Isom LoadObject(GameObject prefab, float x, float y, float z) {
		return LoadObject(prefab, x, y, z, Dir.SE);
	}


	public Isom LoadObject(GameObject prefab, float x, float y, float z, Dir facing) {

		// Instance has to occur before parenting to this, otherwise scale is lost
		GameObject go = (GameObject)Instantiate(prefab);

		// Henry should stay not parented to the room map
		if(prefab != Blueprints.main.henryPrefab) {
			// Room objects become children of the room, so they follow its transform.
			go.transform.parent = this.transform;
		}

		// Pull from the instance
		Isom isom = go.GetComponent<Isom>();
		isom.Place(new Vector3(x, y, z));
		isom.Face(facing);

		// New objects go to the front; the next SortDepth moves them into depth order.
		AllIsoms.Insert(0, isom);
		return isom;
	}

	//========================================================================================================
	// Map operations
	//========================================================================================================

	public static string MapTile(int x, int z) {
		// Cells outside the plan read as "!", which the boundary scans treat as a wall.
		if(x < 0 || z < 0 || x >= floorLayout[0].Length || z >= floorLayout.Length) { return "!"; }

		// String indexing rearrangement
		return floorLayout[(floorLayout.Length-1)-z][x].ToString();
	}

	public static int CheckDoorExit(Isom mover) {
		int x = Mathf.RoundToInt(mover.coords.x),
		z = Mathf.RoundToInt(mover.coords.z);
		string tile = MapTile(x, z);

		// Is this a door tile?
		int check = -1;
		// A digit tile marks a door, and the digit is the room number that is returned.
		if(int.TryParse(tile, out check)) {

			// Find the exit direction
			Dir dir = Dir.NW;
			// The checks run in order and each one overrides the last, so a tile open on several
			// sides reports the last match: NE, then SE, then SW, then NW.
			if(x == 0 || MapTile(x-1, z) == " ") {
				dir = Dir.NW;
			}
			if(z == 0 || MapTile(x, z-1) == " ") {
				dir = Dir.SW;
			}
			if(x == (floorLayout[0].Length-1) || MapTile(x+1, z) == " ") {
				dir = Dir.SE;
			}
			if(z == (floorLayout.Length-1) || MapTile(x, z+1) == " ") {
				dir = Dir.NE;
			}

			// NW/SW exits check the lower bound
			if(dir == Dir.NW && Mathf.Abs(mover.bounds[0].x % 1) == 0.5f) { return check; }
			if(dir == Dir.SW && Mathf.Abs(mover.bounds[0].z % 1) == 0.5f) { return check; }

			// SE/NE exits check the upper bound
			if(dir == Dir.SE && Mathf.Abs(mover.bounds[1].x % 1) == 0.5f) { return check; }
			if(dir == Dir.NE && Mathf.Abs(mover.bounds[1].z % 1) == 0.5f) { return check; }
		}

		return -1;
	}

	public static float DistanceToBoundary(Isom mover, Dir moving) {
		if(moving == Dir.Up) {
			// Up gives the gap to the ceiling; Down gives a zero or negative distance to the
			// floor.
			return ceilingLevel - mover.bounds[1].y;
		}
		if(moving == Dir.Down) {
			return floorLevel - mover.bounds[0].y;
		}

		// What is the maximum amount we can travel in this direction before hitting a wall?
		float coord = 0f;

		// We start from the entity's bottom bound.  On-tile edge cases require special handling.
		if(moving == Dir.SE || moving == Dir.NW) {
			// A bound sitting exactly on a .5 edge belongs to the tile inside it, so it is rounded
			// inward rather than to the nearest tile.
			int iterator = ((mover.bounds[0].z % 1f) == 0.5f) ? Mathf.CeilToInt(mover.bounds[0].z) : Mathf.RoundToInt(mover.bounds[0].z);
			int lastRow = ((mover.bounds[1].z % 1f) == 0.5f) ? Mathf.FloorToInt(mover.bounds[1].z) : Mathf.RoundToInt(mover.bounds[1].z);
			float leading = (moving == Dir.SE) ? mover.bounds[1].x : mover.bounds[0].x;
			int position = ((leading % 1f) == 0.5f) ?
				((moving == Dir.SE) ? Mathf.FloorToInt(leading) : Mathf.CeilToInt(leading)) :
				Mathf.RoundToInt(leading);

			// Loop
			while(MapTile(position, iterator) != " " && MapTile(position, iterator) != "!" &&
				(iterator == lastRow || (MapTile(position, lastRow) != " " && MapTile(position, lastRow) != "!"))) {
				position += (moving == Dir.SE) ? 1 : -1;
			}

			// Turns the blocking tile into its near edge. Moving SE with bounds[1].x = 2.5 and a
			// blank at x = 5 gives coord 4.5 and a distance of 2.
			coord = (moving == Dir.SE) ? position - 0.5f : position + 0.5f;
			return (moving == Dir.SE) ? coord - mover.bounds[1].x : coord - mover.bounds[0].x;
		}


		// Same scan as above, along z, sampling the first and last columns the mover covers.
		int iterate = ((mover.bounds[0].x % 1f) == 0.5f) ? Mathf.CeilToInt(mover.bounds[0].x) : Mathf.RoundToInt(mover.bounds[0].x);
		int lastColumn = ((mover.bounds[1].x % 1f) == 0.5f) ? Mathf.FloorToInt(mover.bounds[1].x) : Mathf.RoundToInt(mover.bounds[1].x);
		float lead = (moving == Dir.NE) ? mover.bounds[1].z : mover.bounds[0].z;
		int pos = ((lead % 1f) == 0.5f) ?
			((moving == Dir.NE) ? Mathf.FloorToInt(lead) : Mathf.CeilToInt(lead)) :
			Mathf.RoundToInt(lead);

		// Loop
		while(MapTile(iterate, pos) != " " && MapTile(iterate, pos) != "!" &&
			(iterate == lastColumn || (MapTile(lastColumn, pos) != " " && MapTile(lastColumn, pos) != "!"))) {
			pos += (moving == Dir.NE) ? 1 : -1;
		}

		coord = (moving == Dir.NE) ? pos - 0.5f : pos + 0.5f;
		return (moving == Dir.NE) ? coord - mover.bounds[1].z : coord - mover.bounds[0].z;
	}
}

public static class ExtensionMethods
{
	public static List<T> Union<T>(this List<T> list, List<T> other)
	{
		if (other == null) return list;

		foreach (var t in other)
			if (!list.Contains(t))
				list.Add(t);

		return list;
	}
}
