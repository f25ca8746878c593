/*
 * Defines repositories that load entities through EntityLoader, using SqlQuery filters built from
 * keys, parent references or CommonQueryCriteria. Every loaded entity is marked saved so it starts
 * clean. Saves go to EntitySaver, which calls back into the overridable Insert, Update and Delete.
 * Each repository lazily creates a data provider named by [DataProvider], or an RdbDataProvider by
 * default, and the provider decides the database setting. Static provider events let handlers
 * observe queries, writes and submissions of every repository. Generic subclasses fix the entity
 * type, and the self-typed variant exposes a static Instance taken from RepositoryFactory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CYVIVO.Data;
using CYVIVO.Domain.ORM;
using CYVIVO.Domain.Query;
using CYVIVO.MetaModel;

namespace CYVIVO.Domain
{
    /// <summary>
    /// 实体仓库
    /// </summary>
    public interface IRepository
    {
        /// <summary>实体类型</summary>
        Type EntityType { get; }
        /// <summary>实体的映射元数据</summary>
        EntityMeta EntityMeta { get; }
        /// <summary>数据库设置</summary>
        DbSetting DbSetting { get; }
        /// <summary>按主键取实体</summary>
        Entity GetById(object id, EagerLoadOptions eagerLoad = null);
        /// <summary>取所有实体</summary>
        EntityList GetAll(PagingInfo paging = null, EagerLoadOptions eagerLoad = null);
        /// <summary>保存实体或列表，返回所保存的</summary>
        object Save(object entityOrList);
        /// <summary>数据库的当前时间</summary>
        DateTime GetDbTime();
    }

    /// <summary>
    /// 仓库的基类
    /// </summary>
    public abstract class RepositoryBase
    {
        /// <summary>实体类型</summary>
        public abstract Type EntityType { get; }

        /// <summary>实体的映射元数据</summary>
        public EntityMeta EntityMeta => EntityConfig.GetMeta(this.EntityType);
    }

    /// <summary>
    /// 实体仓库：通过数据提供程序（由 [DataProvider] 指定）读写实体。
    /// 非泛型的仓库按类名（实体名 + Repository）对应实体类型。
    /// </summary>
    public abstract class EntityRepository : RepositoryBase, IRepository
    {
        /// <summary>
        /// Built on first access of DataProvider and then reused for the repository's lifetime.
        /// </summary>
        private RepositoryDataProvider _dataProvider;
        /// <summary>
        /// Entity type resolved from the repository's class name on first use. Generic subclasses
        /// override EntityType and never read this field.
        /// </summary>
        internal Type _entityType;

        /// <summary>实体 <typeparamref name="T"/> 的查询（在其仓库上）</summary>
        public static IEntityQueryer<T> Find<T>() where T : Entity => new EntityQueryer<T>(RepositoryFactory.Find(typeof(T)));

        /// <summary>实体类型</summary>
        public override Type EntityType => _entityType ?? (_entityType = RepositoryFactory.ConventionEntityType(this.GetType()));

        /// <summary>映射的表</summary>
        public ORM.DbTable TableInfo => ORM.DbTable.For(this.EntityType);

        /// <summary>数据提供程序</summary>
        public RepositoryDataProvider DataProvider
        {
            get
            {
                // Creation passes nonPublic true, so the provider type may have a non-public
                // parameterless constructor. The instance is linked back to this repository before
                // it is cached.
                if (_dataProvider == null)
                {
                    var attr = this.GetType().GetCustomAttribute<DataProviderAttribute>(true);
                    var provider = attr?.DataProviderType != null
                        ? (RepositoryDataProvider)Activator.CreateInstance(attr.DataProviderType, true)
                        : new RdbDataProvider();
                    provider.Repository = this;
                    _dataProvider = provider;
                }
                return _dataProvider;
            }
        }

        /// <summary>仓库上的查询（视图映射用：Alias 给出别名，UnionAll 合并另一个仓库的查询）</summary>
        public RepositoryQuery Query => new RepositoryQuery(this);

        /// <summary>数据库设置</summary>
        public DbSetting DbSetting => (this.DataProvider as RdbDataProvider)?.DbSetting ?? DbSetting.FindOrCreate(DbSetting.DefaultName);

        /// <summary>按主键取实体</summary>
        public virtual Entity GetById(object id, EagerLoadOptions eagerLoad = null)
        {
            // A null id, or a type without a mapped primary key, returns null instead of throwing.
            if (id == null) return null;
            var table = this.TableInfo;
            if (table?.PrimaryKey == null) return null;
            var query = new SqlQuery(this.EntityType);
            // The key is bound as a query parameter on the main table alias. At most one row is
            // loaded, and MarkSaved clears its change state.
            query.AddWhereSql(query.Main.Alias + "." + ORM.DbTable.Quote(table.PrimaryKey.Name) + " = " + query.Context.AddParameter(id));
            var e = EntityLoader.Load(this, query, null, eagerLoad, 1).FirstOrDefault();
            e?.MarkSaved();
            return e;
        }

        /// <summary>
        /// 按一组主键取实体（分批 IN 查询；空值与重复的主键忽略，找不到的主键不出现在结果中）
        /// </summary>
        public virtual EntityList GetByIdList(params object[] ids)
        {
            var list = EntityList.CreateList(this.EntityType);
            var table = this.TableInfo;
            // Null or empty input, or a table without a primary key, returns an empty list rather
            // than throwing.
            if (ids == null || ids.Length == 0 || table?.PrimaryKey == null) return list;
            var keyType = ORM.PropertyKinds.KeyType(this.EntityType);
            // Nulls and blank strings are dropped. The rest are converted to the key type before
            // Distinct, so with a double key type "5" and 5 both become 5.0 and are queried once.
            var keys = ids.Where(id => id != null && !(id is string s && string.IsNullOrWhiteSpace(s)))
                .Select(id => ConvertKey(id, keyType)).Distinct().ToList();
            // DataProcessEx.Split cuts the keys into batches, each loaded by its own IN query, and
            // the results are appended batch by batch.
            foreach (var batch in DataProcessEx.Split(keys))
            {
                var query = new SqlQuery(this.EntityType);
                query.AddWhereSql(query.Main.Alias + "." + ORM.DbTable.Quote(table.PrimaryKey.Name) + " IN (" + string.Join(", ", batch.Select(query.Context.AddParameter)) + ")");
                foreach (var e in EntityLoader.Load(this, query, null, null, null)) list.Add(e);
            }
            foreach (var e in list.Cast<Entity>()) e.MarkSaved();
            // TotalCount equals the number of rows found, which can be fewer than the ids passed
            // in.
            list.TotalCount = list.Count;
            return list;
        }

        /// <summary>
        /// 按查询结构（QueryFactory.Query 创建）取第一个实体；没有时为 null
        /// </summary>
        public virtual Entity QueryFirst(IQuery query)
        {
            if (query == null) throw new ArgumentNullException(nameof(query));
            // Only SqlQuery instances are accepted; any other IQuery implementation throws
            // ArgumentException.
            var sql = query as SqlQuery ?? throw new ArgumentException("查询须由 QueryFactory 或实体查询创建。", nameof(query));
            var e = EntityLoader.Load(this, sql, null, null, 1).FirstOrDefault();
            e?.MarkSaved();
            return e;
        }

        private static object ConvertKey(object id, Type keyType)
        {
            // Ids already of the key type, or a null key type, pass through unchanged.
            if (keyType == null || id.GetType() == keyType) return id;
            try
            {
                // Guid keys are parsed from the id's text. Other types use invariant-culture
                // ChangeType, so "1.5" converts the same under any current culture.
                if (keyType == typeof(Guid)) return id is Guid ? id : Guid.Parse(id.ToString());
                return Convert.ChangeType(id, keyType, System.Globalization.CultureInfo.InvariantCulture);
            }
            catch (Exception ex) when (ex is FormatException || ex is InvalidCastException || ex is OverflowException)
            {
                // Parse, cast and overflow failures are rethrown as ArgumentException naming the
                // id and target type; other exceptions propagate as they are.
                throw new ArgumentException("主键 " + id + " 不能转换为 " + keyType.Name + "。", ex);
            }
        }

        /// <summary>取所有实体</summary>
        public virtual EntityList GetAll(PagingInfo paging = null, EagerLoadOptions eagerLoad = null)
        {
            var list = EntityList.CreateList(this.EntityType);
            foreach (var e in EntityLoader.Load(this, new SqlQuery(this.EntityType), paging, eagerLoad, null)) list.Add(e);
            foreach (var e in list.Cast<Entity>()) e.MarkSaved();
            // Without paging the total is the loaded count. With paging it is read from
            // paging.TotalCount after loading.
            list.SetTotalCount(PagingInfo.IsNullOrEmpty(paging) ? list.Count : paging.TotalCount);
            return list;
        }

        /// <summary>取父实体的子实体</summary>
        public virtual EntityList GetByParentId(object parentId, PagingInfo paging = null, EagerLoadOptions eagerLoad = null)
        {
            var list = EntityList.CreateList(this.EntityType);
            // 父引用：父实体的列表属性所对应的引用（同子列表的加载），不是第一个父引用（如树的上级 TreePId）
            var parentProp = ManagedProperty.ManagedPropertyRepository.GetProperties(this.EntityType).OfType<IRefIdProperty>().FirstOrDefault(p => p.RefEntityType != null &&
                ManagedProperty.ManagedPropertyRepository.GetProperties(p.RefEntityType).OfType<IListProperty>().Any(lp => lp.ItemType.IsAssignableFrom(this.EntityType) && EntityLoader.ParentRefOf(this.EntityType, p.RefEntityType) == p));
            // If no reference property links this type to a parent's list, the result is an empty
            // list, not an error. Unlike GetAll, this method sets no total count.
            if (parentProp == null) return list;
            var query = new SqlQuery(this.EntityType);
            var col = this.TableInfo.FindColumn(parentProp);
            // The parent id is bound as a parameter against the column mapped for the parent
            // reference.
            query.AddWhereSql(query.Main.Alias + "." + ORM.DbTable.Quote(col.Name) + " = " + query.Context.AddParameter(parentId));
            foreach (var e in EntityLoader.Load(this, query, paging, eagerLoad, null)) list.Add(e);
            foreach (var e in list.Cast<Entity>()) e.MarkSaved();
            return list;
        }

        /// <summary>按通用条件查询</summary>
        public virtual EntityList GetBy(CommonQueryCriteria criteria, EagerLoadOptions eagerLoad = null)
        {
            // Criteria, paging and ordering all go into one query, and the total count follows the
            // same rule as GetAll.
            var query = CriteriaQuery(criteria);
            var list = EntityList.CreateList(this.EntityType);
            foreach (var e in EntityLoader.Load(this, query, criteria?.PagingInfo, eagerLoad, null)) list.Add(e);
            foreach (var e in list.Cast<Entity>()) e.MarkSaved();
            list.SetTotalCount(PagingInfo.IsNullOrEmpty(criteria?.PagingInfo) ? list.Count : criteria.PagingInfo.TotalCount);
            return list;
        }

        /// <summary>按通用条件查询第一个实体</summary>
        public virtual Entity GetFirstBy(CommonQueryCriteria criteria, EagerLoadOptions eagerLoad = null)
        {
            // Same filter as GetBy, but only one row is loaded and no paging is applied.
            var e = EntityLoader.Load(this, CriteriaQuery(criteria), null, eagerLoad, 1).FirstOrDefault();
            e?.MarkSaved();
            return e;
        }

        /// <summary>按通用条件统计</summary>
        public virtual int CountBy(CommonQueryCriteria criteria) => EntityLoader.Count(this, CriteriaQuery(criteria));

        /// <summary>
        /// Each criterion becomes one WHERE fragment, and the fragments are added to the query in
        /// order. Non-null values are bound as parameters, while column expressions come from the
        /// query's translator.
        /// </summary>
        private SqlQuery CriteriaQuery(CommonQueryCriteria criteria)
        {
            var query = new SqlQuery(this.EntityType);
            if (criteria == null) return query;
            foreach (var m in criteria)
            {
                var column = query.Translator.ColumnOf(query.Main, m.Property.Name);
                var v = m.Value;
                string sql;
                switch (m.Operator)
                {
                    // The pattern operators build wildcards around the parameter with CONCAT.
                    // Example: Contains with "ab" matches any value containing ab.
                    case BinaryOp.Contains: sql = column + " LIKE CONCAT('%', " + query.Context.AddParameter(v) + ", '%')"; break;
                    case BinaryOp.StartsWith: sql = column + " LIKE CONCAT(" + query.Context.AddParameter(v) + ", '%')"; break;
                    case BinaryOp.EndsWith: sql = column + " LIKE CONCAT('%', " + query.Context.AddParameter(v) + ")"; break;
                    case BinaryOp.In:
                    case BinaryOp.NotIn:
                        {
                            // Null items are dropped. An empty or non-enumerable value gives 1=0
                            // for In (no rows) or 1=1 for NotIn (no restriction), instead of an
                            // empty IN ().
                            var values = (v as System.Collections.IEnumerable)?.Cast<object>().Where(x => x != null).ToList() ?? new List<object>();
                            sql = values.Count == 0 ? (m.Operator == BinaryOp.In ? "1=0" : "1=1")
                                : column + (m.Operator == BinaryOp.In ? " IN (" : " NOT IN (") + string.Join(", ", values.Select(query.Context.AddParameter)) + ")";
                            break;
                        }
                    default:
                        {
                            // A null value turns NotEqual into IS NOT NULL and every other
                            // operator, including Greater or Less, into IS NULL.
                            if (v == null) { sql = column + (m.Operator == BinaryOp.NotEqual ? " IS NOT NULL" : " IS NULL"); break; }
                            // Any operator not listed, equality included, maps to =.
                            var op = m.Operator switch
                            {
                                BinaryOp.NotEqual => "<>",
                                BinaryOp.Greater => ">",
                                BinaryOp.GreaterEqual => ">=",
                                BinaryOp.Less => "<",
                                BinaryOp.LessEqual => "<=",
                                _ => "="
                            };
                            sql = column + " " + op + " " + query.Context.AddParameter(v);
                            break;
                        }
                }
                query.AddWhereSql(sql);
            }
            // A null OrderInfoList means no ordering, and entries without a property name are
            // skipped.
            foreach (var o in criteria.OrderInfoList ?? new List<OrderInfo>())
                if (!string.IsNullOrEmpty(o.Property)) query.AddOrderBy(o.Property, o.SortOrder);
            return query;
        }

        /// <summary>行数</summary>
        public virtual int CountAll() => EntityLoader.Count(this, new SqlQuery(this.EntityType));

        /// <summary>新建实体</summary>
        public virtual Entity New() => (Entity)Activator.CreateInstance(this.EntityType, true);

        /// <summary>新建空列表</summary>
        public virtual EntityList NewList() => EntityList.CreateList(this.EntityType);

        /// <summary>保存实体或列表，返回所保存的（桌面客户端经数据门户取回服务器保存后的实体）</summary>
        public virtual object Save(object entityOrList) { EntitySaver.Save(entityOrList, true); return entityOrList; }

        /// <summary>插入一个新实体的行</summary>
        protected virtual void Insert(Entity entity) => EntitySaver.InsertRow(entity, this);

        /// <summary>更新一个实体的行</summary>
        protected virtual void Update(Entity entity) => EntitySaver.UpdateRow(entity, this);

        /// <summary>删除一个实体的行（启用伪删除时只标记）</summary>
        protected virtual void Delete(Entity entity) => EntitySaver.DeleteRow(entity, this);

        /// <summary>
        /// These internal wrappers let EntitySaver reach the protected virtual methods. A subclass
        /// can then change how a row is written, while EntitySaver keeps event order and the
        /// transaction.
        /// </summary>
        internal void DoInsert(Entity entity) => this.Insert(entity);
        internal void DoUpdate(Entity entity) => this.Update(entity);
        internal void DoDelete(Entity entity) => this.Delete(entity);

        /// <summary>数据库的当前时间</summary>
        public virtual DateTime GetDbTime()
        {
            // NOW(3) reads the database clock to millisecond precision, so the value doesn't
            // depend on the application server's clock.
            using (var db = DbAccesserFactory.Create(this.DbSetting))
                return Convert.ToDateTime(db.ExecuteScalar("SELECT NOW(3)"));
        }

        /// <summary>
        /// 取序列下一个值的 SQL 表达式（序列 SEQ_表名_名称，不存在时建立）
        /// </summary>
        public virtual string GetNextSeqSql(string name)
        {
            // Example: table BILL and name code give SEQ_BILL_CODE. Names are upper-cased, and
            // longer ones are cut to 64 characters.
            var table = this.TableInfo?.Name ?? this.EntityType.Name;
            var seq = ("SEQ_" + table + "_" + name).ToUpperInvariant();
            if (seq.Length > 64) seq = seq.Substring(0, 64);
            // TryAdd succeeds once per connection string and sequence name, so only the first call
            // in the process runs CREATE. It uses its own connection, outside any current
            // transaction.
            if (_sequences.TryAdd(this.DbSetting.ConnectionString + "|" + seq, true))
            {
                // 建序列会隐式提交事务，因此用独立的连接执行
                using (var conn = new MySqlConnector.MySqlConnection(this.DbSetting.ConnectionString))
                {
                    conn.Open();
                    using (var cmd = conn.CreateCommand())
                    {
                        cmd.CommandText = "CREATE SEQUENCE IF NOT EXISTS " + ORM.DbTable.Quote(seq);
                        cmd.ExecuteNonQuery();
                    }
                }
            }
            // The result is an SQL expression to embed in a statement, not a number; each
            // evaluation advances the sequence.
            return "NEXTVAL(" + ORM.DbTable.Quote(seq) + ")";
        }

        /// <summary>
        /// Connection-string and sequence-name pairs already created in this process.
        /// </summary>
        private static readonly System.Collections.Concurrent.ConcurrentDictionary<string, bool> _sequences = new System.Collections.Concurrent.ConcurrentDictionary<string, bool>();

        /// <summary>是否用雪花算法生成主键（本平台用数据库序列，为 false）</summary>
        public virtual bool UseSnowflake => false;

        /// <summary>生成一个新的主键</summary>
        public virtual double GetDoubleKeyNextId() => IdGenerator.Next(this.EntityType);

        /// <summary>生成多个新的主键</summary>
        public virtual double[] BatchGetDoubleKeyNextId(int count) => Enumerable.Range(0, count).Select(i => IdGenerator.Next(this.EntityType)).ToArray();

        /// <summary>
        /// Example: a repository class BillRepository for entity Bill prints as
        /// BillRepository&lt;Bill&gt;.
        /// </summary>
        public override string ToString() => this.GetType().Name + "<" + this.EntityType.Name + ">";
    }

    /// <summary>
    /// 实体 <typeparamref name="T"/> 的仓库
    /// </summary>
    public class EntityRepository<T> : EntityRepository where T : Entity
    {
        public EntityRepository() { }

        /// <summary>
        /// Fixing the type here bypasses the class-name convention used by the non-generic base.
        /// </summary>
        public override Type EntityType => typeof(T);

        /// <summary>实体查询</summary>
        public virtual IEntityQueryer<T> Query() => new EntityQueryer<T>(this);
    }

    /// <summary>
    /// 实体 <typeparamref name="TEntity"/> 的仓库，<typeparamref name="TRepository"/> 为仓库自身的类型
    /// </summary>
    public class EntityRepository<TRepository, TEntity> : EntityRepository<TEntity>
        where TRepository : EntityRepository<TRepository, TEntity>
        where TEntity : Entity
    {
        /// <summary>仓库实例</summary>
        public static TRepository Instance => (TRepository)RepositoryFactory.Find(typeof(TEntity));
    }

    /// <summary>
    /// 按实体类型使用的仓库：读取的实体为 <typeparamref name="T"/>
    /// </summary>
    public sealed class TypedRepository<T> where T : Entity
    {
        internal TypedRepository(EntityRepository repository) { this.Repository = repository; }

        /// <summary>实体的仓库</summary>
        public EntityRepository Repository { get; }

        /// <summary>
        /// The result is cast to T, so a repository for another entity type throws
        /// InvalidCastException; a null result stays null.
        /// </summary>
        public T GetById(object id, EagerLoadOptions eagerLoad = null) => (T)this.Repository.GetById(id, eagerLoad);
        public DateTime GetDbTime() => this.Repository.GetDbTime();
        /// <summary>
        /// Discards the object the repository returns, so callers keep their own reference.
        /// </summary>
        public void Save(object entityOrList) => this.Repository.Save(entityOrList);
    }

    /// <summary>
    /// 指定仓库使用的数据提供程序
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public class DataProviderAttribute : Attribute
    {
        /// <summary>
        /// EntityRepository.DataProvider instantiates this type and casts it to
        /// RepositoryDataProvider, so it must derive from that class and have a parameterless
        /// constructor.
        /// </summary>
        public DataProviderAttribute(Type dataProviderType)
        {
            this.DataProviderType = dataProviderType;
        }

        public Type DataProviderType { get; }
    }

    /// <summary>
    /// 仓库的数据提供程序：查询前触发 Querying，可改变查询
    /// </summary>
    public abstract class RepositoryDataProvider
    {
        /// <summary>查询前（所有提供程序）</summary>
        public static event EventHandler<QueryingEventArgs> Querying;

        /// <summary>插入一个实体前</summary>
        public static event EventHandler<EntityCUDEventArgs> Inserting;

        /// <summary>更新一个实体前</summary>
        public static event EventHandler<EntityCUDEventArgs> Updating;

        /// <summary>删除一个实体前</summary>
        public static event EventHandler<EntityCUDEventArgs> Deleting;

        /// <summary>提交（新增、修改、删除）一个实体前</summary>
        public static event EventHandler<EntitySubmittingEventArgs> Submitting;

        /// <summary>提交一个实体后（同一事务内）</summary>
        public static event EventHandler<EntitySubmittedEventArgs> Submitted;

        /// <summary>按条件更新或删除前：可追加条件与更新的列</summary>
        public static event EventHandler<ExecutingEventArgs> Executing;

        /// <summary>按条件更新或删除后</summary>
        public static event EventHandler<ExecutedEventArgs> Executed;

        /// <summary>批量插入后</summary>
        public static event EventHandler<BatchInsertedEventArgs> BatchInserted;

        /// <summary>所属的仓库</summary>
        public EntityRepository Repository { get; internal set; }

        /// <summary>
        /// The events are static, so one subscription sees operations of every repository; the
        /// sender is the provider, whose Repository tells them apart. Each On method only raises
        /// its event and does nothing when there are no subscribers.
        /// </summary>
        internal void OnQuerying(QueryingEventArgs e) => Querying?.Invoke(this, e);
        internal void OnInserting(Entity entity) => Inserting?.Invoke(this, new EntityCUDEventArgs(entity));
        internal void OnUpdating(Entity entity) => Updating?.Invoke(this, new EntityCUDEventArgs(entity));
        internal void OnDeleting(Entity entity) => Deleting?.Invoke(this, new EntityCUDEventArgs(entity));
        internal void OnSubmitting(EntitySubmittingEventArgs e) => Submitting?.Invoke(this, e);
        internal void OnSubmitted(EntitySubmittedEventArgs e) => Submitted?.Invoke(this, e);
        internal void OnExecuting(ExecutingEventArgs e) => Executing?.Invoke(this, e);
        internal void OnExecuted(ExecutedEventArgs e) => Executed?.Invoke(this, e);
        internal void OnBatchInserted(BatchInsertedEventArgs e) => BatchInserted?.Invoke(this, e);
    }

    /// <summary>
    /// 插入、更新、删除一个实体的事件参数
    /// </summary>
    public class EntityCUDEventArgs : EventArgs
    {
        public EntityCUDEventArgs(Entity entity) { this.Entity = entity; }
        public Entity Entity { get; }
    }

    /// <summary>
    /// 按条件执行的类型
    /// </summary>
    public enum ExecuteType
    {
        [CYVIVO.ObjectModel.Label("批量更新")]
        Update,
        [CYVIVO.ObjectModel.Label("批量删除")]
        Delete,
    }

    /// <summary>
    /// 按条件更新或删除的参数
    /// </summary>
    public class ExecuteArgs
    {
        /// <summary>执行的类型</summary>
        public ExecuteType Type { get; internal set; }
        /// <summary>主表</summary>
        public ITableSource MainTable { get; internal set; }
        /// <summary>条件</summary>
        public IConstraint Where { get; set; }
        /// <summary>更新的列（可追加）</summary>
        public IList<ColumnValue> Columns { get; } = new List<ColumnValue>();
        /// <summary>执行的 SQL 与参数值（执行后）</summary>
        public CYVIVO.Data.FormattedSql Sql { get; internal set; }
        /// <summary>影响的行数（执行后）</summary>
        public int RowsAffected { get; internal set; }
    }

    /// <summary>按条件更新或删除前的事件参数</summary>
    public class ExecutingEventArgs : EventArgs
    {
        public ExecutingEventArgs(ExecuteArgs args) { this.Args = args; }
        public ExecuteArgs Args { get; }
    }

    /// <summary>按条件更新或删除后的事件参数</summary>
    public class ExecutedEventArgs : EventArgs
    {
        public ExecutedEventArgs(ExecuteArgs args) { this.Args = args; }
        public ExecuteArgs Args { get; }
        /// <summary>受影响的行数（同 Args.RowsAffected）</summary>
        public int RowAffected => this.Args?.RowsAffected ?? 0;
    }

    /// <summary>批量插入后的事件参数</summary>
    public class BatchInsertedEventArgs : EventArgs
    {
        public BatchInsertedEventArgs(EntityList entityList) { this.EntityList = entityList; }
        public EntityList EntityList { get; }
    }

    /// <summary>
    /// 查询的用途
    /// </summary>
    public enum FetchType
    {
        /// <summary>查询列表</summary>
        Query,
        /// <summary>加载（按主键、预加载）</summary>
        Load,
        /// <summary>统计行数</summary>
        Count,
        /// <summary>投影</summary>
        Select,
    }

    /// <summary>
    /// 查询的参数
    /// </summary>
    public class QueryArgs
    {
        /// <summary>查询结构</summary>
        public IQuery Query { get; internal set; }
        /// <summary>分页</summary>
        public PagingInfo PagingInfo { get; internal set; }
        /// <summary>预加载选项</summary>
        public EagerLoadOptions EagerLoadOptions { get; internal set; }
        /// <summary>实体类型</summary>
        public Type EntityType { get; internal set; }
        /// <summary>查询的用途</summary>
        public FetchType FetchType { get; internal set; } = FetchType.Query;
        /// <summary>主表</summary>
        public ITableSource MainTable => this.Query?.MainTable;
    }

    /// <summary>
    /// 查询前事件的参数
    /// </summary>
    public class QueryingEventArgs : EventArgs
    {
        public QueryingEventArgs(QueryArgs args) { this.Args = args; }
        public QueryArgs Args { get; }
    }
}

namespace CYVIVO.Domain.ORM
{
    /// <summary>
    /// 关系数据库的数据提供程序：按连接名找数据库
    /// </summary>
    public class RdbDataProvider : RepositoryDataProvider
    {
        /// <summary>
        /// 明细表列名的前缀
        /// </summary>
        public const string DtlColumnPrefix = "";

        /// <summary>
        /// 连接字符串的名称
        /// </summary>
        protected virtual string ConnectionStringSettingName => DbSetting.DefaultName;

        /// <summary>数据库设置</summary>
        public DbSetting DbSetting => DbSetting.FindOrCreate(this.ConnectionStringSettingName);

        /// <summary>连接名</summary>
        public string DbSettingName => this.ConnectionStringSettingName;

        /// <summary>仓库的关系数据库提供程序</summary>
        public static RdbDataProvider Get(IRepository repository)
        {
            // A repository whose provider isn't relational gets a fresh RdbDataProvider bound to
            // it, which uses the default connection name. A non-EntityRepository implementation
            // gets an unbound one.
            if (repository is EntityRepository r) return r.DataProvider as RdbDataProvider ?? new RdbDataProvider { Repository = r };
            return new RdbDataProvider();
        }
    }
}
