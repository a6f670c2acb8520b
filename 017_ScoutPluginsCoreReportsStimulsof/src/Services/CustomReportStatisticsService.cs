/*
 * Fetches custom report statistics from a remote report service over HTTP, and also supplies a
 * fixed sample statistics object. For each setting in the request, GetStatisticsDataAsync looks up
 * that statistic's endpoint and POSTs the serialized request to start a job. It reads back a Guid
 * job id, then polls the same endpoint with that id until the result arrives, storing it in the
 * next slot of the output array. One HttpClient, whose base address is set in the constructor,
 * serves every call. GetDefaultStatistics needs no network and builds two vehicle units with
 * summaries, days and periods in memory.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Scout.Infrastructure.Logging;
using Scout.Plugins.Core.Reports.CustomReports;
using Scout.Plugins.Core.Reports.CustomReports.Statistics;
using Scout.Plugins.Core.Reports.CustomReports.Statistics.Rmp;
using Scout.Plugins.Core.Reports.DataSourceReports;

namespace Scout.Plugins.Core.Reports.Stimulsoft.Services
{
    public class CustomReportStatisticsService : ICustomReportStatisticsService
    {
        /// <summary>
        /// One client is reused for every POST and poll. Relative endpoint names resolve against
        /// its BaseAddress, so it depends on the constructor having set that address.
        /// </summary>
        private HttpClient _httpClient = new HttpClient();
        /// <summary>
        /// Used only in log messages; requests go through the client's BaseAddress.
        /// </summary>
        private readonly string _reportServiceUrl;

        public CustomReportStatisticsService(string reportServiceUrl)
        {
            _reportServiceUrl = reportServiceUrl;

            // A relative or malformed URL leaves BaseAddress unset. Later calls with a relative
            // endpoint then throw InvalidOperationException, which GetStatisticsDataAsync catches,
            // logs and turns into null.
            if (Uri.IsWellFormedUriString(reportServiceUrl, UriKind.Absolute))
            {
                _httpClient.BaseAddress = new Uri(_reportServiceUrl);
            }
        }

        /// <summary>
        /// Returns one statistic per setting, in setting order. It returns null on a non-OK start
        /// response, an empty job id, a failure status while polling, cancellation, or any
        /// exception. A NoContent poll ends the whole call with an empty array and drops the
        /// statistics already collected.
        /// </summary>
        public async Task<ICustomReportStatistics[]> GetStatisticsDataAsync(CustomReportStatisticRequestEx reportServiceRequest, CancellationToken cancellationToken)
        {
            // Declared outside the try so that the catch block can report which endpoint was being
            // called.
            string parametersUrl = string.Empty;

            try
            {
                // Sized to the setting count. statisticsIndex advances only on a successful poll,
                // so every slot is filled when the loop completes normally.
                var statistics = new ICustomReportStatistics[reportServiceRequest.CustomReportSettings.Settings.Count];
                int statisticsIndex = 0;

                foreach (var settings in reportServiceRequest.CustomReportSettings.Settings)
                {
                    // Picks the endpoint from the setting's statistic type id. The request body
                    // below is built from the whole request, not from this setting.
                    var info = CustomReportStatisticsController.Instance.GetStatisticInfo(settings.StatisticTypeId);

                    var jsonRequest = JsonConvert.SerializeObject(reportServiceRequest.GetCustomReportStatisticRequest());
                    var dataRequest = new StringContent(jsonRequest, System.Text.Encoding.UTF8, "application/json");
                    parametersUrl = $"{info.EndpointName}";

                    var response = await _httpClient.PostAsync($"{info.EndpointName}", dataRequest);

                    Guid requestedStatisticId;

                    using (response)
                    {
                        // Only 200 counts as a started job. Any other status, including other 2xx
                        // codes, aborts the call with null.
                        if (response.StatusCode == HttpStatusCode.OK)
                        {
                            var result = response.Content.ReadAsStringAsync().Result;
                            // The body must be a JSON-encoded Guid, such as a quoted GUID string.
                            // A malformed body throws, and the catch block handles it.
                            requestedStatisticId = JsonConvert.DeserializeObject<Guid>(result);
                        }
                        else
                        {
                            return null;
                        }
                    }

                    // An empty id is treated as a refusal to start the job.
                    if (requestedStatisticId != Guid.Empty)
                    {
                        string requestUri = $"{info.EndpointName}?id={requestedStatisticId}";

                        // Polls until OK, NoContent, a failure status or cancellation. Any other
                        // success status means the statistic is still being built and retries.
                        while (true)
                        {
                            // Cancellation is checked only here, before each poll. The HTTP calls
                            // and the delay do not receive the token, so an in-flight request or
                            // delay still finishes first.
                            if (cancellationToken.IsCancellationRequested)
                            {
                                File.AppendAllText($"{Directory.GetCurrentDirectory()}\\mylog2.txt", $"GetStatisticsDataAsync. IsCancellationRequested. {DateTime.Now}");
                                return null;
                            }

                            // Reassigning is fine here because the previous response was already
                            // disposed by its using block.
                            response = await _httpClient.GetAsync(requestUri);

                            using (response)
                            {
                                if (response.StatusCode == HttpStatusCode.OK)
                                {
                                    var json = await response.Content.ReadAsStringAsync();
                                    var statistic = JsonConvert.DeserializeObject<CustomRmpReportStatistics>(json);
                                    // Deserialized as the concrete RMP statistics type, whatever
                                    // statistic type the setting named.
                                    statistics[statisticsIndex] = statistic;
                                    statisticsIndex++;

                                    break;
                                }
                                else if(response.StatusCode == HttpStatusCode.NoContent)
                                {
                                    return new CustomRmpReportStatistics[0];
                                }
                                else if (!response.IsSuccessStatusCode)
                                {
                                    return null;
                                }
                            }

                            // A fixed 900 ms pause separates polls, so a job that is ready after 2
                            // s takes about three polls. There is no attempt limit, so a service
                            // that keeps answering 202 keeps this loop running until cancellation.
                            await Task.Delay(900);
                        }

                        LogManager.ExceptionLog.Error($@"Не дождались получение статистики.
                                                         Request: {_reportServiceUrl}
                                                         Parameters: {parametersUrl}");
                    }
                    else
                    {
                        return null;
                    }
                }

                // With no settings, this is an empty array and no request is sent.
                return statistics;
            }
            catch (Exception ex)
            {
                // Logs the service URL, the endpoint in use, and the outer and inner exception
                // messages, then reports failure as null like the other error paths.
                LogManager.ExceptionLog.Error($@"Ошибка при получении статистики. 
                                              Request: {_reportServiceUrl}
                                              Parameters: {parametersUrl}
                                              Errors: {ex.Message} {Environment.NewLine} {ex.InnerException?.Message}");

                return null;
            }
        }

        /// <summary>
        /// Builds a fixed sample statistics object in memory, without calling the service. Header
        /// and day values are constant, but the period times are taken relative to DateTime.Now, so
        /// they shift on every call.
        /// </summary>
        public ICustomReportStatistics GetDefaultStatistics()
        {
            var header = new CustomReportHeader
            {
                BeginDateTime = new DateTime(2021, 06, 02, 1, 2, 3),
                EndDateTime = new DateTime(2021, 06, 02, 23, 58, 59),
                UserName = "Иванов Иван Викторович",
                Timezone = new TimeSpan(3, 0, 0)
            };

            // The percent values are literals and are not derived from the times beside them.
            var summary = new CustomRmpReportUnitSummary
            {
                TotalTime = new TimeSpan(13, 57, 25),
                TotalStopTime = new TimeSpan(8, 33, 29),
                TotalStopTimePercent = 61.3456778998,
                TotalMoveTime = new TimeSpan(5, 23, 56),
                TotalMoveTimePercent = 38.7124545465,
                TotalBreakTime = new TimeSpan(0, 0, 0),
                TotalBreakTimePercent = 0,
                EngineOnTime = new TimeSpan(6, 1, 42),
                EngineIdleTime = new TimeSpan(0, 0, 4),
                EngineIdleTimePercent = 0,
                EngineActiveWorkTime = new TimeSpan(6, 1, 38),
                EngineActiveWorkTimePercent = 100,
                FuelConsumptionEstimateL = 1,
                Mileage = 254.2112,
                BreakMileage = 0,
                AverageSpeed = 41.232323,
                MaximumSpeedKmh = 95.656565,
                MinimumSpeedKmh = 10
            };

            var summaryTwo = new CustomRmpReportUnitSummary
            {
                TotalTime = new TimeSpan(9, 31, 44),
                TotalStopTime = new TimeSpan(5, 21, 56),
                TotalStopTimePercent = 71.3456778998,
                TotalMoveTime = new TimeSpan(5, 23, 56),
                TotalMoveTimePercent = 29.7124545465,
                TotalBreakTime = new TimeSpan(0, 10, 0),
                TotalBreakTimePercent = 10.0,
                EngineOnTime = TimeSpan.FromHours(1),
                EngineIdleTime = new TimeSpan(1, 30, 14),
                EngineIdleTimePercent = 20,
                EngineActiveWorkTime = new TimeSpan(2, 1, 38),
                EngineActiveWorkTimePercent = 80,
                FuelConsumptionEstimateL = 1,
                Mileage = 10.4567,
                BreakMileage = 10.676764321,
                AverageSpeed = 21.232323,
                MaximumSpeedKmh = 35.656565,
                MinimumSpeedKmh = 8
            };

            // The three periods are back-to-back half-hour slices. For example, the moving period
            // starts 7.5 h before now and ends 7.0 h before now. Their Duration is set separately,
            // not computed from these bounds.
            var defaultUnitDayPeriodMoving = new CustomRmpReportUnitDayPeriod
            {
                PeriodName = "Движение",
                BeginDateTime = DateTime.Now.Subtract(TimeSpan.FromHours(7.5)),
                EndDateTime = DateTime.Now.Subtract(TimeSpan.FromHours(7.0)),
                Duration = TimeSpan.FromHours(2),
                Address = "Лесное ш. 12",
                AverageSpeed = 15.34334,
                Mileage = 16.123454,
                EngineIdleDuration = TimeSpan.FromHours(3),
                EngineActiveWorkDuration = TimeSpan.FromHours(4),
                Latitude = 30.3434,
                Longitude = 60.12
            };

            var defaultUnitDayPeriodStop = new CustomRmpReportUnitDayPeriod
            {
                PeriodName = "Стоянка",
                BeginDateTime = DateTime.Now.Subtract(TimeSpan.FromHours(7.0)),
                EndDateTime = DateTime.Now.Subtract(TimeSpan.FromHours(6.5)),
                Duration = TimeSpan.FromHours(2),
                Address = "Лесное шоссе 12 (геозона Карьер номер 76326832623)",
                AverageSpeed = 17.27676,
                Mileage = 26.23287,
                EngineIdleDuration = TimeSpan.FromHours(3),
                EngineActiveWorkDuration = TimeSpan.FromHours(4),
                Latitude = 30.1212,
                Longitude = 60.7878
            };

            var defaultUnitDayPeriodBreak = new CustomRmpReportUnitDayPeriod
            {
                PeriodName = "Разрыв",
                BeginDateTime = DateTime.Now.Subtract(TimeSpan.FromHours(6.5)),
                EndDateTime = DateTime.Now.Subtract(TimeSpan.FromHours(6.0)),
                Duration = TimeSpan.FromHours(2),
                Address = "Садовая улица дом 7 (геозона Лесной Кратер номер 8887326235253563256)",
                AverageSpeed = 37.3232,
                Mileage = 13.452354324,
                EngineIdleDuration = TimeSpan.FromHours(3),
                EngineActiveWorkDuration = TimeSpan.FromHours(4),
                Latitude = 30.45435235,
                Longitude = 60.23452345
            };

            // The days share period instances. The stop period appears in all three days and the
            // break period in two, so changing one of these objects changes it in every day that
            // lists it.
            var day1 = new CustomRmpReportUnitDay
            {
                AverageSpeed = 10.5544,
                Mileage = 11.322342,
                Day = new DateTime(2021, 5, 15),
                BeginDateTime = new DateTime(2021, 5, 15, 0, 0, 0),
                EndDateTime = new DateTime(2021, 5, 15, 23, 59, 59),
                Duration = TimeSpan.FromHours(1),
                EngineIdleDuration = TimeSpan.FromHours(2),
                EngineActiveWorkDuration = TimeSpan.FromHours(3),
                Periods = new[] { defaultUnitDayPeriodMoving, defaultUnitDayPeriodStop, defaultUnitDayPeriodBreak },
                IsWeekEnd = false
            };

            var day2 = new CustomRmpReportUnitDay
            {
                AverageSpeed = 20.342232,
                Mileage = 21.234234,
                Day = new DateTime(2021, 5, 16),
                BeginDateTime = new DateTime(2021, 5, 16, 0, 0, 0),
                EndDateTime = new DateTime(2021, 5, 16, 23, 59, 59),
                Duration = TimeSpan.FromHours(2),
                EngineIdleDuration = TimeSpan.FromHours(3),
                EngineActiveWorkDuration = TimeSpan.FromHours(4),
                Periods = new[] { defaultUnitDayPeriodStop, defaultUnitDayPeriodBreak },
                IsWeekEnd = true
            };

            var day3 = new CustomRmpReportUnitDay
            {
                AverageSpeed = 30.12211,
                Mileage = 31.2321312,
                Day = new DateTime(2021, 5, 15),
                BeginDateTime = new DateTime(2021, 5, 16, 0, 0, 0),
                EndDateTime = new DateTime(2021, 5, 16, 23, 59, 59),
                Duration = TimeSpan.FromHours(3),
                EngineIdleDuration = TimeSpan.FromHours(3),
                EngineActiveWorkDuration = TimeSpan.FromHours(5),
                Periods = new[] { defaultUnitDayPeriodStop },
                IsWeekEnd = false
            };

            // The first unit gets two days and the first summary. The second unit gets one day and
            // the second summary.
            var testUnit = new CustomRmpReportUnit
            {
                UnitTitle = "Камаз (а345мр)",
                UnitId = 12345,
                Days = new[] { day1, day2 },
                Summary = summary
            };

            var testUnitTwo = new CustomRmpReportUnit
            {
                UnitTitle = "Маз (о783ут)",
                UnitId = 777,
                Days = new[] { day3 },
                Summary = summaryTwo
            };

            // Returned as the same concrete RMP type that live service results are deserialized
            // into.
            var result = new CustomRmpReportStatistics()
            {
                Header = header,
                Units = new System.Collections.Generic.List<CustomRmpReportUnit>() { testUnit, testUnitTwo }
            };

            return result;
        }
    }
}
