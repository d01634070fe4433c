// Does the engine's and the scene's part for the ship grid: builds the scene as the inspector would
// hold it, starts ShipGrid, plays a frame for each click and reads typed commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;

public static class Program {
	const string Commands = "commands: click X Y [left|right|middle] | part N | level N";

	/// <summary>
	/// The GridSquare prefab, the part prefabs in PartList order, the starting pod and the ship's
	/// parent, then ShipGrid.Start as when the scene loads.
	/// </summary>
	public static ShipGrid BuildScene(){
		GameObject gridSquarePrefab = new GameObject("GridSquare");
		gridSquarePrefab.AddComponent<SpriteRenderer>();
		GridSquare gridSquare = gridSquarePrefab.AddComponent<GridSquare>();
		gridSquare.UnlockedGrid = new Sprite { name = "." };
		gridSquare.NonPlaceableGrid = new Sprite { name = "#" };
		gridSquare.PlaceableGrid = new Sprite { name = "+" };

		ShipGrid shipGrid = new GameObject("ShipGrid").AddComponent<ShipGrid>();
		shipGrid.GridSquarePrefab = gridSquarePrefab;
		shipGrid.PlayerShipParent = new GameObject("PlayerShip");
		shipGrid.PlayerPartPrefabs = new List<GameObject>();
		foreach(PartStats part in shipGrid.PartList){
			GameObject partPrefab = new GameObject(part.Name);
			partPrefab.AddComponent<SpriteRenderer>();
			shipGrid.PlayerPartPrefabs.Add(partPrefab);
		}
		shipGrid.PlayerActiveParts = new List<GameObject> {
			(GameObject)UnityEngine.Object.Instantiate(shipGrid.PlayerPartPrefabs[0])
		};
		shipGrid.Start();
		return shipGrid;
	}

	/// <summary>
	/// One frame with the mouse at (x, y) squares from the centre and button (0 left, 1 right,
	/// 2 middle) pressed: every active square's Update runs, as the engine calls it.
	/// </summary>
	public static void Click(ShipGrid shipGrid, float x, float y, int button){
		Input.mousePosition = new Vector3(x * shipGrid.GridSize, y * shipGrid.GridSize);
		Input.buttonDown = button;
		MethodInfo update = typeof(GridSquare).GetMethod("Update", BindingFlags.Instance | BindingFlags.NonPublic);
		foreach(GridCell cell in shipGrid.Grid){
			if(cell.GridSquareObject.activeSelf)
				update.Invoke(cell.GridSquareScript, null);
		}
		Input.buttonDown = -1;
	}

	static void PrintScreen(ShipGrid shipGrid){
		for(int y = 6; y >= 0; y--){
			string row = "";
			for(int x = 0; x < 7; x++){
				GameObject square = shipGrid.Grid[x,y].GridSquareObject;
				row += " " + (square.activeSelf ? square.GetComponent<SpriteRenderer>().sprite.name : " ");
			}
			Console.WriteLine(row);
		}
		foreach(GameObject part in shipGrid.PlayerActiveParts){
			Vector3 position = part.GetComponent<Transform>().position;
			Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0} ({1:0.##}, {2:0.##}){3}",
				part.name, position.x / shipGrid.GridSize, position.y / shipGrid.GridSize,
				part.GetComponent<SpriteRenderer>().flipX ? " flipped" : ""));
		}
	}

	static bool RunCommand(ShipGrid shipGrid, string[] words){
		float x, y;
		int number;
		NumberStyles style = NumberStyles.Float;
		CultureInfo culture = CultureInfo.InvariantCulture;
		if(words.Length >= 3 && words.Length <= 4 && words[0] == "click" &&
			float.TryParse(words[1], style, culture, out x) && float.TryParse(words[2], style, culture, out y)){
			int button = Array.IndexOf(new string[] { "left", "right", "middle" }, words.Length == 4 ? words[3] : "left");
			if(button < 0)
				return false;
			Click(shipGrid, x, y, button);
			return true;
		}
		if(words.Length != 2 || !int.TryParse(words[1], out number))
			return false;
		if(words[0] == "part" && number >= 0 && number < shipGrid.PartList.Length){
			shipGrid.ChangeActivePart(number);
			Console.WriteLine(shipGrid.PartList[number].Name);
			return true;
		}
		if(words[0] == "level"){
			shipGrid.Level(number);
			return true;
		}
		return false;
	}

	public static void Main(){
		ShipGrid shipGrid = BuildScene();
		PrintScreen(shipGrid);
		string line;
		while((line = Console.ReadLine()) != null){
			if(!RunCommand(shipGrid, line.Split(' ', StringSplitOptions.RemoveEmptyEntries)))
				Console.WriteLine(Commands);
			PrintScreen(shipGrid);
		}
	}
}
