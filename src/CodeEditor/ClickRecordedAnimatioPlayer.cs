/*
 * Plays recorded dice throw animations for testing: it loads all recordings from a Resources
 * folder, and on a mouse click or a shake stronger than 3 it replaces the two dice with new ones
 * driven by a randomly chosen recording. Each die's texture is shifted so the face the recording
 * ends on shows a randomly chosen result instead, and the two results are drawn as 1 to 6 in the
 * top-left corner. The peak acceleration since the last throw is logged every frame.
 */
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;

/// <summary>
/// This script ensures that the animation plays on click and on shake
/// </summary>
public class ClickRecordedAnimatioPlayer : MonoBehaviour {
  [SerializeField]
  private GameObject _dicePrefab;
  /// <summary>
  /// The two dice currently shown, or null when none exist.
  /// </summary>
  private GameObject[] _currDice;
  private List<RecordedAnimationData> _animations;

  /// <summary>
  /// Zero-based face indices 0 to 5; OnGUI adds one for display.
  /// </summary>
  private int _dice1Result = 1;
  private int _dice2Result = 1;

  private void Start() {
    // Loads every text asset under a "Recorded Animations" folder in any Resources directory and
    // parses each as JSON into a RecordedAnimationData.
    TextAsset[] animationPainters = Resources.LoadAll<TextAsset>("Recorded Animations");
    _animations = new List<RecordedAnimationData>(animationPainters.Length);

    foreach(TextAsset animation in animationPainters) {
      _animations.Add(JsonConvert.DeserializeObject<RecordedAnimationData>(animation.text));
    }
  }

  float maxGyro;

  private void Update() {
    // Input.acceleration is in units of gravity, so a magnitude above 3 means a sharp shake rather
    // than the device resting.
    if (Input.GetMouseButtonDown(0) || Input.acceleration.magnitude > 3f) {
      SetupPlaybackDice();
      maxGyro = 0f;
    }
    // Peak acceleration since the last throw, which is reset to zero when dice are set up.
    if (Input.acceleration.magnitude > maxGyro) {
      maxGyro = Input.acceleration.magnitude;
    }
    string log = $"{Input.gyro.enabled} userAcceleration = {Input.acceleration} => {maxGyro}";
    MideRel.Logs.JellyLogger.Log(log);
  }

  private void SetupPlaybackDice() {
    DeleteDice();

    // Requires at least one recording: with none, Random.Range(0, 0) returns 0 and the list
    // indexer throws.
    RecordedAnimationData animation = _animations[Random.Range(0, _animations.Count)];
    // DeleteDice has just set _currDice to null, so a new pair is created on each throw.
    if (_currDice == null) {
      _currDice = new GameObject[2];
      for (int i = 0; i < 2; i++) {
        _currDice[i] = Instantiate(_dicePrefab);
        _currDice[i].name = animation.animatedObjectName[i];
        // Kinematic body and disabled collider keep physics from moving the die while the Animator
        // plays it.
        _currDice[i].GetComponent<Rigidbody>().isKinematic = true;
        _currDice[i].GetComponent<Collider>().enabled = false;

        var animator = _currDice[i].AddComponent<Animator>();
        // Resources.Load takes paths without extensions, so ".controller" is stripped from the
        // recorded controller path.
        animator.runtimeAnimatorController = Resources.Load("Recorded Animations/" + animation.animationControllerPath[i].Replace(".controller", string.Empty)) as RuntimeAnimatorController;
      }

      // The integer overload of Random.Range excludes its maximum, giving results 0 to 5.
      _dice1Result = Random.Range(0, 6);
      _dice2Result = Random.Range(0, 6);

      SetupFaceOffset(_currDice[0], animation.animationFaceResult[0], _dice1Result);
      SetupFaceOffset(_currDice[1], animation.animationFaceResult[1], _dice2Result);
    }
  }

  private void DeleteDice() {
    if (_currDice != null) {
      for (int i = _currDice.Length - 1; i >= 0; i--) {
        DestroyImmediate(_currDice[i]);
      }
      _currDice = null;
    }
  }

  /// <summary>
  /// Shifts the texture horizontally by whole face widths. Example: a recording ending on face 1
  /// with a new result of 4 gives an offset of 3/6 = 0.5, keeping the current vertical offset.
  /// </summary>
  private void SetupFaceOffset(GameObject currDie, int oldDieFace, int newDieFace) {
    var dieRenderer = currDie.GetComponent<Renderer>();
    // The dice material used for this project has 6 different dice faces
    // all set in the same row. Thus the X offset, incrementing by 1/6th.
    dieRenderer.material.mainTextureOffset = new Vector2(
      (1.0f / 6.0f) * (newDieFace - oldDieFace),
      dieRenderer.material.mainTextureOffset.y
    );
  }

  public void OnGUI() {
    GUI.color = Color.white;
    GUILayout.BeginHorizontal();
    GUI.Box(new Rect(0, 0, 30, 30), (_dice1Result + 1).ToString("0"));
    GUI.Box(new Rect(40, 0, 30, 30), (_dice2Result + 1).ToString("0"));
    GUILayout.EndHorizontal();
  }
}

/// <summary>
/// Data for one recorded throw parsed from JSON; the per-die arrays are indexed by die, and the
/// player reads indices 0 and 1, so each needs at least two entries.
/// </summary>
public class RecordedAnimationData {
  public string animationName;
  public float animationDuration;
  public Vector3 recordingCameraPosition;
  public Quaternion recordingCameraRotation;
  public string[] animatedObjectName;
  public string[] animationAssetPath;
  public string[] animationResourcePath;
  public string[] animationControllerPath;
  public int[] animationFaceResult;

  /// <summary>
  /// Number of dice in the recording, taken from the length of the face result array.
  /// </summary>
  public int RecordedDiceCount => animationFaceResult.Length;
}
