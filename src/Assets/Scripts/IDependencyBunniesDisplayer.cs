/*
 * Names three bunnies and the operations a displayer performs on them, each selected by
 * DependencyBunnyType. Spawning, showing or hiding, stopping and animating return nothing. Moving,
 * jumping and talking return RSG promises that callers can chain. GetBunnyTransform exposes a
 * bunny's transform.
 */
using BoardKings.Cutscenes.Action;
using BoardKings.Game.DisplayManager;
using RSG;
using UnityEngine;

namespace BoardKings.DependencyBunnies
{
    public enum DependencyBunnyType
    {
        Mayor,
        PoliceChief,
        NewMayor
    }
    
    public interface IDependencyBunniesDisplayer : IDisplayer
    {
        void SpawnBunnyAtLocation(DependencyBunnyType bunnyType, Vector3 location, Quaternion rotation);
        void ShowHideBunny(DependencyBunnyType bunnyType, bool show);
        void StopBunnyMovement(DependencyBunnyType bunnyType);

        /// <summary>
        /// A null startPoint means the caller gives no explicit starting position.
        /// </summary>
        IPromise MoveBunnyToLocation(DependencyBunnyType bunnyType, Vector3 moveLocation, Quaternion rotation, Vector3? startPoint = null);
        IPromise MoveBunnyToBunny(DependencyBunnyType bunnyType, DependencyBunnyType toBunnyType, Vector3 bunnyDirection, float distance, Vector3? startPoint = null);
        
        /// <summary>
        /// A null jumpDuration leaves the duration to the implementation.
        /// </summary>
        IPromise JumpBunnyToLocation(DependencyBunnyType bunnyType, Vector3 jumpLocation, Quaternion rotation, float? jumpDuration = null, Vector3? startPoint = null);
        IPromise JumpBunnyToBunny(DependencyBunnyType bunnyType, DependencyBunnyType toBunnyType, Vector3 bunnyDirection, float distance,
                                  float? jumpDuration = null, Vector3? startPoint = null);

        IPromise BunnyTalk(DependencyBunnyType bunnyType, MayorChatType mayorChatType);
        
        Transform GetBunnyTransform(DependencyBunnyType bunnyType);

        void AnimateBunny(DependencyBunnyType bunnyType, BunnyAnimationType animationType);
    }
}
