using FluentValidation;
using MediatR;

using DrabeVex;
using DrabeVex.Application;
using DrabeVex.Application.Interfaces;

namespace DrabeVex.Application.Commands
{
    /// <summary>
    /// 证书命令
    /// </summary>
    public class UpsertLicenseCommand : IRequest, ICurrentUserId
    {
        /// <summary>
        /// key
        /// </summary>
        public string Key { get; set; }

        /// <summary>
        /// 授权证书
        /// </summary>
        public string Content { get; set; }

        /// <summary>
        /// Carries the acting user's ID for the handler, through ICurrentUserId.
        /// </summary>
        public string CurrentUserId { get; set; }
    }

    /// <summary>
    /// 证书清除命令
    /// </summary>
    public class ClearLicenseCommand : IRequest, ICurrentUserId
    {
        /// <summary>
        /// 序列化 ID
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// key
        /// </summary>
        public string Key { get; set; }

        /// <summary>
        /// Carries the acting user's ID for the handler, through ICurrentUserId.
        /// </summary>
        public string CurrentUserId { get; set; }
    }

}
