/*
 * Carbon-copy recipients of a workflow, as people and organizations, plus their link. Both lists
 * start empty.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace DrabeVex.Domain
{
    /// 抄送信息
    public class WorkflowCopyInfo
    {
        [Description("抄送人列表")]
        public List<PersonItem> Items { get; set; } = new List<PersonItem>();

        [Description("抄送组织列表")]
        public List<OrgItem> OrgItems { get; set; } = new List<OrgItem>();

        [Description("抄送跳转地址")]
        public string Url { get; set; }
    }
}
