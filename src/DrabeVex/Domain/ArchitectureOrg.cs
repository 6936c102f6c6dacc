/*
 * Holds an organization's name and number, with an equality comparer that treats two OrgItem
 * values as equal when their OrgNumber strings match, whatever their OrgName.
 */
using System.Collections.Generic;

namespace DrabeVex.Domain
{
    public class OrgItemComparer : IEqualityComparer<OrgItem>
    {
        public bool Equals(OrgItem x, OrgItem y)
        {
            return x.OrgNumber == y.OrgNumber;
        }

        public int GetHashCode(OrgItem obj)
        {
            return obj.OrgNumber.GetHashCode();
        }
    }

    public class OrgItem
    {
        public string OrgName { get; set; }
        public string OrgNumber { get; set; }
    }
}
