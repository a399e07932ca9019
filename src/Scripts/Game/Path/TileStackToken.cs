/*
 * Binds one piece of stack content to its stack and pivot, re-raising the pivot's position changes
 * and the stack's count changes through the token's own events. Handlers are attached in the
 * constructor and detached in Release, which then raises TokenReleased with this token.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MideRel.Extensions;
using UnityEngine;

namespace BoardKings.Path
{
    public class TileStackItem
    {
    }

    public class TileStackToken : ITileStackToken
    {
        public ITileStackContent Content { get; private set; }

        public ITileStack Stack { get; private set; }

        public ITileStackPivot Pivot { get; private set; }

        public event Action<int> StackPivotCountChanged;

        public event Action<Vector3> PivotPositionChanged;

        public event Action<ITileStackToken> TokenReleased;

        /// <summary>
        /// The stack and pivot must not be null, because handlers are attached to them right away.
        /// </summary>
        public TileStackToken(ITileStackContent content, ITileStack stack, ITileStackPivot pivot)
        {
            Content = content;
            Stack = stack;
            Pivot = pivot;

            Pivot.PositionChanged += OnPivotPositionChanged;
            Stack.StackCountChanged += OnStackPivotCountChanged;
        }

        public void Release()
        {
            Pivot.PositionChanged -= OnPivotPositionChanged;
            Stack.StackCountChanged -= OnStackPivotCountChanged;

            TokenReleased.SafeInvoke(this);
        }

        private void OnStackPivotCountChanged(int pivotCount)
        {
            StackPivotCountChanged.SafeInvoke(pivotCount);
        }

        private void OnPivotPositionChanged(Vector3 worldPosition)
        {
            PivotPositionChanged.SafeInvoke(worldPosition);
        }
    }
}
