// A stand-in for the package Wangkanai.Detection, which isn't served here,
// with just the members the program calls.
using System;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Http;
using Wangkanai.Detection.Models;

namespace Wangkanai.Detection.Services;

// What the current request's User-Agent says about its device, browser and platform.
public interface IDetectionService
{
    IDeviceService Device { get; }

    IBrowserService Browser { get; }

    IPlatformService Platform { get; }
}

public interface IDeviceService
{
    Device Type { get; }
}

public interface IBrowserService
{
    Browser Name { get; }
}

public interface IPlatformService
{
    Platform Name { get; }

    // 0.0 when the User-Agent gives none.
    Version Version { get; }
}

// Reads the User-Agent header of the current request (one instance per request scope) and
// classifies it by the tokens browsers put in it.
public class DetectionService : IDetectionService, IDeviceService, IBrowserService, IPlatformService
{
    public DetectionService(IHttpContextAccessor accessor)
        : this(accessor.HttpContext?.Request.Headers.UserAgent.ToString())
    {
    }

    internal DetectionService(string userAgent)
    {
        var ua = userAgent ?? string.Empty;
        (PlatformName, PlatformVersion) = ClassifyPlatform(ua);
        BrowserName = ClassifyBrowser(ua);
        DeviceType = ClassifyDevice(ua, PlatformName);
    }

    public IDeviceService Device => this;

    public IBrowserService Browser => this;

    public IPlatformService Platform => this;

    internal Device DeviceType { get; }

    internal Browser BrowserName { get; }

    internal Platform PlatformName { get; }

    internal Version PlatformVersion { get; }

    Device IDeviceService.Type => DeviceType;

    Browser IBrowserService.Name => BrowserName;

    Platform IPlatformService.Name => PlatformName;

    Version IPlatformService.Version => PlatformVersion;

    private static (Platform, Version) ClassifyPlatform(string ua)
    {
        // Windows Phone UAs also name Android and iPhone, so Windows goes first.
        Match m;
        if ((m = Regex.Match(ua, @"Windows NT (\d+(?:\.\d+)*)")).Success || ua.Contains("Windows"))
            return (Models.Platform.Windows, ToVersion(m.Success ? m.Groups[1].Value : null));
        if ((m = Regex.Match(ua, @"Android[ /]?(\d+(?:\.\d+)*)?")).Success)
            return (Models.Platform.Android, ToVersion(m.Groups[1].Value));
        if ((m = Regex.Match(ua, @"(?:iPhone|iPad|iPod).*? OS (\d+(?:_\d+)*)")).Success || Regex.IsMatch(ua, "iPhone|iPad|iPod"))
            return (Models.Platform.iOS, ToVersion(m.Success ? m.Groups[1].Value : null));
        if ((m = Regex.Match(ua, @"Mac OS X (\d+(?:[_.]\d+)*)")).Success || ua.Contains("Macintosh"))
            return (Models.Platform.Mac, ToVersion(m.Success ? m.Groups[1].Value : null));
        if (ua.Contains("Linux") || ua.Contains("X11"))
            return (Models.Platform.Linux, ToVersion(null));
        return (Models.Platform.Unknown, ToVersion(null));
    }

    // "10" and "8_1_0" both read as versions ("10.0", "8.1.0").
    private static Version ToVersion(string text)
    {
        if (string.IsNullOrEmpty(text)) return new Version(0, 0);
        text = text.Replace('_', '.');
        if (!text.Contains('.')) text += ".0";
        return Version.TryParse(text, out var version) ? version : new Version(0, 0);
    }

    // Tokens are checked from the most specific: Edge and Opera UAs also name Chrome and Safari,
    // and Chrome UAs also name Safari.
    private static Browser ClassifyBrowser(string ua)
    {
        if (ua.Contains("MSIE ") || ua.Contains("Trident/")) return Models.Browser.InternetExplorer;
        if (Regex.IsMatch(ua, @"\b(?:Edg|Edge|EdgA|EdgiOS)/")) return Models.Browser.Edge;
        if (Regex.IsMatch(ua, @"\b(?:OPR|Opera)\b")) return Models.Browser.Opera;
        if (Regex.IsMatch(ua, @"\b(?:Chrome|CriOS|Chromium)/")) return Models.Browser.Chrome;
        if (Regex.IsMatch(ua, @"\b(?:Firefox|FxiOS)/")) return Models.Browser.Firefox;
        if (ua.Contains("Safari/") || (ua.Contains("AppleWebKit/") && Regex.IsMatch(ua, "iPhone|iPad|iPod"))) return Models.Browser.Safari;
        return Models.Browser.Unknown;
    }

    private static Device ClassifyDevice(string ua, Platform platform)
    {
        if (ua.Length == 0) return Models.Device.Unknown;
        // Tablets: iPads, Android without the "Mobile" token (Android phones carry it), and UAs
        // that say Tablet.
        if (ua.Contains("iPad") || ua.Contains("Tablet") || ua.Contains("Kindle") || ua.Contains("Silk/")
            || (platform == Models.Platform.Android && !ua.Contains("Mobile")))
            return Models.Device.Tablet;
        if (Regex.IsMatch(ua, "Mobi|iPhone|iPod|Windows Phone|BlackBerry|Opera Mini|HarmonyOS"))
            return Models.Device.Mobile;
        return Models.Device.Desktop;
    }
}
