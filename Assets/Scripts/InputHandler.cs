/*
 * Collects five direction codes per turn from Rewired player 0 within a time limit. SetCanCheck
 * starts a turn by refilling the timer, hiding the markers and resetting the count. Update then
 * counts down, refreshes the time bar and reads input until five moves are entered or time runs
 * out, in which case FullMoves fills the rest randomly. Both endings stop the warning sound, stop
 * checking and broadcast endCheckingMoves. After that, GetMoveSelected returns the internal array
 * itself.
 */
using Rewired;
using UnityEngine;
using UnityEngine.UI;

public class InputHandler : MonoBehaviour
{

    public GameObject[] moveMarkes;
    public Image timeBar;
    public AudioSource myAudiosource;

    private bool canCheck = false;
    private int currentNumberOfMoveDetected;
    /// <summary>
    /// Codes 0 to 3 mean up, down, left and right, the order of MoveManager.myMoves; moveMarkes
    /// needs at least five entries to match.
    /// </summary>
    private int[] movesSelected = new int[5];
    private Player inputPlayer;
    private float currentTimeAvailable;
    public float timeAvailableTurn=10f;


    void Awake()
    {
        inputPlayer = ReInput.players.GetPlayer(0);
    }
    public void SetCanCheck()
    {
        currentTimeAvailable = timeAvailableTurn;
        foreach (GameObject marker in moveMarkes)
        {
            marker.SetActive(false);
        }
        currentNumberOfMoveDetected = 0;
        canCheck = true;
    }
    private void Update()
    {

        if (canCheck)
        {
            currentTimeAvailable -= Time.deltaTime;
            // The warning sound starts once fewer than two seconds remain and is not restarted
            // while it is already playing.
            if(currentTimeAvailable<2 && !myAudiosource.isPlaying)
            {
                myAudiosource.Play();
            }

            UpdateGUITime();

            if (currentTimeAvailable>0)
            {
                CheckInput();

            }
            else
            {
                FullMoves();
            }
        }
        

    }

    private void UpdateGUITime()
    {
        // For example, with timeAvailableTurn at 10 and 3 seconds left, the bar is 0.3 full.
        timeBar.fillAmount = currentTimeAvailable / timeAvailableTurn;
    }

    private void CheckInput()
    {

        // The else-if chain records at most one move per frame, so the count rises by at most one
        // before the check for five.
        if (inputPlayer.GetButtonDown((int)inputButtonType.up))
        {
            movesSelected[currentNumberOfMoveDetected] = 0;
            moveMarkes[currentNumberOfMoveDetected].SetActive(true);
            currentNumberOfMoveDetected++;
        }
        else if (inputPlayer.GetButtonDown((int)inputButtonType.down))
        {
            movesSelected[currentNumberOfMoveDetected] = 1;
            moveMarkes[currentNumberOfMoveDetected].SetActive(true);
            currentNumberOfMoveDetected++;
        }
        else if (inputPlayer.GetButtonDown((int)inputButtonType.left))
        {
            movesSelected[currentNumberOfMoveDetected] = 2;
            moveMarkes[currentNumberOfMoveDetected].SetActive(true);
            currentNumberOfMoveDetected++;
        }
        else if (inputPlayer.GetButtonDown((int)inputButtonType.right))
        {
            movesSelected[currentNumberOfMoveDetected] = 3;
            moveMarkes[currentNumberOfMoveDetected].SetActive(true);
            currentNumberOfMoveDetected++;
        }

        if(currentNumberOfMoveDetected == 5)
        {
            myAudiosource.Stop();
            eventHandlerManager.Broadcast(eventChannels.inGame, inGameChannelEvents.endCheckingMoves, new eventArgExtend());
            canCheck = false;

        }

    }

    public void FullMoves()
    {
        myAudiosource.Stop();
        canCheck = false;
        // The index currentNumberOfMoveDetected advances together with i, so only unfilled slots
        // get a random code from 0 to 3; Range excludes 4.
        for (int i = currentNumberOfMoveDetected; i < 5; i++)
        {
            movesSelected[currentNumberOfMoveDetected] = UnityEngine.Random.Range(0, 4);
            moveMarkes[currentNumberOfMoveDetected].SetActive(true);
            currentNumberOfMoveDetected++;
        }
        eventHandlerManager.Broadcast(eventChannels.inGame, inGameChannelEvents.endCheckingMoves, new eventArgExtend());

    }

    public int[] GetMoveSelected()
    {
        return movesSelected;
    }
}
