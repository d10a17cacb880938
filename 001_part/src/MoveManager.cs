using UnityEngine;

public static class MoveManager
{
    /// <summary>
    /// Order matters: InputHandler codes 0 to 3 select these entries as row/column deltas.
    /// </summary>
    public static MoveType[] myMoves = new MoveType[]
    {
        new MoveType(-1,0),
        new MoveType(0,-1),
        new MoveType(0,1),
        new MoveType(1,0)
    };


}

public class MoveType
{
    public int horizontalMove;
    public int verticalMove;

    public MoveType(int horizontalMove, int verticalMove)
    {
        this.horizontalMove = horizontalMove;
        this.verticalMove = verticalMove;
    }

}
