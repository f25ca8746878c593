/*
 * Gives domain code its data-access entry points. DomainController and the static DB class pass
 * queries, loads and saves to RepositoryFactory and the shared service container, and they also
 * build conditional UPDATE and DELETE statements. EntityUpdater and EntityDeleter each hold one
 * SqlQuery for the entity's main table, and their Set and Where calls add SET fragments,
 * conditions and parameters to it. Execute raises the repository data provider's OnExecuting so
 * handlers can replace the condition (and, for updates, add column values), runs one statement on
 * a new connection, then raises OnExecuted with the SQL and the row count. Criteria is the base
 * for condition entities that carry paging and ordering.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.Domain.ORM;
using CYVIVO.Domain.Query;

namespace CYVIVO
{
    /// <summary>
    /// 服务（控制器）：由服务容器创建与取得
    /// </summary>
    public interface IService
    {
    }

    /// <summary>
    /// Holds the C# extension block that gives the IService interface itself a static Resolve
    /// member.
    /// </summary>
    public static class IServiceExtension
    {
        /// <summary>
        /// Because the member is a static extension on the interface type, code with no
        /// DomainController instance can write IService.Resolve&lt;T&gt;() and reach the same
        /// container lookup the controller's Resolve uses.
        /// </summary>
        extension(IService)
        {
            /// <summary>从服务容器取得服务：IService.Resolve&lt;T&gt;()</summary>
            public static T Resolve<T>() => AppRuntime.Service.Resolve<T>();
        }
    }

    /// <summary>
    /// 领域控制器的基类：查询、保存实体；由服务容器创建，公开的虚方法可由数据门户调用
    /// </summary>
    public abstract class DomainController : IService
    {
        /// <summary>服务容器</summary>
        protected CYVIVO.Services.ServiceContainer Service => AppRuntime.Service;

        /// <summary>服务容器（同 Service）</summary>
        protected CYVIVO.Services.ServiceContainer ServiceResolver => AppRuntime.Service;

        /// <summary>服务容器（同 Service）</summary>
        protected CYVIVO.Services.ServiceContainer ResolverService => AppRuntime.Service;

        /// <summary>服务容器（同 Service）</summary>
        protected CYVIVO.Services.ServiceContainer AppService => AppRuntime.Service;

        /// <summary>实体查询</summary>
        protected internal virtual IEntityQueryer<T> Query<T>() where T : Entity => RepositoryFactory.Query<T>();

        /// <summary>主表使用给出的别名的实体查询</summary>
        protected virtual IEntityQueryer<T> Query<T>(string alias) where T : Entity => DB.Query<T>(alias);

        /// <summary>带条件的实体查询</summary>
        protected virtual IEntityQueryer<T> Query<T>(System.Linq.Expressions.Expression<Func<T, bool>> predicate) where T : Entity => RepositoryFactory.Query<T>().Where(predicate);

        /// <summary>
        /// 按查询条件对象查询：条件对象中已填的属性对应实体的同名属性成为条件，ToList 按其分页与排序执行
        /// </summary>
        protected virtual ICriteriaQueryer<T> Query<T>(Criteria criteria) where T : Entity => new CriteriaQueryer<T>(RepositoryFactory.Find(typeof(T)), criteria);

        /// <summary>实体查询；viewDb 为真时表示可以读只读库（本平台只有一个库，同 Query）</summary>
        protected virtual IEntityQueryer<T> Query<T>(bool viewDb) where T : Entity => RepositoryFactory.Query<T>();

        /// <summary>查询的条数</summary>
        protected int Count<T>(IEntityQueryer<T> query) where T : Entity => query.Count();

        /// <summary>从服务容器解析服务或控制器</summary>
        protected virtual T Resolve<T>() => AppRuntime.Service.Resolve<T>();

        /// <summary>从服务容器解析服务或控制器（同 Resolve）</summary>
        protected T ResolveService<T>() => AppRuntime.Service.Resolve<T>();

        /// <summary>同 Resolve</summary>
        protected virtual T GetService<T>() => AppRuntime.Service.Resolve<T>();

        /// <summary>从服务容器解析服务或控制器（同 Resolve）</summary>
        protected T R<T>() => this.Resolve<T>();

        /// <summary>按主键取实体</summary>
        [System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
        protected virtual T GetById<T>(object id, EagerLoadOptions options = null) where T : Entity => RepositoryFactory.GetById<T>(id, options);

        /// <summary>按主键取实体，预加载选项由委托在一个新的选项上设置（如 e =&gt; e.LoadWithViewProperty()）</summary>
        protected T GetById<T>(object id, Func<EagerLoadOptions, EagerLoadOptions> eagerLoad) where T : Entity
            => RepositoryFactory.GetById<T>(id, eagerLoad?.Invoke(new EagerLoadOptions()));

        /// <summary>所有实体</summary>
        protected virtual EntityList<T> GetAll<T>(PagingInfo paging = null, EagerLoadOptions eagerLoad = null) where T : Entity => RepositoryFactory.GetAll<T>(paging, eagerLoad);

        /// <summary>实体的仓库</summary>
        protected virtual EntityRepository GetRepository<T>() where T : Entity => RepositoryFactory.Find(typeof(T));

        /// <summary>实体的仓库（GetById 返回该类型的实体）</summary>
        protected TypedRepository<T> Find<T>() where T : Entity => new TypedRepository<T>(RepositoryFactory.Find(typeof(T)));

        /// <summary>同 Find&lt;T&gt;()</summary>
        protected TypedRepository<T> Repository<T>() where T : Entity => this.Find<T>();

        /// <summary>保存实体或列表</summary>
        protected virtual void Save(object entityOrList) => RepositoryFactory.Save(entityOrList);

        /// <summary>保存实体</summary>
        protected virtual void Save<T>(T entity) where T : Entity => RepositoryFactory.Save(entity);

        /// <summary>按条件更新</summary>
        protected virtual EntityUpdater<T> Update<T>() where T : Entity => DB.Update<T>();

        /// <summary>按条件删除</summary>
        protected virtual EntityDeleter<T> Delete<T>() where T : Entity => DB.Delete<T>();

        /// <summary>多语言：文本在当前语言文化下的译文（没有译文时为原文），同 <c>text.L10N()</c></summary>
        protected static string L10N(string text) => text.L10N();

        /// <summary>多语言格式化：先翻译格式串，再用参数格式化，同 <c>format.L10nFormat(args)</c></summary>
        protected static string L10nFormat(string format, params object[] args) => format.L10nFormat(args);
    }
}

namespace CYVIVO.Domain
{
    /// <summary>
    /// 只读查询的入口
    /// </summary>
    public sealed class ReadOnlyDB
    {
        /// <summary>
        /// One shared instance, handed out by DB.ReadOnly(); the class holds no state, so sharing
        /// it across callers needs no locking.
        /// </summary>
        internal static readonly ReadOnlyDB Instance = new ReadOnlyDB();
        /// <summary>
        /// The private constructor keeps Instance as the only instance.
        /// </summary>
        private ReadOnlyDB() { }

        /// <summary>实体查询</summary>
        public IEntityQueryer<T> Query<T>() where T : Entity => RepositoryFactory.Query<T>();

        /// <summary>主表使用给出的别名的实体查询</summary>
        public IEntityQueryer<T> Query<T>(string alias) where T : Entity => DB.Query<T>(alias);
    }

    /// <summary>
    /// 数据库操作的入口：查询、按条件更新与删除
    /// </summary>
    public static class DB
    {
        /// <summary>
        /// Query with no alias; the alias overload below builds the EntityQueryer directly from the
        /// entity's repository.
        /// </summary>
        public static IEntityQueryer<T> Query<T>() where T : Entity => RepositoryFactory.Query<T>();

        /// <summary>主表使用给出的别名（可为 null）的实体查询；多实体表达式中与别名同名的参数对应该表</summary>
        public static IEntityQueryer<T> Query<T>(string alias) where T : Entity => new EntityQueryer<T>(RepositoryFactory.Find(typeof(T)), alias);
        /// <summary>只读查询的入口（本平台只有一个库，只读查询与普通查询读同一个库）</summary>
        public static ReadOnlyDB ReadOnly() => ReadOnlyDB.Instance;
        /// <summary>
        /// Each call returns a new builder, because the builder keeps its SET list, conditions and
        /// parameters; use one builder per statement.
        /// </summary>
        public static EntityUpdater<T> Update<T>() where T : Entity => new EntityUpdater<T>();
        /// <summary>
        /// A new deleter per call, for the same reason as Update.
        /// </summary>
        public static EntityDeleter<T> Delete<T>() where T : Entity => new EntityDeleter<T>();
    }

    /// <summary>
    /// 按条件更新（不指定实体类型时的引用）
    /// </summary>
    public interface IEntityUpdate
    {
        /// <summary>执行，返回更新的行数</summary>
        int Execute();
    }

    /// <summary>
    /// 按条件更新实体的表
    /// </summary>
    public interface IEntityUpdate<T> : IEntityUpdate where T : Entity
    {
        /// <summary>设置列值；Set(p => p.X, null/default) 选这个重载（设为 NULL）</summary>
        [System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
        IEntityUpdate<T> Set<TProperty>(Expression<Func<T, TProperty>> property, TProperty value);
        /// <summary>
        /// The value is an expression over the same row, for example p =&gt; p.Count + 1, and is
        /// translated to SQL instead of being sent as a parameter.
        /// </summary>
        IEntityUpdate<T> Set<TProperty>(Expression<Func<T, TProperty>> property, Expression<Func<T, TProperty>> value);
        /// <summary>
        /// Adds a condition for the update; EntityUpdater ignores a null predicate.
        /// </summary>
        IEntityUpdate<T> Where(Expression<Func<T, bool>> predicate);
        /// <summary>
        /// Redeclared with new so IEntityUpdate&lt;T&gt; users see Execute on the generic
        /// interface; EntityUpdater's single public Execute satisfies both declarations.
        /// </summary>
        new int Execute();
    }

    /// <summary>
    /// 按条件更新：UPDATE ... SET ... WHERE ...
    /// </summary>
    public class EntityUpdater<T> : IEntityUpdate<T> where T : Entity
    {
        /// <summary>
        /// The query model shared by Set, Where and Execute: main table and alias, the condition,
        /// the translator and the ordered parameter list.
        /// </summary>
        private readonly SqlQuery _query = new SqlQuery(typeof(T));
        /// <summary>
        /// SET fragments such as alias.column = value, in call order; Execute copies this list, so
        /// handler columns never accumulate here.
        /// </summary>
        private readonly List<string> _sets = new List<string>();

        /// <summary>
        /// Priority 1 makes Set(p =&gt; p.X, null) bind to the plain-value overload, so a null
        /// value writes NULL.
        /// </summary>
        [System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
        public EntityUpdater<T> Set<TProperty>(Expression<Func<T, TProperty>> property, TProperty value)
        {
            var column = this.Column(property);
            // Null becomes the literal NULL; any other value, including 0 or false for value
            // types, is added as a parameter and its placeholder is written into the fragment.
            _sets.Add(column + " = " + (value == null ? "NULL" : _query.Context.AddParameter(value)));
            return this;
        }

        /// <summary>
        /// Set from an expression over the row's other columns.
        /// </summary>
        public EntityUpdater<T> Set<TProperty>(Expression<Func<T, TProperty>> property, Expression<Func<T, TProperty>> value)
        {
            var column = this.Column(property);
            // Binds the value lambda's parameter to the main table, so p.Count in p => p.Count + 1
            // is translated with the main table's alias.
            _query.Context.Bindings[value.Parameters[0]] = _query.Main;
            _sets.Add(column + " = " + _query.Translator.Value(value.Body));
            return this;
        }

        public EntityUpdater<T> Where(Expression<Func<T, bool>> predicate)
        {
            // A null predicate adds no condition.
            if (predicate != null) _query.AddWhere(predicate);
            return this;
        }

        /// <summary>
        /// Maps a property lambda to an alias-qualified, quoted column; Execute's duplicate checks
        /// compare against this exact form.
        /// </summary>
        private string Column(LambdaExpression property)
        {
            // StripConvert drops conversion nodes, so a boxed or cast member access still counts;
            // anything other than a member access, such as p => p.Name + "x", throws.
            var body = SqlTranslator.StripConvert(property.Body) as MemberExpression
                ?? throw new ArgumentException("更新的属性必须是实体属性，如 p => p.Name。");
            // Unmapped properties throw here, at Set time, before any SQL is built.
            var col = _query.Main.Table.FindColumn(body.Member.Name)
                ?? throw new InvalidOperationException("属性 " + body.Member.Name + " 没有映射到列。");
            return _query.Main.Alias + "." + DbTable.Quote(col.Name);
        }

        /// <summary>执行，返回更新的行数</summary>
        public int Execute()
        {
            // With no Set calls nothing is executed and neither OnExecuting nor OnExecuted is
            // raised; the result is 0.
            if (_sets.Count == 0) return 0;
            var repo = RepositoryFactory.Find(typeof(T));
            var args = new ExecuteArgs { Type = ExecuteType.Update, MainTable = _query.Main, Where = _query.Where };
            // Handlers get the current condition in args.Where and may replace it or fill
            // args.Columns.
            repo.DataProvider.OnExecuting(new ExecutingEventArgs(args));
            // Copies the handler's condition back before BuildWhere, so a replaced condition is
            // the one sent.
            _query.Where = args.Where;
            // Works on a copy so columns added below do not pile up in _sets if Execute runs
            // again.
            var sets = new List<string>(_sets);
            foreach (var cv in args.Columns)
            {
                // Handler columns with no property name, or a property with no mapped column, are
                // skipped silently.
                var col = cv.Property == null ? null : _query.Main.Table.FindColumn(cv.Property);
                if (col == null) continue;
                var target = _query.Main.Alias + "." + DbTable.Quote(col.Name);
                // A column already set explicitly keeps its value; the check compares the full
                // alias-qualified column text followed by a space.
                if (sets.Any(s => s.StartsWith(target + " "))) continue;
                // A LiteralNode value is inserted as raw SQL text, null as NULL, anything else as
                // a parameter.
                sets.Add(target + " = " + (cv.Value is LiteralNode lit ? lit.Sql : cv.Value == null ? "NULL" : _query.Context.AddParameter(cv.Value)));
            }
            var table = _query.Main.Table;
            // For DataEntity types the update-by and update-date columns are filled automatically
            // unless Set or a handler already assigned them.
            if (typeof(DataEntity).IsAssignableFrom(typeof(T)))
            {
                var ub = table.FindColumn(DataEntity.UpdateByProperty);
                var ud = table.FindColumn(DataEntity.UpdateDateProperty);
                if (ub != null && !sets.Any(s => s.StartsWith(_query.Main.Alias + "." + DbTable.Quote(ub.Name) + " ")))
                    sets.Add(_query.Main.Alias + "." + DbTable.Quote(ub.Name) + " = " + _query.Context.AddParameter(AppRuntime.IdentityId));
                if (ud != null && !sets.Any(s => s.StartsWith(_query.Main.Alias + "." + DbTable.Quote(ud.Name) + " ")))
                    sets.Add(_query.Main.Alias + "." + DbTable.Quote(ud.Name) + " = " + _query.Context.AddParameter(DateTime.Now));
            }
            // BuildFrom's text starts with " FROM "; that prefix is cut so the table part can
            // follow UPDATE.
            var from = _query.BuildFrom().Substring(" FROM ".Length);
            var where = _query.BuildWhere();
            // The condition text is appended as BuildWhere returns it, with no separator added
            // here.
            var sql = "UPDATE " + from + " SET " + string.Join(", ", sets) + where;
            // A new connection is opened and disposed for each Execute; parameters are bound in
            // the order they were added, named p0, p1 and so on.
            using (var db = DbAccesserFactory.Create(repo.DbSetting))
                args.RowsAffected = db.ExecuteNonQuery(sql, _query.Context.Parameters.Select((v, i) => db.ParameterFactory.CreateParameter("p" + i, v)).ToArray());
            // The SQL is recorded only after a successful run; if ExecuteNonQuery throws,
            // OnExecuted is not raised.
            args.Sql = FormattedSql.FromCommand(sql, _query.Context.Parameters);
            repo.DataProvider.OnExecuted(new ExecutedEventArgs(args));
            return args.RowsAffected;
        }

        /// <summary>
        /// Explicit interface members forward to the public methods, so chains keep the concrete
        /// return type when called on the class.
        /// </summary>
        IEntityUpdate<T> IEntityUpdate<T>.Set<TProperty>(Expression<Func<T, TProperty>> property, TProperty value) => this.Set(property, value);
        IEntityUpdate<T> IEntityUpdate<T>.Set<TProperty>(Expression<Func<T, TProperty>> property, Expression<Func<T, TProperty>> value) => this.Set(property, value);
        IEntityUpdate<T> IEntityUpdate<T>.Where(Expression<Func<T, bool>> predicate) => this.Where(predicate);
    }

    /// <summary>
    /// 按条件删除：启用伪删除的表只设置 IS_PHANTOM
    /// </summary>
    public class EntityDeleter<T> : IEntityDeleter<T> where T : Entity
    {
        /// <summary>
        /// Holds the main table, condition and parameters that Where fills and Execute reads.
        /// </summary>
        private readonly SqlQuery _query = new SqlQuery(typeof(T));

        public EntityDeleter<T> Where(Expression<Func<T, bool>> predicate)
        {
            // A null predicate adds no condition.
            if (predicate != null) _query.AddWhere(predicate);
            return this;
        }

        /// <summary>
        /// Forwards to the public Where so interface chains work too.
        /// </summary>
        IEntityDeleter<T> IEntityDeleter<T>.Where(Expression<Func<T, bool>> predicate) => this.Where(predicate);

        /// <summary>执行，返回删除的行数</summary>
        public int Execute()
        {
            var repo = RepositoryFactory.Find(typeof(T));
            var args = new ExecuteArgs { Type = ExecuteType.Delete, MainTable = _query.Main, Where = _query.Where };
            // Handlers may replace the condition; unlike the updater, args.Columns is not read for
            // deletes.
            repo.DataProvider.OnExecuting(new ExecutingEventArgs(args));
            _query.Where = args.Where;
            var table = _query.Main.Table;
            var from = _query.BuildFrom().Substring(" FROM ".Length);
            var where = _query.BuildWhere();
            string sql;
            // Tables with a phantom column are soft-deleted: matching rows get that column set to
            // 1 and stay in the table. This path does not touch the update-by or update-date
            // columns.
            if (table.PhantomColumn != null)
                sql = "UPDATE " + from + " SET " + _query.Main.Alias + "." + DbTable.Quote(table.PhantomColumn.Name) + " = 1" + where;
            else
                sql = "DELETE " + _query.Main.Alias + " FROM " + from + where;
            // Same execution path as EntityUpdater.Execute: a new connection, and parameters named
            // p0, p1 and so on in the order they were added.
            using (var db = DbAccesserFactory.Create(repo.DbSetting))
                args.RowsAffected = db.ExecuteNonQuery(sql, _query.Context.Parameters.Select((v, i) => db.ParameterFactory.CreateParameter("p" + i, v)).ToArray());
            args.Sql = FormattedSql.FromCommand(sql, _query.Context.Parameters);
            repo.DataProvider.OnExecuted(new ExecutedEventArgs(args));
            // For soft deletes this is the number of rows marked, not removed.
            return args.RowsAffected;
        }
    }

    /// <summary>
    /// 按条件删除
    /// </summary>
    public interface IEntityDeleter<T> where T : Entity
    {
        /// <summary>
        /// Implemented by EntityDeleter, whose Where ignores a null predicate.
        /// </summary>
        IEntityDeleter<T> Where(Expression<Func<T, bool>> predicate);
        /// <summary>
        /// Returns the affected row count; for soft-deleted tables, rows marked rather than
        /// removed.
        /// </summary>
        int Execute();
    }

    /// <summary>
    /// 查询条件的基类：分页、排序，Fetch 执行查询
    /// </summary>
    [Serializable]
    public abstract class Criteria : Entity
    {
        /// <summary>服务容器</summary>
        protected static CYVIVO.Services.ServiceContainer Service => AppRuntime.Service;

        /// <summary>分页信息（默认不分页）</summary>
        public PagingInfo PagingInfo { get; set; } = new PagingInfo(1, int.MaxValue, false);

        /// <summary>排序信息</summary>
        public List<OrderInfo> OrderInfoList { get; set; } = new List<OrderInfo>();

        /// <summary>服务容器（同 Service）</summary>
        protected static CYVIVO.Services.ServiceContainer ServiceResolver => AppRuntime.Service;

        /// <summary>从服务容器解析服务或控制器（条件对象的 Fetch 常用它取控制器执行查询）</summary>
        protected static T Resolve<T>() => AppRuntime.Service.Resolve<T>();

        /// <summary>从服务容器解析服务或控制器（同 Resolve）</summary>
        protected static T R<T>() => AppRuntime.Service.Resolve<T>();

        /// <summary>执行查询</summary>
        protected virtual EntityList Fetch() => null;

        /// <summary>执行查询（同 Fetch）</summary>
        public virtual EntityList GetList() => this.Fetch();
    }

    /// <summary>
    /// 查询实体 <typeparamref name="T"/> 的条件
    /// </summary>
    [Serializable]
    public abstract class Criteria<T> : Criteria where T : Entity
    {
    }
}
