/*
 * Runs a 7 by 7 grid on which a ship is built from parts whose cells must link back to a starting
 * cell. Start builds each part's attachment list, creates a GridSquare per cell and seeds the
 * centre. Clicks arrive from GridSquare through RecieveMouseDown, which places the active part or
 * removes one, and then calls TriggerUpdate. TriggerUpdate flood-fills from ShipAnchorPoint
 * through open connectors with GridUpdate, colours the cells it reaches and removes any part it
 * did not reach. PartCheck decides where the active part fits, testing it as given and mirrored
 * left to right via HalfPartCheck.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// UP and DOWN change the second grid index, LEFT and RIGHT the first. Higher indexes lie further
/// up and right on screen, because squares are placed at (index-3)*GridSize.
/// </summary>
public enum StepDirection{
    UP = 0,
    DOWN = 1,
    LEFT = 2,
    RIGHT = 3
}

public partial class ShipGrid : MonoBehaviour {
    public GameObject PlayerShipParent;
    public GameObject GridSquarePrefab;
    /// <summary>
    /// Indexes both PartList and PlayerPartPrefabs, so those two lists must be in the same order.
    /// </summary>
    public int ActivePart = 0; //index of the active part.
    /// <summary>
    /// Every placed part's GameObject. An empty list means there is no ship yet, which switches
    /// placement to the starting rules.
    /// </summary>
    public List<GameObject> PlayerActiveParts;
    public List<GameObject> PlayerPartPrefabs;
    /// <summary>
    /// Columns follow the constructor order after the name. The 59 entries are indexed 0 to 58, and
    /// Start gives each index its attachment points by position in this array.
    /// </summary>
    public PartStats[] PartList = {
    //Speed,	Mobility,	Health,		Hull,		Shield,		Cargo,		Attack,		FireRate
		new PartStats("AcornPod",   1,			1,			0,			0,			0,			0,			0,			0),
		new PartStats("CrewPod",    0,			0,			0,			1,			0,			1,			0,			0),
		new PartStats("DeltaPod",   0,			0,			0,			0,			0,			0,			2,			0),
		new PartStats("Phaser",     0,			0,			0,			0,			0,			0,			0,			2),
		new PartStats("SideSlinger",0,			0,			0,			1,			0,			1,			0,			0),
		new PartStats("Vampire",    2,			2,			0,			0,			0,			0,			0,			0),
		new PartStats("Slimline",   0,			0,			100,		0,			0,			2,			0,			0),
		new PartStats("Arachnid",   -1,			4,			0,			0,			0,			0,			0,			0),
		new PartStats("Barb",       3,			0,			0,			0,			0,			0,			0,			0),
		new PartStats("Beast",      0,			0,			150,		0,			0,			3,			0,			0),
		new PartStats("CargoPod",   0,			0,			0,			0,			0,			5,			0,			0),
		new PartStats("Cicada",     0,			0,			0,			0,			3,			0,			0,			2),
		new PartStats("HawkTalon",  4,			0,			0,			0,			0,			0,			3,			0),
		new PartStats("SliceDrone", 0,			0,			0,			3,			3,			2,			0,			0),
		new PartStats("MidgeFly",   10,			-3,			0,			0,			0,			0,			0,			0),
		new PartStats("BattleCry",  0,			0,			250,		0,			0,			0,			10,			0),
		new PartStats("Toadstool",  0,			0,			0,			5,			0,			10,			0,			0),
		new PartStats("Vector",     5,			0,			0,			0,			0,			0,			5,			10),
		new PartStats("X_Factor",   0,			0,			0,			0,			10,			0,			5,			5),
		new PartStats("BatWing",    0,			1,			0,			0,			0,			0,			0,			0),
		new PartStats("HornWing",   0,			0,			0,			0,			0,			1,			0,			0),
		new PartStats("Piper",      1,			1,			0,			0,			0,			0,			0,			0),
		new PartStats("SpikeWing",  0,			0,			0,			0,			0,			0,			2,			0),
		new PartStats("StockWing",  0,			2,			0,			1,			0,			0,			0,			0),
		new PartStats("TailFin",    2,			0,			0,			0,			0,			0,			0,			0),
		new PartStats("V_Wing",     0,			0,			50,			0,			0,			0,			0,			0),
		new PartStats("AngelWing",  0,			0,			200,		0,			0,			0,			0,			0),
		new PartStats("BackSlash", -2,			0,			0,			0,			0,			0,			5,			0),
		new PartStats("DeltaWing",  2,			2,			0,			4,			0,			0,			0,			0),
		new PartStats("Machete",    2,			2,			0,			4,			0,			0,			0,			0),
		new PartStats("FangWing",   2,			2,			0,			4,			0,			0,			0,			0),
		new PartStats("RibbedWing", 2,			2,			0,			4,			0,			0,			0,			0),
		new PartStats("Cutlass",    2,			2,			0,			4,			0,			0,			0,			0),
		new PartStats("RazerWing",  2,			2,			0,			4,			0,			0,			0,			0),
		new PartStats("Tentacle",   2,			2,			0,			4,			0,			0,			0,			0),
		new PartStats("CobraWing",  4,			4,			0,			8,			0,			0,			0,			0),
		new PartStats("Pulsar",     4,			4,			0,			8,			0,			0,			0,			0),
		new PartStats("Armory",     4,			4,			0,			8,			0,			0,			0,			0),
		new PartStats("RathiaSling",4,			4,			0,			8,			0,			0,			0,			0),
		new PartStats("FighterWing",4,			4,			0,			8,			0,			0,			0,			0),
		new PartStats("AncientSwoop",4,			4,			0,			8,			0,			0,			0,			0),
		new PartStats("ContactClaw",4,			4,			0,			8,			0,			0,			0,			0),
		new PartStats("AfterBurner",2,			2,			0,			0,			0,			0,			0,			0),
		new PartStats("Corvette",   2,			2,			0,			0,			0,			0,			0,			0),
		new PartStats("DualCore",   2,			2,			0,			0,			0,			0,			0,			0),
		new PartStats("Flammer",    2,			2,			0,			0,			0,			0,			0,			0),
		new PartStats("FlightEngine",2,			2,			0,			0,			0,			0,			0,			0),
		new PartStats("MicroBurst", 2,			2,			0,			0,			0,			0,			0,			0),
		new PartStats("SMPLBurner", 2,			2,			0,			0,			0,			0,			0,			0),
		new PartStats("PintThrower",4,			4,			0,			0,			0,			0,			0,			0),
		new PartStats("MicroJoule",	4,			4,			0,			0,			0,			0,			0,			0),
		new PartStats("WarpCoil",	4,			4,			0,			0,			0,			0,			0,			0),
		new PartStats("SideBurner",	4,			4,			0,			0,			0,			0,			0,			0),
		new PartStats("IonWing",	4,			4,			0,			0,			0,			0,			0,			0),
		new PartStats("HyperDrive", 4,			4,			0,			0,			0,			0,			0,			0),
		new PartStats("GigaDrive",	8,			8,			0,			0,			0,			0,			0,			0),
		new PartStats("Knockback",	8,			8,			0,			0,			0,			0,			0,			0),
		new PartStats("OverDrive",	8,			8,			0,			0,			0,			0,			0,			0),
		new PartStats("TriThruster",8,			8,			0,			0,			0,			0,			0,			0),
    };
	/// <summary>
	/// Indexed [x,y] by position plus 3, so position (0,0) is Grid[3,3].
	/// </summary>
	public GridCell[,] Grid = new GridCell[7,7];
	public float GridSize = .16f; //Used to draw GridSquare prefabs.
	/// <summary>
	/// How far from the centre squares are shown: level 1 shows the 3 by 3 block around the centre.
	/// </summary>
	public int HackyLevel = 1;
    /// <summary>
    /// Holds array indexes, not positions. TriggerUpdate starts its fill here, and it moves to the
    /// clicked cell when a part goes onto an empty ship.
    /// </summary>
    Vector2 ShipAnchorPoint = new Vector2(3.0f, 3.0f);//The ship should always start from the center of the game, which is at [3,3].
    public void Start()
	{
        //Available Connections.
        List<PartGridCell>[] connections = new List<PartGridCell>[PartList.Length];
        for (int i = 0; i < connections.Length; i++) {
            connections[i] = new List<PartGridCell>();
        }

        // For example, part 0 covers one cell open at the bottom, left and right but closed at the
        // top.
        connections[0].Add(new PartGridCell(0, 0, false, true, true, true));
        connections[1].Add(new PartGridCell(0, 0, false, true, true, true));
        connections[2].Add(new PartGridCell(0, 0, false, true, false, false));
        connections[3].Add(new PartGridCell(0, 0, false, true, true, true));
        connections[4].Add(new PartGridCell(0, 0, false, false, true, true));
        connections[5].Add(new PartGridCell(0, 0, false, false, true, false));
        connections[5].Add(new PartGridCell(1, 0, false, false, false, true));
        connections[6].Add(new PartGridCell(0, 0, false, true, true, true));
        connections[6].Add(new PartGridCell(0, 1, false, false, false, false));
        connections[7].Add(new PartGridCell(0, 0, false, true, false, false));
        connections[7].Add(new PartGridCell(1, 0, false, true, false, false));
        connections[8].Add(new PartGridCell(0, 0, false, true, true, true));
        connections[8].Add(new PartGridCell(0, 1, false, false, false, false));
        connections[9].Add(new PartGridCell(0, 0, false, true, true, true));
        connections[9].Add(new PartGridCell(0, 1, false, false, true, true));
        connections[10].Add(new PartGridCell(0, 0, false, true, true, true));
        connections[10].Add(new PartGridCell(0, 1, false, false, false, false));
        connections[11].Add(new PartGridCell(0, 0, false, false, true, true));
        connections[11].Add(new PartGridCell(0, 1, false, false, false, false));
        connections[12].Add(new PartGridCell(0, 0, false, true, true, true));
        connections[12].Add(new PartGridCell(0, 1, false, false, false, false));
        connections[13].Add(new PartGridCell(0, 0, false, true, true, true));
        connections[13].Add(new PartGridCell(0, 1, false, false, true, true));
        // This part spans three cells in a row, at x offsets -1, 0 and 1 from the clicked cell.
        connections[14].Add(new PartGridCell(0, 0, false, true, false, false));
        connections[14].Add(new PartGridCell(-1, 0, false, true, false, false));
        connections[14].Add(new PartGridCell(1, 0, false, true, false, false));
        // A 2 by 2 part: the anchor, the cell above it, the cell above and to the right, and the
        // cell to its right.
        connections[15].Add(new PartGridCell(0, 0, false, true, true, false));
        connections[15].Add(new PartGridCell(0, 1, false, false, false, false));
        connections[15].Add(new PartGridCell(1, 1, false, false, false, false));
        connections[15].Add(new PartGridCell(1, 0, false, true, false, true));
        connections[16].Add(new PartGridCell(0, 0, false, true, true, false));
        connections[16].Add(new PartGridCell(0, 1, false, false, true, false));
        connections[16].Add(new PartGridCell(1, 1, false, false, false, true));
        connections[16].Add(new PartGridCell(1, 0, false, true, false, true));
        connections[17].Add(new PartGridCell(0, 0, false, true, true, true));
        connections[17].Add(new PartGridCell(0, 1, false, false, false, false));
        connections[18].Add(new PartGridCell(0, 0, false, true, true, true));
        connections[18].Add(new PartGridCell(0, 1, false, false, false, false));
        connections[19].Add(new PartGridCell(0, 0, false, false, true, false));
        connections[20].Add(new PartGridCell(0, 0, false, true, true, false));
        connections[21].Add(new PartGridCell(0, 0, false, false, true, false));
        connections[22].Add(new PartGridCell(0, 0, false, false, true, false));
        connections[23].Add(new PartGridCell(0, 0, false, false, true, false));
        connections[24].Add(new PartGridCell(0, 0, true, false, false, false));
        connections[25].Add(new PartGridCell(0, 0, false, false, true, false));
        connections[26].Add(new PartGridCell(0, 0, false, false, true, false));
        connections[26].Add(new PartGridCell(1, 0, false, false, false, false));
        connections[27].Add(new PartGridCell(0, 0, false, false, true, false));
        connections[27].Add(new PartGridCell(0, 1, false, false, false, false));
        connections[28].Add(new PartGridCell(0, 0, false, false, true, false));
        connections[28].Add(new PartGridCell(0, 1, false, false, true, false));
        connections[29].Add(new PartGridCell(0, 0, false, false, true, false));
        connections[29].Add(new PartGridCell(1, 0, false, false, false, false));
        connections[30].Add(new PartGridCell(0, 0, false, false, true, false));
        connections[30].Add(new PartGridCell(0, 1, false, false, false, false));
        connections[31].Add(new PartGridCell(0, 0, false, false, true, false));
        connections[31].Add(new PartGridCell(0, 1, false, false, false, false));
        connections[32].Add(new PartGridCell(0, 0, false, true, true, false));
        connections[32].Add(new PartGridCell(1, 0, false, false, false, false));
        connections[33].Add(new PartGridCell(0, 0, false, false, true, false));
        connections[33].Add(new PartGridCell(1, 0, false, false, false, false));
        connections[34].Add(new PartGridCell(0, 0, false, false, true, false));
        connections[34].Add(new PartGridCell(1, 0, false, false, false, false));
        connections[35].Add(new PartGridCell(0, 0, false, false, true, false));
        connections[35].Add(new PartGridCell(0, 1, false, false, false, false));
        connections[35].Add(new PartGridCell(0, -1, false, false, false, false));
        connections[36].Add(new PartGridCell(0, 0, false, false, true, false));
        connections[36].Add(new PartGridCell(0, 1, false, false, false, false));
        connections[36].Add(new PartGridCell(0, -1, false, false, false, false));
        connections[37].Add(new PartGridCell(0, 0, false, true, true, false));
        connections[37].Add(new PartGridCell(1, 0, false, false, false, false));
        connections[37].Add(new PartGridCell(2, 0, false, false, false, false));
        connections[38].Add(new PartGridCell(0, 0, false, false, true, false));
        connections[38].Add(new PartGridCell(0, 1, false, false, false, false));
        connections[39].Add(new PartGridCell(0, 0, false, false, true, false));
        connections[39].Add(new PartGridCell(0, 1, false, false, false, false));
        connections[40].Add(new PartGridCell(0, 0, false, false, true, true));
        connections[40].Add(new PartGridCell(0, -1, false, false, false, true));
        connections[41].Add(new PartGridCell(0, 0, false, false, true, false));
        connections[41].Add(new PartGridCell(0, 1, false, false, false, false));
        connections[42].Add(new PartGridCell(0, 0, true, false, false, false));
        connections[43].Add(new PartGridCell(0, 0, true, false, false, false));
        connections[44].Add(new PartGridCell(0, 0, true, false, false, false));
        connections[45].Add(new PartGridCell(0, 0, true, false, false, false));
        connections[46].Add(new PartGridCell(0, 0, true, false, false, false));
        connections[47].Add(new PartGridCell(0, 0, true, false, false, false));
        connections[48].Add(new PartGridCell(0, 0, true, false, false, false));
        connections[49].Add(new PartGridCell(0, 0, false, false, true, false));
        connections[50].Add(new PartGridCell(0, 0, false, false, true, false));
        connections[51].Add(new PartGridCell(0, 0, false, false, true, false));
        connections[52].Add(new PartGridCell(0, 0, false, false, true, false));
        connections[53].Add(new PartGridCell(0, 0, false, false, true, false));
        connections[53].Add(new PartGridCell(1, 0, false, false, false, false));
        connections[54].Add(new PartGridCell(0, 0, false, false, true, false));
        connections[54].Add(new PartGridCell(0, -1, false, false, false, false));
        connections[55].Add(new PartGridCell(0, 0, true, false, false, false));
        connections[55].Add(new PartGridCell(0, -1, false, false, false, false));
        connections[56].Add(new PartGridCell(0, 0, true, false, false, false));
        connections[56].Add(new PartGridCell(0, -1, false, false, false, false));
        connections[57].Add(new PartGridCell(0, 0, true, false, false, false));
        connections[57].Add(new PartGridCell(0, -1, false, false, false, false));
        connections[58].Add(new PartGridCell(0, 0, true, false, true, true));
        connections[58].Add(new PartGridCell(0, -1, false, false, false, false));

        // Assigned by index, so each list must sit at its part's place in PartList.
        for (int i = 0; i < PartList.Length; i++) {
            PartList[i].AttachmentPoints = connections[i];
        }
		//setting up the grid.
		for(int i = 0; i < 7; i++)
		{
			for(int j = 0;j < 7;j++)
			{
				Grid[i,j] = new GridCell();
				// Array index i maps to position i-3, so positions run from -3 to 3.
				Grid[i,j].PositionX = i-3;
				Grid[i,j].PositionY = j-3;
				//creating the visual on screen:
				GameObject newGridSquare = Instantiate(GridSquarePrefab) as GameObject;
				// Squares sit GridSize apart around the world origin; for example i=5, j=1 lands
				// at (0.32, -0.32). Setting the parent afterwards keeps that world position, which
				// GridSquare.Update tests clicks against.
				newGridSquare.GetComponent<Transform>().position = 
					new Vector3((i-3)*GridSize,
								(j-3)*GridSize,
								newGridSquare.GetComponent<Transform>().position.z);
				newGridSquare.GetComponent<Transform>().parent = GetComponent<Transform>();
				Grid[i,j].GridSquareObject = newGridSquare;
				Grid[i,j].GridSquareScript = newGridSquare.GetComponent<GridSquare>();
				// Each square keeps its cell and the grid size, so its own hit test and callback
				// need no lookup.
				Grid[i,j].GridSquareScript.ParentObject = this;
				Grid[i,j].GridSquareScript.Location = Grid[i,j];
				Grid[i,j].GridSquareScript.GridSize = GridSize;
				//Add pod on construction
				//at the centre, where ShipAnchorPoint starts; an empty list starts an empty ship.
				if(i == 3 && j == 3 && PlayerActiveParts.Count > 0){
					// Whatever object is first in the list becomes the centre part, but it takes
					// part 0's connectors. Setting State works only because GridSquareScript was
					// assigned above.
					Grid[i, j].Part = PlayerActiveParts[0];
					Grid[i, j].CopyConnectors(PartList[0].AttachmentPoints[0]);
					Grid[i, j].State = GridState.HASPART;
				}
			}
		}
		// Hides squares outside HackyLevel. Unity does not run Update on inactive objects, so
		// hidden squares take no clicks.
		ActivateGridOfSize(HackyLevel);
		// Marks the other squares, so where the first part fits shows at start.
		TriggerUpdate();
	}
	
	/// <summary>
	/// button is 0 for left, 1 for right and 2 for middle, as sent by GridSquare. A right-click on
	/// a filled cell removes that cell's whole part. A left-click on a PLACEABLE cell places the
	/// active part with the clicked cell as its (0,0) point. Any other click only refreshes.
	/// </summary>
	public void RecieveMouseDown(GridCell cell, int button){
		switch(cell.State){
		case GridState.HASPART:
			if(button == 1 && cell.Part != null)
				RemovePart(cell);
			break;
		case GridState.PLACEABLE:
			if(button == 0){
				// Checked again to learn which orientation fits; the placement below must repeat
				// that orientation exactly.
				CanPartBePlaced Mirrored = PartCheck(cell);
                if (Mirrored == CanPartBePlaced.NO) {
                    Debug.Log("Something went wrong! YOu can't place that part here.");
                    return;
                }
				GameObject placedPart = Instantiate(PlayerPartPrefabs[ActivePart]) as GameObject;
				int x, y;
				// Bounds of the covered cells in positions. The starting values lie outside -3..3,
				// so the first cell sets all four.
				float xmin = 100.0f, xmax = -100.0f,ymin = 100.0f, ymax = -100.0f;
				foreach(PartGridCell connection in PartList[ActivePart].AttachmentPoints){
					if(Mirrored == CanPartBePlaced.ORIGINAL){
						// PartCheck confirmed that every covered cell is inside the grid and
						// empty, so these indexes are in range.
						x = cell.PositionX + connection.OffsetX + 3;
						y = cell.PositionY + connection.OffsetY + 3;
						Grid[x,y].CopyConnectors(connection);
						Grid[x,y].Part = placedPart;
					}
					else {
						// Negating the x offset matches MirrorPart. The copied connectors still
						// face the unmirrored way, which is why Left and Right are swapped below.
						placedPart.GetComponent<SpriteRenderer>().flipX = true;
						x = cell.PositionX - connection.OffsetX + 3;
						y = cell.PositionY + connection.OffsetY + 3;
						Grid[x,y].CopyConnectors(connection);
						Grid[x,y].Part = placedPart;

						bool tempBool = Grid[x,y].Left;
						Grid[x,y].Left = Grid[x,y].Right;
						Grid[x,y].Right = tempBool;
					}
					// The extremes give the sprite's centre. Part 5 placed unmirrored at position
					// (1,0) covers (1,0) and (2,0), so x = 1 + (2-1)/2 = 1.5, which is 0.24 world
					// units; y is 0 and z is 0.
					if(x-3 < xmin)
						xmin = x-3;
					if(x-3 > xmax)
						xmax = x-3;
					if(y-3 < ymin)
						ymin = y-3;
					if(y-3 > ymax)
						ymax = y-3;
				}
				//this sets the part to the middle of the parts.
				placedPart.GetComponent<Transform>().position = new Vector3(
					(xmin + ((xmax-xmin) / 2)) * GridSize,
					(ymin + ((ymax-ymin) / 2)) * GridSize);

				// The first part on an empty ship becomes the anchor the next fill starts from.
				if(PlayerActiveParts.Count == 0)
					ShipAnchorPoint = new Vector2(cell.PositionX + 3, cell.PositionY + 3);
				PlayerActiveParts.Add(placedPart);
				// Parented after positioning, so the world position computed above is kept.
				placedPart.GetComponent<Transform>().parent = PlayerShipParent.GetComponent<Transform>();
			}
			break;
		}
		// Runs after every click whatever the state, so colours and connectivity follow the grid.
		TriggerUpdate();
	}
	/// <summary>
	/// Recolours because where a part fits depends on which part is active.
	/// </summary>
	public void ChangeActivePart(int partId)
	{
		ActivePart = partId;
		TriggerUpdate();
	}
	/// <summary>
	/// Only changes which squares are shown; cell states stay as they are.
	/// </summary>
	public void Level(int level){
		HackyLevel = level;
		ActivateGridOfSize(level);
	}
	private void ActivateGridOfSize(int level){
		
		for(int i = 0; i < 7; i++){
			for(int j = 0;j < 7;j++){
				// A cell is shown when both coordinates are within level of the centre: level 0
				// shows only the centre, level 1 shows 9 squares, level 3 or more shows all 49.
				if(Mathf.Abs(Grid[i,j].PositionX) > level || Mathf.Abs(Grid[i,j].PositionY) > level){
					Grid[i,j].GridSquareObject.SetActive(false);
				}
				else{
					Grid[i,j].GridSquareObject.SetActive(true);
				}
			}
		}
	}
	/// <summary>
	/// Clears every cell that holds the same GameObject, so clicking any cell of a multi-cell part
	/// removes all of it. It then drops the part from PlayerActiveParts and destroys it.
	/// </summary>
	private void RemovePart(GridCell location){
		GameObject part = location.Part;
		foreach(GridCell cell in Grid){
			if(cell.Part == part){
				cell.Part = null;
				// Closes all connectors, so the emptied cells offer no attachment.
				cell.CopyConnectors(new PartialCell<bool>(false, false, false, false));
			}
		}
		PlayerActiveParts.Remove(part);
		Destroy(part);
	}
	/// <summary>
	/// Recomputes every cell's state from scratch and prunes disconnected parts. Resetting every
	/// cell to UNLOCKED first leaves any cell the fill never reaches in that state.
	/// </summary>
	private void TriggerUpdate(){
		foreach(GridCell cell in Grid){
			cell.State = GridState.UNLOCKED;
		}
		bool[,] gridSquareIsSet = new bool[7,7];

		for(int i = 0; i < 7*7; i++)
			gridSquareIsSet[i%7,i/7] = false;

		int x, y;
		// With no parts, only the centre column (x index 3) is offered. There HalfPartCheck skips
		// the link test, so a cell is placeable wherever the active part fits inside the grid on
		// empty cells.
		if(PlayerActiveParts.Count == 0){
			for(int i = 0; i < 7; i++){
				if(PartCheck(Grid[3,i]) != CanPartBePlaced.NO){
					Grid[3,i].State = GridState.PLACEABLE;
				}
			}
		}
		else {
			GridUpdate(ShipAnchorPoint, gridSquareIsSet);
		}

			
		// Any part the fill did not reach is cut off from the anchor and is removed. Removing the
		// part at ShipAnchorPoint leaves that cell empty, so the fill stops there and every other
		// part is removed too.
		bool partRemoved = false;
		for(x = 0; x < 7; x++){
			for(y = 0;y < 7;y++){
				if(gridSquareIsSet[x,y] == false && Grid[x,y].Part!= null){
					RemovePart(Grid[x,y]);
					partRemoved = true;
				}
				
			}
		}
		// Once the last part is gone, the empty-ship branch must run to offer starting cells. The
		// recursive call does that, and with no parts left it does not recurse again.
		if(partRemoved && PlayerActiveParts.Count == 0){
			TriggerUpdate();
		}
	}
	/// <summary>
	/// Depth-first fill that visits each cell at most once, so it goes at most 49 calls deep. An
	/// empty cell it reaches is coloured by PartCheck and ends that branch. A part cell becomes
	/// HASPART, and the fill continues to each neighbour that this cell's own side opens to or that
	/// holds the same part, so all cells of one part are reached together.
	/// </summary>
	private void GridUpdate(Vector2 index, bool[,] gridSquareIsSet)
	{
		//protection from infinite recursion. 
		if(gridSquareIsSet[(int)index.x,(int)index.y] == true){
			return;
		}
		gridSquareIsSet[(int)index.x,(int)index.y] = true;
		//handles the case where grid is null
		if(Grid[(int)index.x, (int)index.y].Part == null){
			//Checks if a part can be placed here.
			if(PartCheck(Grid[(int)index.x,(int)index.y]) == CanPartBePlaced.NO){
				Grid[(int)index.x,(int)index.y].State = GridState.NONPLACEABLE;
			}
			else
			{
				Grid[(int)index.x,(int)index.y].State = GridState.PLACEABLE;
			}
			return;
		}
		Grid[(int)index.x,(int)index.y].State = GridState.HASPART;
		Vector2 indexCopy = index;
		if(SafeStep(ref indexCopy, StepDirection.UP, 7)){
			// Only this cell's Top is consulted, not the neighbour's Bottom.
			if(Grid[(int)index.x,(int)index.y].Top || Grid[(int)index.x,(int)index.y].Part == Grid[(int)indexCopy.x,(int)indexCopy.y].Part){
				GridUpdate(indexCopy, gridSquareIsSet);	
			}
			// Restores the copy for the next direction, since SafeStep moved it.
			indexCopy = index;
		}
		if(SafeStep(ref indexCopy, StepDirection.DOWN, 7)){
			if(Grid[(int)index.x,(int)index.y].Bottom || Grid[(int)index.x,(int)index.y].Part == Grid[(int)indexCopy.x,(int)indexCopy.y].Part){
				GridUpdate(indexCopy, gridSquareIsSet);	
			}
			indexCopy = index;
		}
		if(SafeStep(ref indexCopy, StepDirection.LEFT, 7)){
			if(Grid[(int)index.x,(int)index.y].Left || Grid[(int)index.x,(int)index.y].Part == Grid[(int)indexCopy.x,(int)indexCopy.y].Part){
				GridUpdate(indexCopy, gridSquareIsSet);
			}
			indexCopy = index;
		}
		if(SafeStep(ref indexCopy, StepDirection.RIGHT, 7)){
			if(Grid[(int)index.x,(int)index.y].Right || Grid[(int)index.x,(int)index.y].Part == Grid[(int)indexCopy.x,(int)indexCopy.y].Part){
				GridUpdate(indexCopy, gridSquareIsSet);
			}
			indexCopy = index;
		}
	}

	/// <summary>
	/// Moves index one square in direction when that stays inside 0..size-1 on both axes; otherwise
	/// returns false and leaves index as it was.
	/// </summary>
	private bool SafeStep(ref Vector2 index, StepDirection direction, int size){
		Vector2 step = index;
		switch(direction){
		case StepDirection.UP:
			step.y++;
			break;
		case StepDirection.DOWN:
			step.y--;
			break;
		case StepDirection.LEFT:
			step.x--;
			break;
		case StepDirection.RIGHT:
			step.x++;
			break;
		}
		if(step.x < 0 || step.x >= size || step.y < 0 || step.y >= size)
			return false;
		index = step;
		return true;
	}

	/// <summary>
	/// Result of PartCheck: ORIGINAL and MIRRORED tell RecieveMouseDown which orientation to build.
	/// </summary>
	enum CanPartBePlaced:int{
		NO = 0,
		ORIGINAL = 1,
		MIRRORED = 2
	}
	/// <summary>
	/// Tries the active part with its (0,0) point on cell. Cells left of centre try the mirrored
	/// form first and the others try the original first. If that fails, the other form is tried,
	/// and the form that passed is reported. For example, at PositionX -2 a part that fits only
	/// unmirrored returns ORIGINAL.
	/// </summary>
	private CanPartBePlaced PartCheck(GridCell cell){
		bool placeable;
		bool isMirrored = false;
		// Converted to array indexes, as HalfPartCheck and Grid expect.
		Vector2 position = new Vector2(cell.PositionX + 3, cell.PositionY + 3);

		List<PartGridCell> partCopy = new List<PartGridCell>();
		//we need a copy of the list so we don't actually change the underlying part.
		foreach(PartGridCell part in PartList[ActivePart].AttachmentPoints){
			partCopy.Add(new PartGridCell(part));
		}
		if(cell.PositionX < 0){
			MirrorPart(partCopy);
			isMirrored = true;
		}
		placeable = HalfPartCheck(partCopy, position);
		if(placeable == false){
			MirrorPart(partCopy);
			isMirrored = !isMirrored;
			placeable = HalfPartCheck(partCopy, position);
		}
		return (placeable == false) ? CanPartBePlaced.NO : (isMirrored == true) ?
		CanPartBePlaced.MIRRORED : CanPartBePlaced.ORIGINAL;
	}

	/// <summary>
	/// True when an open side of the first attachment point faces a neighbour whose opposite side
	/// is open, and every covered cell is inside the grid and empty. For example, with only the
	/// seeded part 0 at the centre, part 1 fits at position (1,0), where its Left meets the
	/// centre's open Right. It does not fit at (0,1), because the centre's Top is closed.
	/// </summary>
	private bool HalfPartCheck(List<PartGridCell> attachPoints, Vector2 position){
		Vector2 tempV;
		bool placeable = false;
		tempV = position;
		if(attachPoints[0].Top){
			if(SafeStep(ref tempV, StepDirection.UP, 7))
			if(Grid[(int)tempV.x, (int)tempV.y].Bottom){
				placeable = true;
			}
		}
		tempV = position;
		if(attachPoints[0].Bottom){
			if(SafeStep(ref tempV, StepDirection.DOWN, 7))
			if(Grid[(int)tempV.x, (int)tempV.y].Top){
				placeable = true;
			}
		}
		tempV = position;
		if(attachPoints[0].Left){
			if(SafeStep(ref tempV, StepDirection.LEFT, 7))
			if(Grid[(int)tempV.x, (int)tempV.y].Right){
				placeable = true;
			}
		}
		tempV = position;
		if(attachPoints[0].Right){
			if(SafeStep(ref tempV, StepDirection.RIGHT, 7))
			if(Grid[(int)tempV.x, (int)tempV.y].Left){
				placeable = true;
			}
		}
		//in order to place a part on an empty ship we need
		//to bypass placement checks.
		if(PlayerActiveParts.Count == 0){
			placeable = true;
		}
		//the buttons we are connecting to are empty.
		foreach(PartGridCell attachPoint in attachPoints){
			int xPos = attachPoint.OffsetX + (int)position.x;
			int yPos = attachPoint.OffsetY + (int)position.y;
			// Bounds are tested before Grid is read, so an offset that leads off the grid rules
			// the spot out instead of throwing.
			if(xPos >= 7 || xPos < 0 || yPos >= 7 || yPos < 0 || Grid[xPos, yPos].Part != null){
				placeable = false;
			}
		}
		return placeable;
	}

	/// <summary>
	/// Flips the points left to right in place by swapping Left and Right and changing the sign of
	/// OffsetX. Applying it twice restores the list, which PartCheck relies on when it retries.
	/// </summary>
	private void MirrorPart(List<PartGridCell> attachPoints){
		foreach(PartGridCell attachPoint in attachPoints){
			bool temp = attachPoint.Left;
			attachPoint.Left = attachPoint.Right;
			attachPoint.Right = temp;
			attachPoint.OffsetX = -attachPoint.OffsetX;
		}
	}
}
