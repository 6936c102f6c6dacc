/*
 * Builds a Serilog sink that posts log events as markdown messages to a webhook URL. The
 * WorkWechat extension fills WorkWechatSinkOptions and wraps WorkWechatSink in a
 * PeriodicBatchingSink, which collects events and passes batches to EmitBatchAsync. Level and
 * exception-type filtering happens inside the sink, not in Serilog's level restriction. Each
 * remaining event becomes a single HTTP POST of a JSON body built from the formatted message and
 * the event's properties.
 */
using Flurl.Http;
using DrabeVex.Application.Exceptions;
using Serilog;
using Serilog.Configuration;
using Serilog.Core;
using Serilog.Events;
using Serilog.Formatting;
using Serilog.Formatting.Display;
using Serilog.Sinks.PeriodicBatching;
using IBatchedLogEventSink = Serilog.Sinks.PeriodicBatching.IBatchedLogEventSink;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;


namespace DrabeVex;

public class WorkWechatSinkOptions
{
    public string WebHookUrl { get; set; }

    public LogEventLevel MinimumLogEventLevel { get; set; }

    /// <summary>
    /// Maps each of the six log levels to a font color name in the message. CreateMessage indexes
    /// this map directly, so any level it is given must have an entry.
    /// </summary>
    public IDictionary<LogEventLevel, string> MessageColors { get; } =
    new Dictionary<LogEventLevel, string>()
    {
        [LogEventLevel.Verbose] = "comment",
        [LogEventLevel.Debug] = "comment",
        [LogEventLevel.Information] = "info",
        [LogEventLevel.Warning] = "warning",
        [LogEventLevel.Error] = "warning",
        [LogEventLevel.Fatal] = "warning",
    };

    /// <summary>
    /// With the defaults of one event per batch and a one-second period, events are sent close to
    /// one at a time.
    /// </summary>
    public int BatchSizeLimit { get; set; } = 1;

    public TimeSpan Period { get; set; } = TimeSpan.FromSeconds(1);

}

public static class WorkWechatLoggerConfigurationExtensions
{
    /// <summary>
    /// The default template renders only the message text, without level or timestamp, because
    /// CreateMessage adds those itself.
    /// </summary>
    const string DefaultOutputTemplate = "{Message}";
    public static LoggerConfiguration WorkWechat(
        this LoggerSinkConfiguration loggerSinkConfiguration,
        string webhookUrl,
        LogEventLevel restrictedToMinimumLevel = LogEventLevel.Warning,
        int? batchSizeLimit = null,
        TimeSpan? period = null,
        string outputTemplate = DefaultOutputTemplate,
        IFormatProvider formatProvider = null
       )
    {
        var textFormatter = new MessageTemplateTextFormatter(outputTemplate, formatProvider);

        var options = new WorkWechatSinkOptions
        {
            WebHookUrl = webhookUrl,
            MinimumLogEventLevel = restrictedToMinimumLevel
        };

        if (batchSizeLimit.HasValue)
        {
            options.BatchSizeLimit = batchSizeLimit.Value;
        }

        if (period.HasValue)
        {
            options.Period = period.Value;
        }

        // EagerlyEmitFirstEvent sends the first event without waiting a full period. The minimum
        // level is not passed to Sink and is enforced in EmitBatchAsync.
        return loggerSinkConfiguration.Sink(new PeriodicBatchingSink(new WorkWechatSink(options, textFormatter), new PeriodicBatchingSinkOptions
        {
            BatchSizeLimit = options.BatchSizeLimit,

            Period = options.Period,

            EagerlyEmitFirstEvent = true
        }));
    }
}

public class WorkWechatSink : IBatchedLogEventSink
{
    private readonly WorkWechatSinkOptions _options;

    private readonly ITextFormatter _textFormatter;

    public WorkWechatSink(WorkWechatSinkOptions options, ITextFormatter textFormatter)
    {
        _options = options;
        _textFormatter = textFormatter;
    }

    public async Task EmitBatchAsync(IEnumerable<LogEvent> batch)
    {

        // Events are posted one at a time and in order. If a post throws, the exception leaves the
        // loop and later events in the batch are not sent in this call.
        foreach (var log in batch)
        {
            //忽略异常
            if (log.Level < _options.MinimumLogEventLevel ||
                 log.Exception is PreconditionException or
                 NotFoundException or ValidationException
                 )
                continue;
            var textWriter = new StringWriter();
            _textFormatter.Format(log, textWriter);
            var msg = CreateMessage(log);
            await _options.WebHookUrl.SendJsonAsync(HttpMethod.Post, msg);
        }
    }

    public Task OnEmptyBatchAsync() => Task.CompletedTask;

    /// <summary>
    /// Builds an anonymous object that is sent as JSON with msgtype "markdown". For a Warning event
    /// the content begins with &lt;font color="warning"&gt;[Warning]&lt;/font&gt; and the
    /// timestamp, followed by the formatted message and the property lines.
    /// </summary>
    private object CreateMessage(LogEvent logEvent)
    {
        var msgTextWriter = new StringWriter();
        _textFormatter.Format(logEvent, msgTextWriter);
        return new
        {
            msgtype = "markdown",
            markdown = new
            {
                content =
                $"<font color=\"{_options.MessageColors[logEvent.Level]}\">[{logEvent.Level}]</font> {logEvent.Timestamp} \n" +
                $"<font color=\"comment\">{msgTextWriter}</font>\n" +
                CreateContentOfProperties(logEvent)
            }
        };
    }

    /// <summary>
    /// The exception type line is added only when the event has one. After it comes one quoted
    /// markdown line per property.
    /// </summary>
    private static string CreateContentOfProperties(LogEvent logEvent)
    {
        var stringBuilder = new StringBuilder();

        if (logEvent.Exception != null)
            stringBuilder.Append($">**Exception Type**: {logEvent.Exception.GetType().Name}\n");

        // One writer is reused for every property, so it is cleared after each line; otherwise
        // each line would also repeat the values before it.
        var textWriter = new StringWriter();

        foreach (var (propertyKey, propertyValue) in logEvent.Properties)
        {
            propertyValue.Render(textWriter);
            stringBuilder.Append($">**{propertyKey}**: {textWriter}\n");
            textWriter.GetStringBuilder().Clear();
        }

        return stringBuilder.ToString();
    }
}



public static class MimeType
{
    /// <summary>
    /// Lookup is case-insensitive, and keys include the leading dot, so ".JPG" matches but "jpg"
    /// does not.
    /// </summary>
    readonly static Dictionary<string, string> M_MimeTypes = new(StringComparer.InvariantCultureIgnoreCase) {
        { ".bmp",   "image/bmp" },
        { ".gif",   "image/gif" },
        { ".ico",   "image/x-icon" },
        { ".jpe",   "image/jpeg" },
        { ".jpeg",  "image/jpeg" },
        { ".jpg",   "image/jpeg" },
        { ".mid",   "audio/mid" },
        { ".midi",  "audio/mid" },
        { ".mp3",   "audio/mpeg" },
        { ".mpeg",  "video/mpeg" },
        { ".mpg",   "video/mpeg" },
        { ".png",   "image/png" },
        { ".pnz",   "image/png" },
        { ".txt",   "text/plain" },
        { ".vml",   "text/xml" },
        { ".wav",   "audio/wav" },
        { ".wave",  "audio/wav" },
        { ".wma",   "audio/x-ms-wma" },
        { ".wmp",   "video/x-ms-wmp" },
        { ".wmv",   "video/x-ms-wmv" },
        { ".wmx",   "video/x-ms-wmx"}

    };

    public static bool Exists(string extensionName)
    {
        return M_MimeTypes.ContainsKey(extensionName);
    }

    /// <summary>
    /// Returns null for an unknown extension, for example Of(".pdf"), and "image/png" for ".PNG".
    /// </summary>
    public static string Of(string extensionName)
    {
        extensionName = extensionName.ToLower();
        if (M_MimeTypes.ContainsKey(extensionName))
            return M_MimeTypes[extensionName];
        return default;
    }
}
public class IDMSettings
{
    public string AppUser { get; set; }
    public string SecretKey { get; set; }
    public string BaseUrl { get; set; }

}
