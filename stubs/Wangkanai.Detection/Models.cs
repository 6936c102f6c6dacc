// A stand-in for the package Wangkanai.Detection, which isn't served here,
// with just the members the program calls.
namespace Wangkanai.Detection.Models;

// The kind of device a request comes from.
public enum Device
{
    Unknown,
    Desktop,
    Tablet,
    Mobile,
}

// The browser a request comes from.
public enum Browser
{
    Unknown,
    InternetExplorer,
    Edge,
    Opera,
    Chrome,
    Firefox,
    Safari,
}

// The operating system a request comes from.
public enum Platform
{
    Unknown,
    Windows,
    Android,
    iOS,
    Mac,
    Linux,
}
