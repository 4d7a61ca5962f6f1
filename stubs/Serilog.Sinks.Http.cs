// Stand-in for Serilog.Sinks.Http, which is not served here: posts each batch of events as a JSON array.
using Serilog.Configuration;
using Serilog.Core;
using Serilog.Events;
using Serilog.Formatting.Json;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace Serilog
{
    public static class HttpSinkExtensions
    {
        public static LoggerConfiguration Http(this LoggerSinkConfiguration loggerConfiguration, string requestUri)
        {
            return loggerConfiguration.Sink(new HttpSink(requestUri), new BatchingOptions());
        }
    }

    public class HttpSink : IBatchedLogEventSink
    {
        private readonly HttpClient client = new HttpClient();
        /// <summary>
        /// JsonFormatter is built without renderMessage, so posted events lack the rendered text
        /// that Serilog.Sinks.Http's default formatter includes.
        /// </summary>
        private readonly JsonFormatter formatter = new JsonFormatter(",");
        private readonly string requestUri;

        public HttpSink(string requestUri) => this.requestUri = requestUri;

        public async Task EmitBatchAsync(IReadOnlyCollection<LogEvent> batch)
        {
            var json = new StringWriter();
            foreach (var logEvent in batch)
            {
                formatter.Format(logEvent, json);
            }
            var content = new StringContent("[" + json.ToString().TrimEnd(',') + "]", Encoding.UTF8, "application/json");
            (await client.PostAsync(requestUri, content)).EnsureSuccessStatusCode();
        }

        public Task OnEmptyBatchAsync() => Task.CompletedTask;
    }
}
