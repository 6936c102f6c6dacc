// Stand-in for the package AnyDiff, which isn't served here: just the object comparison that
// NorvoRix.Diffs calls. It compares the public properties of two objects of the same type, going
// into nested objects up to the given depth; a collection is compared item by item and reported as
// one difference of its property. The comparison options are taken as given and not interpreted.
using System.Collections;
using System.Reflection;

namespace AnyDiff;

[Flags]
public enum ComparisonOptions
{
    None = 0,
}

public class DiffOptions
{
    /// <summary>Properties carrying one of these attributes are left out of the comparison.</summary>
    public ICollection<Type> AttributeIgnoreList { get; } = new List<Type>();
}

public class Difference
{
    /// <summary>The name of the property that differs.</summary>
    public string Property { get; init; }

    public object LeftValue { get; init; }

    public object RightValue { get; init; }
}

public static class AnyDiff
{
    public static ICollection<Difference> Diff(object left, object right, int maxDepth, ComparisonOptions comparisonOptions, DiffOptions diffOptions)
    {
        var result = new List<Difference>();
        var type = left?.GetType() ?? right?.GetType();
        if (type != null)
        {
            Compare(type, left, right, 1, maxDepth, diffOptions ?? new DiffOptions(), result);
        }
        return result;
    }

    private static void Compare(Type type, object left, object right, int depth, int maxDepth, DiffOptions options, List<Difference> result)
    {
        var properties = type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
            .Where(p => p.CanRead && p.GetIndexParameters().Length == 0)
            .Where(p => !p.GetCustomAttributes(true).Any(a => options.AttributeIgnoreList.Contains(a.GetType())));
        foreach (var property in properties)
        {
            var leftValue = left == null ? null : property.GetValue(left);
            var rightValue = right == null ? null : property.GetValue(right);
            if (IsSimple(property.PropertyType) || leftValue is IEnumerable || rightValue is IEnumerable || depth >= maxDepth)
            {
                if (!ValuesEqual(leftValue, rightValue))
                {
                    result.Add(new Difference { Property = property.Name, LeftValue = leftValue, RightValue = rightValue });
                }
            }
            else if (leftValue != null || rightValue != null)
            {
                Compare(property.PropertyType, leftValue, rightValue, depth + 1, maxDepth, options, result);
            }
        }
    }

    private static bool IsSimple(Type type)
    {
        type = Nullable.GetUnderlyingType(type) ?? type;
        return type.IsPrimitive || type.IsEnum || type.IsValueType || type == typeof(string) || type == typeof(object);
    }

    private static bool ValuesEqual(object left, object right)
    {
        if (left is string || right is string || left is not IEnumerable || right is not IEnumerable)
        {
            return Equals(left, right);
        }
        return ((IEnumerable)left).Cast<object>().SequenceEqual(((IEnumerable)right).Cast<object>());
    }
}
