/*
 * Keeps one displayer per type and lends it to one borrower at a time. Entries are keyed by the
 * generic type argument, not the runtime type, so a displayer registered as an interface is only
 * found when borrowed through that same interface type. A borrow marks the type as taken until
 * ReturnDisplayer clears it, and registering again is refused while it is taken. UseDisplayer
 * wraps borrow, use and return in one call.
 */
using System;
using System.Collections.Generic;
using BoardKings.Logs;
using MideRel.Extensions;
using MideRel.Logs;
using MideRel.Utils;

namespace BoardKings.Game.DisplayManager
{
    public class DisplayManager : IDisplayManager
    {
        private const string BORROW_WARNING_FORMAT = "{0} tried to borrow {1} which is already borrowed";
        private const string RETURN_WARNING_FORMAT = "{0} tried to return a non borrowed instance of {1}";
        private const string REREGISTER_WARNING_FORMAT = "Unable to re-register {0} while borrowed by {1}";

        private readonly Dictionary<Type, IDisplayer> _managedDisplays = new Dictionary<Type, IDisplayer>();
        /// <summary>
        /// Maps each type that is currently lent out to its borrower; a type missing from here is
        /// free.
        /// </summary>
        private readonly Dictionary<Type, IDisplayBorrower> _borrowedInstances = new Dictionary<Type, IDisplayBorrower>();

        [Inject]
        public IBKLoggingService BKLoggingService { get; private set; }

        public DisplayManager()
        {
        }

        public void RegisterDisplayer<T>( T displayer ) where T : class, IDisplayer
        {
            ArgumentValidator.AssertNotNull( displayer, "displayer" );

            var displayerType = typeof( T );
            IDisplayBorrower borrower = null;

            if( _borrowedInstances.TryGetValue( displayerType, out borrower ) )
            {
                BKLoggingService.Log( string.Format( REREGISTER_WARNING_FORMAT, displayerType, borrower.GetType().Name ), LogLevelType.Warn );
                return;
            }

            // The type is not borrowed, so a new displayer replaces any earlier one for this type.
            _managedDisplays[typeof( T )] = displayer;
        }


        public T BorrowDisplayer<T>( IDisplayBorrower borrower ) where T : class, IDisplayer
        {
            ArgumentValidator.AssertNotNull( borrower, "borrower" );

            var displayerType = typeof( T );

            if( _borrowedInstances.ContainsKey( displayerType ) )
            {
                BKLoggingService.Log( string.Format( BORROW_WARNING_FORMAT, borrower, displayerType.Name ),  LogLevelType.Warn );
                return null;
            }

            // The type must have been registered. An unknown type makes the dictionary indexer
            // throw KeyNotFoundException before anything is marked as borrowed.
            var displayer = _managedDisplays[displayerType] as T;
            _borrowedInstances[displayerType] = borrower;

            return displayer;
        }


        public void ReturnDisplayer<T>( T displayer, IDisplayBorrower borrower ) where T : class, IDisplayer
        {
            ArgumentValidator.AssertNotNull( displayer, "displayer" );
            ArgumentValidator.AssertNotNull( borrower, "borrower" );

            var displayerType = typeof( T );
            IDisplayBorrower currentBorrower = null;
            //if the displayer is not registered as a borrowed instance

            if( !_borrowedInstances.TryGetValue( displayerType, out currentBorrower ) )
            {
                BKLoggingService.Log( string.Format( RETURN_WARNING_FORMAT, borrower, displayerType.Name ), LogLevelType.Warn );
                return;
            }

            // The borrow record is removed whatever borrower is passed; that argument is used only
            // in the warning text.
            _borrowedInstances.Remove( displayerType );
        }


        public bool IsDisplayerAvailable<T>() where T : class, IDisplayer
        {
            var displayerType = typeof( T );

            return _managedDisplays.ContainsKey( displayerType ) && !_borrowedInstances.ContainsKey( displayerType );
        }


        public void UseDisplayer<T>( IDisplayBorrower borrower, Action<T> useAction ) where T : class, IDisplayer
        {
            // Returns without running the action when the type is already borrowed.
            var displayer = BorrowDisplayer<T>( borrower );
            if( displayer == null )
            {
                return;
            }

            useAction.SafeInvoke( displayer );

            ReturnDisplayer( displayer, borrower );
        }
    }
}
