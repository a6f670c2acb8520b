/*
 * Collects timing data for one run of work and writes it out as a single multi-line message. A
 * total stopwatch starts at construction; NewStage records offsets from that start, StartNewLoop
 * and StopLoop time named loop iterations and keep min, max and average, and AddProperty stores
 * key-value pairs. SaveLoopsInfo turns the loop statistics into properties, so it must come before
 * Stop for them to appear. Stop builds the message and sends it to the diagnostics context at
 * trace or debug level according to the two flags, and to the per-login logger from
 * LoginExtraLogContainer. Every public method catches its own exceptions and reports them only
 * through the diagnostics context.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;

namespace Scout.Platform.Foundation.Components.Diagnostics
{
    public class TimeLogger
    {
        private SpfComponentDiagnosticsContext _logger;

        /// <summary>
        /// Kept in insertion order; duplicate keys are all printed.
        /// </summary>
        private List<Tuple<string, string>> _properties;
        private List<Tuple<string, TimeSpan>> _stages;

        private Stopwatch _totalStopwatch;
        private Stopwatch _loopStopwatch;

        private string _currentLoopName;
        private string _minLoopName;

        private string _maxLoopName;

        /// <summary>
        /// Null until the first loop is stopped, so SaveLoopsInfo stores null values when no loop
        /// has finished.
        /// </summary>
        private double? _maxLoopSec;
        private double? _minLoopSec;
        private double _averageLoopSec;
        private double _sumLoopSec;
        private int _loopCount;
        public bool NeedLogEveryRequest { get; set; }
        public bool NeedBigTerminalCountLog { get; set; }
        public string Login { get; set; }

        public TimeLogger()
        {
            try
            {
                _properties = new List<Tuple<string, string>>();
                _stages = new List<Tuple<string, TimeSpan>>();
                _totalStopwatch = Stopwatch.StartNew();
            }
            catch (Exception e)
            {
                // The logger cannot be set yet at construction, so this report goes nowhere.
                _logger?.LogDebug("logging error", e);
            }
        }

        public void AddProperty(string key, string value)
        {
            try
            {
                // An empty or null key is dropped; a null value is kept and prints as empty
                // quotes.
                if (string.IsNullOrEmpty(key))
                {
                    return;
                }

                _properties.Add(new Tuple<string, string>(key, value));
            }
            catch (Exception e)
            {
                _logger?.LogDebug("logging error", e);
            }
        }

        public void NewStage(string stageName)
        {
            try
            {
                // Stores time since construction, not the stage's own length: marks at 1.5 and 2.0
                // sec mean the second stage took 0.5 sec.
                _stages.Add(new Tuple<string, TimeSpan>(stageName, _totalStopwatch.Elapsed));
            }
            catch (Exception e)
            {
                _logger?.LogDebug("logging error", e);
            }
        }

        public void StartNewLoop(string loopName)
        {
            try
            {
                _loopStopwatch?.Stop();
                _loopStopwatch = Stopwatch.StartNew();
                _currentLoopName = loopName;
                // Counted here, so a loop replaced by another StartNewLoop without StopLoop raises
                // the divisor of the average but adds no time to the sum.
                _loopCount++;
            }
            catch (Exception e)
            {
                _logger?.LogDebug("logging error", e);
            }
        }

        public void StopLoop()
        {
            try
            {
                var loopStopwatch = _loopStopwatch;
                // Cleared before use, so a second StopLoop call returns at once and is not counted
                // twice.
                _loopStopwatch = null;
                if (loopStopwatch == null)
                {
                    return;
                }

                loopStopwatch.Stop();

                var iterationSecs = loopStopwatch.Elapsed.TotalSeconds;

                _sumLoopSec += iterationSecs;
                // Loops of 0.2 and 0.4 sec give sum 0.6, count 2 and average 0.3, with min 0.2 and
                // max 0.4 tagged with their loop names.
                _averageLoopSec = _sumLoopSec / _loopCount;

                if (_minLoopSec == null || _minLoopSec.Value > iterationSecs)
                {
                    _minLoopSec = iterationSecs;
                    _minLoopName = _currentLoopName;
                }

                if (_maxLoopSec == null || _maxLoopSec.Value < iterationSecs)
                {
                    _maxLoopSec = iterationSecs;
                    _maxLoopName = _currentLoopName;
                }
            }
            catch (Exception e)
            {
                _logger?.LogDebug("logging error", e);
            }
        }

        public void SaveLoopsInfo()
        {
            try
            {
                AddProperty("min_loop_name", _minLoopName);
                AddProperty("min_loop_sec", _minLoopSec?.ToString());
                AddProperty("max_loop_name", _maxLoopName);
                AddProperty("max_loop_sec", _maxLoopSec?.ToString());
                // Double values are turned into text with the current culture's formatting.
                AddProperty("average_loop_sec", _averageLoopSec.ToString());
            }
            catch (Exception e)
            {
                _logger?.LogDebug("logging error", e);
            }
        }

        public void SetLogger(SpfComponentDiagnosticsContext logger)
        {
            _logger = logger;
        }

        public void Stop()
        {
            try
            {
                _totalStopwatch.Stop();
                // A loop still running at this point is stopped and discarded, not added to the
                // statistics.
                _loopStopwatch?.Stop();
                _loopStopwatch = null;

                if (_logger == null)
                {
                    // Without a diagnostics context nothing is written, not even to the per-login
                    // logger.
                    return;
                }

                var sb = new StringBuilder();

                sb.AppendLine($"Total elapsed {_totalStopwatch.Elapsed.TotalSeconds} sec");

                foreach (Tuple<string, string> property in _properties)
                {
                    sb.AppendLine($"'{property.Item1}'='{property.Item2}'");
                }

                sb.AppendLine("stages");
                foreach (Tuple<string, TimeSpan> stage in _stages)
                {
                    sb.AppendLine($"'{stage.Item1}'='{stage.Item2.TotalSeconds} sec'");
                }

                var message = sb.ToString();
                if (NeedLogEveryRequest)
                {
                    _logger?.LogTrace(message);
                }

                if(NeedBigTerminalCountLog)
                {
                    _logger?.LogDebug(message);
                }

                // Both flags may be set, and the same message then goes out at trace and at debug
                // level.
                var spfLogger = LoginExtraLogContainer.GetSpfLogger(Login);

                spfLogger?.LogTrace(message);

            }
            catch (Exception e)
            {
                _logger?.LogDebug("logging error", e);
            }
        }
    }
}
