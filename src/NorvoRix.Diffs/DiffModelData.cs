/*
 * Groups list diff results into added, removed and updated entries, and derives a change flag and
 * distinct Ids for each group.
 */
using System.Collections.Generic;
using System.Linq;

namespace NorvoRix.Diffs
{
    public class DiffModelData
    {
        public List<DiffModel> AddList { get; set; } = new List<DiffModel>();
        public List<DiffModel> RemoveList { get; set; } = new List<DiffModel>();
        public List<DiffModel> UpdateList { get; set; } = new List<DiffModel>();

        /// <summary>
        /// For a null list the null-conditional Count gives null, and null &gt; 0 is false, so that
        /// list counts as unchanged.
        /// </summary>
        public bool IsChanged => AddList?.Count > 0 || RemoveList?.Count > 0 || UpdateList?.Count > 0;

        public string[] AddIds => AddList?.Select(x => x.Id).Distinct().ToArray() ?? new string[0];
        public string[] RemoveIds => RemoveList?.Select(x => x.Id).Distinct().ToArray() ?? new string[0];
        public string[] ChangeIds => UpdateList?.Select(x => x.Id).Distinct().ToArray() ?? new string[0];
    }
}
