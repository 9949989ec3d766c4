/*
 * One connected group from the flood fill, with its combined type and first cell.
 */
using System.Collections;
public class CheckCellList : ArrayList
{
	public CellType cellType;
	
	public int fx;
	
	public int fy;
	
	public int count;
	
	public CheckCellList():base(){
		
	}
}
