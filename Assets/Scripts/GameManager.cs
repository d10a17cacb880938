using System.Collections;
using UnityEngine;

/// <summary>
/// Runs scene 2's turns: each character's five moves are entered in turn, 0 to 3, then all are
/// played out; a victory starts the next level from the exit, where the characters stand.
/// </summary>
public class GameManager : MonoBehaviour
{
    public WorldManager worldManager;
    public InputHandler inputHandler;

    /// <summary>
    /// Indexed [step, character], as WorldManager.PerformMove reads it.
    /// </summary>
    private int[,] playersMove = new int[5, 4];
    private int currentCharacter;
    private bool movesEntered;

    void Start()
    {
        eventHandlerManager.AddListener(eventChannels.inGame, inGameChannelEvents.endCheckingMoves, OnEndCheckingMoves);
        eventHandlerManager.AddListener(eventChannels.inGame, inGameChannelEvents.victory, OnVictory);
        worldManager.InitializeMe();
        StartCoroutine(PlayTurns());
    }

    void OnDestroy()
    {
        eventHandlerManager.RemoveListener(eventChannels.inGame, inGameChannelEvents.endCheckingMoves, OnEndCheckingMoves);
        eventHandlerManager.RemoveListener(eventChannels.inGame, inGameChannelEvents.victory, OnVictory);
    }

    IEnumerator PlayTurns()
    {
        while (true)
        {
            for (currentCharacter = 0; currentCharacter < playersMove.GetLength(1); currentCharacter++)
            {
                // Started here, not in the listener: InputHandler clears canCheck after it
                // broadcasts, so a turn started during the broadcast would close at once.
                movesEntered = false;
                inputHandler.SetCanCheck();
                while (!movesEntered)
                {
                    yield return null;
                }
            }

            yield return StartCoroutine(worldManager.PerformMove(playersMove));
        }
    }

    void OnEndCheckingMoves(eventArgExtend argument)
    {
        int[] moves = inputHandler.GetMoveSelected();
        for (int step = 0; step < moves.Length; step++)
        {
            playersMove[step, currentCharacter] = moves[step];
        }
        movesEntered = true;
    }

    void OnVictory(eventArgExtend argument)
    {
        Vector2 exit = worldManager.GetPlayersPositionByIndex(0);
        worldManager.InitializeMe((int)exit.x, (int)exit.y);
    }
}
