/*
 * Data types shared by the grid code: a square's display state, four-sided connector flags, part
 * attachment points with offsets, the per-square cell record and a part's fixed stats. Setting
 * GridCell.State also restyles that cell's square. PartStats carries the cells a part covers once
 * ShipGrid fills them in.
 */
using System.Collections.Generic;
using UnityEngine;

public enum GridState{
	UNLOCKED = 0,
	HASPART = 1,
	NONPLACEABLE = 2,
	PLACEABLE = 3
}

/// <summary>
/// Holds one flag per side; ShipGrid reads true as an open connector on that side of a cell.
/// </summary>
public class PartialCell<T> {
	public PartialCell(T top, T bottom, T left, T right){
		Top = top;
		Bottom = bottom;
		Left = left;
		Right = right;
	}
	public T Top {get; set;}
	public T Bottom {get; set;}
	public T Left {get; set;}
	public T Right {get; set;}
	/// <summary>
	/// Copies only the four side values, so a GridCell can take a PartGridCell's connectors while
	/// keeping its own position and part.
	/// </summary>
	public void CopyConnectors(PartialCell<T> cell){
		Top = cell.Top;
		Bottom = cell.Bottom;
		Left = cell.Left;
		Right = cell.Right;
	}
}

/// <summary>
/// One cell a part covers, given as an offset from the cell the part is anchored on.
/// </summary>
public class PartGridCell: PartialCell<bool> {
	public PartGridCell(int offsetX, int offsetY, bool top, bool bottom, bool left, bool right)
	: base(top, bottom, left, right){
		OffsetX = offsetX;
		OffsetY = offsetY;
	}
	/// <summary>
	/// Copy constructor, so mirroring a copy leaves the shared attachment list unchanged.
	/// </summary>
	public PartGridCell(PartGridCell cell)
	: base(cell.Top, cell.Bottom, cell.Left, cell.Right){
		OffsetX = cell.OffsetX;
		OffsetY = cell.OffsetY;
	}
	public int OffsetX {get; set;}
	public int OffsetY {get; set;}


}

/// <summary>
/// PositionX and PositionY run from -3 to 3 with 0 at the centre; every cell one placed part covers
/// holds the same Part object.
/// </summary>
public class GridCell : PartialCell<bool> {
	public int PositionX;
	public int PositionY;
	public int LevelToUnlock;
	public GameObject Part;
	public GameObject GridSquareObject;
	public GridSquare GridSquareScript;
	private GridState state;
	public GridCell() : 
	base(false, false, false, false){

	}
	public GridState State{
		get {
			return state;
		}
		// GridSquareScript must be assigned before the first set, because the setter also updates
		// that square's sprite.
		set {
			state = value;
			GridSquareScript.SetColor(value);
		}
	}
}

public class PartStats {
	public PartStats(string name, int speed, int mobility, int health, 
					 int hull, int shield, int cargo, int attack, int fireRate){
		Name = name;
		Speed = speed;
		Mobility = mobility;
		Health = health;
		Hull = hull;
		Shield = shield;
		Cargo = cargo;
		Attack = attack;
		FireRate = fireRate;
	}

	public string Name {get; private set;}
	public int Speed {get; private set;}
	public int Mobility {get; private set;}
	public int Health {get; private set;}
	public int Hull {get; private set;}
	public int Shield {get; private set;}
	public int Cargo {get; private set;}
	public int Attack {get; private set;}
	public int FireRate {get; private set;}
	/// <summary>
	/// The constructor leaves this null until ShipGrid.Start fills it.
	/// </summary>
	public List<PartGridCell> AttachmentPoints;
}
