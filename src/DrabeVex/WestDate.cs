using System;
using System.Globalization;

namespace DrabeVex
{
    /// <summary>
    /// A date written the western way (e.g. "2024-05-01" or "05/01/2024"), read with the
    /// invariant culture.
    /// </summary>
    public sealed class WestDate
    {
        public WestDate(string text)
        {
            Date = DateTime.Parse(text, CultureInfo.InvariantCulture);
        }

        public DateTime Date { get; }
    }
}
