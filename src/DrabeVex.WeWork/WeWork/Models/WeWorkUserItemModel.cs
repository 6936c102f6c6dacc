/*
 * The shape of the chat service user list reply: each user has ids, a name and department ids,
 * listed beside the WeWorkResult fields.
 */
using System.Collections.Generic;

namespace DrabeVex.WeWork.Models
{
    public record WeWorkUserItemModel
    {
        public string Userid { get; set; }

        public string Name { get; set; }

        public string OpenUserId { get; set; }

        public string[] Department { get; set; }
    }

    public record WeWorkUserListResult : WeWorkResult
    {
        public List<WeWorkUserItemModel> Userlist { get; set; }
    }
}
