/*
 * Moves the Jumper transform hop by hop around a closed ring of tiles, animating each hop in a
 * coroutine and playing landing sounds and effects. Init supplies the tiles and the sound manager,
 * so it must run before any move or coin sound. Move restarts MoveProcess, which advances the
 * shared tile index with wraparound, picks step animation data for each hop and waits on
 * AnimateToTile. After the last hop and a pause, the callback gets the final tile.
 */
using Game;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using BoardKings.Layouts.Definitions;
using BoardKings.Layouts;
using BoardKings.Scriptables;
using BoardKings.Player;
using BoardKings.Player.Base;

using System;
using MiniGames;
using MiniGames.Tool;
using BoardKings.Layouts.Tool;




public class ToolManagerPlayer : MonoBehaviour
{

    [SerializeField]
    private ScriptableStepAnimationData _defaultAnimationData;


    
    [SerializeField]
    private DefinitionTile[] _tiles;


    [SerializeField]
    private Transform Jumper;

    [SerializeField]
    private bool _isLoop;

    [SerializeField]
    private GameObject _fx;
    [SerializeField]
    private PlayerViewMovementAnimationType _animationType;


    [SerializeField]
    private float _playBackSpeed=1;
    [SerializeField]
    private float _tileHieght=0.05f;

    [SerializeField]
    private AudioClip _soundOnLand;
    [SerializeField]
    private AudioClip _soundCoinnCollect;
    [SerializeField]
    private AudioClip _soundLastCoinnCollect;


    [SerializeField]
    private float _waitToNexMove=1;
  

    /// <summary>
    /// Set by MoveProcess before each hop and read by AnimateToTile during that hop.
    /// </summary>
    private PlayerStepAnimationData _stepAnimationData;

    /// <summary>
    /// Index of the tile the Jumper stands on. It persists between Move calls, so each move
    /// continues from where the last one stopped.
    /// </summary>
    private int _currTileIndex;
    private ToolSoundManager _sound;

    public void Init(DefinitionTile[] tiles)
    {
        _tiles = tiles;
        _sound= ToolSoundManager.Instance;
    

    }

    public void OnCoinCollect(Vector3 point, int value)
    {
        _sound.StartSound(_soundCoinnCollect, 1f, 1f);
    }
    public void OnLastCoinCollect(Vector3 point, int value)
    {
        _sound.StartSound(_soundLastCoinnCollect, 1f, 1f);
    }
    
    void OnMoveComplete(DefinitionTile tileResalt) {
        print(tileResalt.name+" - "+tileResalt.Type);
        // Random.Range with equal integer bounds returns that bound, so this always asks for 30
        // tiles. Passing itself as the callback makes the moves repeat without end.
        Move(UnityEngine.Random.Range(30,30),OnMoveComplete);
        
    }


    public void Move(int tilesCount,  Action<DefinitionTile> onComplete = null)
    { 
        // Stops any move in progress, including its nested hop. The index keeps the last completed
        // hop, and the interrupted move's callback is never called.
        StopAllCoroutines();
        StartCoroutine(MoveProcess(tilesCount,onComplete));
    }
    IEnumerator MoveProcess(int count,Action<DefinitionTile> onComplete)
    {

        DefinitionTile toTile=null;
        for (int i = 0; i < count; i++)
        {
            DefinitionTile fromTile = _tiles[_currTileIndex];
            // Wraps around the ring. With 10 tiles and index 9, the destination is 0 and the tile
            // after it is 1.
            var toIndex = (_currTileIndex + 1) % _tiles.Length;
            toTile = _tiles[toIndex];
            DefinitionTile toTilePlusOne = _tiles[(_currTileIndex + 2) % _tiles.Length];
            



            // A tile's own step data for this animation type overrides the default data.
            if (toTile.StepData != null && toTile.StepData[_animationType] != null)
            {
                _stepAnimationData = toTile.StepData[_animationType];
            }
            else
            {
                _stepAnimationData = _defaultAnimationData[_animationType];
            }
            // Snaps the Jumper onto the start tile so each hop begins exactly there.
            Jumper.position = fromTile.transform.position;

            // Facing direction toward the tile after the destination, flattened onto the
            // destination's plane.
            Vector3 lookAt = Vector3.ProjectOnPlane((toTilePlusOne.transform.position - toTile.transform.position).normalized, toTile.transform.up);

            // Pitch climbs through the move. A count of 4 gives 0, 0.25, 0.5 and 0.75.
            yield return StartCoroutine(AnimateToTile(fromTile, toTile, lookAt, _playBackSpeed, (float)i / (float)count));

            _currTileIndex = (_currTileIndex + 1) % _tiles.Length;

        }
        // With a count of 0 the loop is skipped and onComplete receives null.
        yield return new WaitForSeconds(_waitToNexMove);


        if(onComplete!=null) onComplete(toTile);

    }
    private float GetDistanceBetweenTile(DefinitionTile tile1, DefinitionTile tile2)
    {
        Vector3 byDistance = tile1.transform.position - tile2.transform.position;
        // The height difference counts only as its square root. An offset of (3, 0.25, 4) gives 5
        // + 0.5 = 5.5.
        float byY = Mathf.Sqrt(Mathf.Abs(byDistance.y));
        byDistance.y = 0;

        return byDistance.magnitude*1 +  byY;
    }

    IEnumerator AnimateToTile(DefinitionTile fromTile, DefinitionTile toTile, Vector3 lookAt, float animationPlaybackSpeed,float pitch)
    {
        AnimationCurve animationCurve = GetAdjustedJumpCurve(_stepAnimationData.JumpCurve, fromTile.transform.position.y, toTile.transform.position.y);

        float distanceToNextTile= GetDistanceBetweenTile(fromTile, toTile);
           
        

        // Duration grows with distance, and a larger playback speed makes the hop slower.
        float animationDuration = _stepAnimationData.StepDuration * distanceToNextTile * animationPlaybackSpeed;






        Vector3 jumpFromPosition = fromTile.transform.position;

        Vector3 fromForward = Jumper.forward;


        yield return StartCoroutine(ToolAnimations.EvalueteValue(animationDuration, (progress) =>
        {
            // The curve already holds both tile heights, and _tileHieght lifts the Jumper above
            // the surface.
            float height =  animationCurve.Evaluate(progress)+_tileHieght;

            Vector3 move = Vector3.Lerp(jumpFromPosition, toTile.transform.position, progress);
            move.y = height;



            Jumper.position = move;
            // Facing is reset from fromForward on every frame, so the rotations below do not
            // accumulate. A curve value of 1 means 90 degrees.
            Jumper.forward = Vector3.Lerp(fromForward, lookAt, progress);
            Jumper.RotateAround(Jumper.position, Jumper.right, _stepAnimationData.VerticalRotationCurve.Evaluate(progress) * 90);
            Jumper.RotateAround(Jumper.position, Jumper.up, _stepAnimationData.HorizontalRotationCurve.Evaluate(progress) * 90);


        }, null));




        InitFX();
        _sound.StartSound(_soundOnLand,0.75F,pitch);

        if (_stepAnimationData.PostStepDelay > 0)
            yield return new WaitForSeconds(_stepAnimationData.PostStepDelay);



    }


    AnimationCurve GetAdjustedJumpCurve(AnimationCurve additionCurve, float thisTileHeight, float nextTileHeight)
    {
        // The keys property returns a copy, so the shared curve asset stays unchanged.
        Keyframe[] keyframes = additionCurve.keys;

        keyframes[0].value = thisTileHeight;

        // Inner keys are offset by the interpolated height at their time. Going from 0 to 1, a key
        // at time 0.5 with value 0.3 becomes 0.8.
        for (int i = 1; i < keyframes.Length - 1; i++)
        {
            float addition = Mathf.Lerp(thisTileHeight, nextTileHeight, keyframes[i].time);
            keyframes[i].value += addition;
        }

        keyframes[keyframes.Length - 1].value = nextTileHeight;

        return new AnimationCurve(keyframes);
    }

    void InitFX()
    {
        if(_fx!=null)
        {
            // Each effect spawns just above the Jumper and is destroyed after two seconds.
            GameObject fx=  Instantiate(_fx, Jumper.position + Vector3.up * 0.1f, Quaternion.identity);

            Destroy(fx, 2);
        }
        
    }


}
