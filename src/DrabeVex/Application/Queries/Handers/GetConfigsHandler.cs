using Dapper;
using DrabeVex.Database;
using DrabeVex.Domain;
using MediatR;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Dapper.Smoothie;

namespace DrabeVex.Application.Queries.Handers
{
    public class GetConfigsHandler :
        IRequestHandler<GetConfigsQuery, IEnumerable<ConfigInfo>>,
        IRequestHandler<GetConfigInfoQuery, ConfigInfo>,
        IRequestHandler<GetUserIdBlacklistQuery, string[]>,
        IRequestHandler<GetScheduleOptionsConfigQuery, ScheduleOptions>,
        IRequestHandler<GetEmailOptionsConfigQuery, EmailOptions>,
        IRequestHandler<GetTodoTimeOptionsConfigQuery, TodoTimeOptions>,
        IRequestHandler<GetSetupStepsQuery, ConfigInfo>,
        IRequestHandler<GetUserNavbarOptionsConfigQuery, NavbarOptions>
    {
        readonly IDbContext _db;
        readonly ILogger<GetConfigsHandler> _logger;
        readonly IConfiguration _config;
        public GetConfigsHandler(IDbContext db, IConfiguration config, ILogger<GetConfigsHandler> logger)
        {
            _db = db;
            _config = config;
            _logger = logger;
        }

        /// <summary>
        /// Type is always filtered, while Key and IsDisabled narrow the result only when supplied.
        /// A blank key returns every row of the type, and a null IsDisabled returns enabled and
        /// disabled rows alike.
        /// </summary>
        public async Task<IEnumerable<ConfigInfo>> Handle(GetConfigsQuery request, CancellationToken cancellationToken)
        {
            using var conn = _db.GetConnection();
            var cfgs = conn.Where<ConfigInfo>(c => c.Type == request.Type);
            if (request.Key.IsNotNullAndWhiteSpace()) cfgs = cfgs.And(x => x.Key == request.Key);
            if (request.IsDisabled is not null)
                cfgs = cfgs.And(x => x.IsDisabled == request.IsDisabled.Value);
            return await cfgs.OrderBy(x => x.Type).OrderBy(x => x.Rank).QueryAsync();
        }

        public async Task<ConfigInfo> Handle(GetConfigInfoQuery request, CancellationToken cancellationToken)
        {
            var config = await this.GetConfigInfo(request.Key, request.Type);
            return config;
        }

        /// <summary>
        /// Shared by the single-row handlers below. A blank key leaves only the type filter, and
        /// the first matching row, or null, is handed back with no sorting applied.
        /// </summary>
        public async Task<ConfigInfo> GetConfigInfo(string key, ConfigType type)
        {
            using var conn = _db.GetConnection();
            var cfgs = conn.Where<ConfigInfo>(c => c.Type == type);
            if (key.IsNotNullAndWhiteSpace()) cfgs = cfgs.And(x => x.Key == key);
            var config = await cfgs.FirstOrDefaultAsync();
            return config;
        }

        /// <summary>
        /// 获取用户ID黑名单列表
        /// </summary>
        /// <param name="request"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public async Task<string[]> Handle(GetUserIdBlacklistQuery request, CancellationToken cancellationToken)
        {
            var config = await this.GetConfigInfo(ConfigType.UserIdBlackList.GetKey(), ConfigType.UserIdBlackList);
            // An empty array when no blacklist row is stored.
            return config.GetUserIdBlacklist();
        }

        public async Task<ScheduleOptions> Handle(GetScheduleOptionsConfigQuery request, CancellationToken cancellationToken)
        {
            var config = await this.GetConfigInfo(ConfigType.ScheduleConfig.GetKey(), ConfigType.ScheduleConfig);
            return config.GetScheduleOptions();
        }

        public async Task<EmailOptions> Handle(GetEmailOptionsConfigQuery request, CancellationToken cancellationToken)
        {
            var emailOptions = new EmailOptions();
            var section = _config.GetSection("Email");
            // The Email section wins only when it has a non-blank Server; a section holding just,
            // say, a port falls through to the stored row.
            if (section.Exists() && section.GetValue<string>("Server").IsNotNullAndWhiteSpace())
            {
                section.Bind(emailOptions);
                return emailOptions;
            }

            // Email settings live in their own EmailSettings row, the one that
            // UpsertEmailOptionsConfigCommand writes and GetEmailOptions reads.
            var emailConfig = await this.GetConfigInfo(ConfigType.EmailSettings.GetKey(), ConfigType.EmailSettings);
            return emailConfig.GetEmailOptions();
        }

        public async Task<ConfigInfo> Handle(GetSetupStepsQuery request, CancellationToken cancellationToken)
        {
            var config = await this.GetConfigInfo(ConfigType.SystemStepupInfo.GetKey(), ConfigType.SystemStepupInfo);
            // When no progress row exists, an unsaved default carrying the setup-steps key and
            // type is returned, so callers never get null here.
            if (config == null) config = new ConfigInfo
            {
                Key = ConfigType.SystemStepupInfo.GetKey(),
                Type = ConfigType.SystemStepupInfo,
                Remark = "系统设置步骤进度"
            };
            return config;
        }

        /// <summary>
        /// 获取清单相关配置
        /// </summary>
        /// <param name="request"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public async Task<TodoTimeOptions> Handle(GetTodoTimeOptionsConfigQuery request, CancellationToken cancellationToken)
        {
            var cfg = new TodoTimeOptions();
            var section = _config.GetSection("Todo");
            if (section.Exists() && section.GetValue<string>("Days").IsNotNullAndWhiteSpace())
            {
                section.Bind(cfg);
                return cfg;
            }

            var config = await this.GetConfigInfo(ConfigType.TodoTimeSettings.GetKey(), ConfigType.TodoTimeSettings);
            return config?.GetTodoTimeOptions() ?? (new TodoTimeOptions());
        }

        public async Task<NavbarOptions> Handle(GetUserNavbarOptionsConfigQuery request, CancellationToken cancellationToken)
        {
            // The lookup key is built by GetKey from the current user's id, and the same id is
            // passed to GetNavbarOptions; with no row, default NavbarOptions are returned.
            var config = await GetConfigInfo(ConfigType.UserNavbarOptions.GetKey(request.CurrentUserId), ConfigType.UserNavbarOptions);
            return config?.GetNavbarOptions(request.CurrentUserId) ?? (new NavbarOptions());
        }
    }
}
