/*
 * Gathers process-wide application state: constants for the setup account, root organization and
 * header names; static edition, version, license and setup-password values; and a snapshot of the
 * running process and OS built by GetCurrent. GetCurrent reads Process and RuntimeInformation and
 * then blocks on a CPU sample that waits 500 ms. The license helpers read values that must already
 * be stored in an items dictionary under fixed keys, and GetLicenseNotify turns the remaining time
 * into a warning text. Static members such as WebHost, LicenseKey, FingerPrint and UserCountLimit
 * are shared by every caller in the process.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Threading.Tasks;
using DrabeVex.Serialization;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Primitives;
using Newtonsoft.Json;

namespace DrabeVex
{
    /// <summary>
    /// 当前本地部署程序
    /// </summary>
    public class LeanApp
    {
        /// <summary>
        /// 客户端提交Api-Token的标头名称
        /// </summary>
        public static string ApiTokenHeader = "X-DrabeVex-Token";

        /// <summary>
        /// 当前应用程序版本
        /// </summary>
        private static string _version;

        /// <summary>
        /// 系统初始化(未初始化时)帐户名称
        /// </summary>
        public const string SYSTEM_ADMIN = "drabevex";

        /// <summary>
        /// 系统初始化，此角色的用户自动授权访问所有功能
        /// </summary>
        public const string SYSEM_ROLE = "admin";

        /// <summary>
        /// 根组织初始化编号
        /// </summary>
        public const string ROOT_ORG = "00000000000000000000000000000000";

        /// <summary>
        /// 业务消息web站点地址指定参数名称
        /// </summary>
        public const string EMAIL_WEB_HOST_ANCHOR = "{{WEB_HOST}}";

        /// <summary>
        /// 本程序运行机器名称
        /// </summary>
        public string MachineName { get; private set; }

        /// <summary>
        /// 操作系统版本描述
        /// </summary>
        public string OSDescription { get; private set; }

        /// <summary>
        /// 操作系统架构
        /// </summary>
        public Architecture OSArchitecture { get; private set; }

        /// <summary>
        /// 计算机架构
        /// </summary>
        public Architecture ProcessorArchitecture { get; private set; }

        public int ProcessorCount { get; private set; }

        public string FrameworkDescription { get; private set; }

        /// <summary>
        /// 当前.NET Core软件模块名称
        /// </summary>
        public string MainModuleName { get; private set; }

        public string MainModuleFileName { get; private set; }

        /// <summary>
        /// 当前.NET Core 进程名称
        /// </summary>
        public string ProcessName { get; private set; }

        /// <summary>
        /// 当前进程ID
        /// </summary>
        public int ProcessId { get; private set; }

        /// <summary>
        /// 当前应中开始运行时间
        /// </summary>
        public DateTime StartTime { get; private set; }

        /// <summary>
        /// 当前应用程序线程数量
        /// </summary>
        public int ThreadsCount { get; private set; }

        /// <summary>
        /// Cumulative CPU time of the process since it started, as read at the moment GetCurrent
        /// ran.
        /// </summary>
        public TimeSpan TotalProcessorTime { get; private set; }

        /// <summary>
        /// 用户使用的的系统时间
        /// </summary>
        public TimeSpan UserProcessorTime { get; private set; }

        /// <summary>
        /// CPU time the process has spent in kernel mode, from Process.PrivilegedProcessorTime.
        /// </summary>
        public TimeSpan PrivilegedProcessorTime { get; private set; }

        /// <summary>
        /// 物理内存使用量
        /// </summary>
        public long PhysicalMemoryUsage { get; private set; }

        /// <summary>
        /// 物理内存使用峰值
        /// </summary>
        public long PeakPhysicalMemoryUsage { get; private set; }

        /// <summary>
        /// 虚拟内存使用量
        /// </summary>
        public long VirtualMemoryUsage { get; private set; }

        /// <summary>
        /// 虚拟内存使用峰值
        /// </summary>
        public long PeakVirtualMemoryUsage { get; private set; }

        /// <summary>
        /// Bytes of memory private to this process, from Process.PrivateMemorySize64.
        /// </summary>
        public long PrivateMemoryUsage { get; private set; }

        /// <summary>
        /// Percentage of the whole machine's CPU capacity this process used during the 500 ms
        /// sample taken by GetCurrent.
        /// </summary>
        public double CpuUsage { get; private set; }

        /// <summary>
        /// 应用程序的版本
        /// </summary>
        public static string Version
        {
            get
            {
                // Only a non-blank cached value short-circuits; otherwise the entry assembly's
                // informational version attribute is read again on this call.
                if (_version.IsNotNullAndWhiteSpace()) return _version;

                _version = System.Reflection.Assembly.GetEntryAssembly()?.GetCustomAttribute
                                       <System.Reflection.AssemblyInformationalVersionAttribute>()
                                       ?.InformationalVersion;

                // When there is no entry assembly or no attribute, "DEV" is returned but not
                // stored, so the next call repeats the lookup.
                return _version.IsNotNullAndWhiteSpace() ? _version : "DEV";
            }
        }

        /// <summary>
        /// 应用程序的带文本的版本
        /// </summary>
        public static string VersionText
        {
            get
            {
                // AppType always returns Pro, so this yields the 专业版 text, e.g. "专业版 DEV" when no
                // version attribute is found.
                return AppType switch
                {
                    LeanAppType.Pro => $"专业版 {Version}",
                    LeanAppType.Max => $"企业版 {Version}",
                    _ => $"基础版 {Version}",
                };
            }
        }


        /// <summary>
        /// 企业版本的启动参数
        /// </summary>
        public static LeanAppType AppType => LeanAppType.Pro;

        /// <summary>获取调当前应用程序的进程信息</summary>
        public static LeanApp GetCurrent()
        {
            var p = Process.GetCurrentProcess();
            // Every value is read once here, so the instance is a snapshot that does not refresh;
            // Environment.MachineName is used unless empty, then the process's MachineName, and
            // CpuUsage blocks on the sampling task, so each call takes at least about 500 ms.
            var ap = new LeanApp
            {
                OSDescription = RuntimeInformation.OSDescription,
                OSArchitecture = RuntimeInformation.OSArchitecture,
                ProcessorArchitecture = RuntimeInformation.ProcessArchitecture,
                ProcessorCount = Environment.ProcessorCount,
                FrameworkDescription = RuntimeInformation.FrameworkDescription,
                MachineName = !Environment.MachineName.IsNullOrEmpty() ? Environment.MachineName : p.MachineName,
                MainModuleName = p.MainModule.ModuleName,
                MainModuleFileName = p.MainModule.FileName,
                ProcessName = p.ProcessName,
                ProcessId = p.Id,
                StartTime = p.StartTime,
                ThreadsCount = p.Threads.Count,
                TotalProcessorTime = p.TotalProcessorTime,
                UserProcessorTime = p.UserProcessorTime,
                PrivilegedProcessorTime = p.PrivilegedProcessorTime,
                PhysicalMemoryUsage = p.WorkingSet64,
                PeakPhysicalMemoryUsage = p.PeakWorkingSet64,
                VirtualMemoryUsage = p.VirtualMemorySize64,
                PeakVirtualMemoryUsage = p.PeakVirtualMemorySize64,
                PrivateMemoryUsage = p.PrivateMemorySize64,
                CpuUsage = GetCpuUsageForProcess().Result
            };

            return ap;
        }

        /// <summary>
        /// 获取进程的CPU使用率
        /// </summary>
        private static async Task<double> GetCpuUsageForProcess()
        {
            // Measures this process's share of all cores over a 500 ms window by comparing
            // TotalProcessorTime before and after the delay.
            var startTime = DateTime.UtcNow;
            var startCpuUsage = Process.GetCurrentProcess().TotalProcessorTime;
            await Task.Delay(500);

            var endTime = DateTime.UtcNow;
            var endCpuUsage = Process.GetCurrentProcess().TotalProcessorTime;
            var cpuUsedMs = (endCpuUsage - startCpuUsage).TotalMilliseconds;
            var totalMsPassed = (endTime - startTime).TotalMilliseconds;
            // Dividing by core count times elapsed wall time gives a fraction of total machine
            // capacity; e.g. 250 ms of CPU over 500 ms on 4 cores gives 250 / (4 × 500) = 0.125,
            // returned as 12.5.
            var cpuUsageTotal = cpuUsedMs / (Environment.ProcessorCount * totalMsPassed);

            return cpuUsageTotal * 100;
        }

        /// <summary>
        /// 当前授权的服务主机地址
        /// </summary>
        public static string WebHost { get; set; }

        /// <summary>
        /// 当前授权的指纹密钥
        /// </summary>
        public static string FingerPrint
        {
            get => _fingerPrint;
            set
            {
                // Set-once rule: a value is stored only while the current fingerprint is null or
                // blank, so the first non-blank assignment stays and later assignments are
                // silently ignored.
                if (_fingerPrint.IsNullOrWhiteSpace()) _fingerPrint = value;
            }
        }

        private static string _fingerPrint;

        /// <summary>
        /// 当前授权证书
        /// </summary>
        public static string LicenseKey { get; set; }

        /// <summary>
        /// 应程序用途标识
        /// </summary>
        public static string AppId
        {
            get
            {
                // Because AppType always returns Pro, this yields "drabevex-pro"; the default arm
                // reuses the SYSTEM_ADMIN constant as the identifier.
                return AppType switch
                {
                    LeanAppType.Max => "drabevex-max",

                    LeanAppType.Pro => "drabevex-pro",

                    _ => SYSTEM_ADMIN
                };
            }
        }
        
        /// <summary>
        /// 用户数量使用限制提示信息
        /// </summary>
        public static string GetUserLimitMessage(int userLimit)
        {
            // With AppType fixed at Pro, the else branch is the one taken, asking for a license
            // update rather than an upgrade.
            if (AppType == LeanAppType.Standard)
            {
                return $"当前部署的系统最多支持 {userLimit} 个用户。为了确保您的使用体验，请禁用部分用户或升级使用更高级版本";
            }
            else
            {
                return $"当前部署的系统最多支持 {userLimit} 个用户。为了确保您的使用体验，请更新授权证书或禁用部分用户";
            }
        }

        public static int StandardAppUserLimitCount = 30;

        public static bool SecretProjectFeatureEnabled
        {
            get
            {
                // Always true; no setting or license state is consulted.
                return true;
            }
        }

        /// <summary>
        /// 当前用户数量限制
        /// </summary>
        public static int UserCountLimit { get; set; }

        public static bool IsInContainer { get; set; }

        /// <summary>
        /// Created lazily on first access with account SYSTEM_ADMIN and a fresh 12-character random
        /// password; this class assigns _setupPass only here, so the same instance is returned for
        /// the rest of the process lifetime.
        /// </summary>
        public static SetupLoginModel SystemSetupPass => _setupPass ??= new SetupLoginModel(SYSTEM_ADMIN, GetRandownString(12));

        private static SetupLoginModel _setupPass { get; set; }

        private static string GetRandownString(int length)
        {
            var chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";
            // Repeat yields the 62-character alphabet once per output position, and each position
            // picks one character independently with RandomNumberGenerator.GetInt32(62), so length
            // 12 gives a 12-character string.
            var result = new string(Enumerable.Repeat(chars, length)
                        .Select(s => s[RandomNumberGenerator.GetInt32(s.Length)])
                        .ToArray());

            return result;
        }
        
        /// <summary>
        /// 获取调试中当前执行指定的微型应用程序入口站点
        /// </summary>
        public static string GetDevLeanAppEntry(IHeaderDictionary headers, string microApp)
        {
            if (headers == null || microApp.IsNullOrEmpty())
            {
                return string.Empty;
            }

            // Header name is built per micro app, e.g. microApp "crm" looks up X-LeanApp-crm; an
            // empty string comes back for null headers, an empty name, a missing header or a
            // header with no values.
            string key = $"X-LeanApp-{microApp}";
            if (headers.ContainsKey(key))
            {
                return headers[key].FirstOrDefault() ?? string.Empty;
            }
            return string.Empty;
        }

        /// <param name="key">X-License-Period</param>
        public static TimeSpan? GetLicenseRemaining(IDictionary<object, object> items, string key = "X-License-Period")
        {
            if (items == null || !items.ContainsKey(key))
            {
                return default;
            }

            // Unboxing cast: the stored value must be a boxed TimeSpan or this throws, while a
            // null dictionary or missing key yields null instead.
            return (TimeSpan)items[key];
        }

        public static string[] GetLicenseErrors(IDictionary<object, object> items)
        {
            string key = "X-License-Errors";
            if (items == null || !items.ContainsKey(key))
            {
                return Array.Empty<string>();
            }

            // as gives null when the stored value is not a string[], so the result can be null
            // even though a missing key gives an empty array.
            return items[key] as string[];
        }


        /// <summary>
        /// Also serves as the lower bound of the expiry warning window in GetLicenseNotify.
        /// </summary>
        public static readonly int LicenseCheckIntervalMinutes = 5;

        /// <summary>获取到期通知信息</summary>
        public static (int days, string text) GetLicenseNotify(IDictionary<object, object> items)
        {
            var remain = GetLicenseRemaining(items);
            // A warning is produced only when the remaining time lies in [5 minutes, 7 days); any
            // other value, including a missing one, returns (0, "").
            if (remain != null && TimeSpan.FromMinutes(LicenseCheckIntervalMinutes) <= remain && remain  <TimeSpan.FromDays(7))
            {
                var r = remain.Value;
                var days = r.Days;
                var hours = r.Hours;
                var minutes = r.Minutes;

                var str = "";
                if (days >= 7)
                {
                    return (days, string.Empty);
                }

                // Only the largest non-zero unit is shown: 2 days 3 hours gives " 2 天", 0 days 5
                // hours gives " 5 小时", 30 minutes gives " 30 分钟"; with exactly 5 minutes left no
                // branch matches and the sentence carries no amount.
                if (0 < days && days < 7)
                {
                    str = $" {days} 天";
                }
                else if (0 < hours && hours < 24)
                {
                    str = $" {hours} 小时";
                }
                else if (LicenseCheckIntervalMinutes < minutes && minutes < 60)
                {
                    str = $" {minutes} 分钟";
                }

                // The returned day count is r.Days, so it is 0 whenever less than one full day
                // remains.
                return (days, "DrabeVex 授权证书将于" + str + "后到期，为了不影响您的正常使用，请及时更新");
            }

            return (0, string.Empty);
        }
    }
}
