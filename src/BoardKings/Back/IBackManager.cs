/*
 * Registers and removes back actions by key; once defaults to true.
 */
using System;

namespace BoardKings.Back
{
    public interface IBackManager
    {
        void RegisterBack(object key, Action backAction, bool once = true);
        void UnregisterBack(object key);
    }
}
