/*
 * One row of three square states, all starting as Non.
 */
using UnityEngine;

public class SquareRow
{
	public SquareRow()
	{
		this.Squares = new SquareState[3];
		for (int i = 0; i < 3; i++)
		{
			this.Squares[i] = SquareState.Non;
		}
	}

	public int rowIndex;

	public SquareState[] Squares;
}
