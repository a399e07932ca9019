  /*
   * Collects events in a list and passes a copy of it to OnSubmitBatch subscribers when the list
   * reaches the configured size, when a countdown expires, or when the application pauses or
   * quits. Each enqueue below the size limit restarts the timer, so the timeout counts from the
   * latest event rather than the first. With both size and timeout at zero, each event is
   * submitted on its own.
   */
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using System.Linq;

  using MideRel.Coroutines.Yields.ConcereteYields;
  using MideRel.Extensions;
  using MideRel.Utils;
  using MideRel.Coroutines;
  using MideRel.Coroutines.Yields;

namespace MideRel.Analytics {
  public class AnalyticsEventBatcher : IEventBatcher {
    private float _timeout;
    private int _batchQuantity;

    private List<AbstractAnalyticsEvent> _events;
    private JellyCoroutine _currentTimer;

    public AnalyticsEventBatcher()
    {
      // The pause flag is ignored, so a batch is submitted both when the application pauses and
      // when it resumes.
      JBMonoHelper.HelperGameObject.ApplicationPause += b => SubmitBatch();
      JBMonoHelper.HelperGameObject.ApplicationQuit += SubmitBatch;
    }

    public event Action<List<AbstractAnalyticsEvent>> OnSubmitBatch;
    public event Action<AbstractAnalyticsEvent> OnSubmitSingleEvent;

    public void EnqueueIntoBatch(AbstractAnalyticsEvent objectToEnqueue) {
      if(objectToEnqueue == null)
        return;

      if(_events == null)
        _events = new List<AbstractAnalyticsEvent>();

      _events.Add(objectToEnqueue);

      // After this submit the list is empty, and the checks below do nothing because both limits
      // are zero.
      if(_batchQuantity == 0 && _timeout == 0) {
        SubmitBatch();
      }
      
      // Example with size 10 and timeout 5: the ninth event restarts a 5-second timer, and the
      // tenth submits at once and stops the timer.
      if(_batchQuantity > 0 && _events.Count >= _batchQuantity) {
        SubmitBatch();
      }
      else if(_timeout > 0) {
        ReStartTimer();
      }
    }

    public void SetupBatcher(BatcherConfig config) {
      _batchQuantity = config.MaxBatchSize;
      _timeout = config.MaxBatchTimeout;
    }

    public void SubmitBatch() {
      StopTimer();

      if(_events != null && _events.Count > 0) {
        // Subscribers get a copy, so the Clear that follows does not empty the list they received.
        OnSubmitBatch.SafeInvoke(_events.ToList());
        _events.Clear();
      }
    }

    private void ReStartTimer()
    {
      StopTimer();
      _currentTimer = JBMonoHelper.HelperGameObject.StartJellyCoroutine(CountdownToSubmit());
    }

    private void StopTimer()
    {
      // Only a running coroutine is stopped; a finished or absent timer needs nothing.
      if(_currentTimer != null && _currentTimer.State == JBYieldInstruction.YieldStateType.Running) {
        _currentTimer.Stop();
      }
    }

    private IEnumerator CountdownToSubmit() {
      yield return new WaitForTime(_timeout);
      SubmitBatch();
    }
  }
}
