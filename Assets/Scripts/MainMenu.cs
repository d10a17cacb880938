/*
 * Main menu driven by Rewired player 0: Escape or the special button quits, the first enter press
 * shows playersImage, and the next enter press loads scene 2.
 */
using Rewired;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainMenu : MonoBehaviour
{
    public GameObject playersImage;

    private Player inputPlayer;

    private bool canCheck=true, canStart=true;


    // Start is called before the first frame update
    void Start()
    {
        inputPlayer = ReInput.players.GetPlayer(0);
    }

    public void StartButton()
    {
        playersImage.SetActive(true);

        canCheck = false;
        canStart = true;
    }

    // Update is called once per frame
    void Update()
    {

        if (Input.GetKeyDown(KeyCode.Escape)||inputPlayer.GetButtonDown((int)inputButtonType.special))
        {

            Application.Quit();

        }
        else if (canCheck &&  inputPlayer.GetButtonDown((int)inputButtonType.enter))
        {
            StartButton();

        }
        else if (canStart && inputPlayer.GetButtonDown((int)inputButtonType.enter))
        {
            SceneManager.LoadScene(2);
        }
    }
}
