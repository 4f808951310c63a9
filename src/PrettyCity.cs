/*
 * Records an editor-only capture session: while recording is set, Update saves one PNG per frame
 * into a new desktop folder and drifts the camera. The first recorded frame only does setup
 * (folder, fixed capture framerate, quality, tilt-shift), and later frames capture and move.
 * Static accessors report state through the instance stored in Awake.
 */
using UnityEngine;
using System;
using System.IO;

public class PrettyCity : MonoBehaviour
{
    private string desktopPath;

    public string folder = "ScreenshotFolder";
    public int frameRate = 30;

    public float timeScale = 1f;

    private string capturePath;

    public bool recording = false;

    public float camDx = 0f;
    public float camDy = 0f;
    public float camDZ = 0f;
    public float zoomDx = 0f;

    public UnityStandardAssets.ImageEffects.TiltShift tiltShift;
    public GameObject bokehCanvas;

    /// <summary>
    /// Zero means no session is set up; the first recorded Update sets it to 1, and after that it
    /// numbers each saved frame.
    /// </summary>
    private uint capFrames = 0;
    private static PrettyCity _instance;

    public PrettyCity()
    {            
    }

    void Awake()
    {
        _instance = this;
        // Outside the editor the object deactivates itself, so the capture logic never runs in a
        // build.
        if (!Application.isEditor)
        {
            gameObject.SetActive(false);
        }
    }
    // Use this for initialization
    void Start ()
    {
    }

    public static bool IsRecording()
    {
        if (_instance == null)
        {
            return false;
        }
        return _instance.recording;
    } 
    
    public static bool IsActive()
    {
        if (!Application.isEditor || _instance == null)
        {
            return false;
        }
        return _instance.gameObject.activeSelf;
    }

    // Update is called once per frame
    void Update ()
    {
        if (!Application.isEditor)
            return;
        Application.runInBackground = recording;
        if (recording)
        {
            if (capFrames == 0)
            {
                Player.boostLeft = 6000000000;
                desktopPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                capturePath = desktopPath + Path.DirectorySeparatorChar + folder;
                int i = 0;
                // Picks the first free name; with the default folder it tries ScreenshotFolder,
                // then ScreenshotFolder1, ScreenshotFolder2, and so on.
                while (Directory.Exists(capturePath))
                {
                    i++;
                    capturePath = desktopPath + Path.DirectorySeparatorChar + folder + i;
                }
                Directory.CreateDirectory(capturePath);

                // Game time then advances a fixed 1/frameRate per frame, so slow captures do not
                // change the playback speed.
                Time.captureFramerate = frameRate;

                bokehCanvas.SetActive(false);
                QualitySettings.antiAliasing = 8;
                QualitySettings.shadowResolution = ShadowResolution.VeryHigh;

                tiltShift.enabled = true;
                capFrames = 1;
            }
            else
            {
                Time.timeScale = timeScale;
                var name = string.Format("{0}/frame_{1:D04}.png",
                    capturePath, capFrames++);
                ScreenCapture.CaptureScreenshot(name);
                // Speeds are per second of captured video; with frameRate 30 and camDx 3, the
                // camera moves 0.1 units each frame.
                Camera.main.transform.Translate(new Vector3(camDx * 1.0f / frameRate, camDy * 1.0f / frameRate, camDZ * 1.0f / frameRate));
                Camera.main.orthographicSize += zoomDx * 1.0f / frameRate;
            }
        }
        else
        {
            // Stopping resets the counter, so the next recording sets up a fresh folder.
            capFrames = 0;
        }
    }
}
