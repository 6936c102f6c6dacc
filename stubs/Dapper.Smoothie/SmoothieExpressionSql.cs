// Stand-in for the NuGet package Dapper.Smoothie, which is not served on this machine's NuGet.
// It holds only the members the project calls. This file: turns the lambdas given to Where, And,
// Or, OrderBy, Set and QueryAsync(selector) into PostgreSQL text over snake_case columns. Every
// value is sent as a parameter; nothing from a value is written into the SQL text.
using System;
using System.Collections;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace Dapper.Smoothie
{
    /// <summary>
    /// Translates one lambda. What it understands: ==, !=, &lt;, &lt;=, &gt;, &gt;=, &amp;&amp;,
    /// ||, !, comparisons with null (IS NULL / IS NOT NULL), a bool property on its own
    /// (x.IsDeleted, !x.IsDeleted), enums (compared as their integer value), casts such as
    /// (int)x.Kind, captured variables, member accesses and method calls that do not touch the row
    /// (evaluated, sent as parameters), list.Contains(x.Col) (col = ANY(@p)), and string
    /// Contains / StartsWith / EndsWith on a column (LIKE, with % _ \ in the value escaped).
    /// Anything else throws NotSupportedException with the expression text.
    /// </summary>
    internal sealed class SmoothieExpressionSql
    {
        private readonly ParameterExpression _row;
        private readonly Func<object, string> _addParameter;

        /// <param name="row">The lambda's parameter (the row).</param>
        /// <param name="addParameter">Registers a value and returns its placeholder ("@name").</param>
        private SmoothieExpressionSql(ParameterExpression row, Func<object, string> addParameter)
        {
            _row = row;
            _addParameter = addParameter;
        }

        /// <summary>SQL condition for a predicate lambda.</summary>
        public static string Condition(LambdaExpression predicate, Func<object, string> addParameter)
        {
            if (predicate == null) throw new ArgumentNullException(nameof(predicate));
            var t = new SmoothieExpressionSql(predicate.Parameters[0], addParameter);
            return t.Bool(predicate.Body);
        }

        /// <summary>Quoted column of a lambda that selects one property (x => x.CreatedOn).</summary>
        public static string ColumnOf(LambdaExpression selector)
        {
            if (selector == null) throw new ArgumentNullException(nameof(selector));
            var t = new SmoothieExpressionSql(selector.Parameters[0], null);
            string column;
            if (t.TryColumn(selector.Body, out column)) return column;
            throw Unsupported(selector, "expected a single property of the row, such as x => x.Name");
        }

        private string Bool(Expression e)
        {
            if (!UsesRow(e))
            {
                // Nothing of the row in it (x => true, or a captured flag): fixed TRUE/FALSE.
                var v = Evaluate(e);
                return v is bool b && b ? "TRUE" : "FALSE";
            }

            switch (e.NodeType)
            {
                case ExpressionType.AndAlso:
                {
                    var b = (BinaryExpression)e;
                    return "(" + Bool(b.Left) + " AND " + Bool(b.Right) + ")";
                }
                case ExpressionType.OrElse:
                {
                    var b = (BinaryExpression)e;
                    return "(" + Bool(b.Left) + " OR " + Bool(b.Right) + ")";
                }
                case ExpressionType.Not:
                    return "NOT (" + Bool(((UnaryExpression)e).Operand) + ")";
                case ExpressionType.Convert:
                case ExpressionType.ConvertChecked:
                    // (bool?)x.Flag and the like
                    return Bool(((UnaryExpression)e).Operand);
                case ExpressionType.Equal:
                case ExpressionType.NotEqual:
                case ExpressionType.LessThan:
                case ExpressionType.LessThanOrEqual:
                case ExpressionType.GreaterThan:
                case ExpressionType.GreaterThanOrEqual:
                    return Comparison((BinaryExpression)e);
                case ExpressionType.MemberAccess:
                {
                    string column;
                    var type = Nullable.GetUnderlyingType(e.Type) ?? e.Type;
                    if (type == typeof(bool) && TryColumn(e, out column)) return column + " = TRUE";
                    break;
                }
                case ExpressionType.Call:
                    return Call((MethodCallExpression)e);
            }
            throw Unsupported(e, null);
        }

        private string Comparison(BinaryExpression b)
        {
            string op = Operator(b.NodeType);
            string left, right;
            bool leftIsColumn = TryColumn(b.Left, out left);
            bool rightIsColumn = TryColumn(b.Right, out right);

            if (leftIsColumn && rightIsColumn) return left + " " + op + " " + right;
            if (leftIsColumn && !UsesRow(b.Right)) return ColumnAndValue(left, op, Evaluate(b.Right));
            if (rightIsColumn && !UsesRow(b.Left)) return ColumnAndValue(right, Mirror(op), Evaluate(b.Left));
            throw Unsupported(b, "a comparison needs a column of the row on one side");
        }

        private string ColumnAndValue(string column, string op, object value)
        {
            if (value == null)
            {
                if (op == "=") return column + " IS NULL";
                if (op == "<>") return column + " IS NOT NULL";
                // C# says a lifted comparison with null is false.
                return "FALSE";
            }
            return column + " " + op + " " + _addParameter(SmoothieEntityMap.ToParameterValue(value));
        }

        private string Call(MethodCallExpression m)
        {
            var method = m.Method;
            string column;

            // x.Name.Contains(q), x.Name.StartsWith(q), x.Name.EndsWith(q)
            if (method.DeclaringType == typeof(string)
                && (method.Name == "Contains" || method.Name == "StartsWith" || method.Name == "EndsWith")
                && m.Arguments.Count == 1 && m.Arguments[0].Type == typeof(string)
                && m.Object != null && TryColumn(m.Object, out column) && !UsesRow(m.Arguments[0]))
            {
                var text = (string)Evaluate(m.Arguments[0]);
                if (text == null) return "FALSE";
                var escaped = text.Replace("\\", "\\\\").Replace("%", "\\%").Replace("_", "\\_");
                var pattern = method.Name == "Contains" ? "%" + escaped + "%"
                    : method.Name == "StartsWith" ? escaped + "%"
                    : "%" + escaped;
                return column + " LIKE " + _addParameter(pattern);
            }

            // list.Contains(x.Col): Enumerable.Contains(list, x.Col), List<T>.Contains(x.Col), and
            // MemoryExtensions.Contains(span, x.Col[, comparer: null]), which C# 14 picks for an
            // array.
            if (method.Name == "Contains")
            {
                Expression source = null, item = null;
                if (method.IsStatic
                    && (method.DeclaringType == typeof(Enumerable) || method.DeclaringType == typeof(MemoryExtensions))
                    && (m.Arguments.Count == 2
                        || (m.Arguments.Count == 3 && !UsesRow(m.Arguments[2]) && Evaluate(m.Arguments[2]) == null)))
                {
                    source = UnwrapSpan(m.Arguments[0]);
                    item = m.Arguments[1];
                }
                else if (!method.IsStatic && m.Object != null && m.Arguments.Count == 1
                         && typeof(IEnumerable).IsAssignableFrom(m.Object.Type) && m.Object.Type != typeof(string))
                {
                    source = m.Object;
                    item = m.Arguments[0];
                }

                if (source != null && !UsesRow(source) && TryColumn(item, out column))
                {
                    var values = (IEnumerable)Evaluate(source);
                    var elementType = SmoothieEntityMap.ElementTypeOf(source.Type) ?? item.Type;
                    return column + " = ANY(" + _addParameter(SmoothieEntityMap.ToArray(values, elementType)) + ")";
                }
            }

            throw Unsupported(m, null);
        }

        /// <summary>The array behind an implicit array-to-span conversion.</summary>
        private static Expression UnwrapSpan(Expression e)
        {
            if (e is MethodCallExpression call && call.Method.Name == "op_Implicit" && call.Arguments.Count == 1)
            {
                return call.Arguments[0];
            }
            if ((e.NodeType == ExpressionType.Convert || e.NodeType == ExpressionType.ConvertChecked)
                && e is UnaryExpression u && u.Method != null && u.Method.Name == "op_Implicit")
            {
                return u.Operand;
            }
            return e;
        }

        /// <summary>A property of the row, through any casts: x.Col, (int)x.Col, (long?)x.Col.</summary>
        private bool TryColumn(Expression e, out string column)
        {
            e = StripConvert(e);
            if (e is MemberExpression member && member.Expression != null
                && StripConvert(member.Expression) == _row
                && (member.Member is PropertyInfo || member.Member is FieldInfo))
            {
                column = SmoothieEntityMap.Column(member.Member.Name);
                return true;
            }
            column = null;
            return false;
        }

        private static Expression StripConvert(Expression e)
        {
            while (e != null && (e.NodeType == ExpressionType.Convert
                                 || e.NodeType == ExpressionType.ConvertChecked
                                 || e.NodeType == ExpressionType.TypeAs
                                 || e.NodeType == ExpressionType.Quote))
            {
                e = ((UnaryExpression)e).Operand;
            }
            return e;
        }

        private bool UsesRow(Expression e)
        {
            var finder = new RowFinder(_row);
            finder.Visit(e);
            return finder.Found;
        }

        /// <summary>Value of an expression that does not touch the row.</summary>
        private static object Evaluate(Expression e)
        {
            switch (e)
            {
                case ConstantExpression c:
                    return c.Value;
                case MemberExpression m when m.Member is FieldInfo field:
                    return field.GetValue(m.Expression == null ? null : Evaluate(m.Expression));
                case MemberExpression m when m.Member is PropertyInfo prop && prop.GetIndexParameters().Length == 0:
                {
                    var target = m.Expression == null ? null : Evaluate(m.Expression);
                    if (target == null && m.Expression != null)
                    {
                        // Same as C#: reading a member of null throws.
                        throw new NullReferenceException($"Evaluating '{m}' for a SQL parameter: '{m.Expression}' is null.");
                    }
                    return prop.GetValue(target);
                }
                default:
                    return Expression.Lambda<Func<object>>(Expression.Convert(e, typeof(object))).Compile()();
            }
        }

        private static string Operator(ExpressionType type)
        {
            switch (type)
            {
                case ExpressionType.Equal: return "=";
                case ExpressionType.NotEqual: return "<>";
                case ExpressionType.LessThan: return "<";
                case ExpressionType.LessThanOrEqual: return "<=";
                case ExpressionType.GreaterThan: return ">";
                case ExpressionType.GreaterThanOrEqual: return ">=";
                default: throw new NotSupportedException(type.ToString());
            }
        }

        /// <summary>The operator with its sides swapped (5 &lt; x.A is x.A &gt; 5).</summary>
        private static string Mirror(string op)
        {
            switch (op)
            {
                case "<": return ">";
                case "<=": return ">=";
                case ">": return "<";
                case ">=": return "<=";
                default: return op;
            }
        }

        private static NotSupportedException Unsupported(Expression e, string why)
        {
            return new NotSupportedException(
                $"Dapper.Smoothie (stand-in) cannot translate '{e}' to SQL" + (why == null ? "." : ": " + why + "."));
        }

        private sealed class RowFinder : ExpressionVisitor
        {
            private readonly ParameterExpression _row;

            public RowFinder(ParameterExpression row)
            {
                _row = row;
            }

            public bool Found { get; private set; }

            public override Expression Visit(Expression node)
            {
                if (Found || node == null) return node;
                return base.Visit(node);
            }

            protected override Expression VisitParameter(ParameterExpression node)
            {
                if (node == _row) Found = true;
                return node;
            }
        }
    }
}
