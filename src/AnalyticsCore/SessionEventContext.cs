  /*
   * Base for session parameter objects, whose public members become session context entries when
   * passed to SetSessionParameter.
   */
  namespace MideRel.Analytics
  {
    public abstract class SessionEventContext {
      protected SessionEventContext() {
      }
    }
  }
