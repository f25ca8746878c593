/*
 * Defines the query interfaces and their implementation, which build one SqlQuery step by step and
 * then run it through EntityLoader. Where, OrderBy, Distinct, Take and Exists change that SqlQuery
 * and return the same queryer, so return values may be ignored. Select sets the projection on the
 * same query and wraps it in a SelectQueryer. ToList, FirstOrDefault, Count and Any read the query
 * through EntityLoader. Eager-load options are stored on the SqlQuery, so every queryer sharing it
 * sees them, and they are merged with options passed to ToList or FirstOrDefault.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using CYVIVO.Domain.Query;
using CYVIVO.ManagedProperty;

namespace CYVIVO.Domain.Query
{
    /// <summary>
    /// 可以给出查询结构的对象
    /// </summary>
    public interface IQueryProvider
    {
        /// <summary>查询结构</summary>
        IQuery ToQuery();
    }
}

namespace CYVIVO.Domain
{
    /// <summary>
    /// 实体查询：条件、连接、排序都加在同一个查询上（方法返回自身，也可以不接收返回值）
    /// </summary>
    /// <summary>
    /// 实体查询（不指定实体类型时的引用）
    /// </summary>
    public interface IEntityQueryer : CYVIVO.Domain.Query.IQueryProvider
    {
    }

    /// <summary>
    /// 实体查询的基本形式：逐句加条件、选择列，再取结果
    /// </summary>
    public interface IQueryer<T> where T : Entity
    {
        IEntityQueryer<T> Where(Expression<Func<T, bool>> predicate);
        ISelectQueryer<T, TResult> Select<TResult>(Expression<Func<T, TResult>> selector);
        EntityList<T> ToList();
    }

    public partial interface IEntityQueryer<T> : IEntityQueryer, IQueryer<T> where T : Entity
    {
        new IEntityQueryer<T> Where(Expression<Func<T, bool>> predicate);
        IEntityQueryer<T> Where<TJoin>(Expression<Func<T, TJoin, bool>> predicate) where TJoin : Entity;
        /// <summary>按类型指定的表（主表或已连接的表）的条件</summary>
        IEntityQueryer<T> Where<TTable>(Expression<Func<TTable, bool>> predicate) where TTable : Entity;
        IEntityQueryer<T> WhereIf(bool condition, Expression<Func<T, bool>> predicate);
        IEntityQueryer<T> WhereIf<TJoin>(bool condition, Expression<Func<T, TJoin, bool>> predicate) where TJoin : Entity;
        IEntityQueryer<T> OrderBy<TKey>(Expression<Func<T, TKey>> key);
        IEntityQueryer<T> OrderByDescending<TKey>(Expression<Func<T, TKey>> key);
        IEntityQueryer<T> ThenBy<TKey>(Expression<Func<T, TKey>> key);
        IEntityQueryer<T> ThenByDescending<TKey>(Expression<Func<T, TKey>> key);
        IEntityQueryer<T> OrderBy<TJoin, TKey>(Expression<Func<T, TJoin, TKey>> key) where TJoin : Entity;
        IEntityQueryer<T> OrderByDescending<TJoin, TKey>(Expression<Func<T, TJoin, TKey>> key) where TJoin : Entity;
        /// <summary>按类型指定的已连接表的值排序（表达式接收主实体与该表的实体），可与其它排序依次叠加</summary>
        IEntityQueryer<T> OrderBy<TJoin>(Expression<Func<T, TJoin, object>> key) where TJoin : Entity;
        IEntityQueryer<T> OrderBy(IEnumerable<OrderInfo> orderInfos);
        IEntityQueryer<T> Distinct();
        IEntityQueryer<T> Take(int count);
        /// <summary>查询实体时一并加载这些引用或子列表（ToList/FirstOrDefault 未给出预加载选项时使用）</summary>
        IEntityQueryer<T> EagerLoad(params IManagedProperty[] properties);
        /// <summary>查询实体时使用的预加载选项（与 ToList/FirstOrDefault 给出的选项合并）</summary>
        IEntityQueryer<T> EagerLoad(EagerLoadOptions options);
        /// <summary>查询实体时一并加载视图属性</summary>
        IEntityQueryer<T> WithView();
        IEntityQueryer<T> Exists<TOther>(Expression<Func<T, IEntityQueryer<TOther>, IEntityQueryer<TOther>>> subQuery) where TOther : Entity;
        IEntityQueryer<T> NotExists<TOther>(Expression<Func<T, IEntityQueryer<TOther>, IEntityQueryer<TOther>>> subQuery) where TOther : Entity;

        new ISelectQueryer<T, TResult> Select<TResult>(Expression<Func<T, TResult>> selector);
        /// <summary>按类型给出连接的表、选择单个值或给定类型的行：ToList() 读出选择的值</summary>
        ISelectQueryer<TResult> Select<T2, TResult>(Expression<Func<T, T2, TResult>> selector) where T2 : Entity;
        ISelectQueryer<TResult> Select<T2, T3, TResult>(Expression<Func<T, T2, T3, TResult>> selector) where T2 : Entity where T3 : Entity;
        ISelectQueryer<TResult> Select<T2, T3, T4, TResult>(Expression<Func<T, T2, T3, T4, TResult>> selector) where T2 : Entity where T3 : Entity where T4 : Entity;

        new EntityList<T> ToList();
        EntityList<T> ToList(PagingInfo pagingInfo, EagerLoadOptions eagerLoadOptions = null);
        EntityList<T> ToList(EagerLoadOptions eagerLoadOptions);
        List<TOut> ToList<TOut>();
        List<TOut> ToList<TOut>(PagingInfo pagingInfo);
        T FirstOrDefault();
        /// <summary>第一个实体；FirstOrDefault(null) 也选这个重载（无预加载、无条件）</summary>
        [System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
        T FirstOrDefault(EagerLoadOptions eagerLoadOptions);
        T FirstOrDefault(Expression<Func<T, bool>> predicate);
        TOut FirstOrDefault<TOut>();
        int Count();
        int Count(Expression<Func<T, bool>> predicate);
        bool Any();
        bool Any(Expression<Func<T, bool>> predicate);
    }

    /// <summary>
    /// 投影后的查询
    /// </summary>
    public partial interface ISelectQueryer<TResult> : CYVIVO.Domain.Query.IQueryProvider
    {
        ISelectQueryer<TResult> Distinct();
        ISelectQueryer<TResult> Take(int count);
        List<TResult> ToList();
        List<TResult> ToList(PagingInfo pagingInfo);
        List<TOut> ToList<TOut>();
        List<TOut> ToList<TOut>(PagingInfo pagingInfo);
        TResult FirstOrDefault();
        TOut FirstOrDefault<TOut>();
        int Count();
    }

    /// <summary>
    /// 实体查询的实现
    /// </summary>
    internal partial class EntityQueryer<T> : IEntityQueryer<T> where T : Entity
    {
        /// <summary>
        /// Holds all state of the query. Queryers built with the SqlQuery constructor share one
        /// instance, so a change through any of them affects all.
        /// </summary>
        internal readonly SqlQuery Query;
        internal readonly IRepository Repository;

        /// <summary>
        /// Casting null to string picks the alias constructor instead of the SqlQuery one.
        /// </summary>
        public EntityQueryer(IRepository repository) : this(repository, (string)null) { }

        /// <summary>主表使用给出的别名（可为 null）</summary>
        public EntityQueryer(IRepository repository, string alias)
        {
            this.Repository = repository;
            this.Query = new SqlQuery(typeof(T), alias);
        }

        /// <summary>共用另一个查询的结构（多实体查询的各个类型视图）</summary>
        internal EntityQueryer(IRepository repository, SqlQuery query)
        {
            this.Repository = repository;
            this.Query = query;
        }

        public IQuery ToQuery() => this.Query;

        /// <summary>
        /// A null predicate is ignored here, while the two-table overload passes its predicate
        /// straight to AddWhere.
        /// </summary>
        public IEntityQueryer<T> Where(Expression<Func<T, bool>> predicate) { if (predicate != null) Query.AddWhere(predicate); return this; }
        public IEntityQueryer<T> Where<TJoin>(Expression<Func<T, TJoin, bool>> predicate) where TJoin : Entity { Query.AddWhere(predicate, typeof(TJoin)); return this; }
        public IEntityQueryer<T> Where<TTable>(Expression<Func<TTable, bool>> predicate) where TTable : Entity
        {
            // For the main type the main table is used. For any other type, the element at index 1
            // of TablesByTypes is used.
            Query.AddWhere(predicate, new[] { typeof(TTable) == typeof(T) ? Query.Main : Query.TablesByTypes(typeof(TTable))[1] });
            return this;
        }
        public IEntityQueryer<T> WhereIf(bool condition, Expression<Func<T, bool>> predicate) => condition ? this.Where(predicate) : this;
        public IEntityQueryer<T> WhereIf<TJoin>(bool condition, Expression<Func<T, TJoin, bool>> predicate) where TJoin : Entity => condition ? this.Where(predicate) : this;
        public IEntityQueryer<T> OrderBy<TKey>(Expression<Func<T, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Ascending); return this; }
        public IEntityQueryer<T> OrderByDescending<TKey>(Expression<Func<T, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Descending); return this; }
        /// <summary>
        /// There is no separate secondary-order path. ThenBy and ThenByDescending forward to
        /// OrderBy and OrderByDescending, and each call hands another key to AddOrderBy.
        /// </summary>
        public IEntityQueryer<T> ThenBy<TKey>(Expression<Func<T, TKey>> key) => this.OrderBy(key);
        public IEntityQueryer<T> ThenByDescending<TKey>(Expression<Func<T, TKey>> key) => this.OrderByDescending(key);
        public IEntityQueryer<T> OrderBy<TJoin, TKey>(Expression<Func<T, TJoin, TKey>> key) where TJoin : Entity { Query.AddOrderBy(key, ListSortDirection.Ascending, typeof(TJoin)); return this; }
        public IEntityQueryer<T> OrderByDescending<TJoin, TKey>(Expression<Func<T, TJoin, TKey>> key) where TJoin : Entity { Query.AddOrderBy(key, ListSortDirection.Descending, typeof(TJoin)); return this; }
        public IEntityQueryer<T> OrderBy<TJoin>(Expression<Func<T, TJoin, object>> key) where TJoin : Entity { Query.AddOrderBy(key, ListSortDirection.Ascending, typeof(TJoin)); return this; }

        public IEntityQueryer<T> OrderBy(IEnumerable<OrderInfo> orderInfos)
        {
            if (orderInfos == null) return this;
            // Entries are applied by SortIndex, not by list position. Given SortIndex 2 and then
            // 1, the property with index 1 is added first. Entries with no property name are
            // skipped.
            foreach (var o in orderInfos.OrderBy(o => o.SortIndex))
            {
                if (string.IsNullOrEmpty(o.Property)) continue;
                Query.AddOrderBy(o.Property, o.SortOrder);
            }
            return this;
        }

        public IEntityQueryer<T> Distinct() { Query.Distinct = true; return this; }

        /// <summary>查询上登记的预加载选项（各个类型视图共用）</summary>
        internal EagerLoadOptions QueryEagerLoad
        {
            // Kept on the SqlQuery rather than in a field, so queryers that share one query also
            // share these options.
            get => Query.EagerLoad;
            set => Query.EagerLoad = value;
        }

        public IEntityQueryer<T> EagerLoad(params IManagedProperty[] properties)
        {
            // An empty call creates nothing. Otherwise the options are created on first use, and
            // the properties are added to the existing object in place.
            if (properties == null || properties.Length == 0) return this;
            (this.QueryEagerLoad ?? (this.QueryEagerLoad = new EagerLoadOptions())).LoadWith(properties);
            return this;
        }

        public IEntityQueryer<T> EagerLoad(EagerLoadOptions options)
        {
            // Merge builds a new object only when both sides are non-null and different. Otherwise
            // one of the two is kept as it is.
            this.QueryEagerLoad = Merge(this.QueryEagerLoad, options);
            return this;
        }

        public IEntityQueryer<T> WithView()
        {
            (this.QueryEagerLoad ?? (this.QueryEagerLoad = new EagerLoadOptions())).LoadWithViewProperty();
            return this;
        }

        /// <summary>合并两个预加载选项（任一为 null 时返回另一个）</summary>
        internal static EagerLoadOptions Merge(EagerLoadOptions a, EagerLoadOptions b)
        {
            if (a == null) return b;
            // The same instance on both sides needs no copy.
            if (b == null || ReferenceEquals(a, b)) return a;
            // A new object is built so that neither input is changed. The properties of a are
            // added first, then those of b, and view loading is on if either side asks for it.
            var result = new EagerLoadOptions();
            foreach (var p in a.Properties) result.LoadWith(p);
            foreach (var p in b.Properties) result.LoadWith(p);
            result.IsLoadViewProperty = a.IsLoadViewProperty || b.IsLoadViewProperty;
            return result;
        }
        /// <summary>
        /// Take overwrites any earlier limit.
        /// </summary>
        public IEntityQueryer<T> Take(int count) { Query.Take = count; return this; }

        public IEntityQueryer<T> Exists<TOther>(Expression<Func<T, IEntityQueryer<TOther>, IEntityQueryer<TOther>>> subQuery) where TOther : Entity
            => this.AddExists(subQuery, false);

        public IEntityQueryer<T> NotExists<TOther>(Expression<Func<T, IEntityQueryer<TOther>, IEntityQueryer<TOther>>> subQuery) where TOther : Entity
            => this.AddExists(subQuery, true);

        private IEntityQueryer<T> AddExists<TOther>(Expression<Func<T, IEntityQueryer<TOther>, IEntityQueryer<TOther>>> subQuery, bool not) where TOther : Entity
        {
            // The EXISTS clause is built as SQL text and added as a raw condition, correlated with
            // the main table.
            Query.AddWhereSql(this.ExistsSql(subQuery, Query.Main, typeof(TOther), not));
            return this;
        }

        /// <summary>
        /// 子查询表达式形如 (a, b) =&gt; b.Where(p =&gt; ...)，其中可再嵌 .Exists/.NotExists：
        /// 条件作为相关子查询（外层表为 outer）的条件
        /// </summary>
        private string ExistsSql(LambdaExpression subQuery, TableSource outer, Type otherType, bool not)
        {
            var ctx = Query.Context;
            // The subquery table is registered to get an alias and then removed at once, so it
            // does not appear in the outer FROM.
            var other = ctx.AddTable(otherType, JoinKind.Main);
            ctx.Tables.Remove(other);
            // Tables added from this point on come from translating subquery conditions. start
            // marks where they begin.
            var start = ctx.Tables.Count;
            // Binding the lambda's first parameter to the outer table makes references to it
            // translate to the outer alias, which correlates the subquery.
            ctx.Bindings[subQuery.Parameters[0]] = outer;
            var conditions = new List<string>();
            var e = subQuery.Body;
            // Walks the call chain from the outermost call inward through mc.Object. For
            // b.Where(x).Exists(y), Exists is handled before Where. The walk stops at a call whose
            // last argument is not a lambda or whose name is not recognized.
            while (e is MethodCallExpression mc && mc.Arguments.Count > 0)
            {
                var name = mc.Method.Name;
                var lambda = SqlTranslator.StripQuote(mc.Arguments[mc.Arguments.Count - 1]) as LambdaExpression;
                if (lambda == null) break;
                if (name == "Where" || name == "WhereIf")
                {
                    // WhereIf's flag is evaluated now, so it must be computable without a row.
                    // Where always applies.
                    var apply = name == "Where" || (bool)SqlTranslator.Evaluate(mc.Arguments[0]);
                    if (apply)
                    {
                        // Each lambda's parameter is bound to the subquery table before it is
                        // translated.
                        ctx.Bindings[lambda.Parameters[0]] = other;
                        conditions.Add(Query.Translator.Predicate(lambda.Body));
                    }
                }
                else if (name == "Exists" || name == "NotExists")
                    conditions.Add(this.ExistsSql(lambda, other, mc.Method.GetGenericArguments()[0], name == "NotExists"));
                else break;
                e = mc.Object;
            }
            // 子查询的表上的引用路径连接在子查询中，不在外层查询中
            var aliases = new HashSet<string> { other.Alias };
            // Starting from the subquery alias, a later table whose navigation key starts with an
            // alias already in the set belongs to the subquery. Each match adds its own alias, so
            // a chain of references added in order is collected in one pass.
            var joins = ctx.Tables.Skip(start).Where(t => t.NavigationKey != null && aliases.Contains(t.NavigationKey.Substring(0, t.NavigationKey.IndexOf('.'))) && aliases.Add(t.Alias)).ToList();
            // These joins are removed from the outer table list and emitted inside the subquery
            // instead.
            joins.ForEach(t => ctx.Tables.Remove(t));
            var table = other.Table;
            // When the table has a phantom column, rows where it is non-zero are excluded. IFNULL
            // makes a null count as zero.
            if (table.PhantomColumn != null) conditions.Add("IFNULL(" + other.Alias + "." + ORM.DbTable.Quote(table.PhantomColumn.Name) + ", 0) = 0");
            var sql = "EXISTS (SELECT 1 FROM " + table.GetSource(other.Alias) + string.Concat(joins.Select(Query.JoinSql)) + (conditions.Count > 0 ? " WHERE " + string.Join(" AND ", conditions) : "") + ")";
            return not ? "NOT " + sql : sql;
        }

        /// <summary>
        /// Each Select sets the projection on the shared query and returns a SelectQueryer wrapping
        /// this queryer. The extra type arguments name the joined tables for the extra lambda
        /// parameters.
        /// </summary>
        public ISelectQueryer<T, TResult> Select<TResult>(Expression<Func<T, TResult>> selector) { Query.SetProjection(selector); return new SelectQueryer<T, TResult>(this); }
        public ISelectQueryer<TResult> Select<T2, TResult>(Expression<Func<T, T2, TResult>> selector) where T2 : Entity { Query.SetProjection(selector, typeof(T2)); return new SelectQueryer<T, TResult>(this); }
        public ISelectQueryer<TResult> Select<T2, T3, TResult>(Expression<Func<T, T2, T3, TResult>> selector) where T2 : Entity where T3 : Entity { Query.SetProjection(selector, typeof(T2), typeof(T3)); return new SelectQueryer<T, TResult>(this); }
        public ISelectQueryer<TResult> Select<T2, T3, T4, TResult>(Expression<Func<T, T2, T3, T4, TResult>> selector) where T2 : Entity where T3 : Entity where T4 : Entity { Query.SetProjection(selector, typeof(T2), typeof(T3), typeof(T4)); return new SelectQueryer<T, TResult>(this); }

        public EntityList<T> ToList() => this.ToList(null, null);
        public EntityList<T> ToList(EagerLoadOptions eagerLoadOptions) => this.ToList(null, eagerLoadOptions);

        public EntityList<T> ToList(PagingInfo pagingInfo, EagerLoadOptions eagerLoadOptions = null)
        {
            // Options registered on the query are merged with those passed in, and either may be
            // null.
            var eagerLoad = Merge(this.QueryEagerLoad, eagerLoadOptions);
            var list = new EntityList<T>();
            foreach (var e in EntityLoader.Load(this.Repository, this.Query, pagingInfo, eagerLoad, null)) list.Add((T)e);
            foreach (var e in list) e.MarkSaved();
            // With paging, the total is taken from pagingInfo after the load. Without paging, the
            // number of loaded rows is the total.
            if (!PagingInfo.IsNullOrEmpty(pagingInfo)) list.SetTotalCount(pagingInfo.TotalCount);
            else list.TotalCount = list.Count;
            return list;
        }

        public List<TOut> ToList<TOut>() => this.ToList<TOut>(null);

        public List<TOut> ToList<TOut>(PagingInfo pagingInfo) => EntityLoader.LoadProjected<TOut>(this.Repository, this.Query, pagingInfo, null);

        /// <summary>
        /// The cast selects the eager-load overload rather than the predicate one.
        /// </summary>
        public T FirstOrDefault() => this.FirstOrDefault((EagerLoadOptions)null);

        public T FirstOrDefault(EagerLoadOptions eagerLoadOptions)
        {
            var eagerLoad = Merge(this.QueryEagerLoad, eagerLoadOptions);
            // A limit of 1 loads at most one row. An empty result stays null through the cast to
            // T.
            var e = EntityLoader.Load(this.Repository, this.Query, null, eagerLoad, 1).FirstOrDefault();
            e?.MarkSaved();
            return (T)e;
        }

        /// <summary>
        /// Where changes this query, so the predicate stays on it for later calls. The same holds
        /// for Count and Any with a predicate.
        /// </summary>
        public T FirstOrDefault(Expression<Func<T, bool>> predicate) => this.Where(predicate).FirstOrDefault();

        public TOut FirstOrDefault<TOut>() => EntityLoader.LoadProjected<TOut>(this.Repository, this.Query, null, 1).FirstOrDefault();

        public int Count() => EntityLoader.Count(this.Repository, this.Query);

        public int Count(Expression<Func<T, bool>> predicate) => this.Where(predicate).Count();

        /// <summary>
        /// Asks for at most one row, passing "1" as the last argument, and reports whether any row
        /// came back.
        /// </summary>
        public bool Any() => EntityLoader.LoadProjected<object>(this.Repository, this.Query, null, 1, "1").Count > 0;

        public bool Any(Expression<Func<T, bool>> predicate) => this.Where(predicate).Any();
    }

    /// <summary>
    /// 投影查询；作为不指定实体类型的查询（IEntityQueryer）时按投影的列名读出结果
    /// </summary>
    internal partial class SelectQueryer<TResult> : ISelectQueryer<TResult>, IEntityQueryer
    {
        internal readonly IRepository _repository;
        /// <summary>
        /// Distinct and Take below change the SqlQuery given to the constructor, which may also be
        /// held by an entity queryer.
        /// </summary>
        internal readonly SqlQuery _query;

        internal SelectQueryer(IRepository repository, SqlQuery query)
        {
            _repository = repository;
            _query = query;
        }

        public IQuery ToQuery() => _query;
        public ISelectQueryer<TResult> Distinct() { _query.Distinct = true; return this; }
        public ISelectQueryer<TResult> Take(int count) { _query.Take = count; return this; }
        /// <summary>
        /// Every read here goes through LoadProjected. FirstOrDefault passes a limit of 1 and
        /// returns the default value when no row comes back.
        /// </summary>
        public List<TResult> ToList() => EntityLoader.LoadProjected<TResult>(_repository, _query, null, null);
        public List<TResult> ToList(PagingInfo pagingInfo) => EntityLoader.LoadProjected<TResult>(_repository, _query, pagingInfo, null);
        public List<TOut> ToList<TOut>() => EntityLoader.LoadProjected<TOut>(_repository, _query, null, null);
        public List<TOut> ToList<TOut>(PagingInfo pagingInfo) => EntityLoader.LoadProjected<TOut>(_repository, _query, pagingInfo, null);
        public TResult FirstOrDefault() => EntityLoader.LoadProjected<TResult>(_repository, _query, null, 1).FirstOrDefault();
        public TOut FirstOrDefault<TOut>() => EntityLoader.LoadProjected<TOut>(_repository, _query, null, 1).FirstOrDefault();
        public int Count() => EntityLoader.Count(_repository, _query);
    }
}
