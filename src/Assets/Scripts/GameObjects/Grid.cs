/*
 * Holds a 7 by 7 board of cells plus one hidden spawn row above it, with a parallel array of chip
 * objects that callers place and remove by column and row. Awake builds the cells and one respawn
 * point per column. The neighbour helpers return board positions around, beside, along or randomly
 * away from a given position, bounded to the visible rows. A per-column counter, bufferContains,
 * is kept for callers to raise, lower and clear.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Grid : MonoBehaviour
{
	public const int COL_COUNT = 7;

	public const int ROW_COUNT = 7;

	public const int SPAWN_COUNT = 1;

	public const float SEPARATOR = 2f;

	/// <summary>
	/// The arrays are sized ROW_COUNT + SPAWN_COUNT, so row index 7 exists as the spawn row above
	/// the board.
	/// </summary>
	private ChipObject[,] chipObjects = new ChipObject[COL_COUNT, ROW_COUNT + SPAWN_COUNT];

	private Cell[,] cells = new Cell[COL_COUNT, ROW_COUNT + SPAWN_COUNT];

	private Vector3[] respawnPositions = new Vector3[COL_COUNT];

	private int[] bufferContains = new int[COL_COUNT];

	private bool isSelectCells = true;

	private void Awake()
	{
		Vector3 position = Vector3.zero;
		for (int i = 0; i < COL_COUNT; i++)
		{
			for (int j = 0; j < ROW_COUNT + SPAWN_COUNT; j++)
			{
				// Cells are 64 units wide with a 2-unit gap, placed at the centre of their slot:
				// column 0 sits at x 32, column 1 at 98 and column 6 at 428. Rows use the same
				// formula, which puts spawn row 7 at y 494.
				position.x = (i + 1) * 64f - 32f + SEPARATOR * i;
				position.y = (j + 1) * 64f - 32f + SEPARATOR * j;
				position.z = 0f;
				Cell cell = new GameObject("Cell " + i + "-" + j).AddComponent<Cell>();
				cell.transform.parent = base.transform;
				cell.Initialize(position, new Pos2(i, j));
				cells[i, j] = cell;
			}
		}
		for (int k = 0; k < COL_COUNT; k++)
		{
			position.x = (k + 1) * 64f - 32f + SEPARATOR * k;
			// Respawn points sit at y 600, above the spawn row and in line with each column. The
			// spawn row's cells are deactivated so they stay hidden.
			position.y = 600f;
			position.z = 0f;
			respawnPositions[k] = position;
			cells[k, ROW_COUNT].gameObject.SetActive(false);
		}
		// isSelectCells starts true, so this first call really runs UnSelect on every cell.
		UnSelectCells();
	}

	public void SelectCells()
	{
		// The flag turns repeated calls into no-ops until the opposite method runs.
		if (!isSelectCells)
		{
			for (int i = 0; i < COL_COUNT; i++)
			{
				for (int j = 0; j < ROW_COUNT + SPAWN_COUNT; j++)
				{
					cells[i, j].Select();
				}
			}
			isSelectCells = true;
		}
	}

	public void UnSelectCells()
	{
		if (isSelectCells)
		{
			for (int i = 0; i < COL_COUNT; i++)
			{
				for (int j = 0; j < ROW_COUNT + SPAWN_COUNT; j++)
				{
					cells[i, j].UnSelect();
				}
			}
			isSelectCells = false;
		}
	}

	public Vector3 GetCellLocalPosition(Pos2 pos)
	{
		return GetCellLocalPosition(pos.x, pos.y);
	}

	public Vector3 GetCellLocalPosition(int col, int row)
	{
		return cells[col, row].transform.localPosition;
	}

	public Vector3 GetCellPosition(Pos2 pos)
	{
		return GetCellPosition(pos.x, pos.y);
	}

	public Vector3 GetCellPosition(int col, int row)
	{
		return cells[col, row].transform.position;
	}

	public Vector3 GetCenterPosition()
	{
		// (3,3) is the middle cell of the 7 by 7 board.
		return GetCellPosition(3, 3);
	}

	public void SetChipObject(ChipObject value, Pos2 pos)
	{
		SetChipObject(value, pos.x, pos.y);
	}

	public void SetChipObject(ChipObject value, int col, int row)
	{
		chipObjects[col, row] = value;
	}

	public ChipObject GetChipObject(Pos2 pos)
	{
		return GetChipObject(pos.x, pos.y);
	}

	public ChipObject GetChipObject(int col, int row)
	{
		return chipObjects[col, row];
	}

	public void DestroyChipObjects()
	{
		for (int i = 0; i < COL_COUNT; i++)
		{
			for (int j = 0; j < ROW_COUNT + SPAWN_COUNT; j++)
			{
				DestroyChipObject(i, j);
			}
		}
	}

	public void DestroyChipObject(Pos2 pos)
	{
		DestroyChipObject(pos.x, pos.y);
	}

	public void DestroyChipObject(int col, int row)
	{
		// An empty slot is tolerated, and the slot is cleared either way.
		ChipObject chipObject = chipObjects[col, row];
		if (chipObject != null)
		{
			chipObject.Destroy();
		}
		chipObjects[col, row] = null;
	}

	public Vector3 GetRespawnPosition(int col)
	{
		return respawnPositions[col];
	}

	public void AddBufferContains(int col)
	{
		bufferContains[col]++;
	}

	public void RemoveBufferContains(int col)
	{
		bufferContains[col]--;
	}

	public int GetBufferContains(int col)
	{
		return bufferContains[col];
	}

	public int[] GetBufferContains()
	{
		// Returns the live array, not a copy, so a caller's writes change the grid's counts.
		return bufferContains;
	}

	public void ClearBufferContains()
	{
		// A new array is allocated, so an array obtained earlier from GetBufferContains() keeps
		// its old counts.
		bufferContains = new int[COL_COUNT];
	}

	public bool IsBeside(Pos2 pos1, Pos2 pos2)
	{
		// True when the positions differ by at most one on each axis. That includes diagonal
		// neighbours and the same position.
		if (Mathf.Abs(pos1.x - pos2.x) <= 1 && Mathf.Abs(pos1.y - pos2.y) <= 1)
		{
			return true;
		}
		return false;
	}

	public List<Pos2> GetPosAround(List<Pos2> posList)
	{
		List<Pos2> list = new List<Pos2>();
		for (int i = 0; i < posList.Count; i++)
		{
			list.AddRange(GetPosAround(posList[i]));
		}
		// Neighbours of all positions are merged, duplicates are dropped and the input positions
		// are removed, which leaves the ring around the group.
		return list.Distinct().Except(posList).ToList();
	}

	public List<Pos2> GetPosAround(Pos2 pos)
	{
		List<Pos2> list = GetPosSide(pos);
		Pos2 item = pos;
		item.x++;
		item.y++;
		// The bounds use ROW_COUNT, so the spawn row is never returned as a neighbour.
		if (item.x < COL_COUNT && item.y < ROW_COUNT)
		{
			list.Add(item);
		}
		item = pos;
		item.x++;
		item.y--;
		if (item.x < COL_COUNT && item.y >= 0)
		{
			list.Add(item);
		}
		item = pos;
		item.x--;
		item.y++;
		if (item.x >= 0 && item.y < ROW_COUNT)
		{
			list.Add(item);
		}
		item = pos;
		item.x--;
		item.y--;
		if (item.x >= 0 && item.y >= 0)
		{
			list.Add(item);
		}
		return list;
	}

	public List<Pos2> GetPosSide(List<Pos2> posList)
	{
		List<Pos2> list = new List<Pos2>();
		for (int i = 0; i < posList.Count; i++)
		{
			list.AddRange(GetPosSide(posList[i]));
		}
		return list.Distinct().Except(posList).ToList();
	}

	public List<Pos2> GetPosSide(Pos2 pos)
	{
		List<Pos2> list = new List<Pos2>();
		Pos2 item = pos;
		item.x++;
		if (item.x < COL_COUNT)
		{
			list.Add(item);
		}
		item = pos;
		item.x--;
		if (item.x >= 0)
		{
			list.Add(item);
		}
		item = pos;
		item.y++;
		if (item.y < ROW_COUNT)
		{
			list.Add(item);
		}
		item = pos;
		item.y--;
		if (item.y >= 0)
		{
			list.Add(item);
		}
		return list;
	}

	public List<Pos2> GetPosRow(Pos2 pos)
	{
		List<Pos2> list = new List<Pos2>();
		for (int i = 0; i < COL_COUNT; i++)
		{
			list.Add(new Pos2(i, pos.y));
		}
		// Every cell in pos's row except pos itself, which makes six positions.
		list.Remove(pos);
		return list;
	}

	public List<Pos2> GetPosRandom(Pos2 pos)
	{
		List<Pos2> list = new List<Pos2>();
		// Ten random draws over the visible board. Pos and repeats are removed, so up to ten
		// positions come back, possibly fewer.
		for (int i = 0; i < 10; i++)
		{
			list.Add(new Pos2(Random.Range(0, COL_COUNT), Random.Range(0, ROW_COUNT)));
		}
		list.RemoveAll(p => p == pos);
		return list.Distinct().ToList();
	}
}
