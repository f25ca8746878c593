/*
 * Gathers small extensions and helpers around entities and their queryers. Most are thin adapters:
 * they forward to RepositoryFactory, DB, RF or the queryer's own methods, or build
 * EagerLoadOptions and CloneOptions. The larger pieces build LINQ expression trees at run time.
 * QueryScope and ScopeCondition compose OR-joined branches over one shared parameter, Filter turns
 * a child-list condition into a list of parent ids, EntityJoinQuery swaps lambda parameters to
 * query from the T2 side, and RawSqlCondition adds raw text to a SqlQuery's WHERE. Entity also
 * gets a lazily created, non-serialized LocalContext for per-process values.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using CYVIVO.Domain.Query;
using CYVIVO.Logging;
using CYVIVO.ManagedProperty;
using CYVIVO.Services;
using Microsoft.Extensions.Configuration;
using Newtonsoft.Json;

namespace CYVIVO.Domain
{
    /// <summary>
    /// 核心对象：实体与查询结果对象的公共标识
    /// </summary>
    public interface ICoreObject
    {
    }

    public abstract partial class Entity : ICoreObject
    {
    }

    public partial interface ISelectQueryer<TResult>
    {
        /// <summary>
        /// 把投影的行读成 <typeparamref name="TOut"/>（按列名对应属性）；TBase 为结果对象的基类型
        /// </summary>
        System.Collections.Generic.List<TOut> ToList<TBase, TOut>();
    }

    internal partial class SelectQueryer<TResult>
    {
        /// <summary>
        /// Forwards to the one-type-argument ToList&lt;TOut&gt;; TBase does not affect the result.
        /// </summary>
        public System.Collections.Generic.List<TOut> ToList<TBase, TOut>() => this.ToList<TOut>();
    }

    /// <summary>
    /// 查询条件上的托管属性（与一般属性相同地读写）
    /// </summary>
    public class QueryPropertyDefinition<T> : Property<T>
    {
        /// <summary>
        /// Internal, so criteria properties are created only through QP&lt;TEntity&gt;.Register,
        /// which also registers them.
        /// </summary>
        internal QueryPropertyDefinition(Type ownerType, string name) : base(ownerType, ownerType, name, null, false) { }
    }

    /// <summary>
    /// 注册查询条件属性：public static readonly QueryPropertyDefinition&lt;T&gt; XProperty = QP&lt;C&gt;.Register(e => e.X);
    /// </summary>
    public static class QP<TEntity>
    {
        public static QueryPropertyDefinition<TProperty> Register<TProperty>(Expression<Func<TEntity, TProperty>> propertyExp)
        {
            // Unwraps casts and other unary nodes, so e => (object)e.Age still yields the member
            // Age. Only the outermost member name is kept, so e => e.Owner.Name registers "Name"
            // on TEntity.
            var body = propertyExp.Body;
            while (body is UnaryExpression) body = ((UnaryExpression)body).Operand;
            var member = body as MemberExpression;
            // Anything other than a member access after unwrapping, such as a method call or a
            // constant, is rejected with ArgumentException.
            if (member == null) throw new ArgumentException("属性表达式必须是成员访问，如 e => e.Name。");
            var property = new QueryPropertyDefinition<TProperty>(typeof(TEntity), member.Member.Name);
            // The new definition is added to ManagedPropertyRepository before it is returned, so
            // assigning the result to a static readonly field registers it when the class is
            // initialised.
            ManagedPropertyRepository.Register(property);
            return property;
        }
    }

    /// <summary>
    /// 标明查询条件所查询的实体类型
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public sealed class CriteriaAttribute : Attribute
    {
        public CriteriaAttribute(Type entityType)
        {
            this.EntityType = entityType;
        }

        /// <summary>查询的实体类型</summary>
        public Type EntityType { get; }
    }

    /// <summary>
    /// 直接设置实体持久化状态的扩展
    /// </summary>
    public static class EntityPersistenceStatusExtension
    {
        /// <summary>
        /// 设为新建（保存时插入）
        /// </summary>
        public static void SetAdded(this Entity entity) => entity.PersistenceStatus = PersistenceStatus.New;

        /// <summary>
        /// 设为已修改（保存时更新）
        /// </summary>
        public static void SetModified(this Entity entity) => entity.PersistenceStatus = PersistenceStatus.Modified;

        /// <summary>
        /// 设为删除（保存时删除）
        /// </summary>
        public static void SetDeleted(this Entity entity) => entity.MarkDeleted();

        /// <summary>
        /// 是否新建（尚未保存）
        /// </summary>
        public static bool IsNewEntity(this Entity entity) => entity.PersistenceStatus == PersistenceStatus.New;
    }

    /// <summary>
    /// 查询时按属性贪婪加载的扩展
    /// </summary>
    public static class EntityQueryerEagerLoadExtension
    {
        /// <summary>
        /// 查询并一并加载指定的引用/子列表属性（eos 为空时不贪婪加载）
        /// </summary>
        public static EntityList<T> ToList<T>(this IEntityQueryer<T> queryer, CYVIVO.ManagedProperty.IManagedProperty[] eos)
            where T : Entity
            => queryer.ToList(null, eos == null || eos.Length == 0 ? null : new EagerLoadOptions().LoadWith(eos));
    }

    /// <summary>
    /// 属性值直接设置，不经属性变更流程；Phantom 表示由引用实体带出、只读的视图属性
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Property | System.AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public class DirectlySetAttribute : System.Attribute
    {
        /// <summary>
        /// 是否为视图（幻影）属性
        /// </summary>
        public bool Phantom { get; set; }
    }

    /// <summary>
    /// 控制器方法可由客户端直接调用；IsSafe 表示只读、无副作用，可重复调用
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
    public class InvokeAttribute : System.Attribute
    {
        /// <summary>
        /// 是否安全（只读）调用
        /// </summary>
        public bool IsSafe { get; set; }
    }

    /// <summary>
    /// 查询的扩展
    /// </summary>
    public static class EntityQueryerWhereIfExtension
    {
        /// <summary>
        /// 条件成立时才加上主表的条件（显式给出主表类型的写法）
        /// </summary>
        public static IEntityQueryer<T> WhereIf<T>(this IEntityQueryer<T> queryer, bool condition, Expression<Func<T, bool>> predicate)
            where T : Entity
            => queryer.WhereIf(condition, predicate);
    }

    /// <summary>
    /// Dao 的扩展
    /// </summary>
    public static class BaseDaoDeleteExtension
    {
        /// <summary>
        /// 按条件删除表中的行，返回删除的行数
        /// </summary>
        public static int DeleteBy<T>(this CYVIVO.Core.Common.Dao.BaseDao<T> dao, Expression<Func<T, bool>> predicate)
            where T : Entity
            => DB.Delete<T>().Where(predicate).Execute();
    }

    /// <summary>
    /// 实体的通知扩展
    /// </summary>
    public static class EntityNotifyExtension
    {
        /// <summary>
        /// 对实体的每个托管属性发出变更通知（值不变），界面据此整体刷新
        /// </summary>
        public static void NotifyAllPropertiesChanged(this Entity entity)
        {
            // Raises a change notification for every property that GetProperties returns, without
            // touching any values; an entity with no properties raises nothing.
            foreach (var property in entity.GetProperties())
            {
                entity.NotifyPropertyChanged(property);
            }
        }
    }

    /// <summary>
    /// 标记子实体上指向父实体的外键属性
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public sealed class ChildKeyAttribute : Attribute
    {
    }

    /// <summary>
    /// 贪婪加载选项的快捷入口：EagerLoad.LoadWithViewProperty() 等同于 new EagerLoadOptions().LoadWithViewProperty()
    /// </summary>
    public static class EagerLoad
    {
        /// <summary>
        /// 加载所有视图属性的贪婪加载选项
        /// </summary>
        public static EagerLoadOptions LoadWithViewProperty()
        {
            return new EagerLoadOptions().LoadWithViewProperty();
        }
    }

    /// <summary>
    /// 领域模型：不入库的普通数据模型（视图、传输用）的基类
    /// </summary>
    [Serializable]
    public abstract class DomainModel
    {
    }

    /// <summary>
    /// 标记模型的字段由实体 <typeparamref name="T"/> 映射而来
    /// </summary>
    public interface IMapFrom<T>
    {
    }

    /// <summary>
    /// 字符串须匹配的正则表达式
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public class RegularAttribute : Attribute
    {
        public RegularAttribute(string pattern) { this.Pattern = pattern; }

        /// <summary>正则表达式</summary>
        public string Pattern { get; private set; }
    }

    /// <summary>
    /// 实体取其仓库（元数据、表名）的扩展
    /// </summary>
    public static class EntityRepositoryExtension
    {
        /// <summary>实体类型的仓库</summary>
        public static EntityRepository Repository(this Entity entity) => RepositoryFactory.Find(entity.GetType());
    }

    /// <summary>
    /// 不指定实体类型的查询：按已设置的投影（Select）把结果读成给定类型的行
    /// </summary>
    public static class EntityQueryerProjectionExtension
    {
        /// <summary>执行查询，按列名把投影结果填入 <typeparamref name="TOut"/></summary>
        public static List<TOut> ToList<TOut>(this IEntityQueryer queryer, PagingInfo pagingInfo)
        {
            // The cast requires ToQuery to return a SqlQuery, otherwise it throws
            // InvalidCastException. The repository is looked up from the query's own entity type,
            // because this queryer is not generic.
            var query = (CYVIVO.Domain.Query.SqlQuery)queryer.ToQuery();
            return CYVIVO.Domain.Query.EntityLoader.LoadProjected<TOut>(RepositoryFactory.Find(query.EntityType), query, pagingInfo, null);
        }
    }

    /// <summary>
    /// 标记复制实体时应清空的属性（如所属单据的 Id），复制出的新实体不沿用原值
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Property | System.AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public sealed class ClearOnCopyAttribute : System.Attribute
    {
    }

    /// <summary>
    /// 实体序列的复制（筛选后的实体序列复制为新实体列表）
    /// </summary>
    public static class EntityEnumerableCloneExtension
    {
        /// <summary>复制序列中的实体为新实体列表（默认复制值、引用与子列表，不复制主键）</summary>
        public static EntityList<T> Clone<T>(this System.Collections.Generic.IEnumerable<T> source, CloneActions actions = CloneActions.RefEntities | CloneActions.ChildrenRecur) where T : Entity
        {
            // A null source gives an empty list rather than an exception. One CloneOptions
            // instance is built from actions and shared by every CloneNew call.
            var result = new EntityList<T>();
            if (source == null) return result;
            var options = new CloneOptions(actions);
            foreach (var e in source)
            {
                result.Add((T)e.CloneNew(options));
            }
            return result;
        }

        /// <summary>把一组实体加入列表（同 AddRange）</summary>
        public static void Add<T>(this EntityList<T> list, System.Collections.Generic.IEnumerable<T> items) where T : Entity
        {
            // A null sequence is ignored, leaving the list unchanged.
            if (items != null) list.AddRange(items);
        }
    }

    /// <summary>
    /// 实体列表的转换帮助。
    /// </summary>
    public static class EntityListConvertExtension
    {
        /// <summary>
        /// 把实体序列复制为新的实体列表。
        /// </summary>
        public static EntityList<T> ToEntityList<T>(this IEnumerable<T> source) where T : Entity
        {
            var list = new EntityList<T>();
            if (source != null) list.AddRange(source);
            return list;
        }
    }

    /// <summary>
    /// 当前对象上下文：解析服务的入口（即应用的服务容器）。
    /// </summary>
    public static class ObjectContext
    {
        /// <summary>
        /// 当前上下文的服务容器
        /// </summary>
        public static ServiceContainer Current => AppRuntime.Service;
    }

    /// <summary>
    /// 控制器保存实体集合
    /// </summary>
    public static class DomainControllerSaveExtension
    {
        /// <summary>保存实体列表（同一次保存）</summary>
        public static void Save<T>(this DomainController controller, IEnumerable<T> entities) where T : Entity
        {
            // Hands the whole sequence to RepositoryFactory.Save in one call.
            RepositoryFactory.Save<T>(entities);
        }
    }

    /// <summary>
    /// 查询器可直接 foreach：执行查询并逐个返回实体
    /// </summary>
    public static class EntityQueryerEnumerableExtension
    {
        /// <summary>
        /// Because this is a GetEnumerator extension, foreach works on a queryer directly. Each
        /// foreach runs the query again through ToList and then iterates the loaded list.
        /// </summary>
        public static IEnumerator<T> GetEnumerator<T>(this IEntityQueryer<T> queryer) where T : Entity
        {
            return ((IEnumerable<T>)queryer.ToList()).GetEnumerator();
        }
    }

    /// <summary>
    /// 聚合关系标记：所标记的引用属性属于实体的聚合（仅作元数据；引用本身由托管属性注册）
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    public sealed class AggregationAttribute : Attribute
    {
    }

    /// <summary>
    /// 数据访问方式
    /// </summary>
    public enum AccessMode
    {
        Read = 0,
        Write = 1,
    }

    /// <summary>
    /// 标明方法的工作单元：访问方式与所用的库（连接名，逗号分隔）；方法体自行开启事务
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
    public class UnitOfWorkAttribute : Attribute
    {
        public UnitOfWorkAttribute(AccessMode mode = AccessMode.Read)
        {
            Mode = mode;
        }

        public AccessMode Mode { get; }

        /// <summary>
        /// Connection names as one comma-separated string; this type stores the string without
        /// splitting it.
        /// </summary>
        public string DbNames { get; set; }
    }

    /// <summary>
    /// 条件式写法：And(...) 即 Where(...)；AndContains 在关键字非空时按包含过滤
    /// </summary>
    public static class EntityQueryerAndExtension
    {
        public static IEntityQueryer<T> And<T>(this IEntityQueryer<T> query, Expression<Func<T, bool>> predicate) where T : Entity
        {
            return query.Where(predicate);
        }

        /// <summary>
        /// A null or empty keyword leaves the query unchanged, so optional search boxes can call
        /// this unconditionally.
        /// </summary>
        public static IEntityQueryer<T> AndContains<T>(this IEntityQueryer<T> query, Expression<Func<T, string>> property, string keyword) where T : Entity
        {
            if (string.IsNullOrEmpty(keyword)) return query;
            // string.Contains is looked up by its single string parameter because string has other
            // Contains overloads. The call is built on property.Body and the lambda reuses
            // property.Parameters, so e => e.Name with "ab" becomes e => e.Name.Contains("ab").
            var contains = typeof(string).GetMethod(nameof(string.Contains), new[] { typeof(string) });
            var body = Expression.Call(property.Body, contains, Expression.Constant(keyword));
            return query.Where(Expression.Lambda<Func<T, bool>>(body, property.Parameters));
        }
    }

    public static class EntityQueryerRawSqlExtension
    {
        /// <summary>
        /// An extension block that adds a RawSql property to every IEntityQueryer&lt;T&gt;. The
        /// getter casts to EntityQueryer&lt;T&gt;, so any other implementation throws
        /// InvalidCastException. Each read creates a new writer over that queryer's Query.
        /// </summary>
        extension<T>(IEntityQueryer<T> queryer) where T : Entity
        {
            /// <summary>
            /// 追加原样 SQL 条件（写入即加入查询的 WHERE，开头的 AND 去掉）
            /// </summary>
            public RawSqlCondition RawSql => new RawSqlCondition(((EntityQueryer<T>)queryer).Query);
        }
    }

    /// <summary>
    /// 原样 SQL 条件的写入器
    /// </summary>
    public class RawSqlCondition
    {
        /// <summary>
        /// The query that conditions are written into; the writer keeps no text of its own.
        /// </summary>
        private readonly SqlQuery _query;

        internal RawSqlCondition(SqlQuery query)
        {
            _query = query;
        }

        public RawSqlCondition Append(string sql)
        {
            // Null becomes empty and outer spaces are trimmed. A leading AND is dropped only as a
            // whole word: " and x = 1 " becomes "x = 1" and is added as "(x = 1)". "ANDROID = 1"
            // keeps its text because its fourth character is a letter, and a lone "AND" or blank
            // input adds nothing.
            var text = (sql ?? string.Empty).Trim();
            if (text.StartsWith("AND", StringComparison.OrdinalIgnoreCase) && (text.Length == 3 || !char.IsLetterOrDigit(text[3]) && text[3] != '_'))
                text = text.Substring(3).Trim();
            // The parentheses keep the fragment's own AND/OR precedence together as a single term
            // of the WHERE clause.
            if (text.Length > 0) _query.AddWhereSql("(" + text + ")");
            return this;
        }

        public RawSqlCondition AppendFormat(string format, params object[] args)
        {
            // string.Format runs before Append, so args are inserted as plain text. A leading AND
            // produced by the format is stripped like any other.
            return Append(string.Format(format, args));
        }
    }

    /// <summary>
    /// 连接查询上按连接各表条件计数
    /// </summary>
    public static class JoinedQueryCountExtension
    {
        /// <summary>满足两表条件的行数</summary>
        public static int Count<T1, T2>(this IEntityQueryer<T1, T2> queryer, Expression<Func<T1, T2, bool>> predicate)
            where T1 : Entity where T2 : Entity
            => queryer.Where(predicate).Count();

        /// <summary>满足三表条件的行数</summary>
        public static int Count<T1, T2, T3>(this IEntityQueryer<T1, T2, T3> queryer, Expression<Func<T1, T2, T3, bool>> predicate)
            where T1 : Entity where T2 : Entity where T3 : Entity
            => queryer.Where(predicate).Count();
    }

    /// <summary>
    /// 连接查询的单表投影：Select&lt;TTable&gt;(t =&gt; new { ... })，表达式的唯一参数对应主表或已连接的 TTable 表
    /// （如 Db.From&lt;A&gt;().Join&lt;B&gt;(..).Select&lt;A&gt;(a =&gt; new { .. })）
    /// </summary>
    public static class EntityQueryerTableSelectExtension
    {
        public static ISelectQueryer<object> Select<TTable>(this IEntityQueryer queryer, Expression<Func<TTable, object>> selector) where TTable : Entity
        {
            // A null queryer or selector throws ArgumentNullException. A queryer whose ToQuery is
            // not a SqlQuery throws NotSupportedException naming both types.
            if (queryer == null) throw new ArgumentNullException(nameof(queryer));
            if (selector == null) throw new ArgumentNullException(nameof(selector));
            var query = queryer.ToQuery() as SqlQuery;
            if (query == null) throw new NotSupportedException("Select<" + typeof(TTable).Name + ">: unsupported query " + queryer.GetType().Name);
            TableSource table;
            // When TTable is the main entity, the selector binds to the main table; otherwise it
            // binds to a joined table of that type found through TablesByTypes.
            if (query.Main.EntityType == typeof(TTable)) table = query.Main;
            else table = query.TablesByTypes(typeof(TTable))[1];
            // The projection is set on the query itself. The returned SelectQueryer reads rows
            // through the main entity's repository, whichever table the selector used.
            query.SetProjection(selector, new[] { table });
            return new SelectQueryer<object>(RepositoryFactory.Find(query.Main.EntityType), query);
        }
    }

    /// <summary>
    /// 两实体关联查询：条件写成 (T1, T2) => ...，结果是与 T1 关联上的 T2 实体
    /// （第一条条件作关联条件，其余作过滤条件）。
    /// </summary>
    public class EntityJoinQuery<T1, T2> where T1 : Entity where T2 : Entity
    {
        /// <summary>
        /// Kept in call order, because ToList gives the first condition a different role from the
        /// rest.
        /// </summary>
        private readonly List<Expression<Func<T1, T2, bool>>> _conditions = new List<Expression<Func<T1, T2, bool>>>();

        public EntityJoinQuery<T1, T2> Where(Expression<Func<T1, T2, bool>> condition)
        {
            _conditions.Add(condition);
            return this;
        }

        /// <summary>
        /// 查询与 T1 关联上的 T2 实体
        /// </summary>
        public EntityList<T2> ToList()
        {
            // With no conditions at all, the result is every T2, with no join to T1.
            if (_conditions.Count == 0) return RepositoryFactory.Query<T2>().ToList();
            // The query is rooted at T2 so the result list holds T2 entities. Each lambda written
            // as (T1, T2) is swapped to (T2, T1) to fit that order.
            IEntityQueryer<T2, T1> query = RepositoryFactory.Query<T2>().Join<T1>(Swap(_conditions[0]));
            foreach (var condition in _conditions.Skip(1))
                query = query.Where(Swap(condition));
            return query.ToList();
        }

        /// <summary>
        /// 键为空时不查询；条件自身带着整组键，一次查完
        /// </summary>
        public EntityList<T2> SplitContains<TKey>(IEnumerable<TKey> keys, Func<EntityJoinQuery<T1, T2>, EntityJoinQuery<T1, T2>> where)
        {
            // A null or empty key set returns an empty list without calling where or touching the
            // database. Otherwise ToList runs on whatever query the callback returns.
            if (keys == null || !keys.Any()) return new EntityList<T2>();
            return where(this).ToList();
        }

        private static Expression<Func<T2, T1, bool>> Swap(Expression<Func<T1, T2, bool>> condition)
        {
            // Only the parameter list is reordered; the body still refers to the same
            // ParameterExpression objects. For (a, b) => a.Id == b.OwnerId the result is (b, a) =>
            // a.Id == b.OwnerId, and each name still binds to its own entity type.
            return Expression.Lambda<Func<T2, T1, bool>>(condition.Body, condition.Parameters[1], condition.Parameters[0]);
        }
    }

    /// <summary>
    /// 控制器上的两实体查询 this.Query&lt;T1, T2&gt;()
    /// </summary>
    public static class DomainControllerJoinQueryExtension
    {
        /// <summary>
        /// Each call returns a fresh, empty EntityJoinQuery; the controller instance is not
        /// consulted.
        /// </summary>
        public static EntityJoinQuery<T1, T2> Query<T1, T2>(this DomainController controller) where T1 : Entity where T2 : Entity
        {
            return new EntityJoinQuery<T1, T2>();
        }
    }

    public abstract partial class Entity
    {
        /// <summary>
        /// Marked NonSerialized, so after deserialization the field is null and the LocalContext
        /// getter creates a new empty context; stored values never travel with a serialized entity.
        /// </summary>
        [NonSerialized]
        private EntityLocalContext _localContext;

        /// <summary>
        /// 实体的本地上下文：只在本进程内随实体传递的附加值（不映射到列，不序列化）
        /// </summary>
        public EntityLocalContext LocalContext
            => _localContext ?? (_localContext = new EntityLocalContext());
    }

    /// <summary>
    /// 实体的本地上下文：按名称存取的附加值
    /// </summary>
    public class EntityLocalContext
    {
        /// <summary>
        /// Keys compare ordinally, so "Name" and "name" are different entries. A later set with the
        /// same key replaces the earlier value.
        /// </summary>
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>(StringComparer.Ordinal);

        /// <summary>
        /// 设置名称对应的值
        /// </summary>
        public void SetExtendedProperty(string name, object value) => _values[name] = value;

        /// <summary>
        /// 取名称对应的值，没有时返回默认值
        /// </summary>
        public T GetExtendedProperty<T>(string name, T defaultValue = default(T))
            => _values.TryGetValue(name, out var value) && value is T t ? t : defaultValue;

        /// <summary>
        /// 名称对应的值（没有时为空）
        /// </summary>
        public object this[string name]
        {
            // A missing name and a value of another type both read as null here.
            // GetExtendedProperty<T> does no conversion, so a stored int 5 read as long gives the
            // default 0.
            get => this.GetExtendedProperty<object>(name);
            set => this.SetExtendedProperty(name, value);
        }
    }

    /// <summary>
    /// 条件组：query.Scope(s =&gt; { s.Scope(o =&gt; 条件A); s.Scope(o =&gt; 条件B); }) 把 (A OR B) 以 AND 加入查询
    /// </summary>
    public static class EntityQueryerScopeExtension
    {
        public static IEntityQueryer<T> Scope<T>(this IEntityQueryer<T> query, Action<QueryScope<T>> build) where T : Entity
        {
            // The build callback fills a fresh QueryScope. If it adds no branch, ToPredicate
            // returns null and the query is returned with no new condition.
            var scope = new QueryScope<T>();
            build(scope);
            var predicate = scope.ToPredicate();
            if (predicate != null) query.Where(predicate);
            return query;
        }

        /// <summary>
        /// 条件组之后接着加 AND 条件：条件组已并入查询，原样返回
        /// </summary>
        public static IEntityQueryer<T> AndStart<T>(this IEntityQueryer<T> query) where T : Entity => query;
    }

    /// <summary>
    /// 条件组的构造：每个 Scope 是一个分支（分支之间 OR），分支内用 &amp; / | 连接 IsNull、Equal 等条件
    /// </summary>
    public class QueryScope<T> where T : Entity
    {
        /// <summary>
        /// One shared parameter named e: every branch built by IsNull and Equal refers to it, which
        /// lets ToPredicate join all branches under a single lambda.
        /// </summary>
        private readonly ParameterExpression _parameter = Expression.Parameter(typeof(T), "e");
        private readonly List<Expression> _branches = new List<Expression>();

        public QueryScope<T> Scope(Func<QueryScope<T>, ScopeCondition> condition)
        {
            var c = condition(this);
            // A callback that returns null adds no branch; each non-null result becomes one OR
            // alternative.
            if (c != null) _branches.Add(c.Body);
            return this;
        }

        /// <summary>属性为空</summary>
        public ScopeCondition IsNull(IManagedProperty property)
        {
            var member = Member(property);
            // A non-nullable value-type property is widened to its Nullable form, for example int
            // Age to (int?)e.Age, because a null constant cannot have type int.
            if (member.Type.IsValueType && Nullable.GetUnderlyingType(member.Type) == null)
                member = Expression.Convert(member, typeof(Nullable<>).MakeGenericType(member.Type));
            return new ScopeCondition(Expression.Equal(member, Expression.Constant(null, member.Type)));
        }

        /// <summary>属性不为空</summary>
        public ScopeCondition IsNotNull(IManagedProperty property) => !IsNull(property);

        /// <summary>属性等于给定值（枚举属性可给数值）</summary>
        public ScopeCondition Equal(IManagedProperty property, object value)
        {
            Expression member = Member(property);
            var type = member.Type;
            var underlying = Nullable.GetUnderlyingType(type) ?? type;
            // A null value becomes the IsNull test, so Equal(p, null) and IsNull(p) build the same
            // expression.
            if (value == null)
                return IsNull(property);
            if (underlying.IsEnum)
            {
                // 与编译器生成的比较一致：枚举按其整数比较
                var intType = Enum.GetUnderlyingType(underlying);
                // For an int-based Status where Active = 1, Equal(p, Status.Active) converts
                // e.Status to int and compares it with the constant 1. A Status? property uses
                // int? on both sides, and a plain number such as 1L is converted to int.
                var target = type == underlying ? intType : typeof(Nullable<>).MakeGenericType(intType);
                member = Expression.Convert(member, target);
                var number = Convert.ChangeType(value is Enum ? Convert.ChangeType(value, intType) : value, intType);
                return new ScopeCondition(Expression.Equal(member, Expression.Constant(number, target)));
            }
            // Values already of the underlying type are used as they are; others go through
            // Convert.ChangeType, so "5" for an int? property becomes 5. The constant is typed as
            // the property type, nullable included, and a value that cannot be converted throws
            // from ChangeType.
            var converted = underlying.IsInstanceOfType(value) ? value : Convert.ChangeType(value, underlying);
            return new ScopeCondition(Expression.Equal(member, Expression.Constant(converted, type)));
        }

        internal Expression<Func<T, bool>> ToPredicate()
        {
            if (_branches.Count == 0) return null;
            // Branches fold left with OrElse: A, B and C give ((A || B) || C).
            var body = _branches.Aggregate(Expression.OrElse);
            return Expression.Lambda<Func<T, bool>>(body, _parameter);
        }

        private Expression Member(IManagedProperty property)
        {
            if (property == null) throw new ArgumentNullException(nameof(property));
            // The property is resolved by name on T, so the managed property's Name must match a
            // public CLR property of T; otherwise Expression.Property throws ArgumentException.
            return Expression.Property(_parameter, property.Name);
        }
    }

    /// <summary>
    /// 条件组中的一个条件：&amp; 为且，| 为或，! 为非
    /// </summary>
    public class ScopeCondition
    {
        internal ScopeCondition(Expression body) { this.Body = body; }

        internal Expression Body { get; }

        /// <summary>
        /// A null side yields the other side unchanged, so conditions can be accumulated starting
        /// from null. Two nulls give null, which Scope then skips.
        /// </summary>
        public static ScopeCondition operator &(ScopeCondition a, ScopeCondition b)
            => a == null ? b : b == null ? a : new ScopeCondition(Expression.AndAlso(a.Body, b.Body));

        public static ScopeCondition operator |(ScopeCondition a, ScopeCondition b)
            => a == null ? b : b == null ? a : new ScopeCondition(Expression.OrElse(a.Body, b.Body));

        public static ScopeCondition operator !(ScopeCondition a) => new ScopeCondition(Expression.Not(a.Body));
    }

    /// <summary>
    /// 按子列表过滤：query.Filter(a =&gt; a.Children.Include().Where(c =&gt; 条件)) 只保留有满足条件的子实体的父实体
    /// </summary>
    public static class EntityQueryerFilterExtension
    {
        public static IEntityQueryer<T> Filter<T, TChild>(this IEntityQueryer<T> query, Expression<Func<T, IEnumerable<TChild>>> children)
            where T : Entity
            where TChild : Entity
        {
            if (children == null) throw new ArgumentNullException(nameof(children));
            var predicates = new List<Expression<Func<TChild, bool>>>();
            var node = children.Body;
            // Walks the call chain from the outermost call inward. For a =>
            // a.Children.Include().Where(c => c.Qty > 0), Where contributes its lambda and Include
            // is passed over. The loop stops at a.Children, which is not itself read.
            while (node is MethodCallExpression call)
            {
                if (call.Method.Name == "Where" && call.Arguments.Count == 2)
                {
                    var lambda = StripQuote(call.Arguments[1]) as LambdaExpression;
                    // Only a one-parameter lambda is accepted, which rules out the Where overload
                    // that also passes an index. StripQuote lets both quoted Queryable lambdas and
                    // plain Enumerable lambdas through.
                    if (lambda == null || lambda.Parameters.Count != 1)
                        throw new NotSupportedException("Filter: Where 须为单参数的条件");
                    predicates.Add(Expression.Lambda<Func<TChild, bool>>(lambda.Body, lambda.Parameters));
                }
                else if (call.Method.Name != "Include")
                    throw new NotSupportedException("Filter: 不支持 " + call.Method.Name);
                // Extension calls are static, so their source is Arguments[0]; instance calls use
                // Object.
                node = call.Object ?? call.Arguments[0];
            }
            // The link from child to parent comes from EntityLoader.ParentRefOf, not from the
            // member in the expression. Without such a link, the filter fails with
            // NotSupportedException.
            var parentRef = CYVIVO.Domain.Query.EntityLoader.ParentRefOf(typeof(TChild), typeof(T));
            if (parentRef == null)
                throw new NotSupportedException("Filter: " + typeof(TChild).Name + " 没有指向 " + typeof(T).Name + " 的引用");
            var childQuery = DB.Query<TChild>();
            foreach (var predicate in predicates) childQuery.Where(predicate);
            var idProperty = typeof(T).GetProperty("Id");
            // The list is built with the exact CLR type of T's Id so that the Contains call below
            // matches it; each parent value is converted to that type.
            var ids = (System.Collections.IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(idProperty.PropertyType));
            // Runs the child query now and keeps the distinct non-null parent reference values;
            // for example, children pointing at 3, 3 and 7 give ids [3, 7]. If no child matches,
            // the list is empty.
            foreach (var id in childQuery.ToList().Select(c => c.GetProperty(parentRef)).Where(id => id != null).Distinct())
                ids.Add(Convert.ChangeType(id, idProperty.PropertyType));
            var parameter = Expression.Parameter(typeof(T), "p");
            // The constant list is embedded in p => ids.Contains(p.Id) and added to the parent
            // query, so parents are limited to the ids found by the earlier child query.
            var body = Expression.Call(Expression.Constant(ids), ids.GetType().GetMethod("Contains"), Expression.Property(parameter, idProperty));
            query.Where(Expression.Lambda<Func<T, bool>>(body, parameter));
            return query;
        }

        /// <summary>
        /// 子列表在 Filter 条件中的标记（原样返回）
        /// </summary>
        public static IEnumerable<T> Include<T>(this IEnumerable<T> source) where T : Entity => source;

        private static Expression StripQuote(Expression e)
        {
            while (e is UnaryExpression u && u.NodeType == ExpressionType.Quote) e = u.Operand;
            return e;
        }
    }

    /// <summary>
    /// 当前工作单元：在当前数据库事务（调用方的事务范围）中保存实体
    /// </summary>
    public static class CurrentUnitOfWork
    {
        /// <summary>某类实体在当前工作单元中的仓库</summary>
        public static UnitOfWorkRepository<T> GetRepository<T>() where T : Entity => new UnitOfWorkRepository<T>();
    }

    /// <summary>
    /// 工作单元中的实体仓库：插入立即在当前事务中执行，随事务提交或回滚
    /// </summary>
    public class UnitOfWorkRepository<T> where T : Entity
    {
        /// <summary>插入新实体</summary>
        public T Insert(T entity)
        {
            if (entity == null) throw new ArgumentNullException(nameof(entity));
            // Saves through RF.Save and returns the same instance, so callers can keep using it.
            RF.Save(entity);
            return entity;
        }
    }
}
