/*
 * Holds one grid cell's indices, position, type and sprite, and slides the sprite down toward
 * endPos. Each updatePos call lowers uy by 10 while MoveDown is set, clamps it at endPos.y, moves
 * the sprite, and returns whether the cell is still falling.
 */
using UnityEngine;

public class OneCell : Object {
	public int cellx;
	public int celly;
	public float ux;
	public float uy;
	public CellType cellType;
	public int checkFlag;
	public tk2dSprite obj;
	public Vector3 endPos;
	public bool MoveDown;

	public OneCell(){

	}

	public void setObjCanMoveTo(Vector3 pos){

		Cell cell = (Cell)obj.GetComponent ("Cell");

		cell.setCanMoveTo (pos);
	}

	public bool updatePos(){
		float y = 10;
		// Example: uy 35 and endPos.y 10 give 25, then 15, then 5, which clamps to 10, so the
		// third call returns false.
		if (uy > endPos.y && MoveDown) {
			uy -= y;
			if(uy <= endPos.y){
				uy = endPos.y;
				MoveDown = false;
			}


				obj.transform.position = new Vector3(ux,uy,endPos.z);

		}else{
			// If MoveDown is off or the cell is already at or below endPos.y, it snaps to endPos.y
			// at once.
			uy = endPos.y;
			MoveDown = false;

				obj.transform.position = new Vector3(ux,uy,endPos.z);

			
		}
		return MoveDown;
	}

}
