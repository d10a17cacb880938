/*
 * Sets up a level and plays out turns for the characters. InitializeMe generates the level through
 * ProveduralGeneration and places every character on the start cell. PerformMove then applies a
 * table of moves step by step: it asks the Matrix where each character lands and animates it.
 * After each step it checks whether the final cell comes into view and whether all four characters
 * stand on it; if they do, it broadcasts victory and ends the moves.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WorldManager : MonoBehaviour
{
    [SerializeField] Matrix myMatrix;
    [SerializeField] CharacterMoving[] characterMoving;
    public AudioSource myAudioSource;
    public AudioClip bumpClip;
    public GameObject myHighlight;
    

    private ProveduralGeneration proceduralGeneration = new ProveduralGeneration();
    private float waitingTimeBetweenPlayers=.3f;
    private int numberOfCharacterOnEndingCell=0;

    public void SetMyhigliht(bool value)
    {
        myHighlight.SetActive(value);
    }

    public void InitializeMe()
    {

        proceduralGeneration.generateLevel(myMatrix);

        foreach (CharacterMoving player in characterMoving)
        {
            player.SetMyPosition(myMatrix.GetCellTransform(myMatrix.startRow, myMatrix.startColumn).position, myMatrix.startRow, myMatrix.startColumn);
        }
        CheckIfFinalDoorIsVisible();


    }
    public void InitializeMe(int startRow,int startColumn)
    {

        proceduralGeneration.generateLevel(myMatrix,startRow,startColumn);

        foreach (CharacterMoving player in characterMoving)
        {
            player.SetMyPosition(myMatrix.GetCellTransform(startRow, startColumn).position, myMatrix.startRow, myMatrix.startColumn);
        }
        CheckIfFinalDoorIsVisible();

    }

    public Vector2 GetPlayersPositionByIndex(int index)
    {
        return new Vector2(characterMoving[index].GetMyRow(), characterMoving[index].GetMyColumn());
    }

    /// <summary>
    /// playersMove is indexed [step, character]; each step can hold at most four entries, the size
    /// of transformsToMoveTo, and no more than the number of characters.
    /// </summary>
    public IEnumerator PerformMove(int [,]playersMove)
    {

        yield return new WaitForSeconds(2);

        Transform[] transformsToMoveTo = new Transform[4];
        for (int i = 0; i < playersMove.GetLength(0); i++)
        {
           
            for (int j = 0; j < playersMove.GetLength(1); j++)
            {

                // The last argument is true only for the step's final character. The character's
                // grid row and column are then copied from where the Matrix reports the move
                // ended.
                transformsToMoveTo[j] = myMatrix.TryMove(characterMoving[j].GetMyRow(), characterMoving[j].GetMyColumn(), playersMove[i, j],j==playersMove.GetLength(1)-1);

                characterMoving[j].SetMyColumn((int)myMatrix.GetLastPlayerMovePosition().y);
                characterMoving[j].SetMyRow((int)myMatrix.GetLastPlayerMovePosition().x);

                // The character has not started moving yet, so a target equal to its current world
                // position means it stayed in place, and the bump sound plays.
                if (transformsToMoveTo[j].position.Equals(characterMoving[j].transform.position))
                    myAudioSource.PlayOneShot(bumpClip);

                StartCoroutine(characterMoving[j].MoveMeLerped(transformsToMoveTo[j].position));

                yield return new WaitForSeconds(waitingTimeBetweenPlayers);
            }

            
            if (!myMatrix.GetFinalCellRevealed())
            {
                CheckIfFinalDoorIsVisible();
            }


            // Pads each step toward one second, the lerp length, after the staggered starts; with
            // two characters it waits 1 − 0.6 = 0.4 s.
            yield return new WaitForSeconds(1- waitingTimeBetweenPlayers* playersMove.GetLength(1));


            if (GetIfAllCharacterIsOnEndingCell())
            {
                eventHandlerManager.Broadcast(eventChannels.inGame, inGameChannelEvents.victory, new eventArgExtend());
                break;
            }


        }

       
    }

    public bool GetIfAllCharacterIsOnEndingCell()
    {
        numberOfCharacterOnEndingCell = 0;
        foreach (CharacterMoving player in characterMoving)
        {
            if (myMatrix.CheckIfFinalByIndex(player.GetMyRow(), player.GetMyColumn()))
            {
                numberOfCharacterOnEndingCell++;
            }
        }

        // Victory needs exactly four characters on the final cell, whatever the array length.
        if (numberOfCharacterOnEndingCell == 4)
        {
            return true;
        }
        return false;
    }

    void CheckIfFinalDoorIsVisible()
    {

        int finalRow = myMatrix.endRow;
        int finalColumn = myMatrix.endColumn;
        int myPlayerRow,myPlayerColumn,minRow,maxRow,minColumn,maxColumn;
        foreach (CharacterMoving player in characterMoving)
        {

            myPlayerRow = player.GetMyRow();
            myPlayerColumn = player.GetMyColumn();

           // Each character sees a square reaching three cells around it, clamped to indices 0 to
           // 8; a character at (1,7) covers rows 0 to 4 and columns 4 to 8.
           minRow = myPlayerRow - 3;
            minRow = (0 <= minRow) ? minRow : 0;

            maxRow = myPlayerRow + 3;
            maxRow = (8>= maxRow) ? maxRow : 8;

            minColumn = myPlayerColumn - 3;
            minColumn = (0 <= minColumn) ? minColumn : 0;

            maxColumn = myPlayerColumn + 3;
            maxColumn = (8 >= maxColumn) ? maxColumn : 8;

            if (finalRow >= minRow && finalRow <= maxRow &&
                finalColumn>=minColumn && finalColumn <= maxColumn)
            {
                // One character in range is enough, so the loop stops.
                myMatrix.EnableFinalCell();
                break;

            }

        }
    }

    public void SetAllPlayerInPositionOfFirst()
    {
        Vector3 position = characterMoving[0].transform.position;

        // The other characters take the first character's world position and grid coordinates,
        // then visibility is checked again from the shared spot.
        for (int i = 1; i < characterMoving.Length; i++)
        {
            characterMoving[i].SetMyPosition(position, characterMoving[0].GetMyRow(),characterMoving[0].GetMyColumn());

        }

        CheckIfFinalDoorIsVisible();
    }
}
