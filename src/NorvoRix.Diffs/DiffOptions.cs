using System;

namespace NorvoRix.Diffs
{
    public record DiffOptions<T>
    {
        /// <summary>
        /// Calculate property value
        /// </summary>
        public Func<T, string, object> GetPropValue { get; set; }

        /// <summary>
        /// Calculate property name
        /// </summary>
        public Func<T, string, string> GetPropName { get; set; }

        /// <summary>
        /// Calculate key
        /// </summary>
        public Func<T, string> GetKey { get; set; }

        /// <summary>
        /// Calculate prefix for diff
        /// </summary>
        public Func<T, string> GetPrefix { get; set; }

        /// <summary>
        /// Runs the caller's setup on a fresh instance, then requires GetKey unless checkGetKey is
        /// false, as for single-object diffs.
        /// </summary>
        public static DiffOptions<T> New(Action<DiffOptions<T>> getOptions, bool checkGetKey = true)
        {
            var result = new DiffOptions<T>();
            if (getOptions != null)
            {
                getOptions(result);
            }

            if (result.GetKey == null && checkGetKey)
            {
                // List diffs cannot match records without a key.
                throw new ArgumentNullException("GetKey");
            }

            return result;
        }
    }
}
