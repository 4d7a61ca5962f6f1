/*
 * Tests EntryPoint with the test class standing in as the iikoFront host. Its constructor installs
 * itself as PluginContext.Log and Operations, so every host log call lands in the log list as the
 * level word plus the message. Terminal, restaurant and department values are fixed. xUnit builds
 * a new instance for each test, so the list and noTerminal start empty, while the static
 * PluginContext points at the latest instance.
 */
using Plugin;
using Plugin.Extensions;
using Resto.Front.Api;
using Resto.Front.Api.Data.Organization;
using Serilog;
using System;
using System.Collections.Generic;
using Xunit;

namespace Tests
{
    public class EntryPointTests : ILog, IOperationService, ITerminal, IRestaurant
    {
        private readonly List<string> log = new List<string>();
        /// <summary>
        /// When set, GetHostTerminal throws, which lets a test check startup against a host that
        /// has no terminal.
        /// </summary>
        private bool noTerminal;

        public EntryPointTests()
        {
            PluginContext.Log = this;
            PluginContext.Operations = this;
        }

        void ILog.Info(string message) => log.Add("Info " + message);
        void ILog.Warn(string message) => log.Add("Warn " + message);
        void ILog.Error(string message) => log.Add("Error " + message);
        /// <summary>
        /// Only the exception's type name is appended, giving lines such as "Error No terminal
        /// InvalidOperationException".
        /// </summary>
        void ILog.Error(string message, Exception exception) => log.Add("Error " + message + " " + exception.GetType().Name);

        public ITerminal GetHostTerminal() => noTerminal ? throw new InvalidOperationException("No terminal") : (ITerminal)this;
        public IRestaurant GetHostRestaurant() => this;
        public Guid Id => Guid.Empty;
        string ITerminal.Name => "Till";
        string IRestaurant.Name => "Cafe";
        public string DepartmentCode => "042";

        [Fact]
        public void StartRunsSailPlayThroughIikoSink()
        {
            using (new EntryPoint())
            {
                // Expects the SailPlay stub's start line, with 3.21.20 among its arguments, to
                // reach this host log as an Info line.
                Assert.Contains(log, line => line.StartsWith("Info SailPlay started") && line.Contains("3.21.20"));
            }
        }

        [Fact]
        public void StartWithoutTerminalLogsErrorAndSkipsSailPlay()
        {
            noTerminal = true;
            using (new EntryPoint())
            {
                // The error must be the only line logged during startup, so no SailPlay start line
                // may appear.
                Assert.Equal(new[] { "Error No terminal InvalidOperationException" }, log);
            }
        }

        [Fact]
        public void DisposeStopsInOrderThenClosesLogger()
        {
            new EntryPoint().Dispose();
            Serilog.Log.Information("After stop");
            // The first three lines are startup output and are skipped. The rest must be the three
            // stop lines in this order, with no "After stop" line, so Serilog.Log no longer
            // reaches this host once Dispose returns.
            Assert.Equal(new[] { "Info SailPlay stopped.", "Info View session shut down.", "Info Plugin stopped." }, log.GetRange(3, log.Count - 3));
        }

        [Fact]
        public void IikoSinkForwardsByLevel()
        {
            using (var logger = new LoggerConfiguration().WriteTo.IikoSink().CreateLogger())
            {
                logger.Error(new FormatException(), "Failed {Code}", 1);
                logger.Error("Error {Code}", 2);
                logger.Information("Info {Code}", 3);
                logger.Warning("Warning {Code}", 4);
            }
            // Serilog levels map to the host's Error, Info and Warn. An error carrying an
            // exception goes to the two-argument Error, which appends the type name. Messages
            // arrive rendered, so "Failed {Code}" with 1 becomes "Failed 1".
            Assert.Equal(new[] { "Error Failed 1 FormatException", "Error Error 2", "Info Info 3", "Warn Warning 4" }, log);
        }
    }
}
