/*
 * Turns lambda expression bodies into SQL fragments for one query. `SqlContext` is the shared
 * state: the ordered table list with caller or generated aliases, the parameter values written as
 * @p0, @p1, …, and the map from lambda parameters to tables. `SqlTranslator` walks an expression
 * in two modes, `Predicate` for conditions and `Value` for scalar expressions, and they call each
 * other for nested parts. Any subtree that uses no bound lambda parameter is evaluated in .NET and
 * sent as a parameter, or as a literal when `InlineValues` is set. Member access on an entity
 * resolves to a column, and following a reference property left-joins the referenced table on
 * first use.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using CYVIVO.Domain.ORM;
using CYVIVO.ManagedProperty;

namespace CYVIVO.Domain.Query
{
    /// <summary>
    /// 查询的表、参数与别名
    /// </summary>
    internal class SqlContext
    {
        /// <summary>
        /// Index 0 is the main table, and list order is the order of the JOIN clauses.
        /// </summary>
        public readonly List<TableSource> Tables = new List<TableSource>();
        public readonly List<object> Parameters = new List<object>();
        /// <summary>
        /// Keyed by `ParameterExpression` object rather than name, so same-named parameters in
        /// different lambdas bind separately.
        /// </summary>
        public readonly Dictionary<ParameterExpression, TableSource> Bindings = new Dictionary<ParameterExpression, TableSource>();
        /// <summary>
        /// Only ever increases, so a generated alias is never handed out twice.
        /// </summary>
        private int _aliasIndex;

        /// <summary>为真时值直接写成字面量（用于视图 SQL）</summary>
        public bool InlineValues { get; set; }

        public string NextAlias()
        {
            string alias;
            // Produces T0, T1, … and skips any alias already taken, case-insensitively. E.g. with
            // the main table aliased "t1", the next generated aliases are T0, then T2.
            do { alias = "T" + (_aliasIndex++); } while (this.Tables.Any(t => string.Equals(t.Alias, alias, StringComparison.OrdinalIgnoreCase)));
            return alias;
        }

        /// <summary>
        /// Words rejected as caller aliases even when they match the identifier pattern.
        /// </summary>
        private static readonly HashSet<string> _reserved = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "ADD","ALL","ALTER","AND","AS","ASC","BETWEEN","BOTH","BY","CASE","CHECK","COLUMN","CONDITION","CREATE","CROSS","DATABASE","DEFAULT",
            "DELETE","DESC","DISTINCT","DIV","DROP","DUAL","ELSE","END","EXISTS","FALSE","FOR","FORCE","FOREIGN","FROM","GROUP","HAVING","IF",
            "IGNORE","IN","INDEX","INNER","INSERT","INTERVAL","INTO","IS","JOIN","KEY","KEYS","LEFT","LIKE","LIMIT","LOCK","MATCH","MOD","NATURAL",
            "NOT","NULL","ON","OPTION","OR","ORDER","OUTER","PARTITION","PRIMARY","RANGE","READ","REFERENCES","REGEXP","RETURN","RIGHT","ROW","ROWS",
            "SCHEMA","SELECT","SET","SHOW","TABLE","THEN","TO","TRUE","UNION","UNIQUE","UPDATE","USAGE","USE","USING","VALUES","WHEN","WHERE","WITH","XOR"
        };

        /// <summary>调用者给出的别名可用作 SQL 别名时返回它，否则返回 null</summary>
        private string UsableAlias(string alias)
        {
            if (string.IsNullOrWhiteSpace(alias)) return null;
            alias = alias.Trim();
            // Accepted only as a plain identifier of at most 64 characters that is not reserved
            // and not already in use. Otherwise `AddTable` falls back to a generated alias. E.g.
            // "order" is reserved and "my-table" fails the pattern, so both give null.
            if (alias.Length > 64 || !System.Text.RegularExpressions.Regex.IsMatch(alias, "^[A-Za-z_][A-Za-z0-9_]*$") || _reserved.Contains(alias)) return null;
            if (this.Tables.Any(t => string.Equals(t.Alias, alias, StringComparison.OrdinalIgnoreCase))) return null;
            return alias;
        }

        public TableSource AddTable(Type entityType, JoinKind kind, string alias = null)
        {
            var table = DbTable.For(entityType) ?? throw new InvalidOperationException("实体 " + entityType.FullName + " 没有映射到数据表。");
            // The trimmed caller alias is kept as `Name` even when it is rejected as the SQL
            // alias, so `TablesByPosition` can still match parameters by it.
            var t = new TableSource(table, this.UsableAlias(alias) ?? this.NextAlias(), entityType) { Kind = kind, Name = string.IsNullOrWhiteSpace(alias) ? null : alias.Trim() };
            this.Tables.Add(t);
            return t;
        }

        /// <summary>主表与显式连接的表（不含引用导航自动加入的表），按加入顺序</summary>
        public List<TableSource> JoinedTables => this.Tables.Where(t => t.NavigationKey == null).ToList();

        /// <summary>按类型找已加入的表（最后加入的优先）</summary>
        public TableSource FindTable(Type entityType)
        {
            // Exact type matches come first, then assignable (derived) types, newest first in both
            // passes. Navigation tables are never returned.
            for (int i = this.Tables.Count - 1; i >= 0; i--)
                if (this.Tables[i].EntityType == entityType && this.Tables[i].NavigationKey == null) return this.Tables[i];
            for (int i = this.Tables.Count - 1; i >= 0; i--)
                if (entityType.IsAssignableFrom(this.Tables[i].EntityType) && this.Tables[i].NavigationKey == null) return this.Tables[i];
            return null;
        }

        public string AddParameter(object value)
        {
            // The value is converted to its database form before it is inlined or stored.
            value = PropertyKinds.ToDbValue(value);
            if (this.InlineValues) return Literal(value);
            this.Parameters.Add(value);
            // Equal values are not merged; each call adds a new parameter.
            return "@p" + (this.Parameters.Count - 1);
        }

        public static string Literal(object value)
        {
            if (value == null || value is DBNull) return "NULL";
            switch (value)
            {
                // Backslashes and quotes are doubled; e.g. the text O'Brien is written as
                // 'O''Brien'.
                case string s: return "'" + s.Replace("\\", "\\\\").Replace("'", "''") + "'";
                // DateTime uses an invariant format down to milliseconds; bool becomes 1 or 0.
                case DateTime d: return "'" + d.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture) + "'";
                case bool b: return b ? "1" : "0";
                // Numbers use invariant culture, so 1.5m is written as 1.5 whatever the thread
                // culture.
                case IFormattable f: return f.ToString(null, CultureInfo.InvariantCulture);
                // Any other value is quoted from its `ToString` text.
                default: return "'" + value.ToString().Replace("'", "''") + "'";
            }
        }
    }

    /// <summary>
    /// 把条件、排序、投影的 Lambda 表达式翻译为带参数的 SQL 片段
    /// </summary>
    internal class SqlTranslator
    {
        private readonly SqlContext _ctx;

        public SqlTranslator(SqlContext ctx)
        {
            _ctx = ctx;
        }

        #region 条件

        public string Predicate(Expression e)
        {
            e = StripQuote(e);
            // A condition with no bound parameter is evaluated now. True gives 1=1; anything else,
            // null included, gives 1=0.
            if (!DependsOnParameters(e))
            {
                var v = Evaluate(e);
                return v is bool b && b ? "1=1" : "1=0";
            }
            switch (e.NodeType)
            {
                case ExpressionType.AndAlso:
                // Only a bool-typed `And` is handled as a condition here; `Or` below has the same
                // restriction.
                case ExpressionType.And when e.Type == typeof(bool):
                    {
                        var b = (BinaryExpression)e;
                        // 如 C# 的短路：左边的常量条件（如 label != null）不成立时，右边（label 的字段）不参与
                        if (!DependsOnParameters(b.Left)) return Evaluate(b.Left) is true ? Predicate(b.Right) : "1=0";
                        return "(" + Predicate(b.Left) + " AND " + Predicate(b.Right) + ")";
                    }
                case ExpressionType.OrElse:
                case ExpressionType.Or when e.Type == typeof(bool):
                    {
                        var b = (BinaryExpression)e;
                        // A constant true on the left makes the whole OR 1=1 without translating
                        // the right side; a constant false leaves only the right side.
                        if (!DependsOnParameters(b.Left)) return Evaluate(b.Left) is true ? "1=1" : Predicate(b.Right);
                        return "(" + Predicate(b.Left) + " OR " + Predicate(b.Right) + ")";
                    }
                case ExpressionType.Not:
                    return "NOT (" + Predicate(((UnaryExpression)e).Operand) + ")";
                case ExpressionType.Convert:
                    // A conversion around a boolean is dropped.
                    return Predicate(((UnaryExpression)e).Operand);
                case ExpressionType.Equal:
                case ExpressionType.NotEqual:
                case ExpressionType.LessThan:
                case ExpressionType.LessThanOrEqual:
                case ExpressionType.GreaterThan:
                case ExpressionType.GreaterThanOrEqual:
                    return Comparison((BinaryExpression)e);
                case ExpressionType.Call:
                    return CallPredicate((MethodCallExpression)e);
                case ExpressionType.MemberAccess:
                    {
                        var m = (MemberExpression)e;
                        // `x.HasValue` on a nullable expression becomes IS NOT NULL.
                        if (m.Member.Name == "HasValue" && m.Expression != null && Nullable.GetUnderlyingType(m.Expression.Type) != null)
                            return Value(m.Expression) + " IS NOT NULL";
                        // A bare boolean member is true only when its column is 1; NULL counts as
                        // false through `IFNULL`.
                        return "IFNULL(" + Value(e) + ", 0) = 1";
                    }
                case ExpressionType.Conditional:
                    {
                        var c = (ConditionalExpression)e;
                        // A conditional keeps its shape as CASE, with all three parts translated
                        // as conditions.
                        return "(CASE WHEN " + Predicate(c.Test) + " THEN (" + Predicate(c.IfTrue) + ") ELSE (" + Predicate(c.IfFalse) + ") END)";
                    }
                default:
                    // Any other boolean expression is translated as a value and counted true when
                    // it equals 1.
                    return "IFNULL(" + Value(e) + ", 0) = 1";
            }
        }

        private string Comparison(BinaryExpression b)
        {
            var left = StripConvert(b.Left);
            var right = StripConvert(b.Right);
            bool leftConst = !DependsOnParameters(left), rightConst = !DependsOnParameters(right);
            // Sides are swapped only when the constant is on the left, and inequalities are
            // mirrored: `5 < p.Qty` becomes `p.Qty > 5`. Equality operators stay as they are.
            if (leftConst && !rightConst)
            {
                // 常量在左时交换
                var t = left; left = right; right = t;
                var tc = leftConst; leftConst = rightConst; rightConst = tc;
                var op = b.NodeType switch
                {
                    ExpressionType.LessThan => ExpressionType.GreaterThan,
                    ExpressionType.LessThanOrEqual => ExpressionType.GreaterThanOrEqual,
                    ExpressionType.GreaterThan => ExpressionType.LessThan,
                    ExpressionType.GreaterThanOrEqual => ExpressionType.LessThanOrEqual,
                    _ => b.NodeType
                };
                return Compare(left, right, rightConst, op);
            }
            return Compare(left, right, rightConst, b.NodeType);
        }

        private string Compare(Expression left, Expression right, bool rightConst, ExpressionType op)
        {
            // 比较字符串的 CompareTo / string.Compare 结果
            if (left is MethodCallExpression mc && (mc.Method.Name == "CompareTo" || (mc.Method.Name == "Compare" && mc.Method.DeclaringType == typeof(string))) && rightConst && Evaluate(right) is int zero && zero == 0)
            {
                // Instance `a.CompareTo(b)` or static `string.Compare(a, b)` compared with a
                // constant 0 becomes a direct comparison of a and b. E.g. `p.No.CompareTo(x) >= 0`
                // becomes a >= comparison of the column and the value of x.
                var a = mc.Object != null ? mc.Object : mc.Arguments[0];
                var bb = mc.Object != null ? mc.Arguments[0] : mc.Arguments[1];
                return Value(a) + " " + Operator(op) + " " + Value(bb);
            }
            var leftSql = Value(left);
            if (rightConst)
            {
                var value = Evaluate(right);
                // Against null, == becomes IS NULL and != becomes IS NOT NULL; any ordering
                // comparison is always false.
                if (value == null)
                {
                    if (op == ExpressionType.Equal) return leftSql + " IS NULL";
                    if (op == ExpressionType.NotEqual) return leftSql + " IS NOT NULL";
                    return "1=0";
                }
                // 未赋值的字符串存为 NULL：与空串相等的条件也取 NULL 的行
                if (op == ExpressionType.Equal && value is string s && s.Length == 0)
                    return "(" + leftSql + " = '' OR " + leftSql + " IS NULL)";
                var p = _ctx.AddParameter(value);
                // 关键字转换（032 ToolController.ConvertKeyword）末尾补 % 作前缀匹配：含 % 的相等比较按 LIKE
                if (op == ExpressionType.Equal && value is string pattern && pattern.Contains('%'))
                    return leftSql + " LIKE " + p;
                // For a nullable left side, != also keeps NULL rows, matching C#, where `null !=
                // 5` is true.
                if (op == ExpressionType.NotEqual && IsNullable(left.Type))
                    return "(" + leftSql + " <> " + p + " OR " + leftSql + " IS NULL)";
                // 不可空的数值（如引用Id）为 0 时存为 NULL、读回为 0：条件对 0 成立时也要含 NULL
                if (!IsNullable(left.Type) && ZeroSatisfies(left.Type, op, value))
                    return "(" + leftSql + " " + Operator(op) + " " + p + " OR " + leftSql + " IS NULL)";
                return leftSql + " " + Operator(op) + " " + p;
            }
            var rightSql = Value(right);
            // With two non-constant nullable sides, equality also matches when both are NULL.
            // Inequality uses the negated null-safe `<=>`, so NULL against a value counts as
            // different.
            if (op == ExpressionType.Equal && IsNullable(left.Type) && IsNullable(right.Type))
                return "(" + leftSql + " = " + rightSql + " OR (" + leftSql + " IS NULL AND " + rightSql + " IS NULL))";
            if (op == ExpressionType.NotEqual && (IsNullable(left.Type) || IsNullable(right.Type)))
                return "NOT (" + leftSql + " <=> " + rightSql + ")";
            return leftSql + " " + Operator(op) + " " + rightSql;
        }

        /// <summary>
        /// Reference types and `Nullable&lt;T&gt;` count as nullable.
        /// </summary>
        private static bool IsNullable(Type t) => !t.IsValueType || Nullable.GetUnderlyingType(t) != null;

        private static bool ZeroSatisfies(Type type, ExpressionType op, object value)
        {
            // Only double, int, long and decimal qualify. A value that cannot be converted to
            // decimal turns the rule off.
            if (!(type == typeof(double) || type == typeof(int) || type == typeof(long) || type == typeof(decimal))) return false;
            decimal v;
            try { v = Convert.ToDecimal(value); } catch { return false; }
            // Tests whether a stored 0 satisfies the comparison. E.g. `Qty < 3` tests 0 < 3, true,
            // so NULL rows are added; `Qty > 3` tests 0 > 3, false, so it stays a plain
            // comparison.
            return op switch
            {
                ExpressionType.Equal => v == 0,
                ExpressionType.NotEqual => v != 0,
                ExpressionType.LessThan => 0 < v,
                ExpressionType.LessThanOrEqual => 0 <= v,
                ExpressionType.GreaterThan => 0 > v,
                ExpressionType.GreaterThanOrEqual => 0 >= v,
                _ => false
            };
        }

        /// <summary>
        /// Only these operators are supported; any other throws `NotSupportedException`.
        /// </summary>
        private static string Operator(ExpressionType op) => op switch
        {
            ExpressionType.Equal => "=",
            ExpressionType.NotEqual => "<>",
            ExpressionType.LessThan => "<",
            ExpressionType.LessThanOrEqual => "<=",
            ExpressionType.GreaterThan => ">",
            ExpressionType.GreaterThanOrEqual => ">=",
            ExpressionType.Add => "+",
            ExpressionType.Subtract => "-",
            ExpressionType.Multiply => "*",
            ExpressionType.Divide => "/",
            ExpressionType.Modulo => "%",
            _ => throw new NotSupportedException("不支持的运算：" + op)
        };

        private string CallPredicate(MethodCallExpression call)
        {
            var m = call.Method;
            // 字符串匹配
            if (m.DeclaringType == typeof(string) && call.Object != null && call.Arguments.Count >= 1)
            {
                var col = Value(call.Object);
                switch (m.Name)
                {
                    // The argument is passed as a value and wrapped in %, so % or _ inside the
                    // value itself still act as wildcards.
                    case "Contains": return col + " LIKE CONCAT('%', " + Value(call.Arguments[0]) + ", '%')";
                    case "StartsWith": return col + " LIKE CONCAT(" + Value(call.Arguments[0]) + ", '%')";
                    case "EndsWith": return col + " LIKE CONCAT('%', " + Value(call.Arguments[0]) + ")";
                    // `Equals` goes through `Compare`, so the null, empty-string and % rules of ==
                    // apply too.
                    case "Equals": return Compare(call.Object, StripConvert(call.Arguments[0]), !DependsOnParameters(call.Arguments[0]), ExpressionType.Equal);
                }
            }
            if (m.DeclaringType == typeof(string) && m.IsStatic)
            {
                switch (m.Name)
                {
                    // The static string test treats only NULL and '' as empty;
                    // `IsNullOrWhiteSpace` also trims.
                    case "IsNullOrEmpty": { var v = Value(call.Arguments[0]); return "(" + v + " IS NULL OR " + v + " = '')"; }
                    case "IsNullOrWhiteSpace": { var v = Value(call.Arguments[0]); return "(" + v + " IS NULL OR TRIM(" + v + ") = '')"; }
                    case "Equals": return Compare(StripConvert(call.Arguments[0]), StripConvert(call.Arguments[1]), !DependsOnParameters(call.Arguments[1]), ExpressionType.Equal);
                }
            }
            // 扩展方法形式的 IsNullOrEmpty / IsNotEmpty
            if (m.IsStatic && call.Arguments.Count == 1 && call.Arguments[0].Type == typeof(string))
            {
                var v = Value(call.Arguments[0]);
                // Extension-style `IsNullOrEmpty` trims as well, so whitespace-only text counts as
                // empty. `IsNotEmpty` does not trim.
                if (m.Name == "IsNullOrEmpty" || m.Name == "IsNullOrWhiteSpace") return "(" + v + " IS NULL OR TRIM(" + v + ") = '')";
                if (m.Name == "IsNotEmpty") return "(" + v + " IS NOT NULL AND " + v + " <> '')";
            }
            // 值在集合中：IN
            if (m.DeclaringType == typeof(FunctionExtension) && m.Name == "IsIn" && !DependsOnParameters(call.Arguments[1]))
                return In(Value(StripConvert(call.Arguments[0])), Evaluate(call.Arguments[1]) as IEnumerable);
            // 集合包含：IN
            if (m.Name == "Contains")
            {
                // Both static `Enumerable.Contains(list, x)` and instance `list.Contains(x)` are
                // accepted. A source that depends on query parameters is not turned into IN and
                // falls through.
                Expression source = null, item = null;
                if (m.IsStatic && call.Arguments.Count >= 2) { source = call.Arguments[0]; item = call.Arguments[1]; }
                else if (!m.IsStatic && call.Arguments.Count == 1) { source = call.Object; item = call.Arguments[0]; }
                if (source != null)
                {
                    source = UnwrapSpan(source);
                    if (!DependsOnParameters(source))
                        return In(Value(StripConvert(item)), Evaluate(source) as IEnumerable);
                }
            }
            // 内存集合的 Any / All：对每个元素代入条件后以 OR / AND 连接
            if ((m.Name == "Any" || m.Name == "All") && m.IsStatic && call.Arguments.Count == 2 && !DependsOnParameters(call.Arguments[0]))
            {
                var lambda = StripQuote(call.Arguments[1]) as LambdaExpression;
                var items = (Evaluate(call.Arguments[0]) as IEnumerable)?.Cast<object>().ToList() ?? new List<object>();
                if (lambda != null)
                {
                    // An empty collection makes `Any` false and `All` true, matching LINQ.
                    if (items.Count == 0) return m.Name == "Any" ? "1=0" : "1=1";
                    // Each element is substituted as a constant for the lambda parameter and
                    // translated on its own. Three items give three conditions joined with OR or
                    // AND, each with its own parameters.
                    var parts = items.Select(item => Predicate(new ReplaceParameter(lambda.Parameters[0], Expression.Constant(item, lambda.Parameters[0].Type)).Visit(lambda.Body)));
                    return "(" + string.Join(m.Name == "Any" ? " OR " : " AND ", parts) + ")";
                }
            }
            // Any other instance `Equals` call is treated as an equality comparison.
            if (m.Name == "Equals" && call.Object != null && call.Arguments.Count == 1)
                return Compare(StripConvert(call.Object), StripConvert(call.Arguments[0]), !DependsOnParameters(call.Arguments[0]), ExpressionType.Equal);
            // A remaining call is translated as a value and counted true when it equals 1.
            return "IFNULL(" + Value(call) + ", 0) = 1";
        }

        private string In(string column, IEnumerable values)
        {
            // Duplicates are removed before parameters are added, so [1, 1, 2] gives two
            // parameters.
            var list = values == null ? new List<object>() : values.Cast<object>().Distinct().ToList();
            if (list.Count == 0) return "1=0";
            // 如 SQL 的 IN：列表中的 null 不取列为 NULL 的行
            var items = list.Where(v => v != null).Select(v => _ctx.AddParameter(v)).ToList();
            // A list holding only nulls gives 1=0.
            return items.Count == 0 ? "1=0" : column + " IN (" + string.Join(", ", items) + ")";
        }

        private static Expression UnwrapSpan(Expression e)
        {
            // C# 14 中数组的 Contains 绑定到 MemoryExtensions：取出隐式转换为 Span 之前的数组
            while (true)
            {
                if (e is MethodCallExpression mc && mc.Method.Name == "op_Implicit" && mc.Arguments.Count == 1) { e = mc.Arguments[0]; continue; }
                if (e is UnaryExpression u && (u.NodeType == ExpressionType.Convert) && (u.Type.Name.StartsWith("ReadOnlySpan") || u.Type.Name.StartsWith("Span"))) { e = u.Operand; continue; }
                if (e is NewExpression ne && ne.Type.Name.StartsWith("ReadOnlySpan") && ne.Arguments.Count == 1) { e = ne.Arguments[0]; continue; }
                // Unwrapping repeats until none of the three span wrappers is left.
                return e;
            }
        }

        #endregion

        #region 值

        public string Value(Expression e)
        {
            e = StripQuote(e);
            // `SqlSection.As` inserts the section's raw SQL in parentheses; the section object
            // itself is evaluated in memory.
            if (StripConvert(e) is MethodCallExpression section && section.Method.DeclaringType == typeof(SqlSection) && section.Method.Name == "As")
                return "(" + ((SqlSection)Evaluate(section.Object)).Sql + ")";
            if (!DependsOnParameters(e))
            {
                var v = Evaluate(e);
                // A null constant is written as NULL without adding a parameter.
                return v == null ? "NULL" : _ctx.AddParameter(v);
            }
            switch (e.NodeType)
            {
                case ExpressionType.Convert:
                case ExpressionType.ConvertChecked:
                case ExpressionType.TypeAs:
                    // Casts are dropped, so the column's own SQL type is used.
                    return Value(((UnaryExpression)e).Operand);
                case ExpressionType.MemberAccess:
                    return Member((MemberExpression)e);
                case ExpressionType.Add:
                    {
                        var b = (BinaryExpression)e;
                        // String + becomes CONCAT; numeric + stays an addition.
                        if (b.Type == typeof(string)) return "CONCAT(" + Value(b.Left) + ", " + Value(b.Right) + ")";
                        return "(" + Value(b.Left) + " + " + Value(b.Right) + ")";
                    }
                case ExpressionType.Subtract:
                case ExpressionType.Multiply:
                case ExpressionType.Divide:
                case ExpressionType.Modulo:
                    {
                        var b = (BinaryExpression)e;
                        return "(" + Value(b.Left) + " " + Operator(e.NodeType) + " " + Value(b.Right) + ")";
                    }
                case ExpressionType.Negate:
                    return "(-" + Value(((UnaryExpression)e).Operand) + ")";
                case ExpressionType.Coalesce:
                    {
                        var b = (BinaryExpression)e;
                        // `??` becomes `IFNULL`.
                        return "IFNULL(" + Value(b.Left) + ", " + Value(b.Right) + ")";
                    }
                case ExpressionType.Conditional:
                    {
                        var c = (ConditionalExpression)e;
                        return "(CASE WHEN " + Predicate(c.Test) + " THEN " + Value(c.IfTrue) + " ELSE " + Value(c.IfFalse) + " END)";
                    }
                case ExpressionType.AndAlso:
                case ExpressionType.OrElse:
                case ExpressionType.Not:
                case ExpressionType.Equal:
                case ExpressionType.NotEqual:
                case ExpressionType.LessThan:
                case ExpressionType.LessThanOrEqual:
                case ExpressionType.GreaterThan:
                case ExpressionType.GreaterThanOrEqual:
                    // A boolean used as a value becomes 1 or 0 through CASE.
                    return "(CASE WHEN " + Predicate(e) + " THEN 1 ELSE 0 END)";
                case ExpressionType.Call:
                    return CallValue((MethodCallExpression)e);
                case ExpressionType.Parameter:
                    {
                        var t = Table((ParameterExpression)e);
                        // The entity itself as a value is its table's primary-key column, or a
                        // column named ID when the table has no primary key.
                        return t.Alias + "." + DbTable.Quote(t.Table.PrimaryKey?.Name ?? "ID");
                    }
            }
            throw new NotSupportedException("查询中不支持的表达式：" + e);
        }

        private string CallValue(MethodCallExpression call)
        {
            var m = call.Method;
            if (m.DeclaringType == typeof(string) && call.Object != null)
            {
                var s = Value(call.Object);
                switch (m.Name)
                {
                    case "ToUpper": case "ToUpperInvariant": return "UPPER(" + s + ")";
                    case "ToLower": case "ToLowerInvariant": return "LOWER(" + s + ")";
                    case "Trim": return "TRIM(" + s + ")";
                    case "TrimStart": return "LTRIM(" + s + ")";
                    case "TrimEnd": return "RTRIM(" + s + ")";
                    case "Substring":
                        // C# `Substring` is zero-based and SQL SUBSTRING one-based, so 1 is added
                        // to the start: `Substring(2, 3)` becomes SUBSTRING(s, 2 + 1, 3), with 2
                        // and 3 sent as parameters.
                        return call.Arguments.Count == 1
                            ? "SUBSTRING(" + s + ", " + Value(call.Arguments[0]) + " + 1)"
                            : "SUBSTRING(" + s + ", " + Value(call.Arguments[0]) + " + 1, " + Value(call.Arguments[1]) + ")";
                    case "Contains": case "StartsWith": case "EndsWith": case "Equals":
                        return "(CASE WHEN " + CallPredicate(call) + " THEN 1 ELSE 0 END)";
                }
            }
            if (m.DeclaringType == typeof(Sql) && m.Name == "Count")
                return "COUNT(" + Value(call.Arguments[0]) + ")";
            // Aggregate markers and `FunctionExtension` methods other than `IsIn` are written as
            // the method name applied to the first argument only, e.g. `p.Qty.SUM()` becomes SUM
            // of the Qty column.
            if (m.DeclaringType == typeof(SqlAggregateExtension) || (m.DeclaringType == typeof(FunctionExtension) && m.Name != "IsIn"))
                return m.Name + "(" + Value(call.Arguments[0]) + ")";
            if (m.DeclaringType == typeof(string) && m.IsStatic && m.Name == "Concat")
                return "CONCAT(" + string.Join(", ", call.Arguments.Select(Value)) + ")";
            if (m.DeclaringType == typeof(Math))
            {
                switch (m.Name)
                {
                    case "Abs": return "ABS(" + Value(call.Arguments[0]) + ")";
                    // The digits are passed only when the second argument is an int; `Round(x,
                    // MidpointRounding)` gives just ROUND(x).
                    case "Round": return "ROUND(" + Value(call.Arguments[0]) + (call.Arguments.Count > 1 && call.Arguments[1].Type == typeof(int) ? ", " + Value(call.Arguments[1]) : "") + ")";
                    case "Floor": return "FLOOR(" + Value(call.Arguments[0]) + ")";
                    case "Ceiling": return "CEILING(" + Value(call.Arguments[0]) + ")";
                }
            }
            if (m.Name == "GetValueOrDefault" && call.Object != null)
            {
                var inner = Value(call.Object);
                // Without an argument, the default is the result type's default value as a
                // literal, e.g. 0 for `int?`.
                var def = call.Arguments.Count == 1 ? Value(call.Arguments[0]) : SqlContext.Literal(Activator.CreateInstance(call.Type));
                return "IFNULL(" + inner + ", " + def + ")";
            }
            if (m.Name == "ToString" && call.Object != null && call.Arguments.Count == 0)
                return "CAST(" + Value(call.Object) + " AS CHAR)";
            if (m.Name == "AddDays" && call.Object != null && call.Object.Type == typeof(DateTime))
                return "DATE_ADD(" + Value(call.Object) + ", INTERVAL " + Value(call.Arguments[0]) + " DAY)";
            // Any other bool-returning method is translated as a condition and turned into 1 or 0.
            if (m.ReturnType == typeof(bool))
                return "(CASE WHEN " + CallPredicate(call) + " THEN 1 ELSE 0 END)";
            throw new NotSupportedException("查询中不支持的方法：" + m.DeclaringType?.Name + "." + m.Name);
        }

        private string Member(MemberExpression m)
        {
            if (m.Expression != null && Nullable.GetUnderlyingType(m.Expression.Type) != null)
            {
                // A nullable's `.Value` is the same column; `.HasValue` becomes 1 or 0.
                if (m.Member.Name == "Value") return Value(m.Expression);
                if (m.Member.Name == "HasValue") return "(CASE WHEN " + Value(m.Expression) + " IS NOT NULL THEN 1 ELSE 0 END)";
            }
            if (m.Expression != null && (m.Expression.Type == typeof(DateTime) || m.Expression.Type == typeof(DateTime?)))
            {
                var d = Value(m.Expression);
                switch (m.Member.Name)
                {
                    // DateTime parts map to SQL date functions. Other DateTime members fall
                    // through to entity resolution below.
                    case "Date": return "DATE(" + d + ")";
                    case "Year": return "YEAR(" + d + ")";
                    case "Month": return "MONTH(" + d + ")";
                    case "Day": return "DAY(" + d + ")";
                    case "Hour": return "HOUR(" + d + ")";
                    case "Minute": return "MINUTE(" + d + ")";
                }
            }
            if (m.Expression != null && m.Expression.Type == typeof(string) && m.Member.Name == "Length")
                return "CHAR_LENGTH(" + Value(m.Expression) + ")";

            // Otherwise the owner must be an entity parameter or a chain of reference navigations.
            // E.g. `p.Customer.Name` resolves p, left-joins Customer, then takes its Name column.
            var owner = ResolveEntity(StripConvert(m.Expression));
            if (owner != null)
                return ColumnOf(owner, m.Member.Name);
            throw new NotSupportedException("查询中不支持的成员：" + m);
        }

        /// <summary>
        /// 实体类型的表达式（参数或引用导航）对应的表
        /// </summary>
        private TableSource ResolveEntity(Expression e)
        {
            e = StripConvert(e);
            // Resolution recurses from the innermost parameter outward, so `p.A.B` joins A first
            // and then B from A's table.
            if (e is ParameterExpression p) return Table(p);
            if (e is MemberExpression m && m.Expression != null)
            {
                var owner = ResolveEntity(m.Expression);
                if (owner == null) return null;
                return Navigate(owner, m.Member.Name);
            }
            return null;
        }

        private TableSource Table(ParameterExpression p)
        {
            if (_ctx.Bindings.TryGetValue(p, out var t)) return t;
            throw new InvalidOperationException("查询表达式的参数 " + p.Name + " 没有对应的表。");
        }

        /// <summary>
        /// 沿引用属性导航：左连接被引用的表
        /// </summary>
        private TableSource Navigate(TableSource owner, string refPropertyName)
        {
            // The key is the owner's alias plus the property name. The same path used twice reuses
            // one join, while the same property reached from another table gets its own join.
            var key = owner.Alias + "." + refPropertyName;
            var existing = _ctx.Tables.FirstOrDefault(t => t.NavigationKey == key);
            if (existing != null) return existing;
            var mp = ManagedPropertyRepository.Find(owner.EntityType, refPropertyName) as IRefEntityProperty;
            if (mp == null) throw new NotSupportedException("属性 " + owner.EntityType.Name + "." + refPropertyName + " 不是引用属性，不能在查询中导航。");
            var idColumn = owner.Table.FindColumn(mp.RefIdProperty);
            if (idColumn == null) throw new NotSupportedException("引用属性 " + refPropertyName + " 的 Id 没有映射到列。");
            // A generated alias and LEFT JOIN are used, so rows without a reference are kept with
            // NULL columns.
            var target = _ctx.AddTable(mp.RefEntityType, JoinKind.Left);
            target.NavigationKey = key;
            // The join matches the owner's reference-id column to the target's primary key.
            target.JoinCondition = owner.Alias + "." + DbTable.Quote(idColumn.Name) + " = " + target.Alias + "." + DbTable.Quote(target.Table.PrimaryKey.Name);
            return target;
        }

        /// <summary>
        /// 表上属性的列；视图属性按其路径翻译
        /// </summary>
        public string ColumnOf(TableSource owner, string propertyName)
        {
            // Lookup order is a mapped column, then a reference property's id column, then a view
            // property's path; otherwise the call throws.
            var col = owner.Table.FindColumn(propertyName);
            if (col != null) return owner.Alias + "." + DbTable.Quote(col.Name);
            var mp = ManagedPropertyRepository.Find(owner.EntityType, propertyName);
            if (mp is IRefEntityProperty re)
            {
                var idCol = owner.Table.FindColumn(re.RefIdProperty);
                if (idCol != null) return owner.Alias + "." + DbTable.Quote(idCol.Name);
            }
            // `ViewPath` is read by reflection, so any property object exposing a
            // `LambdaExpression` with that name is translated this way.
            var viewPath = mp?.GetType().GetProperty("ViewPath")?.GetValue(mp) as LambdaExpression;
            if (viewPath != null)
            {
                var param = viewPath.Parameters[0];
                // The path's parameter is bound to the owner only for this translation and the
                // previous binding is restored afterwards, so the same view path can be used from
                // different tables.
                var had = _ctx.Bindings.TryGetValue(param, out var old);
                _ctx.Bindings[param] = owner;
                try { return Value(viewPath.Body); }
                finally { if (had) _ctx.Bindings[param] = old; else _ctx.Bindings.Remove(param); }
            }
            throw new NotSupportedException("属性 " + owner.EntityType.Name + "." + propertyName + " 没有映射到列，不能用于查询。");
        }

        #endregion

        #region 工具

        public static Expression StripQuote(Expression e)
        {
            while (e != null && e.NodeType == ExpressionType.Quote) e = ((UnaryExpression)e).Operand;
            return e;
        }

        public static Expression StripConvert(Expression e)
        {
            // Besides casts, `TypeAs` and `Quote` are removed too, so the result's type can differ
            // from the original; callers use it where only the shape matters.
            while (e != null && (e.NodeType == ExpressionType.Convert || e.NodeType == ExpressionType.ConvertChecked || e.NodeType == ExpressionType.TypeAs || e.NodeType == ExpressionType.Quote))
                e = ((UnaryExpression)e).Operand;
            return e;
        }

        /// <summary>
        /// True when a parameter not declared by a lambda inside the expression appears. E.g.
        /// `list.Any(x =&gt; x &gt; 0)` on its own counts as constant, because x belongs to the
        /// inner lambda.
        /// </summary>
        public static bool DependsOnParameters(Expression e)
        {
            var finder = new ParameterFinder();
            finder.Visit(e);
            return finder.Found;
        }

        private class ReplaceParameter : ExpressionVisitor
        {
            private readonly ParameterExpression _from;
            private readonly Expression _to;
            public ReplaceParameter(ParameterExpression from, Expression to) { _from = from; _to = to; }
            /// <summary>
            /// Replaces every occurrence of one parameter with the given expression, leaving other
            /// parameters untouched.
            /// </summary>
            protected override Expression VisitParameter(ParameterExpression node) => node == _from ? _to : node;
        }

        private class ParameterFinder : ExpressionVisitor
        {
            private readonly HashSet<ParameterExpression> _inner = new HashSet<ParameterExpression>();
            /// <summary>
            /// Set once any outside parameter is seen and never reset.
            /// </summary>
            public bool Found;

            protected override Expression VisitParameter(ParameterExpression node)
            {
                if (!_inner.Contains(node)) Found = true;
                return node;
            }

            protected override Expression VisitLambda<T>(Expression<T> node)
            {
                foreach (var p in node.Parameters) _inner.Add(p);
                return base.VisitLambda(node);
            }
        }

        /// <summary>
        /// 求出不依赖查询参数的表达式的值
        /// </summary>
        public static object Evaluate(Expression e)
        {
            e = StripQuote(e);
            switch (e)
            {
                // Constants, captured variables, and fields or properties reached from them are
                // read by reflection without compiling a delegate.
                case ConstantExpression c:
                    return c.Value;
                case MemberExpression m when m.Expression == null || m.Expression is ConstantExpression:
                    {
                        var target = m.Expression == null ? null : ((ConstantExpression)m.Expression).Value;
                        if (m.Member is FieldInfo fi) return fi.GetValue(target);
                        if (m.Member is PropertyInfo pi) return pi.GetValue(target);
                        break;
                    }
                case MemberExpression m2 when m2.Expression is MemberExpression:
                    {
                        var target = Evaluate(m2.Expression);
                        // A null object along a captured chain throws, except `HasValue` on a null
                        // nullable, which reads as false. Static members need no object.
                        if (target == null && !(m2.Member is FieldInfo f0 && f0.IsStatic) && !(m2.Member is PropertyInfo p0 && p0.GetMethod.IsStatic))
                        {
                            if (Nullable.GetUnderlyingType(m2.Expression.Type) != null && m2.Member.Name == "HasValue") return false;
                            throw new NullReferenceException("查询条件中 " + m2.Expression + " 为 null。");
                        }
                        if (m2.Member is FieldInfo fi) return fi.GetValue(target);
                        if (m2.Member is PropertyInfo pi) return pi.GetValue(target);
                        break;
                    }
                // Conversions to types other than those excluded by `IsRefStruct` are done in
                // memory. Null passes through, a value already of the target type passes through,
                // numbers convert to enums and enums to primitive types.
                case UnaryExpression u when u.NodeType == ExpressionType.Convert && !u.Type.IsRefStruct():
                    {
                        var v = Evaluate(u.Operand);
                        if (v == null) return null;
                        var target = Nullable.GetUnderlyingType(u.Type) ?? u.Type;
                        if (target.IsInstanceOfType(v)) return v;
                        if (target.IsEnum) return Enum.ToObject(target, v);
                        if (v is Enum && target.IsPrimitive) return Convert.ChangeType(v, target);
                        break;
                    }
            }
            // Anything else, including a fast path that found no match, is compiled into a
            // delegate and invoked.
            return Expression.Lambda<Func<object>>(Expression.Convert(e, typeof(object))).Compile()();
        }

        #endregion
    }
}
