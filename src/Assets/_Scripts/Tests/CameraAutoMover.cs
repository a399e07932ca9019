/*
 * Moves the camera at a fixed speed along its current forward direction, reversing each time a
 * countdown of _timerSec runs out, while TogglePause freezes both the motion and the countdown.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// performs a camera fly-through, moving the camera back and forth along its forward axis.
/// </summary>
public class CameraAutoMover : MonoBehaviour
{
    [SerializeField]
    private float _timerSec;
    [SerializeField]
    private float _stepSize;

    private bool _switchDirection;
    private float _originFov;
    private Camera _myCam;

    private bool _isPaused = false;
    private float _remainingTime;

    void Start()
    {
        _myCam = GetComponent<Camera>();
        _remainingTime = _timerSec;
    }

    private IEnumerator SwitchMe()
    {
        yield return new WaitForSeconds(_timerSec);
        _switchDirection = !_switchDirection;
        StartCoroutine(SwitchMe());
    }

    public void TogglePause()
    {
        _isPaused = !_isPaused;
    }

    void Update()
    {
        if (_isPaused)
        {
            return;
        }

       
        // Speed is _stepSize units per second; e.g. _timerSec 2 and _stepSize 5 travel about 10
        // units one way before turning back.
        _myCam.transform.localPosition += _myCam.transform.forward * (_switchDirection ? -1 : 1) * 
                                          _stepSize * Time.deltaTime;
        _remainingTime -= Time.deltaTime;
        // The countdown is refilled to the full _timerSec rather than carrying over the overshoot.
        if (_remainingTime < 0f)
        {
            _switchDirection = !_switchDirection;
            _remainingTime = _timerSec;
        }
    }
}
