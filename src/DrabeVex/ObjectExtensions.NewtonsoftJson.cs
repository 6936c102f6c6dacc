/*
 * JSON and reflection helpers built on Newtonsoft.Json with snake_case member names. The
 * date-format pair builds new settings on each call, with an IsoDateTimeConverter using the given
 * format and assuming local time, while ToJson and ConvertTo reuse the shared
 * AppJsonSerializerSettings.SnakeCase settings. Clone is a serialize-then-deserialize round trip
 * through those two, and SetProperty assigns a property by name through a compiled expression.
 */
using System;
using System.Linq.Expressions;
using System.Globalization;
using System.ComponentModel;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using Newtonsoft.Json.Converters;
using DrabeVex.Serialization;

namespace DrabeVex
{
    public static partial class ObjectExtensions
    {
        /// <summary>
        /// 默认:yyyy-MM-dd HH:mm:ss
        /// </summary>
        public static string ToJsonWithDateFormat(this object obj, string dateFormat = "yyyy-MM-dd HH:mm:ss")
        {
            var settings = new JsonSerializerSettings();
            settings.Formatting = Formatting.None;
            settings.ContractResolver = new DefaultContractResolver()
            {
                NamingStrategy = new SnakeCaseNamingStrategy()
            };
            settings.Converters.Add(new IsoDateTimeConverter() { DateTimeFormat = dateFormat, DateTimeStyles = DateTimeStyles.AssumeLocal });
            // A string is returned as it is rather than as a quoted JSON string, e.g. abc instead
            // of "abc"; ToJson applies the same pass-through.
            if (obj is string)
            {
                return obj.ToString();
            }
            return JsonConvert.SerializeObject(obj, settings);
        }

        /// <summary>
        /// 默认:yyyy-MM-dd HH:mm:ss
        /// </summary>
        public static T ConvertToWithDateFormat<T>(this string json, string dateFormat = "yyyy-MM-dd HH:mm:ss")
        {
            var settings = new JsonSerializerSettings();
            settings.Formatting = Formatting.None;
            settings.ContractResolver = new DefaultContractResolver()
            {
                NamingStrategy = new SnakeCaseNamingStrategy()
            };
            settings.Converters.Add(new IsoDateTimeConverter() { DateTimeFormat = dateFormat, DateTimeStyles = DateTimeStyles.AssumeLocal });
            // Parsing errors reach the caller unchanged, since the catch only rethrows; the same
            // holds in ConvertTo.
            try
            {
                return JsonConvert.DeserializeObject<T>(json, settings);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public static string ToJson(this object obj)
        {
            var settings = AppJsonSerializerSettings.SnakeCase;
            if (obj is string)
            {
                return obj.ToString();
            }
            return JsonConvert.SerializeObject(obj, settings);
        }
        /// <summary>
        /// 默认使用Snake命名规则
        /// </summary>
        public static T ConvertTo<T>(this string json)
        {
            var settings = AppJsonSerializerSettings.SnakeCase;
            try
            {
                return JsonConvert.DeserializeObject<T>(json, settings);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public static T Clone<T>(this T target)
        {
            // Copies by JSON round trip, so the copy holds only what the shared snake_case
            // settings write and read back.
            return target.ToJson().ConvertTo<T>();
        }

        /// <summary>日期格式统一转换为日期字符串</summary>
        public static string GetLocalDateStr(this object date)
        {
            // Strings pass through; any other value must be a NodaTime.LocalDate, because the cast
            // throws for other types and for null.
            if (date is string)
            {
                return date.ToString();
            }
            else
            {
                return ((NodaTime.LocalDate)date).ToDateString();
            }
        }

        /// <summary>
        /// 可动态给指定对象属性赋值
        /// </summary>
        /// <param name="propertyName">属性名称(区分大小写)</param>
        /// <param name="propertyValue">属性值</param>
        public static void SetProperty(this object obj, string propertyName, object propertyValue)
        {
            // Does nothing for a null object, or when GetProperty finds no public property with
            // that exact, case-sensitive name.
            if (obj == null)
                return;
            if (obj.GetType().GetProperty(propertyName) == null)
                return;

            ParameterExpression target = Expression.Parameter(typeof(object), "x");
            MemberExpression memberExp = Expression.Property(Expression.Convert(target, obj.GetType()), propertyName);
            // The value is used directly when it is null or its type equals the property type exactly.
            // Otherwise its ToString text goes through the property type's TypeConverter; for
            // example, int 5 becomes a long via "5".
            object val = propertyValue == null ? null : memberExp.Type.TypeHandle.Equals(propertyValue.GetType().TypeHandle) ? propertyValue : TypeDescriptor.GetConverter(memberExp.Type).ConvertFrom(propertyValue.ToString());
            UnaryExpression valueExp = Expression.Convert(Expression.Constant(val), memberExp.Type);
            BinaryExpression assigment = Expression.Assign(memberExp, valueExp);
            // A new expression tree is built and compiled on every call, so each assignment pays
            // for one compilation.
            var routine = Expression.Lambda<Action<object>>(assigment, target).Compile();
            routine(obj);
        }
    }
}
