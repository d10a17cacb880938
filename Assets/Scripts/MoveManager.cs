using UnityEngine;

public static class MoveManager
{
    /// <summary>
    /// Order matters: InputHandler codes 0 to 3 select these entries as row/column deltas.
    /// Rows grow upward, so 0 is up, 1 down, 2 left and 3 right.
    /// </summary>
    public static MoveType[] myMoves = new MoveType[]
    {
        new MoveType(1,0),
        new MoveType(-1,0),
        new MoveType(0,-1),
        new MoveType(0,1)
    };


}

public class MoveType
{
    public int rowMove;
    public int columnMove;

    public MoveType(int rowMove, int columnMove)
    {
        this.rowMove = rowMove;
        this.columnMove = columnMove;
    }

}
