/*
 * Builds the contents of each numbered room by placing prefabs through Room.main.LoadObject, and
 * can drop a stack of pushable blocks and a present near the player. Awake publishes the component
 * as the static main and caches the head and heels heights from their prefabs, so it must run
 * before anything reads those statics. Load(newRoom, oldRoom) replaces the static
 * Room.floorLayout, places doors, blocks, conveyors and walkers with scripted FixedMover routes,
 * and then places henryPrefab at the door that leads back to oldRoom. The helpers LoadDoor,
 * LoadConveyor, LoadPrefabs and LoadPrefabBlock each turn one call into several placed objects and
 * return them, so Load can set flags on the results. Progress flags on HROKGame decide which
 * pickups, barriers and enemies appear.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Every placement goes through Room.main, so Room.main must already be set whenever Load, the
/// loaders or SendPresent run.
/// </summary>
public class Blueprints : MonoBehaviour {

	/// <summary>
	/// Unity serializes these public prefab fields. Each one that Load uses must be assigned,
	/// because it is passed straight to LoadObject.
	/// </summary>
	public GameObject henryPrefab;
	public GameObject henryMirrorBaddiePrefab;
	public GameObject blockPrefab;
	public GameObject pushableBlockPrefab;
	public GameObject deathBlockPrefab;
	public GameObject conveyorPrefab;
	public GameObject conveyorEndPrefab;
	public GameObject dissolveBlockPrefab;
	public GameObject movingBlockPrefab;
	public GameObject invisibleBlockPrefab;
	public GameObject specialBlockPrefab;
	public GameObject bumperPrefab;
	public GameObject doorLeftPrefab;
	public GameObject doorMiddlePrefab;
	public GameObject doorRightPrefab;
	public GameObject deathBurstPrefab;
	public GameObject baddiePrefab;
	public GameObject baddieWandererPrefab;
	public GameObject cretinPrefab;
	public GameObject headPrefab;
	public GameObject headShowdownPrefab;
	public GameObject heelsPrefab;
	public GameObject heelsShowdownPrefab;
	public GameObject keyPrefab;
	public GameObject presentPrefab;
	
	/// <summary>
	/// Taken from the Isom height of headPrefab and heelsPrefab in Awake. Until Awake has run, both
	/// hold the float default of zero.
	/// </summary>
	public static float headHeight;
	public static float heelsHeight;
	
	/// <summary>
	/// Set in Awake to this instance. A second Blueprints that wakes later would replace it.
	/// </summary>
	public static Blueprints main;
	public Material[] roomMats;
	
	void Awake(){
		main=this;
		// Both prefabs need an Isom component. Otherwise GetComponent returns null and reading
		// height throws.
		headHeight=headPrefab.GetComponent<Isom> ().height;
		heelsHeight=heelsPrefab.GetComponent<Isom> ().height;
	}
	
	Isom[] LoadDoor(float x,float y,float z,Dir facing){
		return LoadDoor(new Vector3(x,y,z),facing);
	}
	/// <summary>
	/// Builds a door from three pieces and returns them in the order side, middle, side. The sides
	/// sit one unit either way of coords, along x for NE and SW and along z for NW and SE. The
	/// middle sits two units above coords.
	/// </summary>
	Isom[] LoadDoor(Vector3 coords,Dir facing){
		Isom[] doors=new Isom[3];
		// NE and SW use the same positions but swap the left and right prefabs, so each piece
		// keeps its side as seen from its facing. NW and SE swap in the same way.
		if(facing==Dir.NE){
			doors[0]=Room.main.LoadObject(doorLeftPrefab,coords.x-1,coords.y,coords.z,Dir.NE);
			doors[1]=Room.main.LoadObject(doorMiddlePrefab,coords.x,coords.y+2,coords.z,Dir.NE);
			doors[2]=Room.main.LoadObject(doorRightPrefab,coords.x+1,coords.y,coords.z,Dir.NE);
		} else if(facing==Dir.SW){
			doors[0]=Room.main.LoadObject(doorRightPrefab,coords.x-1,coords.y,coords.z,Dir.SW);
			doors[1]=Room.main.LoadObject(doorMiddlePrefab,coords.x,coords.y+2,coords.z,Dir.SW);
			doors[2]=Room.main.LoadObject(doorLeftPrefab,coords.x+1,coords.y,coords.z,Dir.SW);
		} else if(facing==Dir.NW){
			doors[0]=Room.main.LoadObject(doorRightPrefab,coords.x,coords.y,coords.z-1,Dir.NW);
			doors[1]=Room.main.LoadObject(doorMiddlePrefab,coords.x,coords.y+2,coords.z,Dir.NW);
			doors[2]=Room.main.LoadObject(doorLeftPrefab,coords.x,coords.y,coords.z+1,Dir.NW);
		} else {
			doors[0]=Room.main.LoadObject(doorLeftPrefab,coords.x,coords.y,coords.z-1,Dir.SE);
			doors[1]=Room.main.LoadObject(doorMiddlePrefab,coords.x,coords.y+2,coords.z,Dir.SE);
			doors[2]=Room.main.LoadObject(doorRightPrefab,coords.x,coords.y,coords.z+1,Dir.SE);
		}
		return doors;
	}
	Isom[] LoadConveyor(float x,float y,float z,int length,Dir facing,float cSpeed){
		return LoadConveyor(new Vector3(x,y,z),length,facing,cSpeed);
	}
	/// <summary>
	/// Lays a strip of length pieces starting at coords and stepping once per piece in the facing
	/// direction. Every piece gets the same speed.
	/// </summary>
	Isom[] LoadConveyor(Vector3 coords,int length,Dir facing,float cSpeed){
	
		// A negative length becomes zero, which gives an empty array and places nothing. Speeds
		// below 0.25 are raised to 0.25.
		if(length<0) length=0;
		cSpeed=Mathf.Max(cSpeed,0.25f);
		
		Isom[] strip=new Isom[length];
		
		// Up and Down are replaced with SE before the step is computed, so a vertical facing is
		// laid as an SE strip.
		if(facing==Dir.Up||facing==Dir.Down) facing=Dir.SE;
		
		// The step is whatever Isom.TranslateMove gives for a one-unit z move under this facing.
		// It is added to coords after each piece.
		Vector3 step=Isom.TranslateMove(new Vector3(0,0,1),facing);
		
		for(int i=0; i<length; i++){
			// The first piece is an end piece turned to the reverse facing and flagged reversed.
			// The last is an end piece in the forward facing, and any pieces between use
			// conveyorPrefab. With length 1 only the reversed end is placed. With length 2 the
			// strip is just the two ends.
			if(i==0&&length>0){
				strip[i]=Room.main.LoadObject(conveyorEndPrefab,coords.x,coords.y,coords.z,Isom.Reverse(facing));
				strip[i].GetComponent<Conveyor>().reversed=true;
				strip[i].GetComponent<Conveyor>().speed=cSpeed;
			} else if(i==length-1&&length>0){
				strip[i]=Room.main.LoadObject(conveyorEndPrefab,coords.x,coords.y,coords.z,facing);
				strip[i].GetComponent<Conveyor>().speed=cSpeed;
			} else {
				strip[i]=Room.main.LoadObject(conveyorPrefab,coords.x,coords.y,coords.z,facing);
				strip[i].GetComponent<Conveyor>().speed=cSpeed;
			}
			coords=coords+step;
		}
		
		return strip;
	}
	
	List<Isom> LoadPrefabs(Dir facing,string[] map){
		return LoadPrefabs(Vector3.zero,facing,map);
	}
	List<Isom> LoadPrefabs(string[] map){
		return LoadPrefabs(Vector3.zero,Dir.SE,map);
	}
	List<Isom> LoadPrefabs(float x,float y,float z,string[] map){
		return LoadPrefabs(new Vector3(x,y,z),Dir.SE,map);
	}
	List<Isom> LoadPrefabs(Vector3 offset,string[] map){
		return LoadPrefabs(offset,Dir.SE,map);
	}
	List<Isom> LoadPrefabs(float x,float y,float z,Dir facing,string[] map){
		return LoadPrefabs(new Vector3(x,y,z),facing,map);
	}
	/// <summary>
	/// Reads map as a top-down grid. Each character selects a prefab, the column index becomes x,
	/// and every piece shares offset.y. Rows are walked from last to first, so the returned list
	/// starts with the bottom row.
	/// </summary>
	List<Isom> LoadPrefabs(Vector3 offset,Dir facing,string[] map){
		List<Isom> loadedIsoms=new List<Isom>();
		for(int y=map.Length-1;y>=0;y--){
			string row=map[y];
			for(int x=0;x<row.Length;x++){
				GameObject toLoad=null;
				// The four tests are separate ifs rather than else-ifs. Since one character can
				// match only one of them, that makes no difference. Spaces and any other
				// characters place nothing.
				if(row[x]=='#'){
					toLoad=blockPrefab;
				} if(row[x]=='/'){
					toLoad=dissolveBlockPrefab;
				} if(row[x]=='X'){
					toLoad=deathBlockPrefab;
				} if(row[x]=='P'){
					toLoad=pushableBlockPrefab;
				}
				if(toLoad!=null){
					// The z value flips the row index, so the last row lands at offset.z and the
					// first at the highest z. For a 4-row map at offset (1,0,1), row 3 "#   #  #"
					// gives z=1 with blocks at x=1, 5 and 8, and row 0 "       #" gives z=4 with
					// one block at x=8.
					loadedIsoms.Add(Room.main.LoadObject(toLoad,x+offset.x,offset.y,(map.Length-1-y+offset.z),facing));
				}
			}
		}
		return loadedIsoms;
	}
	
	public List<Isom> LoadPrefabBlock(GameObject prefab, Vector3 pos, int width, int height, int depth){
		return LoadPrefabBlock(prefab, pos.x, pos.y, pos.z, width, height, depth);
	}
	/// <summary>
	/// Fills a cuboid of width along x, height along y and depth along z from (x,y,z), one object
	/// per whole-unit cell. A negative size counts as zero and gives an empty list. For example,
	/// (deathBlockPrefab,2,0,5,7,1,4) gives 28 blocks covering x 2 to 8 and z 5 to 8 at y 0.
	/// </summary>
	public List<Isom> LoadPrefabBlock(GameObject prefab, float x, float y, float z, int width, int height, int depth){
		List<Isom> loadedIsoms=new List<Isom>();
		for(int ix=0;ix<Mathf.Max(0,width);ix++){
			for(int iy=0;iy<Mathf.Max(0,height);iy++){
				for(int iz=0;iz<Mathf.Max(0,depth);iz++){
					// Placed without a facing argument. The list order is x outermost, then y,
					// then z.
					loadedIsoms.Add(Room.main.LoadObject(prefab,x+ix,y+iy,z+iz));
				}
			}
		}
		return loadedIsoms;
	}
	
	/// <summary>
	/// Each branch sets up one room: it unlocks a cheat code through HROKGame, replaces the static
	/// Room.floorLayout, and places the room's objects. Henry is placed at the same coordinates and
	/// facing as the door leading back to oldRoom. An oldRoom equal to newRoom counts as
	/// re-entering. In room 0 that uses a separate start spot, and elsewhere it uses the first door
	/// listed.
	/// </summary>
	public void Load(int newRoom,int oldRoom){
		
		if(newRoom==0){
			HROKGame.main.UnlockCheatCode(9);
			Room.floorLayout=new string[10] {
				"          ",
				"+######## ",
				"1######## ",
				"+######## ",
				" ######## ",
				" ######## ",
				" ######## ",
				" ######## ",
				" ######## ",
				"          " };
			LoadPrefabBlock(deathBlockPrefab,2,0,5,7,1,4);
			Room.main.LoadObject(deathBlockPrefab,1,0,5);
			LoadPrefabs(new Vector3(1,0,1),new string[] {
					"       #",
					"       #",
					"#####  #",
					"#   #  #"} );
			LoadPrefabs(new Vector3(1,1,1),new string[] {
					"#####",
					"#   P" } );
			LoadConveyor(8,1,1,4,Dir.NE,1);
			Room.main.LoadObject(dissolveBlockPrefab,8,1,6);
			LoadConveyor(8,1,8,4,Dir.NW,1);
			Room.main.LoadObject(dissolveBlockPrefab,5,1,6);
			Room.main.LoadObject(dissolveBlockPrefab,3,1,6);
			// Enemy walkers get a FixedMover added at runtime, with an out-and-back route. The
			// first walks 8 units SE and then 4 NW. The true first argument is used by every
			// walker route in this file.
			Isom baddy=Room.main.LoadObject(baddiePrefab,4,1,7,Dir.SE);
			FixedMover baddyMove=baddy.gameObject.AddComponent<FixedMover>();
			baddyMove.moves.Add(new FixedMove(true,Dir.SE,8));
			baddyMove.moves.Add(new FixedMove(true,Dir.NW,4));
			baddy.AnimateWalk();
			Isom deathBlock=Room.main.LoadObject(deathBlockPrefab,4,2.5f,7);
			deathBlock.pushable=true;
			deathBlock.affectedByGravity=true;
			baddy=Room.main.LoadObject(baddiePrefab,2,1,6.5f,Dir.NE);
			baddyMove=baddy.gameObject.AddComponent<FixedMover>();
			baddyMove.moves.Add(new FixedMove(true,Dir.NE,8));
			baddyMove.moves.Add(new FixedMove(true,Dir.SW,5));
			baddy.AnimateWalk();
			deathBlock=Room.main.LoadObject(deathBlockPrefab,2,2.5f,6.5f);
			deathBlock.pushable=true;
			deathBlock.affectedByGravity=true;
			// Each door is paired with a column of invisible blocks starting three units above it.
			// Here that column is 1 wide, 10 tall and 3 deep, covering z 6 to 8 and matching the
			// door's three-cell SE span around z 7.
			LoadDoor(0,0,7,Dir.SE);
			LoadPrefabBlock(invisibleBlockPrefab,0,3,6,1,10,3);
			// If the room is re-entered, Henry starts at (3,0,1) facing SW. Otherwise he starts in
			// the SE door at (0,0,7).
			if(oldRoom==newRoom) Room.main.LoadObject(henryPrefab,3,0,1,Dir.SW);
			else Room.main.LoadObject(henryPrefab,0,0,7,Dir.SE);
		} else if(newRoom==1){
			HROKGame.main.UnlockCheatCode(10);
			Room.floorLayout=new string[10] {
				"          ",
				"    +2+   ",
				"    ###   ",
				"    ###+  ",
				"    ###0  ",
				"    ###+  ",
				"          ",
				"          ",
				"          ",
				"          " };
			LoadPrefabBlock(blockPrefab,4,0,7,3,2,2);
			Room.main.LoadObject(blockPrefab,4,2,6);
			Room.main.LoadObject(blockPrefab,4,3,5);
			Room.main.LoadObject(blockPrefab,4,3,5);
			// The death block starts at height 6. It is not pushable, and its added FixedMover
			// runs a four-step vertical route.
			Isom deathBlock= Room.main.LoadObject(deathBlockPrefab,4,6,4);
			FixedMover blockMove= deathBlock.gameObject.AddComponent<FixedMover>();
			deathBlock.pushable=false;
			blockMove.moves.Add(new FixedMove(Dir.Down,5));
			blockMove.moves.Add(new FixedMove(Dir.Up,3,true));
			blockMove.moves.Add(new FixedMove(Dir.Up,6));
			blockMove.moves.Add(new FixedMove(Dir.Up,1,true));
			LoadDoor(7,0,5,Dir.NW);
			LoadPrefabBlock(invisibleBlockPrefab,7,3,4,1,10,3);
			LoadDoor(5,2,8,Dir.SW);
			LoadPrefabBlock(invisibleBlockPrefab,4,5,8,3,10,1);
			// movingBlockPrefab must already carry a FixedMover, because GetComponent is used here
			// instead of AddComponent. A null result would throw on the first moves.Add.
			Isom movingBlock= Room.main.LoadObject(movingBlockPrefab,4,0,4);
			FixedMover movingBlockMove=movingBlock.GetComponent<FixedMover>();
			movingBlock.pushable=false;
			movingBlockMove.moves.Add(new FixedMove(Dir.Up,4));
			movingBlockMove.moves.Add(new FixedMove(Dir.Up,1,true));
			movingBlockMove.moves.Add(new FixedMove(Dir.Down,0));
			movingBlockMove.moves.Add(new FixedMove(Dir.Up,1,true));
			// Coming from room 0, or re-entering, Henry starts at the NW door at (7,0,5). Coming
			// from room 2, he starts at the SW door at (5,2,8).
			if(oldRoom==0||oldRoom==newRoom) Room.main.LoadObject(henryPrefab,7,0,5,Dir.NW);
			else if(oldRoom==2) Room.main.LoadObject(henryPrefab,5,2,8,Dir.SW);
			
		} else if(newRoom==2){
			HROKGame.main.UnlockCheatCode(11);
			Room.floorLayout=new string[10] {
				"    +7+   ",
				"    ###   ",
				"   +###   ",
				"   4###   ",
				"   +###   ",
				"    ###   ",
				"   +###   ",
				"   3###   ",
				"   +###   ",
				"    +1+   " };
			LoadPrefabBlock(deathBlockPrefab,4,0,7,3,2,1);
			Isom movingBlock=Room.main.LoadObject(movingBlockPrefab,6,0,6);
			FixedMover movingBlockMove=movingBlock.GetComponent<FixedMover>();
			movingBlockMove.moves.Add(new FixedMove(Dir.Up,2));
			movingBlockMove.moves.Add(new FixedMove(Dir.Up,2,true));
			movingBlockMove.moves.Add(new FixedMove(Dir.Down,0));
			movingBlockMove.moves.Add(new FixedMove(Dir.Up,2,true));
			movingBlock=Room.main.LoadObject(movingBlockPrefab,4,0,8);
			movingBlockMove=movingBlock.GetComponent<FixedMover>();
			movingBlockMove.moves.Add(new FixedMove(Dir.Up,1));
			movingBlockMove.moves.Add(new FixedMove(Dir.Up,2,true));
			movingBlockMove.moves.Add(new FixedMove(Dir.Down,0));
			movingBlockMove.moves.Add(new FixedMove(Dir.Up,2,true));
			
			LoadDoor(5,0,0,Dir.NE);
			LoadPrefabBlock(invisibleBlockPrefab,4,3,0,3,10,1);
			LoadDoor(3,3,2,Dir.SE);
			LoadPrefabBlock(invisibleBlockPrefab,3,6,1,1,10,3);
			LoadPrefabBlock(invisibleBlockPrefab,3,0,1,1,3,3);
			LoadDoor(3,3,6,Dir.SE);
			LoadPrefabBlock(invisibleBlockPrefab,3,6,5,1,10,3);
			LoadPrefabBlock(invisibleBlockPrefab,3,0,5,1,3,3);
			LoadDoor(5,0,9,Dir.SW);
			LoadPrefabBlock(invisibleBlockPrefab,4,3,9,3,10,1);
			// A two-high stack of plain blocks tagged "door block" fills the SE door cell at
			// (3,3,2) until the key flag is set. The gotHead test below does the same for the door
			// at (3,3,6).
			if(!HROKGame.gotKey){
				List<Isom> doorBlocks=LoadPrefabBlock(blockPrefab,3,3,2,1,2,1);
				foreach(Isom iso in doorBlocks) iso.item="door block";
			}
			if(!HROKGame.gotHead){
				List<Isom> doorBlocks=LoadPrefabBlock(blockPrefab,3,3,6,1,2,1);
				foreach(Isom iso in doorBlocks) iso.item="door block";
			}
			// Henry's start is matched to oldRoom: 1 gives the NE door, 3 and 4 give the two
			// raised SE doors, and 7 gives the SW door.
			if(oldRoom==1||oldRoom==newRoom) Room.main.LoadObject(henryPrefab,5,0,0,Dir.NE);
			else if(oldRoom==3) Room.main.LoadObject(henryPrefab,3,3,2,Dir.SE);
			else if(oldRoom==4) Room.main.LoadObject(henryPrefab,3,3,6,Dir.SE);
			else if(oldRoom==7) Room.main.LoadObject(henryPrefab,5,0,9,Dir.SW);
			
		} else if(newRoom==3){
			HROKGame.main.UnlockCheatCode(12);
			Room.floorLayout=new string[10] {
				" +5+      ",
				" ####     ",
				" ####     ",
				" ####     ",
				" ####     ",
				" ######## ",
				" ########+",
				" ########2",
				" ########+",
				"          " };
			LoadDoor(9,0,2,Dir.NW);
			LoadPrefabBlock(invisibleBlockPrefab,9,3,1,1,10,3);
			LoadDoor(2,3,9,Dir.SW);
			LoadPrefabBlock(invisibleBlockPrefab,1,0,9,3,3,1);
			LoadPrefabBlock(invisibleBlockPrefab,1,6,9,3,10,1);
			if(oldRoom==2||oldRoom==newRoom) Room.main.LoadObject(henryPrefab,9,0,2,Dir.NW);
			else if(oldRoom==5) Room.main.LoadObject(henryPrefab,2,3,9,Dir.SW);
			LoadPrefabBlock(blockPrefab,1,0,8,4,3,1);
			Room.main.LoadObject(pushableBlockPrefab,7,0,3);
			Room.main.LoadObject(pushableBlockPrefab,6.625f,1,3.5f);
			Room.main.LoadObject(pushableBlockPrefab,6.75f,0,1.75f);
			// Builds a column of 8 death blocks at x 5, y 1 to 2 and z 1 to 4. Each gets a
			// Dissolver added, because deathBlockPrefab is not the dissolve prefab.
			List<Isom> dissolvers=LoadPrefabBlock(deathBlockPrefab,5,1,1,1,2,4);
			foreach(Isom iso in dissolvers) iso.gameObject.AddComponent<Dissolver>();
			Room.main.LoadObject(blockPrefab,5,0,1);
			Room.main.LoadObject(blockPrefab,5,0,4);
			Room.main.LoadObject(pushableBlockPrefab,3,0,2);
			Room.main.LoadObject(specialBlockPrefab,2.625f,1,2);
			LoadConveyor(1,0,1,3,Dir.NE,1);
			LoadConveyor(2,5,5,2,Dir.SE,1);
			LoadConveyor(4,5,5,4,Dir.SW,1);
			LoadConveyor(4,5,1,3,Dir.NW,1);
			LoadConveyor(1,3,1,2,Dir.NE,1);
			LoadConveyor(1,3,3,4,Dir.SE,1);
			// This block's route goes up 5, NE 5, down with amount 0, then SW 4.
			Isom movingBlock= Room.main.LoadObject(movingBlockPrefab,1,0, 4);
			FixedMover movingBlockMove=movingBlock.GetComponent<FixedMover>();
			movingBlockMove.moves.Add(new FixedMove(Dir.Up,5));
			movingBlockMove.moves.Add(new FixedMove(Dir.NE,5));
			movingBlockMove.moves.Add(new FixedMove(Dir.Down,0));
			movingBlockMove.moves.Add(new FixedMove(Dir.SW,4));
		} else if(newRoom==4){
			HROKGame.main.UnlockCheatCode(13);
			Room.floorLayout=new string[10] {
				"          ",
				"          ",
				"     +6+  ",
				"     #### ",
				"     ####+",
				"     ####2",
				"     ####+",
				"          ",
				"          ",
				"          " };
			LoadDoor(9,0,4,Dir.NW);
			LoadPrefabBlock(invisibleBlockPrefab,9,3,3,1,10,3);
			LoadDoor(6,6,7,Dir.SW);
			LoadPrefabBlock(invisibleBlockPrefab,5,0,7,3,6,1);
			LoadPrefabBlock(invisibleBlockPrefab,5,9,7,3,6,1);
			if(oldRoom==2||oldRoom==newRoom) Room.main.LoadObject(henryPrefab,9,0,4,Dir.NW);
			else if(oldRoom==6) Room.main.LoadObject(henryPrefab,6,6,7,Dir.SW);
			
			// The four walkers share one repeating cycle of NW 5, NE 6, SE 8, SW 3. Each starts at
			// a different point in it, so all four circle the same loop spaced apart.
			Isom baddy=Room.main.LoadObject(baddiePrefab,8,0,3,Dir.NW);
			FixedMover baddyMove=baddy.gameObject.AddComponent<FixedMover>();
			baddyMove.moves.Add(new FixedMove(true,Dir.NW,5));
			baddyMove.moves.Add(new FixedMove(true,Dir.NE,6));
			baddyMove.moves.Add(new FixedMove(true,Dir.SE,8));
			baddyMove.moves.Add(new FixedMove(true,Dir.SW,3));
			baddy.AnimateWalk();
			baddy=Room.main.LoadObject(baddiePrefab,5,0,6,Dir.SE);
			baddyMove=baddy.gameObject.AddComponent<FixedMover>();
			baddyMove.moves.Add(new FixedMove(true,Dir.SE,8));
			baddyMove.moves.Add(new FixedMove(true,Dir.SW,3));
			baddyMove.moves.Add(new FixedMove(true,Dir.NW,5));
			baddyMove.moves.Add(new FixedMove(true,Dir.NE,6));
			baddy.AnimateWalk();
			baddy=Room.main.LoadObject(baddiePrefab,8,0,6,Dir.SW);
			baddyMove=baddy.gameObject.AddComponent<FixedMover>();
			baddyMove.moves.Add(new FixedMove(true,Dir.SW,3));
			baddyMove.moves.Add(new FixedMove(true,Dir.NW,5));
			baddyMove.moves.Add(new FixedMove(true,Dir.NE,6));
			baddyMove.moves.Add(new FixedMove(true,Dir.SE,8));
			baddy.AnimateWalk();
			baddy=Room.main.LoadObject(baddiePrefab,5,0,3,Dir.NE);
			baddyMove=baddy.gameObject.AddComponent<FixedMover>();
			baddyMove.moves.Add(new FixedMove(true,Dir.NE,6));
			baddyMove.moves.Add(new FixedMove(true,Dir.SE,8));
			baddyMove.moves.Add(new FixedMove(true,Dir.SW,3));
			baddyMove.moves.Add(new FixedMove(true,Dir.NW,5));
			baddy.AnimateWalk();
			
			LoadPrefabBlock(blockPrefab,5,5,6,3,1,1);
			// Not pushable; it moves vertically, with a Down move of 2.5 in its route.
			Isom movingBlock= Room.main.LoadObject(movingBlockPrefab,8,2.5f,6);
			FixedMover movingBlockMove=movingBlock.GetComponent<FixedMover>();
			movingBlockMove.moves.Add(new FixedMove(Dir.Up,5));
			movingBlockMove.moves.Add(new FixedMove(Dir.Up,2,true));
			movingBlockMove.moves.Add(new FixedMove(Dir.Down,2.5f));
			movingBlockMove.moves.Add(new FixedMove(Dir.Down,2,true));
			movingBlock.pushable=false;
			
			Room.main.LoadObject(blockPrefab,7,2.5f,6);
			
			Room.main.LoadObject(blockPrefab,6,0.5f,4);
			Room.main.LoadObject(blockPrefab,7,0.5f,4);
			Room.main.LoadObject(blockPrefab,6,0.5f,5);
			Room.main.LoadObject(blockPrefab,7,  0,5);
			Room.main.LoadObject(pushableBlockPrefab,6,1.5f,4);
		} else if(newRoom==5){
			HROKGame.main.UnlockCheatCode(14);
			Room.floorLayout=new string[10] {
				"          ",
				" ######## ",
				" ######## ",
				" ######## ",
				" ######## ",
				" ######## ",
				" ######## ",
				" ######## ",
				" ######## ",
				"      +3+ " };
			LoadDoor(7,0,0,Dir.NE);
			LoadPrefabBlock(invisibleBlockPrefab,6,3,0,3,10,1);
			// Henry is placed only for oldRoom 3 or a re-entry, at the single NE door.
			if(oldRoom==3||oldRoom==newRoom) Room.main.LoadObject(henryPrefab,7,0,0,Dir.NE);
			LoadPrefabBlock(deathBlockPrefab,4,0,7,5,1,2);
			LoadPrefabBlock(dissolveBlockPrefab,4,1,8,1,2,1);
			LoadPrefabBlock(dissolveBlockPrefab,6,1,7,1,2,1);
			LoadPrefabBlock(dissolveBlockPrefab,8,1,8,1,2,1);
			// Setting the mortal flag on these pushable blocks and on the plain column below is
			// the only change made to them after loading.
			List<Isom> blocks=LoadPrefabBlock(pushableBlockPrefab,8,0,3,1,3,1);
			foreach(Isom block in blocks) block.mortal=true;
			blocks=LoadPrefabBlock(blockPrefab,5,0,1,1,2,5);
			foreach(Isom block in blocks) block.mortal=true;
			
			Isom baddy=Room.main.LoadObject(baddiePrefab,5,0,6,Dir.NW);
			FixedMover baddyMove=baddy.gameObject.AddComponent<FixedMover>();
			baddyMove.moves.Add(new FixedMove(true,Dir.NW,5));
			baddyMove.moves.Add(new FixedMove(true,Dir.SW,1));
			baddyMove.moves.Add(new FixedMove(true,Dir.SE,8));
			baddyMove.moves.Add(new FixedMove(true,Dir.NE,6));
			baddy.AnimateWalk();
			
			LoadPrefabBlock(deathBlockPrefab,1,0,8,2,2,1);
			Room.main.LoadObject(deathBlockPrefab,1,2,8);
			Room.main.LoadObject(blockPrefab,2,2,8);
			
			LoadPrefabBlock(deathBlockPrefab,1,0,7,2,3,1);
			LoadPrefabBlock(dissolveBlockPrefab,2,0,6,1,3,1);
			Room.main.LoadObject(deathBlockPrefab,1,2,6);
			// A special block is made deadly and driven around a small four-step loop of SE 3, SW
			// 1, NW 1, NE 3.
			Isom conveyorDeath=Room.main.LoadObject(specialBlockPrefab,1,0,6);
			conveyorDeath.deadly=true;
			baddyMove=conveyorDeath.gameObject.AddComponent<FixedMover>();
			baddyMove.moves.Add(new FixedMove(Dir.SE,3));
			baddyMove.moves.Add(new FixedMove(Dir.SW,1));
			baddyMove.moves.Add(new FixedMove(Dir.NW,1));
			baddyMove.moves.Add(new FixedMove(Dir.NE,3));
			
			Isom movingBlock= Room.main.LoadObject(movingBlockPrefab,1,1,6);
			movingBlock.pushable=false;
			baddyMove=movingBlock.GetComponent<FixedMover>();
			baddyMove.moves.Add(new FixedMove(Dir.SE,8));
			baddyMove.moves.Add(new FixedMove(Dir.Up,6));
			baddyMove.moves.Add(new FixedMove(Dir.Down,0));
			
			LoadPrefabBlock(deathBlockPrefab,1,0,5,2,3,1);
			Room.main.LoadObject(blockPrefab,1,0,4);
			LoadPrefabBlock(blockPrefab,2,0,2,1,3,1);
			// The head sits on top of the three-block column at (2,0..2,2) and only appears while
			// gotHead is false.
			if(!HROKGame.gotHead) Room.main.LoadObject(headPrefab,2,3,2);
			
			// Eight mortal walkers stand on the ring of cells around (2,*,2), at x 1 to 3 and z 1
			// to 3. Each uses the same cycle of SE 3, NE 3, NW 1, SW 1, started at the point that
			// matches its place on the ring.
			baddy=Room.main.LoadObject(baddiePrefab,1,0,1,Dir.SE);
			baddyMove=baddy.gameObject.AddComponent<FixedMover>();
			baddyMove.moves.Add(new FixedMove(true,Dir.SE,3));
			baddyMove.moves.Add(new FixedMove(true,Dir.NE,3));
			baddyMove.moves.Add(new FixedMove(true,Dir.NW,1));
			baddyMove.moves.Add(new FixedMove(true,Dir.SW,1));
			baddy.AnimateWalk();
			baddy.mortal=true;
			baddy=Room.main.LoadObject(baddiePrefab,2,0,1,Dir.SE);
			baddyMove=baddy.gameObject.AddComponent<FixedMover>();
			baddyMove.moves.Add(new FixedMove(true,Dir.SE,3));
			baddyMove.moves.Add(new FixedMove(true,Dir.NE,3));
			baddyMove.moves.Add(new FixedMove(true,Dir.NW,1));
			baddyMove.moves.Add(new FixedMove(true,Dir.SW,1));
			baddy.AnimateWalk();
			baddy.mortal=true;
			baddy=Room.main.LoadObject(baddiePrefab,3,0,1,Dir.NE);
			baddyMove=baddy.gameObject.AddComponent<FixedMover>();
			baddyMove.moves.Add(new FixedMove(true,Dir.NE,3));
			baddyMove.moves.Add(new FixedMove(true,Dir.NW,1));
			baddyMove.moves.Add(new FixedMove(true,Dir.SW,1));
			baddyMove.moves.Add(new FixedMove(true,Dir.SE,3));
			baddy.AnimateWalk();
			baddy.mortal=true;
			baddy=Room.main.LoadObject(baddiePrefab,3,0,2,Dir.NE);
			baddyMove=baddy.gameObject.AddComponent<FixedMover>();
			baddyMove.moves.Add(new FixedMove(true,Dir.NE,3));
			baddyMove.moves.Add(new FixedMove(true,Dir.NW,1));
			baddyMove.moves.Add(new FixedMove(true,Dir.SW,1));
			baddyMove.moves.Add(new FixedMove(true,Dir.SE,3));
			baddy.AnimateWalk();
			baddy.mortal=true;
			baddy=Room.main.LoadObject(baddiePrefab,3,0,3,Dir.NW);
			baddyMove=baddy.gameObject.AddComponent<FixedMover>();
			baddyMove.moves.Add(new FixedMove(true,Dir.NW,1));
			baddyMove.moves.Add(new FixedMove(true,Dir.SW,1));
			baddyMove.moves.Add(new FixedMove(true,Dir.SE,3));
			baddyMove.moves.Add(new FixedMove(true,Dir.NE,3));
			baddy.AnimateWalk();
			baddy.mortal=true;
			baddy=Room.main.LoadObject(baddiePrefab,2,0,3,Dir.NW);
			baddyMove=baddy.gameObject.AddComponent<FixedMover>();
			baddyMove.moves.Add(new FixedMove(true,Dir.NW,1));
			baddyMove.moves.Add(new FixedMove(true,Dir.SW,1));
			baddyMove.moves.Add(new FixedMove(true,Dir.SE,3));
			baddyMove.moves.Add(new FixedMove(true,Dir.NE,3));
			baddy.AnimateWalk();
			baddy.mortal=true;
			baddy=Room.main.LoadObject(baddiePrefab,1,0,3,Dir.SW);
			baddyMove=baddy.gameObject.AddComponent<FixedMover>();
			baddyMove.moves.Add(new FixedMove(true,Dir.SW,1));
			baddyMove.moves.Add(new FixedMove(true,Dir.SE,3));
			baddyMove.moves.Add(new FixedMove(true,Dir.NE,3));
			baddyMove.moves.Add(new FixedMove(true,Dir.NW,1));
			baddy.AnimateWalk();
			baddy.mortal=true;
			baddy=Room.main.LoadObject(baddiePrefab,1,0,2,Dir.SW);
			baddyMove=baddy.gameObject.AddComponent<FixedMover>();
			baddyMove.moves.Add(new FixedMove(true,Dir.SW,1));
			baddyMove.moves.Add(new FixedMove(true,Dir.SE,3));
			baddyMove.moves.Add(new FixedMove(true,Dir.NE,3));
			baddyMove.moves.Add(new FixedMove(true,Dir.NW,1));
			baddy.AnimateWalk();
			baddy.mortal=true;
			
			LoadConveyor(1,6,8,7,Dir.SW,1);
			LoadConveyor(8,6,8,7,Dir.NW,1);
			Room.main.LoadObject(blockPrefab,7,6,6);
			Room.main.LoadObject(blockPrefab,7,6,7);
			Room.main.LoadObject(pushableBlockPrefab,7,7,7);
			Room.main.LoadObject(deathBlockPrefab,1,8,2);
			
		} else if(newRoom==6){
			HROKGame.main.UnlockCheatCode(15);
			Room.floorLayout=new string[10] {
				"          ",
				" ######## ",
				" ######## ",
				" ######## ",
				" ######## ",
				" ######## ",
				" ######## ",
				" ######## ",
				" ######## ",
				" +4+      " };
			LoadDoor(2,4,0,Dir.NE);
			LoadPrefabBlock(invisibleBlockPrefab,1,0,0,3,4,1);
			LoadPrefabBlock(invisibleBlockPrefab,1,7,0,3,6,1);
			if(oldRoom==4||oldRoom==newRoom) Room.main.LoadObject(henryPrefab,2,4,0,Dir.NE);
			// Fills an 8-by-8 layer of death blocks one unit below the floor, at y -1, x 1 to 8
			// and z 1 to 8. Their renderers are switched off so they cannot be seen.
			List<Isom> burstBlocks=LoadPrefabBlock(deathBlockPrefab,1,-1,1,8,1,8);
			foreach(Isom block in burstBlocks){
				block.gameObject.renderer.enabled=false;
			}
			// A 3-row map at (5,0,2): the bottom row "X #" gives z 2 with a death block at x 5 and
			// a block at x 7, and the top row "X X" gives z 4 with death blocks at x 5 and 7.
			LoadPrefabs(new Vector3(5,0,2),new string[]{
					"X X",
					"   ",
					"X #"});
			LoadPrefabs(new Vector3(5,1,2),new string[]{
					"XXX",
					"X X",
					"XX " });
			LoadPrefabBlock(dissolveBlockPrefab,6,0,3,1,5,1);
			Isom specialBlock=Room.main.LoadObject(blockPrefab,7,1,2);
			// This single block is tagged "hard block" by its item string.
			specialBlock.item="hard block";
			// Ten pieces running SW from z 12.75, topped by the heels at (6,6,10) while gotHeels
			// is false.
			LoadConveyor(6,5,12.75f,10,Dir.SW,1);
			if(!HROKGame.gotHeels)Room.main.LoadObject(heelsPrefab,6,6,10);
			// An 8-row map at y 3 from (1,3,1): the last row lands at z 1 and the first at z 8.
			// The '/' in row 5 becomes a dissolve block at (1,3,3), since z = 7-5+1.
			LoadPrefabs(new Vector3(1,3,1),new string[]{
					"########",
					"########",
					"########",
					"###",
					"###",
					"/##",
					"###",
					"###" });
			Room.main.LoadObject(blockPrefab,8,4,6);
			Room.main.LoadObject(bumperPrefab,3,4,6, Dir.SW);
			LoadPrefabBlock(pushableBlockPrefab,3,5,6,1,5,1);
			Room.main.LoadObject(pushableBlockPrefab,7,4,7);
		} else if(newRoom==7){
			HROKGame.main.UnlockCheatCode(16);
			Room.floorLayout=new string[10] {
				"          ",
				"          ",
				"          ",
				"          ",
				"          ",
				"  #   +8+ ",
				" ######## ",
				" ######## ",
				" ######## ",
				" +2+   #  " };
			LoadDoor(2,0,0,Dir.NE);
			LoadPrefabBlock(invisibleBlockPrefab,1,3,0,3,10,1);
			LoadPrefabBlock(invisibleBlockPrefab,2,2,4,1,10,1);
			LoadDoor(7,0,4,Dir.SW);
			LoadPrefabBlock(invisibleBlockPrefab,6,3,4,3,10,1);
			LoadPrefabBlock(invisibleBlockPrefab,7,2,0,1,10,1);
			// Henry and henryMirrorBaddiePrefab start at opposite doors in the same facing.
			// Arriving from room 2 puts Henry at the NE door at x 2 and the mirror at x 7, and
			// arriving from room 8 swaps their ends.
			if(oldRoom==2||oldRoom==newRoom) {
				Room.main.LoadObject(henryPrefab,2,0,0,Dir.NE);
				Room.main.LoadObject(henryMirrorBaddiePrefab,7,0,0,Dir.NE);
			}
			else if(oldRoom==8) {
				Room.main.LoadObject(henryPrefab,7,0,4,Dir.SW);
				Room.main.LoadObject(henryMirrorBaddiePrefab,2,0,4,Dir.SW);
			}
			LoadConveyor(8,5,3,8,Dir.NW,1);
			// Three death blocks at x 1, 2 and 3, each with a five-step SE/NW route. For coords.x
			// = 1: dist = 1.5 - 0.5 = 1, toEnd = 3, fromEnd = 4 - 1 + 2 - 1 = 4, giving SE 1, SE
			// 2, SE 3, NW 1, NW 4. For x = 3: dist = 0, toEnd = 5, fromEnd = 3.
			List<Isom> lassoPoints=LoadPrefabBlock(deathBlockPrefab,1,6.25f,2,3,1,1);
			foreach(Isom iso in lassoPoints){
				FixedMover baddyMove=iso.gameObject.AddComponent<FixedMover>();
				float target=2;
				float dist=0;
				float toEnd=iso.coords.x+target;
				float fromEnd=4-iso.coords.x+target;
				dist=1.5f-iso.coords.x*0.5f;
				fromEnd-=dist;
				baddyMove.moves.Add(new FixedMove(Dir.SE,dist,true));
				baddyMove.moves.Add(new FixedMove(Dir.SE,iso.coords.x+1));
				baddyMove.moves.Add(new FixedMove(Dir.SE,toEnd,true));
				baddyMove.moves.Add(new FixedMove(Dir.NW,iso.coords.x));
				baddyMove.moves.Add(new FixedMove(Dir.NW,fromEnd,true));
			}
			// This set mirrors the one above across the room. For coords.x = 6: dist = 0, toEnd =
			// 5, fromEnd = 3, the same as x = 3 above. For x = 8: dist = 1, toEnd = 3, fromEnd =
			// 4, the same as x = 1.
			lassoPoints=LoadPrefabBlock(deathBlockPrefab,6,6.25f,2,3,1,1);
			foreach(Isom iso in lassoPoints){
				FixedMover baddyMove=iso.gameObject.AddComponent<FixedMover>();
				float target=2;
				float dist=0;
				float toEnd=9-iso.coords.x+target;
				float fromEnd=iso.coords.x-5+target;
				dist=iso.coords.x*0.5f-3;
				fromEnd-=dist;
				baddyMove.moves.Add(new FixedMove(Dir.NW,dist,true));
				baddyMove.moves.Add(new FixedMove(Dir.NW,iso.coords.x-1));
				baddyMove.moves.Add(new FixedMove(Dir.NW,toEnd,true));
				baddyMove.moves.Add(new FixedMove(Dir.SE,iso.coords.x));
				baddyMove.moves.Add(new FixedMove(Dir.SE,fromEnd,true));
			}
			Isom movingBlock= Room.main.LoadObject(movingBlockPrefab,4,0,1);
			movingBlock.pushable=false;
			FixedMover movingBlockMove=movingBlock.GetComponent<FixedMover>();
			movingBlockMove.moves.Add(new FixedMove(Dir.Up,5));
			movingBlockMove.moves.Add(new FixedMove(Dir.Up,2,true));
			movingBlockMove.moves.Add(new FixedMove(Dir.Down,0));
			movingBlockMove.moves.Add(new FixedMove(Dir.Down,2,true));
			movingBlock=Room.main.LoadObject(movingBlockPrefab,5,0,1);
			movingBlock.pushable=false;
			movingBlockMove=movingBlock.GetComponent<FixedMover>();
			movingBlockMove.moves.Add(new FixedMove(Dir.Up,5));
			movingBlockMove.moves.Add(new FixedMove(Dir.Up,2,true));
			movingBlockMove.moves.Add(new FixedMove(Dir.Down,0));
			movingBlockMove.moves.Add(new FixedMove(Dir.Down,2,true));
			LoadPrefabBlock(dissolveBlockPrefab,4,0,2,2,1,1);
			LoadPrefabBlock(dissolveBlockPrefab,4,1,1,2,1,1);
			Room.main.LoadObject(deathBlockPrefab,2,2,2);
			Room.main.LoadObject(deathBlockPrefab,7,2,2);
			// This pushable block at (7,2,3) ignores gravity, so it stays at height 2 with no
			// support.
			Isom fallingBlock= Room.main.LoadObject(pushableBlockPrefab,7,2,3);
			fallingBlock.affectedByGravity=false;
			// A pushable death block at (2,2,3) is given a FixedMover that goes SW 1, then NE 3.
			fallingBlock=Room.main.LoadObject(deathBlockPrefab,2,2,3);
			fallingBlock.pushable=true;
			movingBlockMove= fallingBlock.gameObject.AddComponent<FixedMover>();
			movingBlockMove.moves.Add(new FixedMove(Dir.SW,1));
			movingBlockMove.moves.Add(new FixedMove(Dir.NE,3));
		} else if(newRoom==8){
			HROKGame.main.UnlockCheatCode(17);
			// Code 22 unlocks only when the head, heels and key flags are all set on arrival.
			if(HROKGame.gotHead&&HROKGame.gotHeels&&HROKGame.gotKey){
				HROKGame.main.UnlockCheatCode(22);
			}
			Room.floorLayout=new string[10] {
				"          ",
				" ######## ",
				" ######## ",
				" ######## ",
				" ######## ",
				" ######## ",
				" ######## ",
				" ######## ",
				" ######## ",
				" +7+      " };
			LoadDoor(2,0,0,Dir.NE);
			LoadPrefabBlock(invisibleBlockPrefab,1,3,0,3,10,1);
			if(oldRoom==7||oldRoom==newRoom) Room.main.LoadObject(henryPrefab,2,0,0,Dir.NE);
			// This block and the gotKey block below test opposite conditions, so exactly one runs.
			// The row at x 2 to 8, z 3 is either death blocks with five non-pushable walkers and
			// the key, or pushable blocks with three wanderers.
			if(!HROKGame.gotKey){
				LoadPrefabBlock(deathBlockPrefab,2,0,3,7,1,1);
				Isom baddy;
				FixedMover baddyMove;
				
				baddy=Room.main.LoadObject(baddiePrefab,1,0,2,Dir.SW);
				baddy.pushable=false;
				baddyMove=baddy.gameObject.AddComponent<FixedMover>();
				baddyMove.moves.Add(new FixedMove(true,Dir.SW,1));
				baddyMove.moves.Add(new FixedMove(true,Dir.SE,2));
				baddyMove.moves.Add(new FixedMove(true,Dir.NE,2));
				baddyMove.moves.Add(new FixedMove(true,Dir.NW,1));
				baddy.AnimateWalk();
				
				baddy=Room.main.LoadObject(baddiePrefab,3,0,2,Dir.SE);
				baddy.pushable=false;
				baddyMove=baddy.gameObject.AddComponent<FixedMover>();
				baddyMove.moves.Add(new FixedMove(true,Dir.SE,4));
				baddyMove.moves.Add(new FixedMove(true,Dir.SW,1));
				baddyMove.moves.Add(new FixedMove(true,Dir.SE,5));
				baddyMove.moves.Add(new FixedMove(true,Dir.NE,2));
				baddyMove.moves.Add(new FixedMove(true,Dir.NW,4));
				baddyMove.moves.Add(new FixedMove(true,Dir.SW,1));
				baddyMove.moves.Add(new FixedMove(true,Dir.NW,3));
				baddyMove.moves.Add(new FixedMove(true,Dir.NE,2));
				baddy.AnimateWalk();
				
				baddy=Room.main.LoadObject(baddiePrefab,5,0,1,Dir.NE);
				baddy.pushable=false;
				baddyMove=baddy.gameObject.AddComponent<FixedMover>();
				baddyMove.moves.Add(new FixedMove(true,Dir.NE,2));
				baddyMove.moves.Add(new FixedMove(true,Dir.NW,4));
				baddyMove.moves.Add(new FixedMove(true,Dir.SW,1));
				baddyMove.moves.Add(new FixedMove(true,Dir.NW,3));
				baddyMove.moves.Add(new FixedMove(true,Dir.NE,2));
				baddyMove.moves.Add(new FixedMove(true,Dir.SE,4));
				baddyMove.moves.Add(new FixedMove(true,Dir.SW,1));
				baddyMove.moves.Add(new FixedMove(true,Dir.SE,5));
				baddy.AnimateWalk();
				
				baddy=Room.main.LoadObject(baddiePrefab,7,0,2,Dir.SE);
				baddy.pushable=false;
				baddyMove=baddy.gameObject.AddComponent<FixedMover>();
				baddyMove.moves.Add(new FixedMove(true,Dir.SE,8));
				baddyMove.moves.Add(new FixedMove(true,Dir.SW,1));
				baddyMove.moves.Add(new FixedMove(true,Dir.NW,7));
				baddyMove.moves.Add(new FixedMove(true,Dir.NE,2));
				baddyMove.moves.Add(new FixedMove(true,Dir.NW,6));
				baddyMove.moves.Add(new FixedMove(true,Dir.SW,1));
				baddyMove.moves.Add(new FixedMove(true,Dir.SE,7));
				baddyMove.moves.Add(new FixedMove(true,Dir.NE,2));
				baddy.AnimateWalk();
				
				baddy=Room.main.LoadObject(baddiePrefab,7,0,1,Dir.NE);
				baddy.pushable=false;
				baddyMove=baddy.gameObject.AddComponent<FixedMover>();
				baddyMove.moves.Add(new FixedMove(true,Dir.NE,2));
				baddyMove.moves.Add(new FixedMove(true,Dir.NW,6));
				baddyMove.moves.Add(new FixedMove(true,Dir.SW,1));
				baddyMove.moves.Add(new FixedMove(true,Dir.SE,7));
				baddyMove.moves.Add(new FixedMove(true,Dir.NE,2));
				baddyMove.moves.Add(new FixedMove(true,Dir.SE,8));
				baddyMove.moves.Add(new FixedMove(true,Dir.SW,1));
				baddyMove.moves.Add(new FixedMove(true,Dir.NW,7));
				baddy.AnimateWalk();
				
				Room.main.LoadObject(keyPrefab,8,2,1.5f);
			}
			if(HROKGame.gotKey){
				LoadPrefabBlock(pushableBlockPrefab,2,0,3,7,1,1);
				Room.main.LoadObject(baddieWandererPrefab,1,0,3.5f);
				Room.main.LoadObject(baddieWandererPrefab,2,0,6);
				Room.main.LoadObject(baddieWandererPrefab,8,0,4);
				
				
			}
			// A U of pushable blocks: the bottom row fills x 3 to 6 at z 6, and the two rows above
			// add blocks at x 3 and 6 for z 7 and 8. The cretin at (4.5,0,7.5) stands inside it.
			LoadPrefabs(3,0,6,new string[] {
					"P  P",
					"P  P",
					"PPPP" });
			Room.main.LoadObject(cretinPrefab,4.5f,0,7.5f);
			// The four moving blocks share one six-step cycle of NE 8, SE 8, up 4, SW 1, NW 1, up
			// 4, each started at a different point in it. The last two have identical lists but
			// start at different corners.
			Isom movingBlock= Room.main.LoadObject(movingBlockPrefab,1,3,1);
			movingBlock.pushable=false;
			FixedMover movingBlockMove=movingBlock.GetComponent<FixedMover>();
			movingBlockMove.moves.Add(new FixedMove(Dir.NE,8));
			movingBlockMove.moves.Add(new FixedMove(Dir.SE,8));
			movingBlockMove.moves.Add(new FixedMove(Dir.Up,4,true));
			movingBlockMove.moves.Add(new FixedMove(Dir.SW,1));
			movingBlockMove.moves.Add(new FixedMove(Dir.NW,1));
			movingBlockMove.moves.Add(new FixedMove(Dir.Up,4,true));
			movingBlock=Room.main.LoadObject(movingBlockPrefab,3,3,8);
			movingBlock.pushable=false;
			movingBlockMove=movingBlock.GetComponent<FixedMover>();
			movingBlockMove.moves.Add(new FixedMove(Dir.SE,8));
			movingBlockMove.moves.Add(new FixedMove(Dir.Up,4,true));
			movingBlockMove.moves.Add(new FixedMove(Dir.SW,1));
			movingBlockMove.moves.Add(new FixedMove(Dir.NW,1));
			movingBlockMove.moves.Add(new FixedMove(Dir.Up,4,true));
			movingBlockMove.moves.Add(new FixedMove(Dir.NE,8));
			movingBlock=Room.main.LoadObject(movingBlockPrefab,8,3,8);
			movingBlock.pushable=false;
			movingBlockMove=movingBlock.GetComponent<FixedMover>();
			movingBlockMove.moves.Add(new FixedMove(Dir.SW,1));
			movingBlockMove.moves.Add(new FixedMove(Dir.NW,1));
			movingBlockMove.moves.Add(new FixedMove(Dir.Up,4,true));
			movingBlockMove.moves.Add(new FixedMove(Dir.NE,8));
			movingBlockMove.moves.Add(new FixedMove(Dir.SE,8));
			movingBlockMove.moves.Add(new FixedMove(Dir.Up,4,true));
			movingBlock=Room.main.LoadObject(movingBlockPrefab,6,3,1);
			movingBlock.pushable=false;
			movingBlockMove=movingBlock.GetComponent<FixedMover>();
			movingBlockMove.moves.Add(new FixedMove(Dir.SW,1));
			movingBlockMove.moves.Add(new FixedMove(Dir.NW,1));
			movingBlockMove.moves.Add(new FixedMove(Dir.Up,4,true));
			movingBlockMove.moves.Add(new FixedMove(Dir.NE,8));
			movingBlockMove.moves.Add(new FixedMove(Dir.SE,8));
			movingBlockMove.moves.Add(new FixedMove(Dir.Up,4,true));
			// The head platform is a dissolve block set to dissolve downward. headShowdownPrefab
			// appears one unit above it only when gotHead is set, and the heels platform below
			// works the same way at (8,6,8).
			Isom specialBlock=Room.main.LoadObject(dissolveBlockPrefab , 1,6,1);
			specialBlock.GetComponent<Dissolver>().dissolveDir=Dir.Down;
			specialBlock.item="head platform";
			if(HROKGame.gotHead)Room.main.LoadObject(headShowdownPrefab,1,7,1,Dir.SE);
			specialBlock=Room.main.LoadObject(blockPrefab,8,6,8);
			specialBlock.item="heels platform";
			if(HROKGame.gotHeels)Room.main.LoadObject(heelsShowdownPrefab,8,7,8,Dir.SW);
		}
	}
	/// <summary>
	/// Drops a sloped stack of pushable blocks from height and a present above it, on the half of
	/// the room away from Henry.
	/// </summary>
	public void SendPresent(){
		// Needs an Isom whose item is "henry" in Room.AllIsoms. If there is none, Find returns
		// null and reading coords on the next line throws.
		Isom henry=Room.AllIsoms.Find(delegate (Isom iso){return iso.item=="henry";} );
		// Compares x + z to 9: Henry at (2,0,5) gives 7, which counts as left. A sum of exactly 9
		// also counts as left.
		bool left=(henry.coords.x+henry.coords.z)<=9;
		if(left){
			for(int x=3;x<=8;x++){
				// x = 3 places only z = 0, and x = 4 to 8 each place z = 0 and 1, for 11 blocks in
				// all. z changes only the drop height, so both blocks share one column.
				for(int z=0; z<Mathf.Min(x-2,2);z++){
					// The height is 2x + 4z + 8, from 14 at x = 3, z = 0 up to 28 at x = 8, z = 1,
					// so columns further along start higher.
					float dropHeight=x*2+z*4+8;
					Vector3 newCoords=new Vector3(x,dropHeight,8);
					Room.main.LoadObject(pushableBlockPrefab,newCoords);
				}
			}
			// The present starts at 32 + 24 = 56, well above the highest block at 28.
			float yHeight=32;
			Room.main.LoadObject(presentPrefab,8,yHeight+24,8);
		} else {
			for(int x=3;x<=8;x++){
				for(int z=0; z<Mathf.Min(x-2,2);z++){
					float dropHeight=x*2+z*4+8;
					// On this side the same stack runs along z instead: x is fixed at 1 and z = 9
					// - x, so the columns fall at z 6 down to 1, and the present falls at
					// (1,56,1).
					Vector3 newCoords=new Vector3(1,dropHeight,9-x);
					Room.main.LoadObject(pushableBlockPrefab,newCoords);
				}
			}
			float yHeight=32;
			Room.main.LoadObject(presentPrefab,1,yHeight+24,1);
		}
	}
}
