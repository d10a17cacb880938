using System.Collections;
using System.Collections.Generic;
using Rewired;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using UnityEngine.SceneManagement;

public class Splashscreen : MonoBehaviour
{
    public RawImage image;
    public VideoClip videoToPlay;

    public VideoPlayer videoPlayer;
    VideoSource videoSource;

    public AudioSource audioSource;

    private Player myPlayer;
    private bool startedVideo;

    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(playVideo());
        myPlayer= ReInput.players.GetPlayer(0);
    }

    /// <summary>
    /// Builds the VideoPlayer at runtime with its audio routed through an AudioSource, then polls
    /// every 0.1 s until it is prepared before showing and playing it.
    /// </summary>
    IEnumerator playVideo()
    {

        //Add VideoPlayer and AudioSource
        videoPlayer = gameObject.AddComponent<VideoPlayer>();
        // These components replace whatever was assigned in the inspector.
        audioSource = gameObject.AddComponent<AudioSource>();

        //Disable Play on Awake for both Video and Audio
        videoPlayer.playOnAwake = false;
        audioSource.playOnAwake = false;
        audioSource.Pause();

        //We want to play from video clip not from url
        videoPlayer.source = VideoSource.VideoClip;

        //Set Audio Output to AudioSource
        videoPlayer.audioOutputMode = VideoAudioOutputMode.AudioSource;

        //Assign the Audio from Video to AudioSource to be played
        videoPlayer.EnableAudioTrack(0, true);
        // The audio track must be enabled and routed before Prepare is called.
        videoPlayer.SetTargetAudioSource(0, audioSource);
        
        //Set video To Play then prepare Audio to prevent Buffering
        videoPlayer.clip = videoToPlay;
        videoPlayer.Prepare();

        //Wait until video is prepared
        WaitForSeconds waitTime = new WaitForSeconds(0.1f);
        while (!videoPlayer.isPrepared)
        {
            yield return waitTime;
           
        }

        //Assign the Texture from Video to RawImage to be displayed
        image.texture = videoPlayer.texture;
        // The RawImage appears only once a prepared texture exists.
        image.color = Color.white;

        //Play Video
        videoPlayer.Play();

        //Play Sound
        audioSource.Play();

        startedVideo = true;

    }

    // Update is called once per frame
    void Update()
    {
        // Skipping works even before the video is ready.
        if(Input.GetKeyDown(KeyCode.Space)||myPlayer.GetButtonDown((int)inputButtonType.enter))
        {
            LoadMainMenu();
        }else if ( startedVideo && !videoPlayer.isPlaying)
        {

            LoadMainMenu();
        }
    }

    private void LoadMainMenu()
    {
        SceneManager.LoadScene(1);
    }
}
