/*
 * Shows the scene name and average frame rate in a UI Text, refreshed every _updateInterval
 * seconds by a coroutine, and offers pause and next-scene actions; Escape quits the application.
 */
using UnityEngine;
using System.Collections;

public class FPSCounterAlt : MonoBehaviour
{
    [SerializeField]
    private UnityEngine.UI.Text _display;
    [SerializeField]
    private string _prefix;
    [SerializeField]
    private float _updateInterval = 1;

    private float accum = 0;
    private int frames = 0;

    private CameraAutoMover _cameraMover;
    // Use this for initialization
    void Start()
    {
        _cameraMover = Camera.main.GetComponent<CameraAutoMover>();
        StartCoroutine(FPS());
    }

    // Update is called once per frame
    void Update()
    {
        // Per-frame rate scaled by timeScale; with 0.02 s frames and timeScale 1 each frame adds
        // 50, so the interval's average is 50.
        accum += Time.timeScale / Time.deltaTime;
        frames++;
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            Application.Quit();
        }


    }

    private IEnumerator FPS()
    {
        for (; ; )
        {
            float fps = accum / frames;

            // Mathf.Clamp(1, 0, 10) is 1, so the rate is shown with one decimal.
            _display.text =
            Application.loadedLevelName + " " + fps.ToString("f" + Mathf.Clamp(1, 0, 10));

            accum = 0;
            frames = 0;

            yield return new WaitForSeconds(_updateInterval);
        }
    }

    public void Pause()
    {
        // Pauses or resumes the CameraAutoMover found on the main camera at Start.
        _cameraMover.TogglePause();
    }

    public void NextScene()
    {
        // Build indices wrap, so the last scene loads scene 0.
        int nextLevel = Application.loadedLevel + 1;
        if (nextLevel >= Application.levelCount)
        {
            nextLevel = 0;
        }

        Application.LoadLevel(nextLevel);
    }
}
