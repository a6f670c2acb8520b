/*
 * Wraps the download parameters of a scenario. Its default factory and Clone just delegate to the
 * download parameters type.
 */
namespace Scout.Plugins.Core.Notifications.Api.v0.Scenarios
{
  /// <summary>
  /// Параметры сценария
  /// </summary>
  public class NotificationScenarioParametersDto
  {
    public readonly NotificationScenarioDownloadRecordParameters DownloadRecordParameters;

    public NotificationScenarioParametersDto(NotificationScenarioDownloadRecordParameters downloadParameters)
    {
      // No null check, so Clone and any reader of DownloadRecordParameters fail if null is passed
      // here.
      DownloadRecordParameters = downloadParameters;
    }

    public static NotificationScenarioParametersDto CreateDefaultParameters()
    {
      return new NotificationScenarioParametersDto(NotificationScenarioDownloadRecordParameters.CreateDefaultParameters());
    }

    public NotificationScenarioParametersDto Clone()
    {
      return new NotificationScenarioParametersDto(DownloadRecordParameters.Clone());
    }
  }
}
