/*
 * Asks for a workflow's attachments, answered with WorkflowFileModel entries. It carries the
 * workflow id, a project PUID and a flag that asks for every file.
 */
using System.ComponentModel.DataAnnotations.Schema;
using DrabeVex.Models;

namespace DrabeVex.Application.Queries
{
    /// <summary>
    /// 获取流程附件
    /// </summary>
    public class GetWorkflowFilesListQuery : IRequest<IEnumerable<WorkflowFileModel>>
    {
        public string AuditId { get; set; }
        /// <summary>
        /// 项目puid
        /// </summary>
        public string Puid { get; set; }

        /// <summary>
        /// 是否下载所有
        /// </summary>
        public bool DownloadAll { get; set; }
    }
}
