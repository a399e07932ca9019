/*
 * Receives remaining sale time as a TimeSpan, plus a separate end call.
 */
using System;

namespace BoardKings.Timing.SaleTimer
{
    public interface ISaleTimerConsumer
    {
        void SetSaleTime(TimeSpan timeSpan);
        void SetSaleEnd();
    }
}
