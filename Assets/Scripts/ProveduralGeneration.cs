/*
 * Builds a level on a Matrix: it sets the start cell, places a portal far enough from it, then
 * scatters obstacles that avoid a guaranteed path from start to portal. The portal must be chosen
 * before the obstacles, because the safe path walks toward endingPosition. Positions are stored as
 * Vector2, with x as the row and y as the column.
 */
using System.Collections.Generic;
using UnityEngine;

public class ProveduralGeneration
{

    Vector2 startingPosition,endingPosition;

    int portalMinDistance = 4;
    int numberOfObstacle = 15;
    public void generateLevel(Matrix matrix, int row, int column)
    {

        matrix.InitializeMe(row, column);
        startingPosition = new Vector2(row, column);

        generateField(matrix);
    }

    public void generateLevel(Matrix matrix)
    {

        // The grid size is read from myCells before InitializeMe, so the cell array must already
        // exist.
        int row = UnityEngine.Random.Range(0, matrix.myCells.GetLength(0));
        int column = UnityEngine.Random.Range(0, matrix.myCells.GetLength(1));

        matrix.InitializeMe(row, column);
        startingPosition = new Vector2(row, column);
        generateField(matrix);
    }

    void generateField(Matrix matrix)
    {

        generatePortal(matrix);
        generateObstacles(matrix);


    }

    void generatePortal(Matrix matrix)
    {

        endingPosition.x = startingPosition.x;
        endingPosition.y = startingPosition.y;

        // The end starts equal to the start, where both distances are 0, so at least one random
        // draw always happens.
        while (!distanceCorrect(endingPosition.x,endingPosition.y))
        {
            endingPosition.x = UnityEngine.Random.Range(0, matrix.myCells.GetLength(0));
            endingPosition.y = UnityEngine.Random.Range(0, matrix.myCells.GetLength(1));
        }

        matrix.SetMyFinalCell((int)endingPosition.x, (int)endingPosition.y);
        matrix.myCells[(int)endingPosition.x, (int)endingPosition.y].SetFinal();
    }

    bool distanceCorrect( float portalRow, float portalColumn)
    {
        // Only one axis needs the gap: start (2,2) and portal (6,3) pass because their rows differ
        // by 4.
        return (
        Mathf.Abs(portalRow - startingPosition.x) >= portalMinDistance ||
        Mathf.Abs(portalColumn - startingPosition.y) >= portalMinDistance
        );
    }

    void generateObstacles(Matrix matrix)
    {
        Cell[,] allCells=matrix.myCells;

        List<Cell> safeCells = generateSafeCells(allCells);

        int randomRow, randomColumn;
        // Each of the fifteen tries may land on a safe or already blocked cell, so at most fifteen
        // cells end up blocked.
        for (int i = 0; i < numberOfObstacle; i++)
        {

            randomRow = Random.Range(0, matrix.myCells.GetLength(0));
            randomColumn = Random.Range(0, matrix.myCells.GetLength(1));

            Cell currentCell = allCells[randomRow, randomColumn];

            if (allowedPosition(currentCell,safeCells))
            {
                currentCell.SetBlocked();
            }
        }

    }

    List<Cell> generateSafeCells(Cell[,]cells)
    {

        List<Cell> safeCells = new List<Cell>();
        // The portal goes in first so it is protected too; the walk then continues from the start,
        // the last element.
        safeCells.Add(cells[(int)endingPosition.x, (int)endingPosition.y]);
        safeCells.Add(cells[(int)startingPosition.x, (int)startingPosition.y]);

        Cell lastCell=safeCells[safeCells.Count - 1];

        while (!finalPositionReached(lastCell))
        {
            int rowDirection=calculateDirection(lastCell.myRow, endingPosition.x);
            int columnDirection= calculateDirection(lastCell.myColumn, endingPosition.y);

            int randomChoose = Random.Range(0, 2);

            // Each step moves one cell along a single axis toward the portal, choosing an axis at
            // random when both differ. From (1,1) to (5,2) the path takes five steps, and only the
            // position of the column step is random. Cells are indexed by myRow and myColumn, so
            // those values must match the array indices.
            if (rowDirection==0)
            {
                safeCells.Add(cells[lastCell.myRow, lastCell.myColumn + columnDirection]);
            }else if (columnDirection == 0)
            {
                safeCells.Add(cells[lastCell.myRow + rowDirection, lastCell.myColumn ]);
            }
            else if(randomChoose==0)
            {
                safeCells.Add(cells[lastCell.myRow + rowDirection, lastCell.myColumn]);
            }
            else
            {
                safeCells.Add(cells[lastCell.myRow, lastCell.myColumn + columnDirection]);
            }

            lastCell = safeCells[safeCells.Count - 1];
        }



        return safeCells;  
    }

    int calculateDirection(float startingPoint, float endingPoint)
    {
        if(endingPoint-startingPoint>0)
        {
            return 1;
        }
        else if (endingPoint - startingPoint < 0)
        {
            return -1;
        }
        return 0;


    }

    bool finalPositionReached( Cell lastCell)
    {
        return (lastCell.myRow == endingPosition.x &&  lastCell.myColumn == endingPosition.y);
    }

    bool allowedPosition (Cell cell, List<Cell> safeCells)
    {
        foreach (Cell safeCell in safeCells)
        {
            if(safeCell.myRow == cell.myRow && safeCell.myColumn == cell.myColumn)
            {
                return false;
            }

        }

        return true;
    }


}
