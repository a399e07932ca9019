/*
 * Counts board tiles that have a cop (0 for null data), and provides a coroutine that eases a
 * transform's local scale along a curve.
 */
using System.Collections;
using System.Linq;
using BoardKings.Board.Data;
using UnityEngine;

namespace BoardKings.Board
{
    public static class BoardUtils
    {
        public static int GetPoliceCount(this BoardData boardData)
        {
            // count the number of tiles with police
            if (boardData == null)
                return 0;

            var copTiles = boardData.Tiles.Where(x => x.HasCop).ToList();
            return copTiles.Count;
        }

        public static IEnumerator ScaleTween(Transform tweened, Vector3 fromScale, Vector3 toScale, AnimationCurve curve, float duration)
        {
            var startTime = Time.time;
            var delta = (toScale - fromScale);

            float easeValue01;
            float elapsed;
            do
            {
                // The scale is set before the exit check, so the last frame evaluates the curve at
                // or past 1; with duration 0.5 and elapsed 0.52, progress is 1.04.
                elapsed = Time.time - startTime;
                var progress01 = elapsed / duration;

                easeValue01 = curve.Evaluate(progress01);

                // An ease of 0.5 from (1,1,1) to (2,2,2) gives (1.5,1.5,1.5).
                var currentScale = fromScale + delta * easeValue01;

                tweened.localScale = currentScale;

                yield return null;
            }
            while (elapsed < duration);
        }

    }
}
