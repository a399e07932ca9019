/*
 * Runs queued post-login items one at a time in FIFO order. Each item is dequeued, subscribed to
 * and run; its Done event unsubscribes the handler and starts the next item. Items added while the
 * sequence runs are picked up when earlier ones finish, and null items are dropped. An item that
 * never raises Done halts the remaining queue.
 */
using System.Collections.Generic;
using BoardKings.Game.StartupSequence.Commands;
using strange.extensions.command.impl;

namespace BoardKings.Game.StartupSequence
{
    public class PostLoginSequencer : IPostLoginSequencer
    {
        public int PendingSequenceItems { get { return _sequenceQueue.Count; } }

        private IPostLoginSequenceItem _currentItem;

        private readonly Queue<IPostLoginSequenceItem> _sequenceQueue = new Queue<IPostLoginSequenceItem>();

        public void AddToSequence(IPostLoginSequenceItem sequenceItem)
        {
            if (sequenceItem == null)
            {
                return;
            }

            _sequenceQueue.Enqueue(sequenceItem);
        }

        public void RunSequence()
        {
            if (_sequenceQueue.Count == 0)
            {
                return;
            }

            _currentItem = _sequenceQueue.Dequeue();
            _currentItem.Done += OnSequenceItemDone;
            _currentItem.Run();
        }

        /// <summary>
        /// Unsubscribing before recursing keeps a repeated Done from the same item from starting
        /// another item.
        /// </summary>
        void OnSequenceItemDone()
        {
            _currentItem.Done -= OnSequenceItemDone;

            RunSequence();
        }
    }
}
