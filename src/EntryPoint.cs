/*
 * Startup happens in the constructor. It sets up Serilog, initializes the view session and plugin
 * context, then runs the SailPlay plugin, which receives the shared subscription stack. Dispose
 * undoes this in order: it stops the plugin, releases the subscriptions, shuts down the view
 * session and flushes Serilog. Each teardown step has its own try, so a failure is logged and the
 * remaining steps still run.
 */
using Plugin.Extensions;
using Resto.Front.Api;
using Resto.Front.Api.Attributes;
using Serilog;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Plugin
{
    [PluginLicenseModuleId(Consts.PluginLicenseModuleId)]
    public sealed class EntryPoint : IFrontPlugin
    {
        /// <summary>
        /// Passed into SailPlayPlugin.Plugin.Run so subscriptions can be pushed onto it. Being a
        /// stack, Dispose releases them in reverse order of creation.
        /// </summary>
        private readonly Stack<IDisposable> subscriptions = new Stack<IDisposable>();
        
        public EntryPoint()
        {
            // Exceptions are only logged, so the constructor always completes. Steps that ran
            // before the failure stay initialized, and later ones are skipped.
            try
            {
                InitializeComponents();
                Awesome.Iiko.ViewSession.ViewSession.Initialize();
                SailPlayPlugin.Plugin.Run(subscriptions, Consts.ProjectName, Consts.ReleaseType, Consts.ReleaseVersion);
            }
            catch (Exception e)
            {
                PluginContext.Log.Error(e.Message, e);
            }
        }

        private void InitializeComponents()
        {
            InitializeLogger();
            SailPlayPlugin.PluginContext.Initialize();
        }

        private static void InitializeLogger()
        {
            // Every event is enriched with the four Consts properties. It is written to three
            // sinks: HTTP at ElkUrl, Sentry, and the iiko log through IikoSink.
            Serilog.Log.Logger = new Serilog.LoggerConfiguration()
                .Enrich.WithProperty(nameof(Consts.ProjectName), Consts.ProjectName)
                .Enrich.WithProperty(nameof(Consts.SourceName), Consts.SourceName)
                .Enrich.WithProperty(nameof(Consts.ReleaseVersion), Consts.ReleaseVersion)
                .Enrich.WithProperty(nameof(Consts.ReleaseType), Consts.ReleaseType)
                .WriteTo
                .Http(Consts.ElkUrl)
                .WriteTo
                .Sentry(options =>
                {
                    options.Dsn = Consts.SentryDsn;
                    options.SendDefaultPii = true;
                    options.StackTraceMode = Sentry.StackTraceMode.Enhanced;
                    options.MaxBreadcrumbs = 100;
                    options.Environment = Consts.ReleaseType;
                    options.Release = Consts.ReleaseVersion;
                    // Information and above become breadcrumbs, with up to 100 kept. Only Warning
                    // and above are sent as Sentry events.
                    options.MinimumBreadcrumbLevel = Serilog.Events.LogEventLevel.Information;
                    options.MinimumEventLevel = Serilog.Events.LogEventLevel.Warning;
                    options.DefaultTags.Add(nameof(Consts.ProjectName), Consts.ProjectName);
                    options.DefaultTags.Add(nameof(Consts.SourceName), Consts.SourceName);
                    options.DefaultTags.Add(nameof(Consts.ReleaseVersion), Consts.ReleaseVersion);
                    options.DefaultTags.Add(nameof(Consts.ReleaseType), Consts.ReleaseType);
                    AddIikoTags(options);
                })
                .WriteTo.IikoSink()
                .CreateLogger();
        }

        private static void AddIikoTags(Sentry.Serilog.SentrySerilogOptions options)
        {
            // Reads the host terminal and restaurant through the Resto API. If either call throws,
            // CreateLogger is never reached, and the constructor's catch skips the rest of
            // startup.
            Resto.Front.Api.Data.Organization.ITerminal host = PluginContext.Operations.GetHostTerminal();
            options.DefaultTags.Add("TerminalId", host.Id.ToString());
            options.DefaultTags.Add("TerminalName", host.Name);

            Resto.Front.Api.Data.Organization.IRestaurant restaurant = PluginContext.Operations.GetHostRestaurant();
            options.DefaultTags.Add("RestaurantName", restaurant.Name);
            options.DefaultTags.Add("DepartmentCode", restaurant.DepartmentCode);
        }

        public void Dispose()
        {
            try
            {
                // Stop runs before any subscription is disposed. InvalidComObjectException is
                // ignored without logging, and other exceptions are logged.
                SailPlayPlugin.Plugin.Stop();
            }
            catch (System.Runtime.InteropServices.InvalidComObjectException)
            { }
            catch (Exception e)
            {
                PluginContext.Log.Error(e.Message, e);
            }

            // Popping empties the stack, so a second Dispose call finds nothing left to release.
            // The per-item try lets one failing subscription not block the rest.
            while (subscriptions.Any())
            {
                try
                {
                    subscriptions.Pop().Dispose();
                }
                catch (System.Runtime.InteropServices.InvalidComObjectException)
                { }
                catch (Exception e)
                {
                    PluginContext.Log.Error(e.Message, e);
                }
            }

            try
            {
                Awesome.Iiko.ViewSession.ViewSession.Shutdown();
            }
            catch (Exception e)
            {
                PluginContext.Log.Error(e.Message, e);
            }

            // Flushes buffered HTTP and Sentry events. After this, Serilog.Log no longer reaches
            // those sinks, so the final message goes straight to the iiko log.
            Serilog.Log.CloseAndFlush();

            PluginContext.Log.Info("Plugin stopped.");
        }
    }
}
