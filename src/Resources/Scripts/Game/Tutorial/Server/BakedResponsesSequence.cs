/*
 * Holds the tutorial's preset server answers as ordered packs, one per registered type, and walks
 * them with a cursor made of a pack index and an index inside the pack. Callers register packs
 * once, in order, then call TryProgressTutorialSequence for each request to get the next preset
 * answer; GetSequenceTo lists answers from the current pack up to a later pack. A fresh instance
 * starts at the first answer, ResetSequence rewinds there, and both indices become -1 once the
 * last answer is consumed.
 */
using BoardKings.Commands.Interfaces;
using System;
using System.Collections.Generic;
using MideRel.Extensions;
using UnityEngine;

namespace BoardKings.Tutorial.Server
{
	public class BakedResponsesSequence
    {
        private readonly List<Type>                             _packOrder            = new List<Type>();
        private readonly Dictionary<Type, List<IBakedResponse>> _bakedResponsesCache  = new Dictionary<Type, List<IBakedResponse>>();
        private int                                             _packIndex;
        private int                                             _inPackIndex;
        
        public BakedResponsesSequence()
        {
        }

        public bool IsDone
        {
            // AdvanceIndices always sets both indices to -1 together, so either check alone marks
            // the end.
            get { return _packIndex == -1 || _inPackIndex == -1; }
        }

        public void RegisterPack<T>(params IBakedResponse[] bakedResponses) where T : class
        {
            Type targetType = typeof(T);
            RegisterPack(targetType, bakedResponses);
        }

        public void RegisterPack(Type targetType, IBakedResponse[] bakedResponses)
        {
            // A second pack for the same type throws instead of replacing the first, so each type
            // appears once in _packOrder.
            List<IBakedResponse> responses = null;
            if (_bakedResponsesCache.TryGetValue(targetType, out responses))
            {
                throw new InvalidOperationException(string.Format("Registration for target type {0} already exists", targetType.Name));
            }

            responses = new List<IBakedResponse>(bakedResponses);
            _bakedResponsesCache[targetType] = responses;
            _packOrder.Add(targetType);
        }

        public List<IBakedResponse> GetSequenceTo(int packIndex)
        {
            // Clamped to the last pack: with 5 packs, a request for 10 becomes 4. The current pack
            // is added whole, even if some of its answers were already consumed, and the target
            // pack is left out. For example, a cursor on pack 1 with packIndex 3 adds packs 1 and
            // 2. The cursor must be on a pack, not finished, and packIndex must not be behind it.
            packIndex = Mathf.Min(packIndex, _packOrder.Count - 1);
            
            List<IBakedResponse> result = new List<IBakedResponse>();
            int currentIndex = _packIndex;
            Type currentType = _packOrder[_packIndex];

            while (currentIndex != packIndex)
            {
                result.AddRange(_bakedResponsesCache[currentType]);
                currentIndex++;
                currentType = _packOrder[currentIndex];
            }

            return result;
        }
        
        public void ResetSequence()
        {
            _packIndex = 0;
            _inPackIndex = 0;
        }

        public SequenceProgressResultType TryProgressTutorialSequence<T>(out T expectedResponse) where T : class, IBakedResponse
        {
            expectedResponse = null;
            
            if (IsDone)
                return SequenceProgressResultType.Done;
            
            Type currentType = _packOrder[_packIndex];
            List<IBakedResponse> currentResponses = _bakedResponsesCache[currentType];
            
            // Empty packs are stepped over by recursion. With packs A (2 answers), B (0) and C
            // (1), the call after A's two answers skips B, returns C's answer and sets the cursor
            // to -1,-1.
            if (currentResponses.IsNullOrEmpty())
            {
                AdvanceIndices(currentResponses);
                return TryProgressTutorialSequence(out expectedResponse);
            }

            IBakedResponse expectedData = currentResponses[_inPackIndex];
            expectedResponse = expectedData as T;

            // A type mismatch returns Invalid without moving the cursor, so the same answer is
            // offered again on the next call.
            if (expectedResponse == null)
                return SequenceProgressResultType.Invalid;

            AdvanceIndices(currentResponses);

            return SequenceProgressResultType.Ok;
        }

        private void AdvanceIndices(List<IBakedResponse> currentResponses)
        {
            _inPackIndex++;
            if (_inPackIndex >= currentResponses.Count)
            {
                _packIndex++;
                _inPackIndex = 0;
                if (_packIndex >= _packOrder.Count)
                {
                    _packIndex = -1;
                    _inPackIndex = -1;
                }
            }   
        }
    }
}
