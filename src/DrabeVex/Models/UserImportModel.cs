/*
 * Describes one row of a user import spreadsheet and supplies its title and column layout.
 * GetHeaders builds a new list of 18 pairs on each call, in sheet column order, which differs from
 * property order. The first item of each pair is the column caption and the second its required
 * note. Five columns are marked required: sequence, account, name, department code and department
 * name. The user status note also names the two accepted values, employed or resigned, and only
 * CertLevel and Position carry Description attributes.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace DrabeVex.Models
{
    public class UserImportModel : ExcelImportModel
    {
        /// <summary>
        /// Title text of the user import template, shared by all instances.
        /// </summary>
        public static readonly string HeaderTitle = "用户导入模版";

        public string UserId { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// 用户状态
        /// </summary>
        public UserStatus UserStatus { get; set; }

        public string Status { get; set; }

        //部门编码
        public string OrgNumber { get; set; }

        //部门名称
        public string OrgName { get; set; }

        //工号
        public string EmployeeNumber { get; set; }

        //手机号
        public string Mobile { get; set; }

        //邮箱
        public string Email { get; set; }

        //身份证号
        public string IdNumber { get; set; }

        //性别
        public string Gender { get; set; }

        //学历
        [Description("学历")]
        public string CertLevel { get; set; }

        //职务
        [Description("职务")]
        public string Position { get; set; }

        //办公电话
        public string Tel { get; set; }

        //人员类型
        public string UserType { get; set; }

        //直属上级用户名
        public string ManagerUserId { get; set; }

        //直属上级
        public string ManagerUserName { get; set; }

        //简介
        public string Description { get; set; }

        /// <summary>
        /// 表头
        /// </summary>
        /// <returns></returns>
        public static IEnumerable<(string Field, string Name)> GetHeaders() => new List<(string, string)>
        {
            ("序号", "必填"),
            ("账号", "必填"),
            ("姓名", "必填"),
            ("工号", "非必填"),
            ("部门编码", "必填"),
            ("部门名称", "必填"),
            ("直属上级账号", "非必填"),
            ("直属上级姓名", "非必填"),
            ("手机号", "非必填"),
            ("邮箱", "非必填"),
            ("身份证号", "非必填"),
            ("性别", "非必填"),
            ("学历", "非必填"),
            ("职务", "非必填"),
            ("办公电话", "非必填"),
            ("人员类型", "非必填"),
            ("用户状态", "非必填(在职/离职)"),
            ("简介", "非必填"),
        };
    }
}
