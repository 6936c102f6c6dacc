/*
 * Enum utilities: random picks by name, reading a member's Display or Description attribute, and
 * building int-keyed tables of those texts. The table builders call the attribute readers once per
 * value, and the random helpers share one static Random.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Reflection;

namespace DrabeVex
{
    public static class EnumHelper
    {
        public static T Random<T>() where T : struct, IConvertible
        {
            return RandomExclude<T>();
        }

        /// <summary>
        /// Works on names: excluded values become names and are removed, then one remaining name is
        /// chosen uniformly and parsed back. If every name is excluded, the array is empty and
        /// indexing it throws.
        /// </summary>
        public static T RandomExclude<T>(params T[] excludes) where T : struct, IConvertible
        {
            var enumType = typeof(T);

            var values = Enum.GetNames(enumType);

            if (excludes.Length > 0)
            {
                var strings = excludes.Select(s => Enum.GetName(enumType, s));

                values = values.Except(strings).ToArray();
            }


            int index = _random.Next(0, values.Length);
            var result = values[index];

            return (T)Enum.Parse(enumType, result);
        }

        /// <summary>
        /// Finds the field named by the value's ToString and reads its Display name. An undefined
        /// number, combined flags or a missing attribute gives null.
        /// </summary>
        public static string? GetDisplayName(this Enum enumValue)
        {
            return enumValue.GetType()
                ?.GetMember(enumValue.ToString())
                ?.FirstOrDefault()
                ?.GetCustomAttribute<DisplayAttribute>()
                ?.Name;
        }

        public static string? GetDescription(this Enum enumValue)
        {
            return enumValue.GetType()
                ?.GetMember(enumValue.ToString())
                ?.FirstOrDefault()
                ?.GetCustomAttribute<DescriptionAttribute>()
                ?.Description;
        }

        /// <summary>
        /// The IsEnum check rejects T = System.Enum, which the constraint allows. Keys are unboxed
        /// to int, so the enum must be int-backed, and two names sharing a value make ToDictionary
        /// throw.
        /// </summary>
        public static System.Collections.Generic.Dictionary<int, string> DisplayDictionary<T>() where T : Enum
        {
            if (!typeof(T).IsEnum)
            {
                throw new ArgumentException("Type must be an enum");
            }

            return Enum
                .GetValues(typeof(T))
                .Cast<T>()
                .ToDictionary(t => (int)Convert.ChangeType(t, t.GetType()), t => t.GetDisplayName());
        }
        
        public static System.Collections.Generic.Dictionary<int, string> DescriptionDictionary<T>() where T : Enum
        {
            if (!typeof(T).IsEnum)
            {
                throw new ArgumentException("Type must be an enum");
            }

            return Enum
                .GetValues(typeof(T))
                .Cast<T>()
                .ToDictionary(t => (int)Convert.ChangeType(t, t.GetType()), t => t.GetDescription());
        }

        /// <summary>
        /// Builds the same pairs as DescriptionDictionary, but as a list, so a shared value gives
        /// two entries instead of throwing.
        /// </summary>
        public static System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<int, string>> DescriptionKeyValuePairList<T>() where T : Enum
        {
            if (!typeof(T).IsEnum)
            {
                throw new ArgumentException("Type must be an enum");
            }

            return Enum
                .GetValues(typeof(T))
                .Cast<T>()
                .Select(t => new System.Collections.Generic.KeyValuePair<int, string>((int)Convert.ChangeType(t, t.GetType()), t.GetDescription()))
                .ToList();
        }

        private static readonly Random _random = new();
    }
}
