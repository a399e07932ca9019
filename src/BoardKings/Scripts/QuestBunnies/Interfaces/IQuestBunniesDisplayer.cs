/*
 * Displayer for quest bunnies, each addressed by its QuestBunnyType. Callers can spawn a bunny at
 * a position and rotation, show or hide it, stop it, move or jump it to a point or next to another
 * bunny, make it talk or animate, and read its Transform and feature object. Moves, jumps and talk
 * return promises, so callers can chain them to run steps in sequence.
 */
using BoardKings.Cutscenes.Action;
using BoardKings.DependencyBunnies;
using BoardKings.FeatureBunnies;
using BoardKings.Game.DisplayManager;
using RSG;
using UnityEngine;

namespace BoardKings.QuestBunnies
{
    public interface IQuestBunniesDisplayer : IDisplayer
    {
        void SpawnBunnyAtLocation(QuestBunnyType bunnyType, Vector3 location, Quaternion rotation);
        void ShowHideBunny(QuestBunnyType bunnyType, bool show);
        void StopBunnyMovement(QuestBunnyType bunnyType);
        /// <summary>
        /// startPoint is optional and nullable, so callers may leave the starting position
        /// unspecified.
        /// </summary>
        IPromise MoveBunnyToLocation(QuestBunnyType bunnyType, Vector3 moveLocation, Quaternion rotation, Vector3? startPoint = null);
        /// <summary>
        /// The destination is given relative to toBunnyType by a direction and a distance, not as a
        /// world position.
        /// </summary>
        IPromise MoveBunnyToBunny(QuestBunnyType bunnyType, QuestBunnyType toBunnyType, Vector3 bunnyDirection, float distance, Vector3? startPoint = null);
        /// <summary>
        /// jumpDuration is nullable and defaults to null, so callers need not give a duration.
        /// </summary>
        IPromise JumpBunnyToLocation(QuestBunnyType bunnyType, Vector3 jumpLocation, Quaternion rotation, float? jumpDuration = null, Vector3? startPoint = null);
        IPromise JumpBunnyToBunny(QuestBunnyType bunnyType, QuestBunnyType toBunnyType, Vector3 bunnyDirection, float distance, float? jumpDuration = null, Vector3? startPoint = null);
        IPromise BunnyTalk(QuestBunnyType bunnyType, MayorChatType mayorChatType);
        Transform GetBunnyTransform(QuestBunnyType bunnyType);
        void AnimateBunny(QuestBunnyType bunnyType, BunnyAnimationType animationType);
        IFeatureBunny GetFeatureBunny(QuestBunnyType bunnyType);
    }
}
