/*
 * Stacks content items upward from a world position. Each registered item gets a pooled pivot, and
 * the pivot targets are laid out bottom to top by adding up each item's TopPivot minus
 * BottomPivot. Registering or releasing a token recomputes every pivot target and raises
 * StackCountChanged with the new count. The pivots then move to their targets in their own Update,
 * and a token leaves the stack by raising TokenReleased.
 */
using System;
using System.Collections.Generic;
using MideRel.Extensions;
using UnityEngine;

namespace BoardKings.Path
{
    public class PathTileStack : MonoBehaviour, ITileStack
    {
        [SerializeField]
        private PathTileStackPivot _pivotPrefab;
        /// <summary>
        /// Added to this object's position to give the world position of the bottom slot.
        /// </summary>
        [SerializeField]
        private Vector3 _stackBaseOffset = Vector3.zero;

        /// <summary>
        /// Ordered bottom to top; index 0 sits at StackBaseWorldPosition.
        /// </summary>
        private readonly List<TileStackToken> _tileStack = new List<TileStackToken>();

        public void RegisterToStack(ITileStackContent content, out ITileStackToken token, bool putAtButtom = false)
        {
            var newPivot = BorrowStackPivot();
            var stackToken = new TileStackToken(content, this, newPivot);
            stackToken.TokenReleased += OnTokenReleased;

            if (putAtButtom)
            {
                // Inserting at index 0 pushes every existing item's target up by the new item's
                // height.
                _tileStack.Insert(0, stackToken);
            }
            else
            {
                _tileStack.Add(stackToken);
            }

            // GetNextStackPosition already counts the new token, so this start point lies above
            // the whole stack, new item included.
            stackToken.Pivot.CurrentPosition = GetNextStackPosition();
            RecalculatePivotPositions();
            // The new pivot jumps straight to its slot; only the existing pivots shifted by an
            // insert at the bottom move there gradually.
            newPivot.CurrentPosition = newPivot.TargetPosition;

            // Listeners get the count after the change, for example 3 after a third item is
            // registered.
            StackCountChanged.SafeInvoke(_tileStack.Count);

            token = stackToken;
        }

        private void OnTokenReleased(ITileStackToken token)
        {
            UnregisterFromStack(token);
        }

        private void UnregisterFromStack(ITileStackToken borrowedToken)
        {
            // Tokens are matched by reference; a token that is not in the list is ignored and no
            // event fires.
            for (var i = 0; i < _tileStack.Count; i++)
            {
                var registeredToken = _tileStack[i];
                if (registeredToken != borrowedToken)
                {
                    continue;
                }

                _tileStack.Remove(registeredToken);
                // The pivot goes back to the pool, and the recompute lets the items above slide
                // down into the gap.
                RevertStackPivot(registeredToken.Pivot);
                RecalculatePivotPositions();

                StackCountChanged.SafeInvoke(_tileStack.Count);
                return;
            }
        }

        /// <summary>
        /// Empties the list at once without raising StackCountChanged.
        /// </summary>
        public void UnregisterAllImmediate()
        {
            _tileStack.Clear();
            RecalculatePivotPositions();
        }

        public int RegisteredStackMembersCount { get { return _tileStack.Count; } }
        public Vector3 StackBaseWorldPosition { get { return transform.position + _stackBaseOffset; } }

        /// <summary>
        /// Each item's slot starts where the previous one ends; with the base at (0,0,0) and items
        /// of heights (0,1,0) and (0,2,0), the targets are (0,0,0) and (0,1,0).
        /// </summary>
        private void RecalculatePivotPositions()
        {
            var currentPositionCandidate = StackBaseWorldPosition;
            foreach (var stackToken in _tileStack)
            {
                stackToken.Pivot.TargetPosition = currentPositionCandidate;
                var nextPositionCandidateOffset = stackToken.Content.TopPivot - stackToken.Content.BottomPivot;
                currentPositionCandidate += nextPositionCandidateOffset;
            }
        }

        /// <summary>
        /// Returns the base plus the height of every registered item, which is the point just above
        /// the top item.
        /// </summary>
        private Vector3 GetNextStackPosition()
        {
            var nextPositionCandidate = Vector3.zero;
            foreach (var stackToken in _tileStack)
            {
                var nextPositionCandidateOffset = stackToken.Content.TopPivot - stackToken.Content.BottomPivot;
                nextPositionCandidate += nextPositionCandidateOffset;
            }

            return StackBaseWorldPosition + nextPositionCandidate;
        }

        private PathTileStackPivot BorrowStackPivot()
        {
            var pool = FastPoolManager.GetPool(_pivotPrefab, true);
            // The pooled pivot is parented to this stack's transform.
            return pool.FastInstantiate<PathTileStackPivot>(transform);
        }

        private void RevertStackPivot(ITileStackPivot toRevert)
        {
            var pool = FastPoolManager.GetPool(_pivotPrefab, true);
            pool.FastDestroy(toRevert.GameObject);
        }

        private Color PickGizmoColor(int pivotIndex)
        {
            switch (pivotIndex)
            {
                case 0: return Color.black;
                case 1: return Color.red;
                case 2: return Color.blue;
                case 3: return Color.cyan;
                case 4: return Color.green;
                case 5: return Color.yellow;
                case 6: return Color.magenta;
                case 7: return Color.gray;
                default: return Color.white;
            }
        }

        private void OnDrawGizmos()
        {
            var counter = 0;
            foreach (var stackToken in _tileStack)
            {
                // Cycles through the eight gizmo colors, offset by the base's distance from the
                // world origin so that nearby stacks tend to get different colors.
                var colorIndex = (counter++ + (int)stackToken.Stack.StackBaseWorldPosition.magnitude) % 8;
                var gizmoColor = PickGizmoColor(colorIndex);
                gizmoColor.a = 0.5f;
                Gizmos.color = gizmoColor;
                var bottomPosition = stackToken.Pivot.CurrentPosition + (stackToken.Content.TopPivot - stackToken.Content.BottomPivot) * 0.5f;
                var topPosition = stackToken.Content.BottomPivot + (stackToken.Content.TopPivot - stackToken.Content.BottomPivot) * 0.5f;
                Gizmos.DrawCube(bottomPosition, Vector3.one);
                Gizmos.DrawSphere(topPosition, 0.5f);
            }
        }

        public event Action<int> StackCountChanged;
    }
}
