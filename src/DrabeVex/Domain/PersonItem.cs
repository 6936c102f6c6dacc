/*
 * A person's account and name, with a comparer that treats two PersonItem values as equal when
 * their UserId strings match, whatever their Name.
 */
using System.Collections.Generic;

namespace DrabeVex.Domain
{
    public class PersonItem
    {
        public string UserId { get; set; }
        public string Name { get; set; }
    }

    public class PersonItemComparer : IEqualityComparer<PersonItem>
    {
        public bool Equals(PersonItem x, PersonItem y)
        {
            return x.UserId == y.UserId;
        }

        public int GetHashCode(PersonItem obj)
        {
            return obj.UserId.GetHashCode();
        }
    }
}
