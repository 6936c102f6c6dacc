/*
 * Domain records mapped with Dapper.Smoothie attributes. UserInfo is read from vw_user_info, and
 * UserId marks it as an explicit key. Columns the view computes are marked Write(false), which
 * keeps them out of writes. WorkflowLog records one action taken on an audit and may hold a list
 * of link records, which AddLink builds up.
 */
using Dapper.Smoothie;
using System.ComponentModel;

namespace DrabeVex.Domain
{
    [Table("vw_user_info")]
    public class UserInfo: IUserInfo
    {

        /// <summary>
        /// Prefixes the account with a fixed tag, e.g. account "u01" gives "UserInfo#u01".
        /// </summary>
        public static string CacheKey(string account) => "UserInfo#" + account;

        [Description("头像")]
        public string Avatar { get; set; }

		/// <summary>
		/// This is the key GetAsync&lt;UserInfo&gt; looks users up by in GetUserInfosQueryHandler.
		/// </summary>
		[ExplicitKey]
        [Description("账号")]
        public string UserId { get; set; }

        [Description("姓名")]
        public string Name { get; set; }

        [Description("邮箱")]
        public string Email { get; set; }

        [Description("证件号码")]
        public string IdNumber { get; set; }

        [Description("用户类型")]
        public string UserType { get; set; }

        [Description("用户状态")]
        public UserStatus UserStatus { get; set; }

        [Description("性别（男、女）")]
        public string Gender { get; set; }

        [Description("手机号")]
        public string Mobile { get; set; }

        [Description("员工编号")]
        public string EmployeeNumber { get; set; }

        [Description("所在组织编号")]
        public string OrgNumber { get; set; }

        [Description("所在部门名称")]
        public string OrgName { get; set; }

        [Description("所在组织全路径")]
        public string OrgFullPath { get; set; }

        [Description("最后更新时间")]
        public DateTime? ModifyTime { get; set; }

        [Description("最后同步时间")]
        public DateTime? LatestSyncTime { get; set; }

        [Description("职位")]
        public string Title { get; set; }

        [Description("管理层级")]
        public string ManagementLevel { get; set; }

        [Description("职级")]
        public string CertLevel { get; set; }

        [Description("岗位名称")]
        public string Position { get; set; }

        [Description("办公电话")]
        public string Tel { get; set; }

        [Description("所在组织简称")]
        public string DepartmentName { get; set; }

        /// <summary>
        /// Held as a string, so ordering by it compares text: "10" sorts before "9".
        /// </summary>
        [Description("拍序号")]
        public string Order { get; set; }

        [Description("直属领导的用户账号")]
        public string ManagerUserId { get; set; }

        [Description("直属领导的用户姓名")]
        public string ManagerUserName { get; set; }

        [Description("简介/描述")]
        public string Description { get; set; }

        [Description("备注")]
        public string Remark { get; set; }

        /// <summary>
        /// Computed by vw_user_info (from user_account): read, never written.
        /// </summary>
        [Write(false)]
        public bool IsDisabled { get; set; }

        /// <summary>
        /// An object built in code starts with a one-element array holding "staff".
        /// </summary>
        [Description("用户角色")]
        public string[] Roles { get; set; } = ["staff"];

        /// <summary>
        /// Computed by vw_user_info (from the user's organisation): read, never written.
        /// </summary>
        [Write(false)]
        public string OrgShortName { get; set; }

        public string EmailId { get; set; }

        /// <summary>
        /// Day the account was created by a third-party sync (SyncThridPartyUserHandler).
        /// </summary>
        public DateTime? JoinedOn { get; set; }

        /// <summary>
        /// Last sign-in; null for an account that has never signed in.
        /// </summary>
        public DateTime? LastLoginOn { get; set; }

        /// <summary>
        /// Another name the user goes by.
        /// </summary>
        public string AltName { get; set; }

        /// <summary>
        /// Id of the third-party user the account was created from (ThridPartyUser.Id).
        /// </summary>
        public string ThridPartyId { get; set; }

        /// <summary>
        /// Where ThridPartyId comes from (the sync's FromSource, e.g. "feishu") when a third-party
        /// sync created the account.
        /// </summary>
        public string ThirdPartySource { get; set; }
    }

    public class WorkflowLog
    {
        /// <summary>
        /// Key marks this int Id as the log's key, unlike the string ExplicitKey on UserInfo.
        /// </summary>
        [Key]
        [Description("审批日志 ID")]
        public int Id { get; set; }

        [Description("审批记录 ID")]
        public string AuditId { get; set; }

        [Description("操作人 ID")]
        public string UserId { get; set; }

        [Description("操作人姓名")]
        public string UserName { get; set; }

        [Description("节点名称")]
        public string StepName { get; set; }

        [Description("节点ID")]
        public string StepId { get; set; }

        [Description("操作")]
        public string Operation { get; set; }

        /// <summary>
        /// Nullable, so a log may have no operation type.
        /// </summary>
        [Description("操作类型")]
        public WorkflowActionType? OperationType { get; set; }

        [Description("处理意见")]
        public string Content { get; set; }

        [Description("操作时间")]
        public DateTime OperatedOn { get; set; }

        [Description("是否来自移动端")]
        public bool IsFromMobile { get; set; }

        [Description("备注")]
        public string Remark { get; set; }

        public bool IsDeleted { get; set; }

        /// <summary>
        /// Stays null until AddLink is first called, so readers must allow for null.
        /// </summary>
        public List<WorkflowLogLinkModel> Data { get; set; }

        /// <summary>
        /// Creates the list on first use, appends one link and returns the same log so calls chain,
        /// e.g. log.AddLink("a", u1).AddLink("b", u2) leaves two links.
        /// </summary>
        public WorkflowLog AddLink(string title, string url, string remark = "")
        {
            (Data ??= new List<WorkflowLogLinkModel>()).Add(new WorkflowLogLinkModel(title, url, remark));

            return this;
        }

        /// <summary>
        /// Write(false) keeps this flag out of writes, so it is only ever set in memory or on read.
        /// </summary>
        [Write(false)]
        public bool IsCanReplyChatting { get; set; }
    }

    /// <summary>
    /// Remark defaults to an empty string, the same default AddLink passes.
    /// </summary>
    public record WorkflowLogLinkModel(string Title, string Url, string Remark = "");
}
