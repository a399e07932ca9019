/*
 * Lays glue pieces along a strip that scrolls like a parallax layer, spawning pooled copies of a
 * repeating chunk ahead of the view and returning them once they fall far behind. _glueList holds
 * placed pieces in x order and ends with one unplaced entry for the next spot. Initialize seeds
 * that entry; OnCameraMoved grows the list at its end and trims it from the front.
 */
using System.Collections.Generic;
using MideRel.Extensions;
using UnityEngine;

namespace BoardKings.Platformer
{
	public class PlatformerParallaxGlueLayer : PlatformerParallaxLayer
	{
		private const float EXTRA_GLUE_LOAD_RANGE = 5f;

		[SerializeField] private int _startingRange;
		[SerializeField] private int _endingRange;
		[SerializeField] private PlatformerGluePiece[] _chunk;
		[SerializeField] private Transform _strip;

		private class GluePieceEntry
		{
			public GameObject Piece;
			public int Index;
			public float XPos;
		}

		private LinkedList<GluePieceEntry> _glueList = new LinkedList<GluePieceEntry>();

		public void Initialize(PlatformerCamera camera)
		{
			// View's left edge in strip units: VirtualPosition × (1 − LayerDeapth) − Size.
			float lastXBasedOnCamera = camera.VirtualPosition * (-LayerDeapth + 1f) - camera.Size;
			_strip.Translate(LayerDeapth * camera.VirtualPosition, 0f, 0f);

			if (_chunk.IsNullOrEmpty())
			{
				return;
			}

			// Gap from each chunk piece to the next; the last wraps around using the first piece's
			// x, so pieces at 2, 6 and 11 give 4, 5 and 2.
			for (int i = 0; i < _chunk.Length; i++)
			{
				if (i == _chunk.Length - 1)
				{
					_chunk[i].ToNextDistance = _chunk[0].transform.localPosition.x;
				}
				else
				{
					_chunk[i].ToNextDistance = _chunk[i + 1].transform.localPosition.x - _chunk[i].transform.localPosition.x;
				}
			}

			// The first spot starts no earlier than the section's start tile in strip units,
			// offset by the first piece's x.
			float initialPosition = Mathf.Max(lastXBasedOnCamera, _startingRange * (-LayerDeapth + 1f)) + _chunk[0].transform.localPosition.x;
			GluePieceEntry glueEntry = new GluePieceEntry()
			{
				Index = 0,
				XPos = initialPosition
			};

			_glueList.AddLast(glueEntry);
		}

		public void SetNewRange(int from, int to)
		{
			_startingRange = from;
			_endingRange = to;
		}

		public override void OnCameraMoved(float xMovement, PlatformerCamera camera)
		{
			_strip.Translate(xMovement * (LayerDeapth - 1f), 0f, 0f);

			if (_glueList.IsNullOrEmpty() || _chunk.IsNullOrEmpty())
			{
				return;
			}

			float xBasedOnCamera = camera.VirtualPosition * (-LayerDeapth + 1f) - camera.Size;
			float xBasedOnCameraEnd = camera.VirtualPosition * (-LayerDeapth + 1f) + camera.Size;

			GluePieceEntry glueEntry = _glueList.Last.Value;

			// Only the last entry lacks a piece; placing goes on while it lies within 5 units past
			// the view's right edge and not beyond the section end.
			if (glueEntry != null && glueEntry.Piece == null)
			{
				while (glueEntry.XPos < xBasedOnCameraEnd + EXTRA_GLUE_LOAD_RANGE && glueEntry.XPos <= _endingRange * (-LayerDeapth + 1f))
				{
					GameObject glue = _chunk[glueEntry.Index].PiecePool.GetGluePiece();

					glue.transform.SetParent(_strip);
					// Height, depth, rotation and scale come from the template piece; only x comes
					// from the entry.
					glue.transform.localPosition = new Vector3(glueEntry.XPos,
						_chunk[glueEntry.Index].transform.localPosition.y,
						_chunk[glueEntry.Index].transform.localPosition.z);
					glue.transform.localRotation = _chunk[glueEntry.Index].transform.localRotation;
					glue.transform.localScale = _chunk[glueEntry.Index].transform.localScale;
					glueEntry.Piece = glue;

					// The next spot cycles through the chunk, so index 2 of 3 wraps to 0.
					GluePieceEntry nextGlueEntry = new GluePieceEntry()
					{
						Index = (glueEntry.Index + 1) % _chunk.Length,
						XPos = glueEntry.XPos + _chunk[glueEntry.Index].ToNextDistance,
					};

					_glueList.AddLast(nextGlueEntry);

					glueEntry = _glueList.Last.Value;
				}
			}


			LinkedListNode<GluePieceEntry> node = _glueList.First;

			// Returns pieces more than 5 units left of the view; the loop stops at the unplaced
			// entry, so it is never removed.
			while (node != null && node.Value.Piece != null && node.Value.XPos < xBasedOnCamera - EXTRA_GLUE_LOAD_RANGE)
			{
				_chunk[node.Value.Index].PiecePool.ReturnGlue(node.Value.Piece);
				_glueList.RemoveFirst();
				node = _glueList.First;
			}
		}
	}
}
