/*
 * Moves a character between grid cells with a timed lerp and keeps its grid row and column apart
 * from its world position. MoveMeLerped records the start position, target and start time, and
 * Update interpolates between them over timeOfMoving seconds. The coroutine fires the Move trigger
 * and, after the same interval, the Idle trigger. Callers must update the row and column
 * themselves.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CharacterMoving : MonoBehaviour
{

    public Animator myAnimator;

    public const float timeOfMoving = 1f;
    private float startTime;
    private Vector3 startPosition;
    private Vector3 targetPosition;
    private int currentRow;
    private int currentColumn;

    private bool canMove=false;

    WaitForSeconds waitMoving = new WaitForSeconds(timeOfMoving);

    // Update is called once per frame
    void Update()
    {
        if (canMove)
        {
            // fraction of journey completed equals current time divided by total time
            transform.position=Vector3.Lerp(startPosition, targetPosition, (Time.time - startTime) / timeOfMoving);
          
        }
    }
    public void SetMyPosition(Vector3 position, int currentRow, int currentColumn)
    {
        // Stopping this component's coroutines and clearing canMove halts any lerp, so Update does
        // not pull the character away from the new position.
        StopAllCoroutines();
        canMove = false;
        this.currentRow = currentRow;
        this.currentColumn = currentColumn;
        transform.position = position;
    }
    public int GetMyRow()
    {
        return currentRow;
    }
    public int GetMyColumn()
    {
        return currentColumn;
    }
    public void SetMyRow(int row)
    {
        currentRow=row;
    }
    public void SetMyColumn(int column)
    {
        currentColumn = column;
    }

    public IEnumerator MoveMeLerped(Vector3 position)
    {

        startTime = Time.time;
        startPosition = transform.position;
        targetPosition = position;
        canMove = true;

        myAnimator.SetTrigger(Animator.StringToHash("Move"));

        yield return waitMoving;

        myAnimator.SetTrigger(Animator.StringToHash("Idle"));

        canMove =false;
    }
}
