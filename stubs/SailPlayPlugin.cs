// Stand-in for SailPlayPlugin, the SailPlay loyalty core that the entry point starts and stops.
using System;
using System.Collections.Generic;

namespace SailPlayPlugin
{
    public static class PluginContext
    {
        public static void Initialize() => Serilog.Log.Information("SailPlay context initialized.");
    }

    public static class Plugin
    {
        public static void Run(Stack<IDisposable> subscriptions, string projectName, string releaseType, string releaseVersion)
        {
            Serilog.Log.Information("SailPlay started: {ProjectName} {ReleaseType} {ReleaseVersion}.", projectName, releaseType, releaseVersion);
        }

        public static void Stop() => Serilog.Log.Information("SailPlay stopped.");
    }
}
