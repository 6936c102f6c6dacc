using FeiShuApi;
using SmtpMail;
using WeWorkApi;

namespace DrabeVex.Tests.Plugins;

/// <summary>
/// The stand-ins for the WeWork and FeiShu servers, on 127.0.0.1, with the data in their seed.json;
/// started before the program, whose settings (environment variables) switch both plug-ins on and
/// point them at the stand-ins. Beside them the SMTP stand-in, which the e-mail tests set as the
/// program's mail server as an admin does (POST /api/configs/email-options).
/// </summary>
public sealed class PluginStandIns : IAsyncDisposable
{
    public WeWorkApiServer WeWork { get; private init; }
    public FeiShuApiServer FeiShu { get; private init; }
    public SmtpMailServer Smtp { get; private init; }

    public static PluginStandIns Start()
    {
        var standIns = new PluginStandIns
        {
            WeWork = WeWorkApiServer.StartAsync(WeWorkData.Default()).GetAwaiter().GetResult(),
            FeiShu = FeiShuApiServer.StartAsync(FeiShuData.Default()).GetAwaiter().GetResult(),
            Smtp = SmtpMailServer.StartAsync().GetAwaiter().GetResult(),
        };
        var wework = standIns.WeWork.Data;
        Environment.SetEnvironmentVariable("WeWork__CorpId", wework.CorpId);
        Environment.SetEnvironmentVariable("WeWork__AgentId", wework.AgentId.ToString());
        Environment.SetEnvironmentVariable("WeWork__AgentSecret", wework.CorpSecret);
        Environment.SetEnvironmentVariable("WeWork__ApiUrl", standIns.WeWork.Url);
        Environment.SetEnvironmentVariable("WeWork__AuthUrl", standIns.WeWork.Url);
        Environment.SetEnvironmentVariable("WeWork__QrCodeAuthUrl", standIns.WeWork.Url);
        Environment.SetEnvironmentVariable("FeiShu__AppId", standIns.FeiShu.Data.AppId);
        Environment.SetEnvironmentVariable("FeiShu__AppSecret", standIns.FeiShu.Data.AppSecret);
        Environment.SetEnvironmentVariable("FeiShu__ApiUrl", standIns.FeiShu.Url);
        return standIns;
    }

    public async ValueTask DisposeAsync()
    {
        await WeWork.DisposeAsync();
        await FeiShu.DisposeAsync();
        await Smtp.DisposeAsync();
    }
}
