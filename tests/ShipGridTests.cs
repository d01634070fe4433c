// The input stand-in is static, as the engine's is: these tests stay in one class so that xunit runs
// them one at a time.
using UnityEngine;
using Xunit;

/// <summary>
/// Drives ShipGrid through Program.BuildScene and Program.Click, each click being one frame at
/// centre-relative square coordinates, then asserts on grid cells, their states and the active
/// parts list. Cell turns centre-relative coordinates into grid indices, and several tests start
/// from WithPodAtCentre, where the grid holds only the part placed at the centre. The tests cover
/// the start layout, click targeting, placing and mirroring, removing cut-off parts, the flood's
/// square states, level visibility and flipping.
/// </summary>
public class ShipGridTests {
	/// <summary>
	/// These match the button numbers that Click takes: 0 is left and 1 is right.
	/// </summary>
	const int Left = 0, Right = 1;

	static GridCell Cell(ShipGrid shipGrid, int x, int y){
		// The offset of 3 maps the 7 by 7 grid's centre to index 3, so (0, 0) is Grid[3,3] and
		// (-3, -3) is Grid[0,0].
		return shipGrid.Grid[x + 3, y + 3];
	}

	/// <summary>
	/// The scene with the starting pod removed, then the AcornPod at the centre.
	/// </summary>
	static ShipGrid WithPodAtCentre(){
		ShipGrid shipGrid = Program.BuildScene();
		// The right click removes the pod that BuildScene placed, so the left click finds an empty
		// centre.
		Program.Click(shipGrid, 0, 0, Right);
		Program.Click(shipGrid, 0, 0, Left);
		return shipGrid;
	}

	[Fact]
	public void StartPutsThePodAtTheCentreAndShowsWhereTheFirstPartFits(){
		ShipGrid shipGrid = Program.BuildScene();
		GameObject pod = shipGrid.PlayerActiveParts[0];
		foreach(GridCell cell in shipGrid.Grid){
			Assert.Same(cell, cell.GridSquareScript.Location);
			Assert.Same(shipGrid, cell.GridSquareScript.ParentObject);
			// At start only the 3 by 3 block is shown, so (1, -1) is active and (2, 0) is hidden.
			Assert.Equal(System.Math.Abs(cell.PositionX) <= 1 && System.Math.Abs(cell.PositionY) <= 1,
				cell.GridSquareObject.activeSelf);
			Assert.Same(cell.PositionX == 0 && cell.PositionY == 0 ? pod : null, cell.Part);
		}
		GridSquare centre = Cell(shipGrid, 0, 0).GridSquareScript;
		Assert.Same(centre.NonPlaceableGrid, centre.GetComponent<SpriteRenderer>().sprite);
		// The centre holds the pod and shows NonPlaceableGrid, while its neighbour (1, 0) is open
		// to the first part.
		Assert.Equal(GridState.PLACEABLE, Cell(shipGrid, 1, 0).State);

		// An empty list starts an empty ship.
		shipGrid.PlayerActiveParts.Clear();
		// Start runs again with an emptied list, and no cell may keep the earlier pod.
		shipGrid.Start();
		foreach(GridCell cell in shipGrid.Grid)
			Assert.Null(cell.Part);
	}

	[Fact]
	public void AClickReachesOnlyTheSquareUnderTheMouse(){
		ShipGrid shipGrid = Program.BuildScene();
		// Neither click may remove the pod: (2, 0) is hidden, so Click skips its square, and a
		// point half a square off the centre must not count as the centre.
		Program.Click(shipGrid, 0.5f, 0, Right);
		Program.Click(shipGrid, 2, 0, Right);
		Assert.Single(shipGrid.PlayerActiveParts);
		Program.Click(shipGrid, 0, 0, Right);
		Assert.Empty(shipGrid.PlayerActiveParts);
	}

	[Fact]
	public void PlacingATwoSquarePartFillsItsCellsAndMirrorsItLeftOfCentre(){
		ShipGrid shipGrid = Program.BuildScene();
		Program.Click(shipGrid, 0, 0, Right);
		// The first part placed, above the centre, becomes the anchor: the flood keeps what joins it.
		Program.Click(shipGrid, 0, 1, Left);
		// Part 5 takes two squares, so the click at (1, 1) fills (1, 1) and (2, 1).
		shipGrid.ChangeActivePart(5);
		Program.Click(shipGrid, 1, 1, Left);
		Program.Click(shipGrid, -1, 1, Left);
		Assert.Equal(3, shipGrid.PlayerActiveParts.Count);

		GameObject right = shipGrid.PlayerActiveParts[1];
		Assert.Same(right, Cell(shipGrid, 1, 1).Part);
		Assert.Same(right, Cell(shipGrid, 2, 1).Part);
		Assert.True(Cell(shipGrid, 1, 1).Left);
		Assert.True(Cell(shipGrid, 2, 1).Right);
		Assert.False(right.GetComponent<SpriteRenderer>().flipX);
		Transform transform = right.GetComponent<Transform>();
		// The part sits at 1.5 squares, midway between its two cells.
		Assert.Equal(1.5, transform.position.x / shipGrid.GridSize, 4);
		Assert.Equal(1, transform.position.y / shipGrid.GridSize, 4);
		Assert.Same(shipGrid.PlayerShipParent.GetComponent<Transform>(), transform.parent);

		GameObject left = shipGrid.PlayerActiveParts[2];
		Assert.True(left.GetComponent<SpriteRenderer>().flipX);
		Assert.Same(left, Cell(shipGrid, -2, 1).Part);
		// The mirrored part takes the flags the other way round: its inner cell (-1, 1) is its
		// Right end.
		Assert.True(Cell(shipGrid, -1, 1).Right);
		Assert.False(Cell(shipGrid, -1, 1).Left);
		Assert.True(Cell(shipGrid, -2, 1).Left);
		Assert.Equal(-1.5, left.GetComponent<Transform>().position.x / shipGrid.GridSize, 4);
	}

	[Fact]
	public void RemovingAPartTakesTheWholePartAndWhatItCutOff(){
		ShipGrid shipGrid = WithPodAtCentre();
		// Level 3 shows the whole grid, so the two-square part can reach (2, 0).
		shipGrid.Level(3);
		shipGrid.ChangeActivePart(5);
		Program.Click(shipGrid, 1, 0, Left);
		GameObject vampire = shipGrid.PlayerActiveParts[1];
		// A right click on the part's second cell clears both of its cells.
		Program.Click(shipGrid, 2, 0, Right);
		Assert.Null(Cell(shipGrid, 1, 0).Part);
		Assert.Null(Cell(shipGrid, 2, 0).Part);
		Assert.False(vampire.activeSelf);

		Program.Click(shipGrid, 1, 0, Left);
		shipGrid.ChangeActivePart(0);
		// This part joins the pod only through the part at (1, 0), so removing that part at the
		// next click also takes this one.
		Program.Click(shipGrid, 3, 0, Left);
		Assert.Equal(3, shipGrid.PlayerActiveParts.Count);
		Program.Click(shipGrid, 1, 0, Right);
		Assert.Single(shipGrid.PlayerActiveParts);
		Assert.Null(Cell(shipGrid, 3, 0).Part);

		Program.Click(shipGrid, 0, 0, Right);
		Assert.Empty(shipGrid.PlayerActiveParts);
		// With no parts left, every square in the centre column shows as placeable.
		for(int y = -3; y <= 3; y++)
			Assert.Equal(GridState.PLACEABLE, Cell(shipGrid, 0, y).State);
	}

	[Fact]
	public void TheFloodShowsWhereTheActivePartFits(){
		ShipGrid shipGrid = WithPodAtCentre();
		Assert.Equal(GridState.PLACEABLE, Cell(shipGrid, -1, 0).State);
		Assert.Equal(GridState.PLACEABLE, Cell(shipGrid, 1, 0).State);
		// For this part the square below the pod is not placeable, and the diagonal square is only
		// unlocked.
		Assert.Equal(GridState.NONPLACEABLE, Cell(shipGrid, 0, -1).State);
		Assert.Equal(GridState.UNLOCKED, Cell(shipGrid, 1, 1).State);
		GridSquare square = Cell(shipGrid, 1, 0).GridSquareScript;
		Assert.Same(square.PlaceableGrid, square.GetComponent<SpriteRenderer>().sprite);
	}

	[Fact]
	public void ChangingTheActivePartRedrawsWhereItFits(){
		ShipGrid shipGrid = WithPodAtCentre();
		shipGrid.ChangeActivePart(42);
		// The flood is redrawn for the new part without any click.
		Assert.Equal(GridState.PLACEABLE, Cell(shipGrid, 0, -1).State);
	}

	[Fact]
	public void TheLevelSetsHowMuchOfTheGridShows(){
		ShipGrid shipGrid = Program.BuildScene();
		shipGrid.Level(2);
		foreach(GridCell cell in shipGrid.Grid)
			Assert.Equal(System.Math.Abs(cell.PositionX) <= 2 && System.Math.Abs(cell.PositionY) <= 2,
				cell.GridSquareObject.activeSelf);
		shipGrid.Level(3);
		foreach(GridCell cell in shipGrid.Grid)
			Assert.True(cell.GridSquareObject.activeSelf);
	}

	[Fact]
	public void APartThatWouldLeaveTheGridOrLandOnAPartIsNotPlaceable(){
		ShipGrid shipGrid = WithPodAtCentre();
		shipGrid.Level(3);
		Program.Click(shipGrid, 1, 0, Left);
		Program.Click(shipGrid, 2, 0, Left);
		shipGrid.ChangeActivePart(5);
		// From (3, 0) the two-square part would run off the grid's right edge.
		Assert.Equal(GridState.NONPLACEABLE, Cell(shipGrid, 3, 0).State);
		Program.Click(shipGrid, 3, 0, Left);
		Assert.Equal(3, shipGrid.PlayerActiveParts.Count);
		Assert.Null(Cell(shipGrid, 3, 0).Part);
	}

	[Fact]
	public void APartThatFitsOnlyTheOtherWayRoundIsFlipped(){
		ShipGrid shipGrid = WithPodAtCentre();
		shipGrid.ChangeActivePart(16);
		Program.Click(shipGrid, 1, 0, Left);
		shipGrid.ChangeActivePart(19);
		Program.Click(shipGrid, 0, 1, Left);
		GameObject batWing = Cell(shipGrid, 0, 1).Part;
		Assert.NotNull(batWing);
		Assert.True(batWing.GetComponent<SpriteRenderer>().flipX);
		Assert.True(Cell(shipGrid, 0, 1).Right);
	}

	[Fact]
	public void TheFloodMarksTheSquaresBesideAShipAtTheEdge(){
		ShipGrid shipGrid = Program.BuildScene();
		Program.Click(shipGrid, 0, 0, Right);
		shipGrid.Level(3);
		Program.Click(shipGrid, 0, 3, Left);
		Assert.Equal(GridState.PLACEABLE, Cell(shipGrid, -1, 3).State);
		Assert.Equal(GridState.PLACEABLE, Cell(shipGrid, 1, 3).State);
		Assert.Equal(GridState.NONPLACEABLE, Cell(shipGrid, 0, 2).State);
	}
}
