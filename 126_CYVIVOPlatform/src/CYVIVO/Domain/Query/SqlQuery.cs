/*
 * Holds the parts of one entity query (table list, WHERE constraints, joins, ordering, grouping,
 * HAVING and projection) and renders them into SQL text with parameters. Builder methods bind each
 * lambda parameter to a `TableSource` in the shared `SqlContext` and pass the body to
 * `SqlTranslator`. The translator adds parameters and may append reference-navigation tables to
 * that same context. The first entry of the table list is the main table; later entries are
 * explicit joins or tables added by navigation. The `Build*` methods only read this state, so
 * conditions, joins and projection must be added before `BuildSelect`, `BuildCount` or `ToSql` is
 * called.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using CYVIVO.Domain.ORM;
using CYVIVO.ManagedProperty;

namespace CYVIVO.Domain.Query
{
    /// <summary>
    /// 一个实体查询的 SQL 结构：主表、连接、条件、排序、分组与投影
    /// </summary>
    internal class SqlQuery : IQuery, ISource
    {
        /// <summary>
        /// Owns the table list, the parameter values and the parameter-to-table bindings, all
        /// shared with `_translator`; there is one context per query.
        /// </summary>
        private readonly SqlContext _ctx = new SqlContext();
        private readonly SqlTranslator _translator;
        private readonly List<IConstraint> _wheres = new List<IConstraint>();

        public SqlQuery(Type entityType) : this(entityType, null) { }

        public SqlQuery(Type entityType, string alias)
        {
            _translator = new SqlTranslator(_ctx);
            this.EntityType = entityType;
            // The main table is added before any other, so it stays at index 0 of the table list.
            // It takes the caller's alias when usable, else the first generated one.
            this.Main = _ctx.AddTable(entityType, JoinKind.Main, alias);
        }

        public Type EntityType { get; }
        public TableSource Main { get; }
        public ITableSource MainTable => this.Main;
        public IList<IOrderBy> OrderBy { get; } = new List<IOrderBy>();
        public IList<string> GroupBy { get; } = new List<string>();

        /// <summary>分组后的条件（HAVING）</summary>
        public IList<string> Having { get; } = new List<string>();
        public IList<IConstraint> Wheres => _wheres;

        public IConstraint Where
        {
            // No constraints read as null, one reads as itself, and several are wrapped in a
            // `GroupConstraint` over the live list. Setting the property replaces all constraints;
            // setting null clears them.
            get => _wheres.Count == 0 ? null : _wheres.Count == 1 ? _wheres[0] : new GroupConstraint(true, _wheres);
            set
            {
                _wheres.Clear();
                if (value != null) _wheres.Add(value);
            }
        }

        public ISource From
        {
            get => this;
            set
            {
                // Assigning a `JoinSource` first assigns its own `From`, so a chain of joins is
                // added left to right. A table already in the list is skipped. Every added table
                // gets the main table as its `Left`. Any source other than this query or null
                // throws.
                if (value is JoinSource join)
                {
                    this.From = join.From;
                    if (_ctx.Tables.Contains(join.Table)) return;
                    join.Table.Kind = join.Kind;
                    join.Table.Condition = join.Condition;
                    join.Table.Left = this.Main;
                    _ctx.Tables.Add(join.Table);
                }
                else if (value != this && value != null)
                    throw new InvalidOperationException("只能赋值本查询的来源或由它连接得到的来源。");
            }
        }

        /// <summary>
        /// A new list is built on every read and holds every table after the main one, navigation
        /// tables included, so adding to it does not change the query.
        /// </summary>
        public IList<IJoin> Joins => _ctx.Tables.Skip(1).Cast<IJoin>().ToList();

        /// <summary>
        /// A null repository, or one whose entity type has no explicitly joined table, resolves to
        /// the main table.
        /// </summary>
        public ITableSource FindTable(IRepository repository)
            => repository == null ? this.Main : (ITableSource)_ctx.FindTable(repository.EntityType) ?? this.Main;
        public SqlContext Context => _ctx;
        public SqlTranslator Translator => _translator;

        /// <summary>投影的列：SQL 与别名</summary>
        public List<KeyValuePair<string, string>> Projection { get; set; }

        /// <summary>投影的 Lambda（用于生成结果）</summary>
        public LambdaExpression ProjectionLambda { get; set; }

        /// <summary>选择的内容（见 IQuery.Selection）：投影的 SQL 作为字面量节点</summary>
        public IQueryNode Selection
        {
            // Reading gives the projection's SQL expressions joined with commas, without their
            // aliases.
            get => this.Projection == null || this.Projection.Count == 0 ? null
                : new LiteralNode(string.Join(", ", this.Projection.Select(p => p.Key)));
            set
            {
                // Setting clears the lambda, so `NameSingleMemberColumn` no longer applies, and
                // the whole projection becomes a single column aliased "X".
                this.ProjectionLambda = null;
                if (value == null) { this.Projection = null; return; }
                var sql = value is LiteralNode literal ? literal.Sql
                    : value is IColumnNode column ? QueryFactory.ColumnSql(column)
                    : throw new NotSupportedException("选择的内容只能是字面量或列：" + value.GetType().Name);
                this.Projection = new List<KeyValuePair<string, string>> { new KeyValuePair<string, string>(sql, "X") };
            }
        }

        public bool Distinct { get; set; }
        public int? Take { get; set; }

        /// <summary>查询上登记的预加载选项（EagerLoad / WithView）</summary>
        public EagerLoadOptions EagerLoad { get; set; }

        /// <summary>是否包含已伪删除的行</summary>
        public bool IncludePhantoms { get; set; }

        #region 构造

        /// <summary>
        /// Parameters and tables are paired by position; extra parameters or extra tables are
        /// ignored. Binding the same `ParameterExpression` again overwrites its earlier table.
        /// </summary>
        private void Bind(LambdaExpression lambda, params TableSource[] tables)
        {
            for (int i = 0; i < lambda.Parameters.Count && i < tables.Length; i++)
                _ctx.Bindings[lambda.Parameters[i]] = tables[i];
        }

        /// <summary>
        /// 表达式参数对应的表：第一个参数为主表，其余按给出的实体类型依次对应已连接的表
        /// （同一类型出现多次时依次对应该类型的第几个表）
        /// </summary>
        public TableSource[] TablesByTypes(params Type[] otherTypes)
        {
            var tables = new List<TableSource> { this.Main };
            var joined = _ctx.JoinedTables;
            var used = new HashSet<TableSource> { this.Main };
            foreach (var t in otherTypes)
            {
                // For each requested type, the first choice is an unused joined table of exactly
                // that type, then an unused table of a derived type. Last comes `FindOrThrow`,
                // which returns the newest table of that type even if already used, or throws when
                // there is none. E.g. two joins of type A and types (A, A) map to the first A,
                // then the second.
                var match = joined.FirstOrDefault(x => !used.Contains(x) && x.EntityType == t)
                    ?? joined.FirstOrDefault(x => !used.Contains(x) && t.IsAssignableFrom(x.EntityType))
                    ?? this.FindOrThrow(t);
                used.Add(match);
                tables.Add(match);
            }
            return tables.ToArray();
        }

        /// <summary>
        /// 多实体查询的表达式参数对应的表：参数名与某个表的名称（Query/Join 时给出的别名）相同时对应该表，
        /// 否则按位置对应主表与依次连接的表
        /// </summary>
        public TableSource[] TablesByPosition(LambdaExpression lambda)
        {
            var joined = _ctx.JoinedTables;
            var result = new TableSource[lambda.Parameters.Count];
            for (int i = 0; i < result.Length; i++)
            {
                var name = lambda.Parameters[i].Name;
                // A parameter whose name equals exactly one table's `Name` takes that table. No
                // match, or several, falls back to position, where index 0 is the main table. E.g.
                // `(o, x)` with a join named "x" gives [main, x]. A parameter beyond the last
                // table with no name match throws.
                var named = joined.Where(t => t.Name != null && t.Name == name).ToList();
                if (named.Count == 1) result[i] = named[0];
                else if (i < joined.Count) result[i] = joined[i];
                else throw new InvalidOperationException("查询表达式的参数 " + name + " 没有对应的连接表。");
            }
            return result;
        }

        public void AddWhere(LambdaExpression predicate, params Type[] otherTypes) => this.AddWhere(predicate, this.TablesByTypes(otherTypes));

        public void AddWhere(LambdaExpression predicate, TableSource[] tables)
        {
            // Binding has to come first, because the translator looks up every parameter it meets
            // and throws for an unbound one.
            this.Bind(predicate, tables);
            _wheres.Add(new SqlConstraint(_translator.Predicate(predicate.Body)));
        }

        /// <summary>
        /// 分组：表达式为匿名对象时按其每个成员分组，否则按表达式的值分组
        /// </summary>
        public void AddGroupBy(LambdaExpression key, TableSource[] tables)
        {
            this.Bind(key, tables);
            var body = SqlTranslator.StripConvert(key.Body);
            // `new { p.A, p.B }` adds one GROUP BY term per member and a member initializer adds
            // one per assignment. Any other body is a single term.
            if (body is NewExpression ne && ne.Arguments.Count > 0)
                foreach (var a in ne.Arguments) this.GroupBy.Add(_translator.Value(a));
            else if (body is MemberInitExpression mi)
                foreach (var b in mi.Bindings.OfType<MemberAssignment>()) this.GroupBy.Add(_translator.Value(b.Expression));
            else
                this.GroupBy.Add(_translator.Value(body));
        }

        /// <summary>
        /// 分组后的条件：表达式中可用聚合函数（如 COUNT(p.No) &gt; 0）
        /// </summary>
        public void AddHaving(LambdaExpression predicate, TableSource[] tables)
        {
            // HAVING predicates are stored as SQL text and later joined with AND; aggregate calls
            // inside them are rendered by the translator's method handling.
            this.Bind(predicate, tables);
            this.Having.Add(_translator.Predicate(predicate.Body));
        }

        /// <summary>
        /// GROUP BY comes before HAVING. A HAVING list is emitted even when no GROUP BY term
        /// exists.
        /// </summary>
        private string BuildGroupBy() => (this.GroupBy.Count > 0 ? " GROUP BY " + string.Join(", ", this.GroupBy) : "")
            + (this.Having.Count > 0 ? " HAVING " + string.Join(" AND ", this.Having) : "");

        /// <summary>
        /// Raw SQL is added as it stands, with no parameters registered for it.
        /// </summary>
        public void AddWhereSql(string sql) => _wheres.Add(new SqlConstraint(sql));

        private TableSource FindOrThrow(Type t)
            => _ctx.FindTable(t) ?? throw new InvalidOperationException("查询中还没有连接实体 " + t.Name + "。");

        /// <summary>
        /// 连接新表：condition 的第一个参数为 leftType 的表（null 为主表），第二个为新表
        /// </summary>
        public void AddJoin(Type newType, Type leftType, LambdaExpression condition, JoinKind kind, string alias = null)
        {
            // A null `leftType` means the main table. Otherwise the newest non-navigation table of
            // that type is used, and an unknown type throws.
            var left = leftType == null ? this.Main : this.FindOrThrow(leftType);
            var right = _ctx.AddTable(newType, kind, alias);
            right.Left = left;
            // The condition's first parameter is bound to the left table and its second to the new
            // table before translation.
            this.Bind(condition, left, right);
            var on = _translator.Predicate(condition.Body);
            // 条件中经已有的表导航加入的引用表须连接在新表之前（经新表导航的留在其后）
            var aliases = new HashSet<string> { right.Alias };
            // Navigation tables appended while the ON condition was translated are moved in front
            // of the new table, keeping their order. Excluded are those whose key starts with the
            // new table's alias, or with the alias of a table already kept behind it. E.g. `(a, b)
            // => a.Owner.Id == b.OwnerId` adds a table keyed on a's alias plus "Owner"; it moves
            // before b, so its alias exists when b's ON clause refers to it.
            foreach (var t in _ctx.Tables.SkipWhile(t => t != right).Skip(1).Where(t => t.NavigationKey != null && !(aliases.Contains(t.NavigationKey.Substring(0, t.NavigationKey.IndexOf('.'))) && aliases.Add(t.Alias))).ToList())
            { _ctx.Tables.Remove(t); _ctx.Tables.Insert(_ctx.Tables.IndexOf(right), t); }
            // The soft-delete filter goes into the ON clause rather than WHERE, so a left join
            // keeps the left row, with NULL columns, when only deleted rows match.
            var phantom = PhantomCondition(right);
            right.JoinCondition = phantom == null ? on : "(" + on + ") AND " + phantom;
        }

        /// <summary>
        /// 连接新表（左表为主表）：连接条件的 SQL 由 condition 按新表给出（其中的值须已作为参数）
        /// </summary>
        public TableSource AddJoin(Type newType, JoinKind kind, string alias, Func<TableSource, string> condition)
        {
            var right = _ctx.AddTable(newType, kind, alias);
            right.Left = this.Main;
            // The callback receives the new table so it can use the table's alias. The table is
            // appended at the end of the list with the main table as its `Left`.
            var on = condition(right);
            var phantom = PhantomCondition(right);
            right.JoinCondition = phantom == null ? on : "(" + on + ") AND " + phantom;
            return right;
        }

        public void AddOrderBy(LambdaExpression key, ListSortDirection direction, params Type[] otherTypes)
            => this.AddOrderBy(key, direction, this.TablesByTypes(otherTypes));

        public void AddOrderBy(LambdaExpression key, ListSortDirection direction, TableSource[] tables)
        {
            this.Bind(key, tables);
            // 按某表的映射属性排序时带上列（排序拦截等按列判断已有的排序）
            var column = SqlTranslator.StripConvert(key.Body) is MemberExpression m && m.Expression is ParameterExpression p && _ctx.Bindings.TryGetValue(p, out var owner)
                && owner.Table.FindColumn(m.Member.Name) is DbColumn c ? new ColumnNode(owner, c) : null;
            // Only a direct member of a bound parameter that maps to a column gets a `ColumnNode`.
            // Navigation paths, computed keys and view properties leave the column null.
            this.OrderBy.Add(new OrderByNode(_translator.Value(key.Body), direction, column));
        }

        public void AddOrderBy(string propertyName, ListSortDirection direction)
        {
            // Orders by a main-table property given by name; `ColumnOf` throws if it maps to no
            // column, reference id or view path.
            this.OrderBy.Add(new OrderByNode(_translator.ColumnOf(this.Main, propertyName), direction));
        }

        public void SetProjection(LambdaExpression selector, params Type[] otherTypes)
            => this.SetProjection(selector, this.TablesByTypes(otherTypes));

        public void SetProjection(LambdaExpression selector, TableSource[] tables)
        {
            this.Bind(selector, tables);
            var list = new List<KeyValuePair<string, string>>();
            var body = SqlTranslator.StripConvert(selector.Body);
            // Anonymous types carry `Members`, so each argument becomes a column aliased by its
            // member name. E.g. `p => new { p.No, Total = p.Qty * p.Price }` gives columns aliased
            // "No" and "Total".
            if (body is NewExpression ne && ne.Members != null)
            {
                for (int i = 0; i < ne.Arguments.Count; i++)
                    list.Add(new KeyValuePair<string, string>(_translator.Value(ne.Arguments[i]), ne.Members[i].Name));
            }
            else if (body is MemberInitExpression mi)
            {
                foreach (var b in mi.Bindings.OfType<MemberAssignment>())
                    list.Add(new KeyValuePair<string, string>(_translator.Value(b.Expression), b.Member.Name));
            }
            else if (body is ParameterExpression pe)
            {
                // Selecting the entity parameter itself lists every table column that maps to a
                // property, aliased by property name. An unbound parameter throws here from the
                // dictionary lookup.
                var t = _ctx.Bindings[pe];
                foreach (var c in t.Table.Columns.Where(c => c.Property != null))
                    list.Add(new KeyValuePair<string, string>(t.Alias + "." + DbTable.Quote(c.Name), c.Property.Name));
            }
            else
            {
                // Any other selector becomes one column aliased "Value", which
                // `NameSingleMemberColumn` can later rename for a plain member access.
                list.Add(new KeyValuePair<string, string>(_translator.Value(body), "Value"));
            }
            this.Projection = list;
            this.ProjectionLambda = selector;
        }

        /// <summary>
        /// 在主表上加入视图属性的列，返回别名与属性
        /// </summary>
        public List<KeyValuePair<string, IManagedProperty>> AddViewColumns(List<KeyValuePair<string, string>> select)
        {
            var result = new List<KeyValuePair<string, IManagedProperty>>();
            int i = 0;
            foreach (var p in ManagedPropertyRepository.GetProperties(this.EntityType))
            {
                var t = p.GetType();
                // Only properties whose runtime type is a closed `ViewProperty<>` are taken.
                if (!t.IsGenericType || t.GetGenericTypeDefinition() != typeof(ViewProperty<>)) continue;
                string sql;
                // A view property whose path cannot be translated is skipped rather than failing
                // the query.
                try { sql = _translator.ColumnOf(this.Main, p.Name); }
                catch (Exception) { continue; }
                // Aliases `__V0`, `__V1`, … are counted only over properties actually added, so
                // skipped ones leave no gap. The caller's select list is extended in place.
                var alias = "__V" + (i++);
                select.Add(new KeyValuePair<string, string>(sql, alias));
                result.Add(new KeyValuePair<string, IManagedProperty>(alias, p));
            }
            return result;
        }

        #endregion

        #region 生成 SQL

        private string PhantomCondition(TableSource t)
        {
            // Null means no soft-delete filter: phantoms were requested, or the table has no
            // phantom column. A NULL flag counts as not deleted through `IFNULL`.
            if (this.IncludePhantoms || t.Table.PhantomColumn == null) return null;
            return "IFNULL(" + t.Alias + "." + DbTable.Quote(t.Table.PhantomColumn.Name) + ", 0) = 0";
        }

        /// <summary>所有条件（含伪删除；库存组织的条件由 Querying 事件的处理者追加）</summary>
        public string BuildWhere()
        {
            // Constraints that render to null or empty text are dropped. The main table's
            // soft-delete filter is appended last, and all parts are joined with AND.
            var parts = _wheres.Select(w => QueryFactory.Render(w, _ctx)).Where(w => !string.IsNullOrEmpty(w)).ToList();
            var ph = PhantomCondition(this.Main);
            if (ph != null) parts.Add(ph);
            return parts.Count == 0 ? string.Empty : " WHERE " + string.Join(" AND ", parts);
        }

        public string BuildFrom()
        {
            var sb = new StringBuilder(" FROM ");
            sb.Append(this.Main.Table.GetSource(this.Main.Alias));
            // Joins are written in list order, which is why `AddJoin` moves navigation tables in
            // front of a join whose condition uses them.
            foreach (var t in _ctx.Tables.Skip(1)) sb.Append(this.JoinSql(t));
            return sb.ToString();
        }

        /// <summary>连接一张表的 SQL（JOIN 表 ON 条件）</summary>
        internal string JoinSql(TableSource t)
        {
            // Every kind other than Inner and Right, including Main, is written as LEFT JOIN.
            var kind = t.Kind == JoinKind.Inner ? " INNER JOIN " : t.Kind == JoinKind.Right ? " RIGHT JOIN " : " LEFT JOIN ";
            var on = QueryFactory.Render(t.Condition, _ctx);
            // Only navigation tables get the soft-delete filter appended here. A null condition is
            // written as ON 1=1.
            if (t.NavigationKey != null)
            {
                var ph = PhantomCondition(t);
                if (ph != null) on = "(" + on + ") AND " + ph;
            }
            return kind + t.Table.GetSource(t.Alias) + " ON " + (on ?? "1=1");
        }

        public string BuildOrderBy(bool defaultById)
        {
            if (this.OrderBy.Count == 0)
            {
                // With no explicit order, ordering by primary key is added only when requested.
                // `BuildSelect` requests it for a paged query without DISTINCT or GROUP BY, so
                // page boundaries are deterministic.
                if (!defaultById || this.Main.Table.PrimaryKey == null) return string.Empty;
                return " ORDER BY " + this.Main.Alias + "." + DbTable.Quote(this.Main.Table.PrimaryKey.Name);
            }
            // `OrderByNode` items render themselves. Other items are rendered from their column's
            // owner alias and column name, ascending unless `Descending`.
            return " ORDER BY " + string.Join(", ", this.OrderBy.Select(o => o is OrderByNode n ? n.ToString()
                : o.Column.Owner.Alias + "." + DbTable.Quote(o.Column.ColumnName) + (o.Direction == ListSortDirection.Descending ? " DESC" : " ASC")));
        }

        /// <summary>
        /// 生成查询语句
        /// </summary>
        /// <param name="select">选择的列（SQL 与别名）；null 时选择主表所有映射列</param>
        /// <param name="paging">分页</param>
        public string BuildSelect(List<KeyValuePair<string, string>> select, PagingInfo paging, int? take = null)
        {
            var sb = new StringBuilder("SELECT ");
            if (this.Distinct) sb.Append("DISTINCT ");
            // A null select list means every mapped main-table column, with NULL for columns a
            // view does not provide.
            if (select == null) select = this.MainColumns();
            sb.Append(string.Join(", ", select.Select(s => s.Key + " AS " + DbTable.Quote(s.Value))));
            var from = this.BuildFrom();
            var where = this.BuildWhere();
            sb.Append(from).Append(where);
            sb.Append(this.BuildGroupBy());
            var paged = !PagingInfo.IsNullOrEmpty(paging);
            // The primary-key default order is requested only when paging a non-distinct,
            // ungrouped query.
            sb.Append(this.BuildOrderBy(paged && !this.Distinct && this.GroupBy.Count == 0));
            // Paging takes precedence over take, and an explicit take overrides the query's
            // `Take`. E.g. `PageSize` 20 and `Skip` 40 give LIMIT 20 OFFSET 40.
            if (paged)
                sb.Append(" LIMIT ").Append(paging.PageSize).Append(" OFFSET ").Append(paging.Skip);
            else if ((take ?? this.Take).HasValue)
                sb.Append(" LIMIT ").Append((take ?? this.Take).Value);
            return sb.ToString();
        }

        /// <summary>
        /// 统计语句
        /// </summary>
        public string BuildCount()
        {
            // With DISTINCT or GROUP BY, the inner query's rows are counted through a derived
            // table aliased C. ORDER BY and LIMIT are left out.
            if (this.Distinct || this.GroupBy.Count > 0)
            {
                var select = this.Projection ?? this.MainColumns();
                var inner = "SELECT " + (this.Distinct ? "DISTINCT " : "") + string.Join(", ", select.Select(s => s.Key + " AS " + DbTable.Quote(s.Value)))
                    + this.BuildFrom() + this.BuildWhere() + this.BuildGroupBy();
                return "SELECT COUNT(*) FROM (" + inner + ") C";
            }
            // Explicit joins can repeat main rows, so the count then uses the distinct primary
            // key. Navigation joins alone match one referenced row by id and keep COUNT(*).
            var hasJoins = _ctx.Tables.Skip(1).Any(t => t.NavigationKey == null);
            var pk = this.Main.Table.PrimaryKey;
            var what = hasJoins && pk != null ? "COUNT(DISTINCT " + this.Main.Alias + "." + DbTable.Quote(pk.Name) + ")" : "COUNT(*)";
            return "SELECT " + what + this.BuildFrom() + this.BuildWhere();
        }

        /// <summary>
        /// 作为 EXISTS 子查询的 SQL（值写为字面量）
        /// </summary>
        public string BuildSubquery(SqlContext outer)
        {
            // While the flag is set, values translated during building become literals. Parameters
            // collected earlier are replaced in the text, highest index first. The flag is
            // restored in `finally`, so later builds use parameters again.
            var old = _ctx.InlineValues;
            _ctx.InlineValues = true;
            try
            {
                var sql = "SELECT 1" + this.BuildFrom() + this.BuildWhere();
                for (int i = _ctx.Parameters.Count - 1; i >= 0; i--)
                    sql = sql.Replace("@p" + i, SqlContext.Literal(_ctx.Parameters[i]));
                return sql;
            }
            finally { _ctx.InlineValues = old; }
        }

        /// <summary>主表为视图时视图实际提供的列（缺少的列取 NULL）</summary>
        public HashSet<string> AvailableColumns { get; set; }

        /// <summary>
        /// Each column is aliased by its own column name. When `AvailableColumns` is set, a column
        /// not in it is selected as NULL under the same alias.
        /// </summary>
        public List<KeyValuePair<string, string>> MainColumns()
            => this.Main.Table.Columns.Select(c => new KeyValuePair<string, string>(
                this.AvailableColumns == null || this.AvailableColumns.Contains(c.Name) ? this.Main.Alias + "." + DbTable.Quote(c.Name) : "NULL", c.Name)).ToList();

        public string ToSql(out List<object> parameters)
        {
            var sql = this.BuildSelect(this.Projection, null);
            // The parameter list is snapshotted after the SQL is built; list position i matches
            // the name @pi produced by `AddParameter`.
            parameters = _ctx.Parameters.ToList();
            return sql;
        }

        /// <summary>
        /// 值写为字面量的 SQL（用于视图）
        /// </summary>
        public string ToInlineSql()
        {
            var old = _ctx.InlineValues;
            _ctx.InlineValues = true;
            try
            {
                // 成员名即列名（Item_Id → ITEM_ID）；驼峰名转为列名（ItemId → ITEM_ID），该列名已由带下划线的成员写出时保留原名
                var projection = this.Projection?.Select(kv => new KeyValuePair<string, string>(kv.Key, !kv.Value.Contains('_') && this.Projection.Any(o => o.Value.Contains('_') && CYVIVO.MetaModel.EntityMeta.ToColumnName(o.Value) == CYVIVO.MetaModel.EntityMeta.ToColumnName(kv.Value))
                    ? kv.Value : CYVIVO.MetaModel.EntityMeta.ToColumnName(kv.Value))).ToList();
                var sql = this.BuildSelect(projection, null);
                // Without parameters the SQL is returned unchanged.
                if (_ctx.Parameters.Count == 0) return sql;
                // 已作为参数的值写回为字面量（从后往前，避免 @p1 与 @p10 混淆）
                for (int i = _ctx.Parameters.Count - 1; i >= 0; i--)
                    sql = sql.Replace("@p" + i, SqlContext.Literal(_ctx.Parameters[i]));
                return sql;
            }
            finally { _ctx.InlineValues = old; }
        }

        #endregion
    }
}
