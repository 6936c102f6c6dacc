/*
 * Keeps user rows in the database in step with incoming commands and events, and keeps login
 * accounts and the user cache consistent with those rows. Most write paths funnel into
 * UpsertUserAsync. It inserts or updates the user row and copies organisation names onto it. It
 * then either creates a login account for a new user, or evicts the cached entry of an existing
 * one and disables its account when asked. Enabling or disabling accounts goes through
 * DisableUsersAsync, which checks the user-count limit before enabling, writes one audit log and
 * publishes per-user events. Each operation opens and disposes its own connection from the
 * database context.
 */
using Dapper.Smoothie;
using EasyNetQ.AutoSubscribe;
using NorvoRix.Cache;
using FluentScheduler;
using DrabeVex.Application.Exceptions;
using DrabeVex.Application.Interfaces;
using DrabeVex.Application.Mappings;
using DrabeVex.Database;
using DrabeVex.Domain;
using DrabeVex.Events;
using System.Security.Cryptography;
using static Dapper.Smoothie.SqlMapperExtensions;

namespace DrabeVex.Application.Commands.Handlers;

/// <summary>
/// 用户数据同步到数据库
/// </summary>
public class UpsertUserHandler : IRequestHandler<UpsertUserCommand>,
	IRequestHandler<AddUserCommand>,
	IRequestHandler<UpdateUserCommand>,
	IRequestHandler<ResignUsersCommand>,
	IRequestHandler<DisabledUsersCommand>,
	IRequestHandler<UpdateUserAvatarCommand>,
	IEventConsumer<UpdateUserAvatarEvent>,
	IEventConsumer<RefreshUserInfoCacheEvent>
{
	private readonly IDbContext _db;
	private readonly ILogger<UpsertUserHandler> _logger;
	private readonly INorvoRixCache<UserInfo> _usercache;
	private readonly IDateTime _time;
	private readonly IEventBus _bus;
	private readonly ISender _sender;
	private readonly IConfiguration _config;

	public UpsertUserHandler(IDbContext db, ILogger<UpsertUserHandler> logger, IDateTime time, ISender sender, IConfiguration config, 
		INorvoRixCache<UserInfo> cache, IEventBus bus)
	{
		_db = db;
		_bus = bus;
		_sender = sender;
		_logger = logger;
		_config = config;
		_time = time;
		_usercache = cache;
	}
	public async Task Handle(UpsertUserCommand request, CancellationToken cancellationToken)
	{
		await UpsertUserAsync(request);
	}
	/// <summary>
	/// A Normal user is checked against the user-count limit before anything is written, so a
	/// refusal throws PreconditionException and no row or account is created; Disabled users skip
	/// the check.
	/// </summary>
	public async Task Handle(AddUserCommand request, CancellationToken cancellationToken)
	{
		if(request.UserStatus == UserStatus.Normal)
		{
			await CheckUserLimitAsync(1);	
		}		
		await UpsertUserAsync(request,request.ShouldChangePassword);
	}
	public async Task Handle(UpdateUserCommand request, CancellationToken cancellationToken)
	{
		await UpsertUserAsync(request);
	}

	private string GetUserPassword(string pass, string userId)
	{
		if (pass.IsNullOrWhiteSpace())
		{
			// A blank password gets a random one: 15 random bytes encode to exactly 20 Base64
			// characters with no padding, so the result is always 29 characters including the
			// suffix, within the 30 that CreateAccountValidator allows.
			return $"{Convert.ToBase64String(RandomNumberGenerator.GetBytes(15))}@drabevex";
		}
		return pass;
	}
	/// <summary>
	/// A failure inside is logged and rethrown, so the caller is not told that a user was stored
	/// when it was not.
	/// </summary>
	public async Task UpsertUserAsync(UpsertUserModel request,bool? shouldChangePassword = null)
	{
		try
		{
			bool isResigned = false, isUpdated = false;
			// The connection is disposed when the method returns, including when an exception is
			// rethrown below.
			using var conn = _db.GetConnection();

			var userInfo = await conn.Where<UserInfoEntity>(w=>w.UserId == request.UserId)
				.FirstOrDefaultAsync();

			// A missing organisation leaves OrgName and OrgFullPath null rather than failing the
			// upsert.
			var organization = await conn.GetAsync<OrganizationInfo>(request.OrgNumber);

			// Inserting a new row leaves isUpdated false, which later sends the user down the
			// account-creation branch.
			if (userInfo == null)
			{
				userInfo = request.FastMapTo<UserInfoEntity>();
				userInfo.LatestSyncTime = _time.Now;
				userInfo.OrgName = organization?.OrgName;
				userInfo.OrgFullPath = organization?.OrgFullPath;
				userInfo.EmailId = _config.GetEmailUserId(userInfo.Email);

				await conn.InsertAsync(userInfo);
			}
			else
			{
				// Only a Normal to Disabled change counts as a resignation; re-sending an already
				// resigned user publishes no second event.
				isResigned = request.UserStatus == UserStatus.Disabled && userInfo.UserStatus == UserStatus.Normal;

				// Captured before MapTo overwrites the entity, so a rename can still be detected
				// after the update.
				var oldName = userInfo.Name;

				request.MapTo(userInfo);
				userInfo.LatestSyncTime = _time.Now;
				userInfo.OrgName = organization?.OrgName;
				userInfo.OrgFullPath = organization?.OrgFullPath;

				userInfo.EmailId = _config.GetEmailUserId(userInfo.Email);

				await conn.UpdateAsync(userInfo);

				//更新相关外键名字
				if(oldName != request.Name)
				{
					// Name changes are copied onto denormalized manager_user_name columns: the
					// organisations this user manages, and the users, when there are any.
					var userIds = await conn.Where<UserInfoEntity>(u => u.ManagerUserId == userInfo.UserId)
							.QueryAsync<string>(u => u.UserId);

					// The organisation update runs on every rename, even when no organisation
					// names this user as manager.
					await conn.ExecuteAsync("update organization_info set manager_user_name=@Name where manager_user_id=@UserId", new
					{
						Name = request.Name,
						userInfo.UserId
					});

					// The managed users' cache entries are evicted because their cached copies
					// carry the old manager name.
					if (userIds.Any())
					{
						await conn.ExecuteAsync("update user_info set manager_user_name=@Name where manager_user_id=@UserId", new
						{
							Name = request.Name,
							userInfo.UserId
						});

						foreach (var user in userIds)
						{
							_usercache.Remove(UserInfo.CacheKey(user));
						}
					}					
				}

				isUpdated = true;
			}

			if(isResigned)
			{
				await SendUserResignedNotify(request.UserId);
			}

			// Only the update path evicts here; for example updating user "u1" removes
			// CacheKey("u1") if it is cached.
			var cacheKey = UserInfo.CacheKey(request.UserId);
			if (isUpdated && _usercache.Exists(cacheKey))
			{
				_usercache.Remove(cacheKey);
			}

			// For a new user, an explicit request.IsDisabled wins; otherwise the account is
			// disabled when the stored status is Disabled. A failed account creation is only
			// logged: the inserted row stays and no exception reaches the caller.
			if (!isUpdated)
			{
				var userPass = GetUserPassword(request.Password, request.UserId);
				//创建账号
				var res = await _sender.Send(new CreateAccountCommand
				{
					UserId = request.UserId,
					Account = request.UserId,
					UserInfo = userInfo,
					IsDisabled = request.IsDisabled ?? userInfo.UserStatus == UserStatus.Disabled,
					Password = userPass,
					ShouldChangePassword = shouldChangePassword,
					ConfirmPassword = userPass,
					CurrentProcessPersonId = "drabevex"
				});

				if (!res.IsValid)
				{
					_logger.LogWarning("新用户 {userId} 登录账号创建失败: {result}", request.UserId, res.ErrorMessage);
				}
			}
			else if(request.IsDisabled == true)
			{
				// For an existing user only IsDisabled == true acts here; false or null leaves the
				// account state unchanged.
				await DisableUsersAsync(new[] { request.UserId }, request.IsDisabled.Value, request.CurrentUserId);
			}
		}
		catch (Exception ex)
		{
			// The exception is logged with its structure and then rethrown unchanged.
			_logger.LogError("同步用户数据失败: {@ex}", ex);
			throw;
		}
	}
	private async Task SendUserResignedNotify(string userId)
	{
		await _bus.PublishAsync(new UserResignedEvent { UserId = userId });
	}
	private async Task SendUserDisabledNotify(string userId)
	{
		await _bus.PublishAsync(new UserDisabledEvent { UserId = userId });
	}
	/// <summary>
	/// 用户离职
	/// </summary>
	/// <param name="request"></param>
	/// <param name="cancellationToken"></param>
	/// <returns></returns>
	public async Task Handle(ResignUsersCommand request, CancellationToken cancellationToken)
	{
		// The selected users are then processed one at a time, and each opens its own connection
		// inside UpsertUserAsync.
		using var conn = _db.GetConnection();
		// Only users still Normal are picked, so repeated or already resigned ids are ignored.
		var users = await conn.Where<UserInfoEntity>("user_id=ANY(@UserIds)",new { UserIds = request.UserIds })
			.And(u => u.UserStatus == UserStatus.Normal).QueryAsync();

		foreach (var user in users)
		{
			user.UserStatus = UserStatus.Disabled;
			// The entity is mapped back to a model so that UpsertUserAsync rewrites the whole row,
			// now with status Disabled.
			var userModel = user.FastMapTo<UpsertUserModel>();
			userModel.CurrentUserId = request.CurrentUserId;
			// Routing through UpsertUserAsync makes the Normal to Disabled change publish
			// UserResignedEvent and clear the cache.
			await UpsertUserAsync(userModel); //to update the same data and notify myself 
		}
	}		
	public async Task Handle(DisabledUsersCommand request, CancellationToken cancellationToken)
	{
		await DisableUsersAsync(request.UserIds, request.Disabled, request.CurrentUserId);		
	}

	/// <summary>
	/// 检查是否可以添加
	/// </summary>
	/// <param name="addUserCount"></param>
	/// <returns></returns>
	private async Task CheckUserLimitAsync(int addUserCount)
	{
		// Asks another handler whether addUserCount more users fit, and turns a negative answer
		// into PreconditionException carrying that handler's message.
		var isOk = await _sender.Send(new CheckAddUserCountCommand
		{
			AddUserCount = addUserCount
		});

		if (!isOk.IsOk)
		{
			throw new PreconditionException(isOk.Message);
		}
	}
	private async Task DisableUsersAsync(string[] userIds, bool isDisabled, string currentUserId)
	{
		using var conn = _db.GetConnection();

		// Only enabling adds active users, so only enabling is counted; for example, re-enabling
		// three ids checks AddUserCount = 3.
		if (!isDisabled && userIds?.Length > 0)
		{
			await CheckUserLimitAsync(userIds.Length);
		}

		// The is_disabled filter leaves rows already in the requested state untouched, but the
		// log, events and cache eviction below still cover every id passed in.
		await conn.ExecuteAsync("update user_account set is_disabled=@Disabled, modified_on=@Now where user_id=ANY(@UserIds) " +
			"and is_disabled != @Disabled",
			new { UserIds = userIds, Disabled = isDisabled, Now = _time.Now }
		);

		//创建日志
		var optContent = isDisabled ? "禁用" : "启用";
		// One log entry covers the whole batch, with the ids joined by commas in both DataKey and
		// Desc.
		await _sender.Send(new CreateUserLogCommand
		{
			UserId = currentUserId,
			DataKey = string.Join(",", userIds),
			Type = UserLogType.Disabled,
			Desc = $"{currentUserId} {optContent}了账号 {string.Join(",", userIds)}",
			Remark = new { UserIds = userIds, Disabled = isDisabled, CurrentUserId = currentUserId }.ToJson()
		});

		// UserDisabledEvent is published per id only when disabling; enabling only evicts the
		// cache entries.
		foreach (var user in userIds)
		{
			if (isDisabled)
			{
				await SendUserDisabledNotify(user);
			}
			_usercache.Remove(UserInfo.CacheKey(user));
		}
	}

	public async Task Handle(UpdateUserAvatarCommand request, CancellationToken cancellationToken)
	{
		using var conn = _db.GetConnection();
		var userInfo = await conn.GetAsync<UserInfoEntity>(request.UserId);

		// An unknown user or a null avatar returns silently without writing anything.
		if (userInfo == null || request.Avatar == null)
			return;

		userInfo.Avatar = request.Avatar;

		// Routing through UpsertUserAsync rewrites the row with the new avatar and evicts its
		// cache entry.
		var model = userInfo.FastMapTo<UpsertUserModel>();
		model.CurrentUserId = request.CurrentUserId;

		await UpsertUserAsync(model);
	}

	public async Task ConsumeAsync(UpdateUserAvatarEvent message, CancellationToken cancellationToken = default)
	{
		// The event carries no acting user, so the fixed "drabevex" id is recorded as
		// CurrentUserId.
		await Handle(new UpdateUserAvatarCommand
		{
			CurrentUserId = "drabevex",
			UserId = message.UserId,
			Avatar = message.Avatar
		}, cancellationToken);
	}

	public Task ConsumeAsync(RefreshUserInfoCacheEvent message, CancellationToken cancellationToken = default)
	{
		// Only evicts the entry; nothing is reloaded into the cache here.
		var cacheKey = UserInfo.CacheKey(message.UserId);
		if (_usercache.Exists(cacheKey))
		{
			_usercache.Remove(cacheKey);
		}
		return Task.CompletedTask;
	}
}
