  /*
   * Names the analytics backends, one enum value per service.
   */
  namespace MideRel.Analytics
  {
    public enum AnalyticType {
      MixPanel,
      GoogleCloud,
      Facebook,
      Appsflyer,
      Gardevel
    }
  }
