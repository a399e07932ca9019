/*
 * Contract for lending registered displayers to borrowers. Callers register a displayer, borrow
 * and return it, run an action with it, or ask whether one of a type is available.
 */
using System;

namespace BoardKings.Game.DisplayManager
{
    public interface IDisplayManager
    {
        void RegisterDisplayer<T>( T displayer ) where T : class, IDisplayer;

        T BorrowDisplayer<T>( IDisplayBorrower borrower ) where T : class, IDisplayer;

        void ReturnDisplayer<T>( T displayer, IDisplayBorrower borrower ) where T : class, IDisplayer;

        void UseDisplayer<T>( IDisplayBorrower borrower, Action<T> useAction ) where T : class, IDisplayer;

        bool IsDisplayerAvailable<T>() where T : class, IDisplayer;
    }
}
