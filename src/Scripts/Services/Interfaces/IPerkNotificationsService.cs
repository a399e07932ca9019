/*
 * Queues a perk popup for a set of perk timer types.
 */
using System.Collections.Generic;
using BoardKings.LoginSettings;

namespace BoardKings.Services
{
    public interface IPerkNotificationsService
    {
        void AddPopupToQueue(HashSet<PerkTimerType> context);
    }
}
