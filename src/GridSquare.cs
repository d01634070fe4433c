/*
 * Draws one square of the grid and turns mouse clicks inside it into calls on its ShipGrid.
 * SetColor picks the sprite for a GridState, and Update checks every frame whether a button went
 * down over this square.
 */
using UnityEngine;

public class GridSquare : MonoBehaviour {
	public Sprite UnlockedGrid;
	public Sprite NonPlaceableGrid;
	public Sprite PlaceableGrid;

	public ShipGrid ParentObject;
	public GridCell Location;
	public float GridSize;

	public void SetColor(GridState State){
		switch(State){
		case GridState.UNLOCKED:	
			GetComponent<SpriteRenderer>().sprite = UnlockedGrid;
			break;
		case GridState.NONPLACEABLE:
		case GridState.HASPART:
			GetComponent<SpriteRenderer>().sprite = NonPlaceableGrid;
			break;
		case GridState.PLACEABLE:
			GetComponent<SpriteRenderer>().sprite = PlaceableGrid;
			break;
		}
	}

	//Clicking code:
	//left mouse = 0 -> PLACEABLE
	//right mouse = 1 -> HASPART
	//because unity, -1 to get button codes

	void Update(){
		// Stays 0 when no button went down this frame. If several go down together, the highest
		// button wins.
		int MouseButtonPressed = 0;
		if(Input.GetMouseButtonDown(0))
			MouseButtonPressed = 1;
		if(Input.GetMouseButtonDown(1))
			MouseButtonPressed = 2;
		if(Input.GetMouseButtonDown(2))
			MouseButtonPressed = 3;

		if(MouseButtonPressed != 0){
			Vector2 SpotPosition = GetComponent<Transform>().position;
			Vector3 mousePos = Input.mousePosition;
			// Gives ScreenToWorldPoint a distance in front of the camera; only x and y are
			// compared below.
			mousePos.z = 10.0f;
			Vector3 worldPos = Camera.main.ScreenToWorldPoint(mousePos);
			float halfGridSize = GridSize / 2;
			// The hit area is the GridSize square centred on this transform, with strict bounds,
			// so a click exactly on a shared border reaches neither square.
			if(worldPos.x > SpotPosition.x - halfGridSize && 
				worldPos.x < SpotPosition.x + halfGridSize && 
				worldPos.y > SpotPosition.y - halfGridSize && 
				worldPos.y < SpotPosition.y + halfGridSize){
				ParentObject.RecieveMouseDown(Location, MouseButtonPressed-1);
			}
		}
	}
}
