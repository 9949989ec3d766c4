/*
 * A board piece component that keeps its grid index, type and sprite. Once setCanMoveTo gives it a
 * target, Update glides it there, destroys its object and sends removeObjectCallBack to the first
 * object tagged GameBoard.
 */
using UnityEngine;

public class Cell : MonoBehaviour {
	
	public Vector3 Postion;
	
	public CellType Type;
	
	public tk2dSprite cellObject;
	
	public PosIndex posIndex;
	
	public int index_i;
	
	public int index_j;
	
	public bool canMoveTo;
	
	public bool canRemove;
	
	public Vector3 moveTo;
	
	public const int Speed = 10;
	
	public Cell(){
		
	}
	
	public Cell(Vector3 pos,CellType type,tk2dSprite obj){
		this.Postion = pos;
		this.Type = type;
		this.cellObject = obj;
		this.posIndex=new PosIndex();
	}
	
	public void setPostion(Vector3 pos){
		this.Postion = pos;
	}
	
	public Vector3 getPostion(){
		return this.Postion;
	}
	
	public void setCellType(CellType type){
		this.Type = type;
	}
	
	public CellType getCellType(){
		return this.Type;
	}
	public void setObject(tk2dSprite Obj){
		this.cellObject = Obj;
	}
	
	public tk2dSprite getObject(){
		return this.cellObject;
	}
     /// <summary>
     /// Keeps posIndex and the index_i and index_j copies in step, and creates posIndex if it is
     /// absent.
     /// </summary>
     public void setPosIndex(int i,int j){
		
		if(this.posIndex==null){
			this.posIndex=new PosIndex();
		}
		
		this.posIndex.i=i;
		
		this.posIndex.j=j;
		
		this.index_i=i;
		
		this.index_j=j;
		
	}
	
     public void setCanMoveTo(Vector3 pos){
		this.moveTo=pos;
		
		this.canMoveTo=true;
		
	}
	
	void Start ()
	{
		// Records the starting world position and clears both flags, so the piece moves only after
		// setCanMoveTo.
		this.setPostion (this.transform.position);
		
		this.canMoveTo=false;
		
		this.canRemove=false;
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Lerp by deltaTime*Speed closes part of the remaining distance each frame. The object is
		// destroyed once it is within 1 unit and never exactly reaches moveTo.
		if(this.canMoveTo){
			
			this.transform.position = Vector3.Lerp (this.transform.position, this.moveTo, Time.deltaTime * Speed);
			
			float distance = Vector3.Distance (this.transform.position, this.moveTo);
			
			if (distance < 1f) {

				GameObject.Destroy (this.transform.gameObject);
				
				this.canMoveTo=false;
				
				// At least one GameBoard-tagged object must exist, because index 0 is read without
				// a check; only that first object is notified.
				GameObject[] gameBoards = GameObject.FindGameObjectsWithTag("GameBoard"); 
				 
				gameBoards[0].SendMessage("removeObjectCallBack",gameBoards[0]);
			}
		}
	}
	
}
