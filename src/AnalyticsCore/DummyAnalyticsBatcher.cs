/*
 * Passes each event straight through as a one-element batch with no buffering, so SetupBatcher and
 * SubmitBatch have nothing to do.
 */
namespace MideRel.Analytics
{
  using System;
  using System.Collections.Generic;

  using MideRel.Extensions;

  public class DummyAnalyticsNonBatchingBatcher : IEventBatcher
  {
    public DummyAnalyticsNonBatchingBatcher()
    {
    }

    public event Action<List<AbstractAnalyticsEvent>> OnSubmitBatch;
    public event Action<AbstractAnalyticsEvent> OnSubmitSingleEvent;


    public void EnqueueIntoBatch(AbstractAnalyticsEvent objectToEnqueue)
    {
      // Null events are forwarded too, whereas AnalyticsEventBatcher drops them.
      this.OnSubmitBatch.SafeInvoke(new List<AbstractAnalyticsEvent>(1) { objectToEnqueue });
    }


    public void SetupBatcher(BatcherConfig config)
    {
    }

    public void SubmitBatch()
    {
    }
  }
}
