  /*
   * Defines the base analytics event, which carries a name supplied by each subclass and a local
   * timestamp fixed when the object is built, plus two concrete event classes.
   */
  using System;

namespace MideRel.Analytics {
  public abstract class AbstractAnalyticsEvent {
    public abstract string EventName { get; }

    /// <summary>
    /// Set once at construction with local time, so it records when the event object was made, not
    /// when it was batched or sent.
    /// </summary>
    public DateTime EventTime = DateTime.Now;
  }

  public class MixpanelPlayerDataEvent : AbstractAnalyticsEvent {
    /// <summary>
    /// With the string converter, Json.NET writes these values by their names, such as "set_Once",
    /// rather than as numbers.
    /// </summary>
    [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
    public enum PlayerDataActionType
    {
      set,
      set_Once,
      add,
      append,
      union,
      unset,
      delete
    };

    public MixpanelPlayerDataEvent() {
    }

    [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
    public PlayerDataActionType EngageOption { get; set; }

    public override string EventName
    {
      get {
        return "MixpanelPlayerDataEvent";
      }
    }
  }

  public class MixpanelPlayerTransactionEvent : AbstractAnalyticsEvent {
    public MixpanelPlayerTransactionEvent() {
    }

    public float price;

    public override string EventName
    {
      get {
        return "MixpanelPlayerTransactionEvent";
      }
    }
  }
}
