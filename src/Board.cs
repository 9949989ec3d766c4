/*
 * Holds a 6×6 grid of integer piece codes, where 0 marks an empty square, and runs sliding moves,
 * match finding and column collapse on it. canMove finds the first empty square and stores in
 * canMoveCount how many steps a move toward the given position takes. The matching moveTo* method
 * must follow, since it reads that count. chessToCells copies the grid into OneCell records and
 * flood-fills them through CheckRule to collect groups of three or more. getColNum then packs each
 * column's pieces toward row 0 and updates chess, the sprite grid and NullPosIndex.
 */
using UnityEngine;
using System.Collections;

public class Board {
    
    public int[,] chess = new int[6, 6];
    
	/// <summary>
	/// Set only when canMove returns true; a false result keeps the previous value, which a
	/// following moveTo* call would still use.
	/// </summary>
	private int canMoveCount;
	
	/// <summary>
	/// getColNum reads this as the empty square, so getNullIndex or updateNullPos must have run
	/// first.
	/// </summary>
	public PosIndex NullPosIndex;
	
	private OneCell[,] Cells;
	
	private ArrayList canRemoveList;
	
	private int MaxX;
	
	private int MaxY;
	
	private int[] Num;
	
	public Board (int[,] che)
	{
		this.chess=che;
	}
	
	public int getCanMoveCount ()
	{
		return canMoveCount;
	}
	
	public bool canMove (int i, int j, MoveType type)
	{
	    PosIndex pos=new PosIndex();
		pos.i=i;
		pos.j=j;
		return this.canMove(pos,type);
	}
	
	/// <summary>
	/// Accepts only a position in the empty square's row or column, on the side the move type
	/// names. Example: empty at (2,1), pos (2,4) and MOVE_LEFT give canMoveCount 3, while
	/// MOVE_RIGHT with the same pos returns false.
	/// </summary>
	public bool canMove (PosIndex pos, MoveType type)
	{
		PosIndex pi = this.getNullIndex ();
		
		int nowi = pi.i;
		
		int nowj = pi.j;
		
		int i = pos.i;
		
		int j = pos.j;
		
		
		bool result = false;
		
		
		if (type == MoveType.MOVE_LEFT && nowi == i && nowj < j) {
			this.canMoveCount = j - nowj;
			result = true;
		}
		
		
		if (type == MoveType.MOVE_DOWN && nowi < i && nowj == j) {
			
			this.canMoveCount = i - nowi;
			
			result = true;
		}
		
		
		if (type == MoveType.MOVE_UP && nowi > i && nowj == j) {
			
			this.canMoveCount = nowi - i;
			
			result = true;
		}
		
		
		if (type == MoveType.MOVE_RIGHT && nowi == i && nowj > j) {
			
			this.canMoveCount = nowj - j;
			
			result = true;
		}
		
		
		return result;
	}
	
	/// <summary>
	/// Scans row by row and returns the first 0, also storing it in NullPosIndex. On a full board
	/// it returns (0,0) flagged null and leaves NullPosIndex as it was.
	/// </summary>
	public PosIndex getNullIndex ()
	{
		PosIndex index = new PosIndex ();
		
		index.i = 0;
		
		index.j = 0;
		
		index.setIsNull(true);
		
		
		
		for (int i = 0; i < 6; i++) {
			
			
			
			for (int j = 0; j < 6; j++) {
				
				if (this.chess[i, j] == 0) {
					index.i = i;
                    index.j = j;
					this.NullPosIndex = index;
					index.setIsNull(false);
					
					return index;
					
				}
			}
		}
	
		return index;
	}
	
	void Start ()
	{
		
	}
	
	void Update ()
	{
		
	}
	
	 internal void moveToUp (PosIndex posIndex)
	{
		PosIndex pi = this.getNullIndex ();
		
		// Walks the empty square up canMoveCount rows, each step pulling the piece above it down
		// one row, so after a MOVE_UP check the empty square ends on the chosen position.
		for (int i = 0; i < this.canMoveCount; i++) {
			this.chess [pi.i, pi.j] = this.chess [pi.i - 1, pi.j];
			
			this.chess [pi.i - 1, pi.j] = 0;
			
			pi.i--;
		}
		
		this.updateNullPos ();
		
	}
	
	internal void moveToDown (PosIndex posIndex)
	{
		PosIndex pi = this.getNullIndex ();
		
		for (int i = 0; i < this.canMoveCount; i++) {
			
			this.chess [pi.i, pi.j] = this.chess [pi.i + 1, pi.j];
			
			this.chess [pi.i + 1, pi.j] = 0;
			
			pi.i++;
		}
		
		this.updateNullPos ();
	}
	
	internal void moveToRight (PosIndex posIndex)
	{
		PosIndex pi = this.getNullIndex ();
		
		for (int i = 0; i < this.canMoveCount; i++) {
			
			this.chess [pi.i, pi.j] = this.chess [pi.i, pi.j - 1];
			
			this.chess [pi.i, pi.j - 1] = 0;
			
			pi.j--;
		}
		
		this.updateNullPos ();
	}
	
	
	internal void moveToLeft (PosIndex posIndex)
	{
		PosIndex pi = this.getNullIndex ();
		
		// Example: a row 0,a,b,c with canMoveCount 2 becomes a,b,0,c, since each piece between the
		// empty square and the chosen one shifts one column left.
		for (int i = 0; i < this.canMoveCount; i++) {
			
			this.chess [pi.i, pi.j] = this.chess [pi.i, pi.j + 1];
			
			this.chess [pi.i, pi.j + 1] = 0;
			
			pi.j++;
		}
		
		this.updateNullPos ();
	}
	/// <summary>
	///  更新NullPosIndex的值
	/// </summary>
	private void updateNullPos(){
		this.NullPosIndex = this.getNullIndex ();
	}
	public void removeWithIndex (int x, int y)
	{
		chess [x, y] = 0;
	}
	
	public void removeWithIndex (PosIndex index)
	{
		removeWithIndex (index.i, index.j);
	}
	
	public ArrayList chessToCells ()
	{
		// Cells and canRemoveList are rebuilt on each call, so visit flags and groups from earlier
		// calls are dropped.
		this.Cells = new OneCell[6, 6];
		
		this.canRemoveList = new ArrayList ();
		
		// These are the last valid indexes; checkMapForFour uses them to keep neighbour lookups on
		// the board.
		this.MaxX = 5;
		
		this.MaxY = 5;
		
		

		
		for (int i = 0; i < 6; i++) {
			
			for (int j = 0; j < 6; j++) {
				
				OneCell temp = new OneCell ();
				
				temp.cellx = i;
				
				temp.celly = j;
				
				temp.cellType = (CellType)this.chess[i, j];
				
				temp.checkFlag = 0;
				
				this.Cells [i, j] = temp;
				
			}
		}
		
		
		for(int i=0;i<6;i++){
			for(int j=0;j<6;j++){
		        
				// A null list starts a new group, and cells already reached by an earlier fill
				// return at once, so each cell joins at most one group.
				this.checkMapForFour(Cells[i,j],null);
				
				
				
			}
		}
		return this.canRemoveList;
	}
	
	/// <summary>
	/// 检测四方，中心偏旁格子，已经被检查过的格子将不再被检查
	///				  
	///				   fromUp  
	///				fromLeft  x  fromRight
	///				   fromDown
	/// </summary>
	/// <param name="cell">
	/// A <see cref="OneCell"/>
	/// </param>
	public void checkMapForFour (OneCell cell,CheckCellList CList)
	{
		
		
		// The recursion stops here, because neighbours are tested before this flag is read.
		if(cell.checkFlag>=1){
			return;
		}
		
		
		
			if(CList==null){
				CList = new CheckCellList();
				
				CList.cellType=cell.cellType;
				
				CList.fx=cell.cellx;
				
				CList.fy=cell.celly;
				
				CList.count = 1;
			}else{
				CList.count++;
			}
			
			CList.Add(cell);
		
			cell.checkFlag++;
		
		
			// A group is registered once it reaches three cells, and Contains stops it being added
			// again. Because it is the same list object, the stored entry ends up holding the
			// whole group.
			if(CList.Count>=3&&CList.cellType!=CellType.CELL_TYPE_NULL&&!this.canRemoveList.Contains(CList)){
				this.canRemoveList.Add(CList);
			}
		
		
			// CheckRule.check decides whether the fill crosses to a neighbour and may rewrite
			// CList.cellType, even for a neighbour already visited. Neighbours are tried in the
			// order x+1, x-1, y+1, y-1.
			if(cell.cellx<this.MaxX&&CheckRule.check(cell.cellType,this.Cells[cell.cellx+1,cell.celly].cellType,CList)){
			  
				this.checkMapForFour(this.Cells[cell.cellx+1,cell.celly],CList);
				
			}
			if(cell.cellx>0&&CheckRule.check(cell.cellType,this.Cells[cell.cellx-1,cell.celly].cellType,CList)){
				
			
				this.checkMapForFour(this.Cells[cell.cellx-1,cell.celly],CList);
				
			}
			if(cell.celly<this.MaxY&&CheckRule.check(cell.cellType,this.Cells[cell.cellx,cell.celly+1].cellType,CList)){
				
				this.checkMapForFour(this.Cells[cell.cellx,cell.celly+1],CList);
				
			}
			if(cell.celly>0&&CheckRule.check(cell.cellType,this.Cells[cell.cellx,cell.celly-1].cellType,CList)){
				
				this.checkMapForFour(this.Cells[cell.cellx,cell.celly-1],CList);
				
			}
	}
	
	/// <summary>
	/// num counts the zeros passed so far in column j, and each later nonzero piece moves num rows
	/// lower. Example: a column A,0,0,B,C,D sends B, C and D to rows 1 to 3 and sets Num[j] to 2.
	/// Each move is added to list as a OneCell with start, end and sprite.
	/// </summary>
	public int[] getColNum (ArrayList list, tk2dSprite[,] cells,Vector3[,] poses)
	{
		
		
		this.Num = new int[6];
		
		int nullI=this.NullPosIndex.i;
		
		int nullJ=this.NullPosIndex.j;
		
		for(int j=0;j<6;j++){
			int num=0;
			
		    for(int i=0;i<6;i++){
				
				// The empty square is not counted as a gap; it drops by num like a piece, and
				// NullPosIndex moves with it.
				if(i==nullI&&j==nullJ){
					
					cells[i-num,j]=null;
					
					this.chess[i-num,j]=0;
					
					this.NullPosIndex.i=i-num;
					
					this.NullPosIndex.j=j;
					
					continue;
				}
				
				if(this.chess[i,j]!=0&&num!=0){
				
				
				    Vector3 now = poses[i,j];
					
					Vector3 down = poses[i-num,j];
					
					OneCell temp=new OneCell();
					
					temp.ux=now.x;
					
					temp.uy=now.y;
					
					temp.cellType=(CellType)this.chess[i,j];
					
					temp.obj=cells[i,j];
					
					cells[i,j]=null;
					
					temp.endPos=down;
					
					temp.MoveDown=true;
					
					list.Add(temp);
					
					cells[i-num,j]=temp.obj;
					
		
					// Each moved sprite must carry a Cell component, whose stored index is updated
					// to the new row.
					Cell cell=(Cell)cells[i-num,j].GetComponent("Cell");
					
					cell.setPosIndex(i-num,j);
					
                    this.chess [i-num,j]=(int)temp.cellType;
					
				}
				
				if(this.chess[i,j]==0){
				   num++;
				}
			}
			
			Num[j]=num;
		}
		return this.Num;
    }
}
