/*
 * List of workflow attachments. Each item has a name, a link path, a preview path and a project
 * code, and Items starts as an empty list rather than null.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace DrabeVex.Domain
{
    public class WorkflowAttachmentData
    {
        public List<WorkflowAttachmentItem> Items { get; set; } = new List<WorkflowAttachmentItem>();
    }

    public class WorkflowAttachmentItem
    {
        public string Name { get; set; }
        public string UrlPath { get; set; }
        public string UrlPreviewPath { get; set; }

        /// 项目唯一 ID
        [Description("项目唯一编码")]
        public string Puid { get; set; }
    }
}
