/*
 * Grid cell that records its row, column and blocked, final and revealed flags, and switches its
 * sprite to match them. Blocking a cell or revealing the final cell picks a random sprite at full
 * white. Resetting a cell, marking it final or hiding the final sprite shows resetSprite in
 * myNormalColor at 0.4 alpha, so a final cell looks empty until EnableFinalSprite runs.
 */
using UnityEngine;

public class Cell : MonoBehaviour
{
    public Color myNormalColor;
    public SpriteRenderer mySpriteRenderer;
    public Transform myTransform;
    public bool isBlocked;
    public int myRow, myColumn;
    public bool isFinal;
    public Sprite[] possibleBlockSprite;
    public Sprite[] possibleFinalSprite;
    public Sprite resetSprite;
    public bool revealed;
   


    public void SetBlocked()
    {
        isBlocked = true;
        // Random.Range with ints excludes the upper bound, so any sprite index can be chosen; the
        // array must not be empty.
        mySpriteRenderer.sprite = possibleBlockSprite[UnityEngine.Random.Range(0, possibleBlockSprite.Length)];
        mySpriteRenderer.color = Color.white;
    }
    public void ResetMe()
    {
        mySpriteRenderer.sprite = resetSprite;
        mySpriteRenderer.color = new Color(myNormalColor.r, myNormalColor.g, myNormalColor.b, .4f);
        isBlocked = false;
        isFinal = false;
        revealed = false;
    }

    public void SetFinal()
    {
        isFinal = true;

        mySpriteRenderer.sprite = resetSprite;
        mySpriteRenderer.color = new Color(myNormalColor.r, myNormalColor.g, myNormalColor.b, .4f);
    }

    public void EnableFinalSprite()
    {
        mySpriteRenderer.sprite = possibleFinalSprite[UnityEngine.Random.Range(0, possibleFinalSprite.Length)];
        mySpriteRenderer.color = Color.white;
        revealed = true;
    }
    public void DisableFinalSprite()
    {

        mySpriteRenderer.sprite = resetSprite;
        mySpriteRenderer.color = new Color(myNormalColor.r, myNormalColor.g, myNormalColor.b, .4f);
    }




}
