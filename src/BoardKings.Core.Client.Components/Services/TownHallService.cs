namespace BoardKings.LevelUp
{
    using System;
    using RSG;

    /// <summary>
    /// Service to handle the TownHall and office
    /// </summary>
    public class TownHallService : ITownHallService, ITownHallController
    {
        /// <summary>
        /// The Town Hall Controller
        /// </summary>
        private ITownHallController _townHallController;

        /// <summary>
        /// Registers the town hall controller
        /// </summary>
        /// <param name="controller">The controller to register</param>
        public void RegisterController(ITownHallController controller)
        {
            this._townHallController = controller;
        }

        /// <summary>
        /// Unregisters the town hall controller
        /// </summary>
        public void UnregisterController()
        {
            this._townHallController = null;
        }

        /// <summary>
        /// Prepares the Town Hall for the animation
        /// </summary>
        public void PrepareTownhall()
        {
            if (this._townHallController == null)
            {
                return;
            }

            this._townHallController.PrepareTownhall();
        }

        /// <summary>
        /// Plays the sequence of the user entering the building
        /// </summary>
        public IPromise PlayTownhallEnteringSequence()
        {
            if (this._townHallController == null)
            {
                return Promise.Rejected(new NullReferenceException("Could not animate, townhall controller is null"));
            }

            return this._townHallController.PlayTownhallEnteringSequence();
        }

        /// <summary>
        /// Unlocks the user from the townhall without opening the board
        /// </summary>
        public void FinishSequence()
        {
            if (this._townHallController == null)
            {
                return;
            }

            this._townHallController.FinishSequence();
        }
    }
}
