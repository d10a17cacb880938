/*
 * Maps a flat list of cells onto a 9×9 grid and answers grid queries for the game. Awake must run
 * before any other call, since it fills myCells and gives each cell its own row and column.
 * InitializeMe then resets every cell and sets the start. SetMyFinalCell stores the exit
 * coordinates that the final-cell methods read. TryMove turns a move code into a destination and
 * records the chosen cell in lastPlayerMovePosition for GetLastPlayerMovePosition.
 */
using UnityEngine;

/// <summary>
/// A 9×9 grid built from a flat serialized array, plus the move resolution rules.
/// </summary>
public class Matrix : MonoBehaviour
{

    public const int numberOfCell = 9;
    public Cell[] cellArray;
    /// <summary>
    /// Allocated here but filled only in Awake; until then every entry is null.
    /// </summary>
    public Cell[,] myCells = new Cell[numberOfCell, numberOfCell];
    public int startRow, startColumn;
    public int endRow, endColumn;
    /// <summary>
    /// Set only by InitializeMe, so GetIsOnEndingCell fails if it is called first.
    /// </summary>
    Cell currentCell;

    /// <summary>
    /// Scratch values for TryMove, overwritten on every call.
    /// </summary>
    int tempRow, tempColumn;

    Cell tempCell;
    /// <summary>
    /// x holds the row and y the column, not screen coordinates.
    /// </summary>
    public Vector2 lastPlayerMovePosition = new Vector2();

    private void Awake()
    {
        for (int row = 0; row < numberOfCell; row++)
        {
            for (int column = 0; column < numberOfCell; column++)
            {
                // cellArray must hold 81 cells in row-major order: row 2, column 3 is element 21.
                myCells[row, column] = cellArray[(row * numberOfCell) + column];
                myCells[row, column].myRow = row;
                myCells[row, column].myColumn = column;
            }
        }

    }

    public void InitializeMe(int startRow, int startColumn)
    {
        foreach (Cell cell in myCells)
        {
            cell.ResetMe();
        }

        this.startRow = startRow;
        this.startColumn = startColumn;
        currentCell = myCells[this.startRow, this.startColumn];
    }

    public void SetMyFinalCell(int endRow, int endColumn)
    {
        this.endRow = endRow;
        this.endColumn = endColumn;
        Debug.Log(endRow + "   " + endColumn);
        
    }

    public bool GetFinalCellRevealed()
    {

        // endRow and endColumn stay at 0,0 until SetMyFinalCell runs.
        return myCells[endRow, endColumn].revealed;
    }
    public void EnableFinalCell()
    {
        myCells[endRow, endColumn].EnableFinalSprite();
    }
    public void DisableFinalCell()
    {
        myCells[endRow, endColumn].DisableFinalSprite();
    }

    public Transform GetCellTransform(int row,int column)
    {
        return myCells[row, column].myTransform;
    }

    public bool CheckIfFinalByIndex(int row,int column)
    {
        return myCells[row, column].isFinal;

    }

    /// <summary>
    /// Returns the destination transform and records the resulting cell in lastPlayerMovePosition;
    /// when the way is blocked or off-grid the character stays put.
    /// </summary>
    public Transform TryMove(int currentRow,int currentColumn ,int type,bool isLast)
    {

        try
        {
            // An invalid move code throws IndexOutOfRangeException here and is handled the same
            // way as an off-grid move.
            tempRow = currentRow + MoveManager.myMoves[type].rowMove;
            tempColumn = currentColumn + MoveManager.myMoves[type].columnMove;

            // Indices outside 0 to 8 throw here and are caught below: from (0,3), code 1 gives row
            // -1, so (0,3) is recorded and returned.
            tempCell = myCells[tempRow, tempColumn];

            if (!tempCell.isBlocked)
            {
                lastPlayerMovePosition.x = tempRow;
                lastPlayerMovePosition.y = tempColumn;
            }
            else
            {
                lastPlayerMovePosition.x = currentRow;
                lastPlayerMovePosition.y = currentColumn;
                return myCells[currentRow, currentColumn].myTransform;
            }

            return tempCell.myTransform;
        }
        catch (System.IndexOutOfRangeException)
        {
            lastPlayerMovePosition.x = currentRow;
            lastPlayerMovePosition.y = currentColumn;
            return myCells[currentRow, currentColumn].myTransform;
        }
    }

    public Vector2 GetLastPlayerMovePosition()
    {
        return lastPlayerMovePosition;
    }

    /// <summary>
    /// Reads the start cell set by InitializeMe, not a character's position.
    /// </summary>
    public bool GetIsOnEndingCell()
    {
        return currentCell.isFinal;
    }


}
