using DrabeVex.Domain;
using System.Collections.Generic;
using FluentValidation;
using MediatR;

namespace DrabeVex.Application.Commands
{
    /// <summary>
    /// 获取流程审批人，支持关键词检索
    /// </summary>
    public class GetAuditUsersQuery : IRequest<IEnumerable<PersonItem>>, IPageFilter
    {
        /// <summary>
        /// 搜索关键词
        /// </summary>
        public string Q { get; set; }

        public string Userid { get; set; }

        public int Page { get; set; } = 1;

        /// <summary>
        /// Default page is 1 and page size 20; bounds are checked by the shared page filter
        /// validator.
        /// </summary>
        public int Limit { get; set; } = 20;

        /// <summary>
        /// 传入流程待办 ID, 用来确定是哪个阶段
        /// 若没有传入， 即指指定操作系统正常审批的人
        /// 如果传入会优先以流程模型的 user_pool 为人员范围
        /// </summary>
        public string Taskid { get; set; }

        /// <summary>
        /// 动作标识
        /// </summary>
        public string Action { get; set; }
    }

    public class GetAuditUsersQueryValidator : AbstractValidator<GetAuditUsersQuery>
    {
        public GetAuditUsersQueryValidator()
        {
            this.Include(new PageFilterValidator());
        }
    }
}
