/*
 * Forwards Serilog events into the iiko plugin log. Each message is rendered with the optional
 * format provider, and the event level picks Error, Info or Warn.
 */
using Resto.Front.Api;
using Serilog.Core;
using Serilog.Events;
using System;

namespace Plugin.LogEventSinks
{
    public class IikoSink : ILogEventSink
    {
        private readonly IFormatProvider _formatProvider;

        public IikoSink(IFormatProvider formatProvider)
        {
            _formatProvider = formatProvider;
        }

        public void Emit(LogEvent logEvent)
        {
            var renderedMessage = logEvent.RenderMessage(_formatProvider);

            // Only Error events pass their exception along. Every other level except Information
            // falls through to Warn with the message only. For example, a Fatal event with an
            // exception is logged as a Warn without the exception.
            if (logEvent.Level is LogEventLevel.Error && logEvent.Exception != null)
            {
                PluginContext.Log.Error(renderedMessage, logEvent.Exception);
                return;
            }

            if (logEvent.Level is LogEventLevel.Error)
            {
                PluginContext.Log.Error(renderedMessage);
                return;
            }

            if (logEvent.Level is LogEventLevel.Information)
            {
                PluginContext.Log.Info(renderedMessage);
                return;
            }

            PluginContext.Log.Warn(renderedMessage);
        }
    }
}
