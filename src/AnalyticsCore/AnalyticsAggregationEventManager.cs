  /*
   * Keeps at most one pending event object per event type and lets callers add numeric deltas to
   * one of its fields or properties, chosen by a lambda such as e => e.price. The object is
   * created with its parameterless constructor on the first update and held until popped. Popping
   * removes it, so the next update starts from a fresh object with default values. The int, float
   * and long overloads of UpdateAggregationEvent share the same steps: fetch or create the event,
   * read the member by reflection, and write back the old value plus the delta.
   */
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using System.Linq.Expressions;
  using System.Reflection;

  using MideRel.Logs;

namespace MideRel.Analytics {
  public class AnalyticsAggregationEventManager  {
    /// <summary>
    /// Keyed by the exact generic argument T, so a subclass and its base class are aggregated as
    /// separate entries.
    /// </summary>
    private readonly Dictionary<Type, AbstractAnalyticsEvent> _aggregatedEvents = new Dictionary<Type, AbstractAnalyticsEvent>();

    private T GetAggregatedEvent<T>() where T : AbstractAnalyticsEvent, new () {
      Type type = typeof(T);
      AbstractAnalyticsEvent analyticsEvent;

      if(!_aggregatedEvents.TryGetValue(type, out analyticsEvent)) {
        // The chained assignment stores the new instance in the dictionary and also keeps it in
        // analyticsEvent for the return below.
        analyticsEvent = _aggregatedEvents[type] = new T();

        JellyLogger.Log("Create new aggreagted event of " + typeof(T), LogLevelType.Trace);
      }

      return (T)analyticsEvent;
    }

    /// <summary>
    /// Returns null when nothing of type T has been aggregated; casting null to the reference type
    /// T succeeds. Because the entry is removed, the caller owns the returned object.
    /// </summary>
    public T PopAggregationEvent<T>() where T : AbstractAnalyticsEvent {
      AbstractAnalyticsEvent analyticsEvent = null;
      Type type = typeof(T);

      if (this._aggregatedEvents.ContainsKey(type)) {
        analyticsEvent = this._aggregatedEvents[type];

        this._aggregatedEvents.Remove(type);
      }

      return (T)analyticsEvent;
    }

    public List<AbstractAnalyticsEvent> PopAllAggregationEvent() {
      // ToList copies the values before Clear, so the returned list is unaffected by emptying the
      // dictionary.
      List<AbstractAnalyticsEvent> list = this._aggregatedEvents.Values.ToList();

      this._aggregatedEvents.Clear();

      return list;
    }

    public void UpdateAggregationEvent<T>(Expression<Func<T, int>> expression, int delta) where T :AbstractAnalyticsEvent, new () {
      T selectedEvent = GetAggregatedEvent<T>();
      // The lambda body must be a plain member access like e => e.Count. Any other shape, such as
      // e => e.Count + 1, makes this cast throw InvalidCastException, but the event has already
      // been created and stored.
      MemberExpression member = (MemberExpression)expression.Body;

      // If the member is a field holding 3 and delta is 2, it becomes 5. A member that is neither
      // a field nor a property is left untouched, with no error.
      if(member.Member is FieldInfo) {
        FieldInfo field = (FieldInfo)member.Member;
        int lastValue = (int)field.GetValue(selectedEvent);

        field.SetValue(selectedEvent, lastValue + delta);
        JellyLogger.Log("Update event of " + typeof(T) + "  field:" + field.Name + " = " + (lastValue + delta), LogLevelType.Trace);
      }
      else if(member.Member is PropertyInfo) {
        PropertyInfo property = (PropertyInfo)member.Member;
        // The property needs both a getter and a setter; SetValue on a read-only property throws.
        int lastValue = (int)property.GetValue(selectedEvent, null);

        property.SetValue(selectedEvent, lastValue + delta, null);
        JellyLogger.Log("Update event of " + typeof(T) + "  field:" + property.Name + " = " + (lastValue + delta), LogLevelType.Trace);
      }
    }

    public void UpdateAggregationEvent<T>(Expression<Func<T, float>> expression, float delta) where T :AbstractAnalyticsEvent, new () {
      T selectedEvent = GetAggregatedEvent<T>();
      // If the member has another numeric type, such as an int field passed to this float
      // overload, the compiler wraps it in a conversion node. This cast then throws instead of
      // converting the value.
      MemberExpression member = (MemberExpression)expression.Body;

      if(member.Member is FieldInfo) {
        FieldInfo field = (FieldInfo)member.Member;
        float lastValue = (float)field.GetValue(selectedEvent);

        field.SetValue(selectedEvent, lastValue + delta);
        JellyLogger.Log("Update event of " + typeof(T) + "  field:" + field.Name + " = " + (lastValue + delta), LogLevelType.Trace);
      }
      else if(member.Member is PropertyInfo) {
        PropertyInfo property = (PropertyInfo)member.Member;
        float lastValue = (float)property.GetValue(selectedEvent, null);

        property.SetValue(selectedEvent, lastValue + delta, null);
        JellyLogger.Log("Update event of " + typeof(T) + "  field:" + property.Name + " = " + (lastValue + delta), LogLevelType.Trace);
      }
    }

    /// <summary>
    /// Same steps as the int overload, for long members.
    /// </summary>
    public void UpdateAggregationEvent<T>(Expression<Func<T, long>> expression, long delta) where T :AbstractAnalyticsEvent, new () {
      T selectedEvent = GetAggregatedEvent<T>();
      MemberExpression member = (MemberExpression)expression.Body;

      if(member.Member is FieldInfo) {
        FieldInfo field = (FieldInfo)member.Member;
        long lastValue = (long)field.GetValue(selectedEvent);

        field.SetValue(selectedEvent, lastValue + delta);
        JellyLogger.Log("Update event of " + typeof(T) + "  field:" + field.Name + " = " + (lastValue + delta), LogLevelType.Trace);
      }
      else if(member.Member is PropertyInfo) {
        PropertyInfo property = (PropertyInfo)member.Member;
        long lastValue = (long)property.GetValue(selectedEvent, null);

        property.SetValue(selectedEvent, lastValue + delta, null);
        JellyLogger.Log("Update event of " + typeof(T) + "  field:" + property.Name + " = " + (lastValue + delta), LogLevelType.Trace);
      }
    }
  }
}
