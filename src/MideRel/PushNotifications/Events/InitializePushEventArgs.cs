/*
 * Carries the outcome PushNotificationsService.Initialize passes to its callback: a token with
 * both success flags true, or a fail reason with both false.
 */
namespace MideRel.PushNotifications.Events {
  /// <summary>
  /// Result of IPushNotificationsService.Initialize.
  /// </summary>
  public class InitializePushEventArgs {
    public InitializePushEventArgs(bool success, bool remoteNotificationsSuccess, string deviceToken, string failReason) {
      Success = success;
      RemoteNotifiactionsSuccess = remoteNotificationsSuccess;
      DeviceToken = deviceToken;
      FailReason = failReason;
    }

    public bool Success { get; private set; }

    public bool RemoteNotifiactionsSuccess { get; private set; }

    /// <summary>
    /// Null when registration failed.
    /// </summary>
    public string DeviceToken { get; private set; }

    public string FailReason { get; private set; }
  }
}
