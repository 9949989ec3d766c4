/*
 * Exercises the puzzle board's rules on a 6x6 grid of integer tile codes, where 0 marks the empty
 * slot. Each test builds a Board straight from an array, calls its sliding, grouping or gravity
 * methods, then checks that same array and NullPosIndex, so the tests expect Board to change the
 * passed array in place. CheckRule is tested as pure functions for pairing and rewards, and
 * PlayerPrefsX for saving and loading arrays. Parallelization is off for the whole assembly, so
 * tests touching shared PlayerPrefs and scene objects run one at a time.
 */
using System.Collections;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class RuleTests
{
	// Each cell numbered 1..36 in row order, but for the empty slot at (2,1).
	static Board Numbered()
	{
		int[,] chess = new int[6, 6];
		for (int i = 0; i < 6; i++) for (int j = 0; j < 6; j++) chess[i, j] = i * 6 + j + 1;
		chess[2, 1] = 0;
		return new Board(chess);
	}

	/// <summary>
	/// Each case picks a tile on the row or column of the slot at (2,1). count is how many tiles
	/// lie from it up to the slot: for example, (2,4) moving left covers columns 4, 3 and 2. di and
	/// dj give the single step the picked tile travels.
	/// </summary>
	[Theory]
	[InlineData(2, 4, MoveType.MOVE_LEFT, 3, 0, -1)]
	[InlineData(0, 1, MoveType.MOVE_UP, 2, 1, 0)]
	[InlineData(5, 1, MoveType.MOVE_DOWN, 3, -1, 0)]
	[InlineData(2, 0, MoveType.MOVE_RIGHT, 1, 0, 1)]
	public void OnlyATileOnTheSlotsLineMovesTowardItAndTheLineShifts(int i, int j, MoveType type, int count, int di, int dj)
	{
		Board board = Numbered();
		// (3,3) shares neither row nor column with the slot, so no direction is allowed.
		Assert.False(board.canMove(3, 3, type));
		// type % 4 + 1 always differs from type, so a wrong direction must be refused even on the
		// right line.
		Assert.False(board.canMove(i, j, (MoveType)((int)type % 4 + 1)));
		Assert.True(board.canMove(i, j, type));
		Assert.Equal(count, board.getCanMoveCount());
		int picked = board.chess[i, j];
		// The move methods get null and act on the tile and direction chosen by the preceding
		// canMove call.
		if (type == MoveType.MOVE_LEFT) board.moveToLeft(null);
		if (type == MoveType.MOVE_UP) board.moveToUp(null);
		if (type == MoveType.MOVE_DOWN) board.moveToDown(null);
		if (type == MoveType.MOVE_RIGHT) board.moveToRight(null);
		Assert.Equal(picked, board.chess[i + di, j + dj]);
		Assert.Equal(0, board.chess[i, j]);
		// The slot moves to where the picked tile stood, and the line's tile beside (2,1) fills
		// the old slot.
		Assert.Equal((i, j), (board.NullPosIndex.i, board.NullPosIndex.j));
		Assert.NotEqual(0, board.chess[2, 1]);
	}

	[Fact]
	public void ChessToCellsGroupsThreeOrMoreThatPairAndResultInATile()
	{
		int[,] chess = new int[6, 6];
		for (int i = 0; i < 6; i++) for (int j = 0; j < 6; j++) chess[i, j] = 99;
		// Filler 99 never groups. The 1s form an L of three, the 2s a row of four, the 6s only a
		// pair and the 5s a row of three.
		chess[0, 0] = chess[1, 0] = chess[1, 1] = 1;
		chess[3, 0] = chess[3, 1] = chess[3, 2] = chess[3, 3] = 2;
		chess[5, 0] = chess[5, 1] = 6;
		chess[5, 3] = chess[5, 4] = chess[5, 5] = 5;
		chess[0, 5] = 0;
		ArrayList groups = new Board(chess).chessToCells();
		// Only the 1s and 2s are returned: the pair of 6s is left out, and so are three 5s, so
		// size alone does not make a group.
		Assert.Equal(2, groups.Count);
		CheckCellList mu1 = (CheckCellList)groups[0], mu2 = (CheckCellList)groups[1];
		// Three 1s yield MU2 and four 2s yield MU3; fx and fy report (0,0), the group's first cell
		// in row order.
		Assert.Equal((3, CellType.CELL_TYPE_MU2, 0, 0), (mu1.Count, mu1.cellType, mu1.fx, mu1.fy));
		Assert.Equal((4, CellType.CELL_TYPE_MU3), (mu2.Count, mu2.cellType));
	}

	[Fact]
	public void GetColNumDropsTilesOverGapsAndCarriesTheEmptySlot()
	{
		int[,] chess = new int[6, 6];
		for (int i = 0; i < 6; i++) for (int j = 0; j < 6; j++) chess[i, j] = 99;
		// Rows 0 and 1 of column 0 are empty under tiles 2 to 5, each with a sprite, and the slot
		// is declared at (1,0).
		chess[0, 0] = chess[1, 0] = 0;
		tk2dSprite[,] cells = new tk2dSprite[6, 6];
		for (int i = 2; i < 6; i++)
		{
			chess[i, 0] = i;
			cells[i, 0] = (tk2dSprite)Object.Instantiate(Resources.Load("Prefabs/item/pre_mu1", typeof(tk2dSprite)), Vector3.zero, Quaternion.identity);
		}
		Board board = new Board(chess);
		board.NullPosIndex = new PosIndex(1, 0);
		ArrayList moves = new ArrayList();
		// Column 0 reports 1 and the others 0. Each tile drops one row toward index 0, adding one
		// entry to moves per tile, while the slot is carried to (0,0) with no sprite.
		Assert.Equal(new[] { 1, 0, 0, 0, 0, 0 }, board.getColNum(moves, cells, Game.poses));
		Assert.Equal((0, 0), (board.NullPosIndex.i, board.NullPosIndex.j));
		Assert.Equal(new[] { 0, 2, 3, 4, 5 }, new[] { chess[0, 0], chess[1, 0], chess[2, 0], chess[3, 0], chess[4, 0] });
		Assert.Equal(4, moves.Count);
		// The sprite from row 2 now sits at row 1, and its Cell records the new row.
		Assert.Equal(1, cells[1, 0].GetComponent<Cell>().index_i);
		Assert.Null(cells[0, 0]);
	}

	[Fact]
	public void CheckPairsInEitherOrderAndNeverDowngradesFromMs1Up()
	{
		// The list's current type matters: S5 with MU5, in either order, sets it to MS1.
		CheckCellList list = new CheckCellList { cellType = CellType.CELL_TYPE_S5 };
		Assert.True(CheckRule.check(CellType.CELL_TYPE_S5, CellType.CELL_TYPE_MU5, list));
		Assert.Equal(CellType.CELL_TYPE_MS1, list.cellType);
		list.cellType = CellType.CELL_TYPE_MU5;
		Assert.True(CheckRule.check(CellType.CELL_TYPE_MU5, CellType.CELL_TYPE_S5, list));
		Assert.Equal(CellType.CELL_TYPE_MS1, list.cellType);
		// Once the list holds MS1, another MU5 pair leaves it there, but from MU5 the same pair
		// clears it to NULL.
		Assert.True(CheckRule.check(CellType.CELL_TYPE_MU5, CellType.CELL_TYPE_MU5, list));
		Assert.Equal(CellType.CELL_TYPE_MS1, list.cellType);
		list.cellType = CellType.CELL_TYPE_MU5;
		Assert.True(CheckRule.check(CellType.CELL_TYPE_MU5, CellType.CELL_TYPE_MU5, list));
		Assert.Equal(CellType.CELL_TYPE_NULL, list.cellType);
		Assert.False(CheckRule.check(CellType.CELL_TYPE_MU1, CellType.CELL_TYPE_MU2, list));
		Assert.False(CheckRule.check(CellType.CELL_TYPE_STREN, CellType.CELL_TYPE_STREN, list));
	}

	/// <summary>
	/// Rewards double for each cell past three and stop at five. MU1 gives 1 at three and 4 at
	/// five. MS1 gives 6 and 300 at three, so four gives 12 and 600, and eight matches five's 24
	/// and 1200. REN gives one zhanche even at nine.
	/// </summary>
	[Theory]
	[InlineData(CellType.CELL_TYPE_MU1, 3, 1, 0, 0, 0)]
	[InlineData(CellType.CELL_TYPE_MU1, 5, 4, 0, 0, 0)]
	[InlineData(CellType.CELL_TYPE_MS1, 4, 12, 600, 0, 0)]
	[InlineData(CellType.CELL_TYPE_MS1, 8, 24, 1200, 0, 0)]
	[InlineData(CellType.CELL_TYPE_MS2, 5, 48, 2400, 0, 0)]
	[InlineData(CellType.CELL_TYPE_SHUIJING, 3, 10, 20, 0, 0)]
	[InlineData(CellType.CELL_TYPE_STREN, 4, 0, 0, 0, 2)]
	[InlineData(CellType.CELL_TYPE_REN, 9, 0, 0, 1, 0)]
	[InlineData(CellType.CELL_TYPE_S3, 5, 0, 0, 0, 0)]
	public void CheckOrderDoublesEachCellBeyondThreeUpToFive(CellType type, int count, int rema, int zhuan, int zhanche, int killsr)
	{
		RuleOrder order = CheckRule.checkOrder(count, type);
		Assert.Equal((rema, zhuan, zhanche, killsr), (order.rema, order.zhuan, order.zhanche, order.killsr));
	}

	[Fact]
	public void PlayerPrefsXRoundTripsEachArrayKind()
	{
		// Clearing everything first leaves each "none" key absent.
		PlayerPrefs.DeleteAll();
		int[,] board = new int[6, 6];
		board[5, 4] = 99;
		PlayerPrefsX.SetIntArray("board", 6, board);
		Assert.Equal(board, PlayerPrefsX.GetIntArray("board", 6));
		PlayerPrefsX.SetIntArray("ints", 3, -4);
		Assert.Equal(new[] { 3, -4 }, PlayerPrefsX.GetIntArray("ints"));
		PlayerPrefsX.SetBoolArray("bools", true, false);
		Assert.Equal(new[] { true, false }, PlayerPrefsX.GetBoolArray("bools"));
		PlayerPrefsX.SetFloatArray("floats", 1.5f, -2f);
		Assert.Equal(new[] { 1.5f, -2f }, PlayerPrefsX.GetFloatArray("floats"));
		PlayerPrefsX.SetVector3("v", new Vector3(1f, 2f, 3f));
		Assert.Equal(new Vector3(1f, 2f, 3f), PlayerPrefsX.GetVector3("v"));
		PlayerPrefsX.SetStringArray("strings", "a b", "c");
		Assert.Equal(new[] { "a b", "c" }, PlayerPrefsX.GetStringArray("strings"));
		// A missing key yields the default repeated to the given length, or Vector3.zero, and
		// SetIntArray with no values returns false.
		Assert.Equal(new[] { 7, 7 }, PlayerPrefsX.GetIntArray("none", 7, 2));
		Assert.Equal(Vector3.zero, PlayerPrefsX.GetVector3("none"));
		Assert.False(PlayerPrefsX.SetIntArray("empty"));
		// A missing board comes back as a 0x0 array, not 6x6.
		Assert.Equal(new int[0, 0], PlayerPrefsX.GetIntArray("none", 6));
	}
}
