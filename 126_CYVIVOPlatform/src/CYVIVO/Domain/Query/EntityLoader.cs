/*
 * Runs a SqlQuery against the entity's repository connection and turns each result row into an
 * entity or a projected object, then fills eager-loaded references, child lists and reference
 * display values with follow-up IN-list queries. Load raises the Querying event, optionally
 * counts, builds and executes the select, maps columns through LoadProperty, then calls
 * ApplyEager. ApplyEager reaches LoadByIds or LoadChildren, which call Load again one level deeper
 * until MaxEagerDepth. Ids pass through Key before going into dictionaries, so boxed numbers of
 * different primitive types still match.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using CYVIVO.Data;
using CYVIVO.Domain.ORM;
using CYVIVO.ManagedProperty;

namespace CYVIVO.Domain.Query
{
    /// <summary>
    /// 执行实体查询并生成实体、预加载引用与子列表
    /// </summary>
    internal static class EntityLoader
    {
        /// <summary>
        /// Depth rises by one on each nested Load, and ApplyEager returns at depth 5, so entities
        /// loaded at depth 5 get no references of their own; this also ends reference cycles such
        /// as A to B to A.
        /// </summary>
        private const int MaxEagerDepth = 5;

        /// <summary>
        /// A null repository is replaced by the one registered for the entity type.
        /// </summary>
        private static IRepository RepositoryOf(IRepository repository, Type entityType)
            => repository ?? RepositoryFactory.Find(entityType);

        private static void RaiseQuerying(IRepository repository, SqlQuery query, PagingInfo paging, EagerLoadOptions eager, FetchType fetchType = FetchType.Query)
        {
            // Only EntityRepository instances raise the event; a null paging is passed on as
            // PagingInfo.Empty.
            if (repository is EntityRepository r)
                r.DataProvider.OnQuerying(new QueryingEventArgs(new QueryArgs { Query = query, PagingInfo = paging ?? PagingInfo.Empty, EagerLoadOptions = eager, EntityType = query.EntityType, FetchType = fetchType }));
        }

        private static DataTable Execute(IRepository repository, string sql, SqlQuery query)
        {
            using (var db = DbAccesserFactory.Create(repository.DbSetting))
            {
                return db.ExecuteDataTable(sql, Parameters(db, query));
            }
        }

        /// <summary>
        /// Each value in query.Context.Parameters becomes a parameter named "p" plus its position,
        /// so the third value added is p2.
        /// </summary>
        private static IDbDataParameter[] Parameters(IDbAccesser db, SqlQuery query)
            => query.Context.Parameters.Select((v, i) => db.ParameterFactory.CreateParameter("p" + i, v)).ToArray();

        /// <summary>
        /// 查询实体
        /// </summary>
        public static List<Entity> Load(IRepository repository, SqlQuery query, PagingInfo paging, EagerLoadOptions eager, int? take, int depth = 0)
        {
            repository = RepositoryOf(repository, query.EntityType);
            // A nested load (depth above 0) or a single-row take is reported as FetchType.Load;
            // everything else as FetchType.Query.
            RaiseQuerying(repository, query, paging, eager, depth > 0 || take == 1 ? FetchType.Load : FetchType.Query);
            // The count runs before the select, without a second Querying event, and only when a
            // non-empty paging asks for it.
            if (!PagingInfo.IsNullOrEmpty(paging) && paging.IsNeedCount)
                paging.TotalCount = Count(repository, query, false);

            // For a view, the columns are narrowed to the ones the database reports for that view.
            if (query.Main.Table.IsView) query.AvailableColumns = query.Main.Table.GetViewColumns(repository.DbSetting);
            var select = query.MainColumns();
            // Pairs each added view column with its managed property; the pairs are read from
            // every row below.
            var views = eager != null && eager.IsLoadViewProperty ? query.AddViewColumns(select) : new List<KeyValuePair<string, IManagedProperty>>();
            var wasDistinct = query.Distinct;
            var sql = query.BuildSelect(select, paging, take);
            var table = Execute(repository, sql, query);

            var dbTable = query.Main.Table;
            var result = new List<Entity>(table.Rows.Count);
            // Table columns without a managed property are skipped; each raw value is converted to
            // the column's CLR type before loading.
            foreach (DataRow row in table.Rows)
            {
                var entity = CreateEntity(query.EntityType);
                foreach (var col in dbTable.Columns)
                {
                    if (col.Property == null) continue;
                    var raw = row[col.Name];
                    entity.LoadProperty(col.Property, PropertyKinds.FromDbValue(raw, col.ClrType));
                }
                foreach (var v in views)
                {
                    var raw = row[v.Key];
                    entity.LoadProperty(v.Value, PropertyKinds.FromDbValue(raw, v.Value.PropertyType));
                }
                entity.MarkSaved();
                result.Add(entity);
            }
            // Eager loading and display values run once for the whole result, not per row, so each
            // referenced table is queried in batches.
            if (eager != null && result.Count > 0) ApplyEager(result, query.EntityType, eager, depth);
            if (eager != null && eager.IsLoadViewProperty && result.Count > 0 && depth < MaxEagerDepth) LoadDisplayValues(result, query.EntityType, depth);
            // When a caller's own paging object still counts as empty, no count query ran, so
            // TotalCount becomes the number of rows read.
            if (paging != null && paging != PagingInfo.Empty && PagingInfo.IsNullOrEmpty(paging)) paging.TotalCount = result.Count;
            return result;
        }

        /// <summary>
        /// 行数
        /// </summary>
        public static int Count(IRepository repository, SqlQuery query) => Count(RepositoryOf(repository, query.EntityType), query, true);

        /// <summary>
        /// The public overload raises a Count event; Load and LoadProjected call this with raise
        /// false because they have already raised their own event.
        /// </summary>
        private static int Count(IRepository repository, SqlQuery query, bool raise)
        {
            if (raise) RaiseQuerying(repository, query, null, null, FetchType.Count);
            using (var db = DbAccesserFactory.Create(repository.DbSetting))
            {
                var sql = query.BuildCount();
                // Convert.ToInt32 accepts whichever numeric type the provider returns for the
                // scalar, such as long or decimal.
                return Convert.ToInt32(db.ExecuteScalar(sql, Parameters(db, query)));
            }
        }

        /// <summary>
        /// 查询投影或转换为其它类型的结果
        /// </summary>
        public static List<TOut> LoadProjected<TOut>(IRepository repository, SqlQuery query, PagingInfo paging, int? take, string constantSelect = null)
        {
            repository = RepositoryOf(repository, query.EntityType);
            // Projected loads report FetchType.Select and never eager-load.
            RaiseQuerying(repository, query, paging, null, FetchType.Select);
            if (!PagingInfo.IsNullOrEmpty(paging) && paging.IsNeedCount)
                paging.TotalCount = Count(repository, query, false);
            if (query.Main.Table.IsView) query.AvailableColumns = query.Main.Table.GetViewColumns(repository.DbSetting);
            // A constant select reads only that expression under the alias X; otherwise the
            // query's projection or its main columns are used.
            var select = constantSelect != null
                ? new List<KeyValuePair<string, string>> { new KeyValuePair<string, string>(constantSelect, "X") }
                : query.Projection ?? query.MainColumns();
            var sql = query.BuildSelect(select, paging, take);
            var table = Execute(repository, sql, query);
            // Column names are translated back to property names only when the plain main columns
            // were selected.
            var converter = CreateConverter<TOut>(query, table, constantSelect == null && query.Projection == null);
            var result = new List<TOut>(table.Rows.Count);
            foreach (DataRow row in table.Rows) result.Add(converter(row));
            if (paging != null && paging != PagingInfo.Empty && PagingInfo.IsNullOrEmpty(paging)) paging.TotalCount = result.Count;
            return result;
        }

        /// <summary>
        /// The converter is built once per result and the cases are tried in order: a simple type
        /// or object with one column, a constructor expression, an Entity, and finally any class
        /// filled through reflection.
        /// </summary>
        private static Func<DataRow, TOut> CreateConverter<TOut>(SqlQuery query, DataTable table, bool mainColumns)
        {
            var outType = typeof(TOut);
            // Reads only the first column; when the converted value is not a TOut, such as null
            // for an int, default is returned.
            if (PropertyKinds.IsSimpleType(outType) || outType == typeof(object) && table.Columns.Count == 1)
                return row => PropertyKinds.FromDbValue(row[0], outType) is TOut value ? value : default;

            // 投影为匿名类型等：用其构造函数
            var lambda = query.ProjectionLambda;
            var body = lambda == null ? null : SqlTranslator.StripConvert(lambda.Body);
            // Constructor argument i takes column i, so the selected columns must line up with the
            // constructor parameters.
            if (body is NewExpression ne && ne.Constructor != null && outType.IsAssignableFrom(ne.Type) && ne.Members != null)
            {
                var ps = ne.Constructor.GetParameters();
                return row =>
                {
                    var args = new object[ps.Length];
                    for (int i = 0; i < ps.Length; i++) args[i] = Default(PropertyKinds.FromDbValue(row[i], ps[i].ParameterType), ps[i].ParameterType);
                    return (TOut)ne.Constructor.Invoke(args);
                };
            }

            if (typeof(Entity).IsAssignableFrom(outType))
            {
                return row =>
                {
                    var e = CreateEntity(outType);
                    foreach (DataColumn c in table.Columns)
                    {
                        // Main columns are mapped from the database column name to its property
                        // name; any other column name is used as it stands.
                        var name = mainColumns ? query.Main.Table.Columns.FirstOrDefault(x => x.Name == c.ColumnName)?.Property?.Name ?? c.ColumnName : c.ColumnName;
                        var mp = FindProperty(outType, name);
                        // Unmatched names are skipped, as are properties that are not column
                        // properties unless they are read-only.
                        if (mp == null || !PropertyKinds.IsColumnProperty(mp) && !(mp.IsReadOnly)) continue;
                        e.LoadProperty(mp, PropertyKinds.FromDbValue(row[c], PropertyKinds.ValueType(outType, mp)));
                    }
                    e.MarkSaved();
                    return (TOut)(object)e;
                };
            }

            // 一般的类：按名称写入属性或字段
            var setters = new List<Action<object, DataRow>>();
            // Columns that match no member, a property without a setter, or a readonly field are
            // not mapped and keep the object's constructed value.
            foreach (DataColumn c in table.Columns)
            {
                var name = mainColumns ? query.Main.Table.Columns.FirstOrDefault(x => x.Name == c.ColumnName)?.Property?.Name ?? c.ColumnName : c.ColumnName;
                var member = FindMember(outType, name);
                if (member is PropertyInfo pi && pi.CanWrite)
                    setters.Add((o, row) => pi.SetValue(o, Default(PropertyKinds.FromDbValue(row[c], pi.PropertyType), pi.PropertyType)));
                else if (member is FieldInfo fi && !fi.IsInitOnly)
                    setters.Add((o, row) => fi.SetValue(o, Default(PropertyKinds.FromDbValue(row[c], fi.FieldType), fi.FieldType)));
            }
            return row =>
            {
                // The true argument lets a non-public parameterless constructor be used.
                var o = Activator.CreateInstance(outType, true);
                foreach (var s in setters) s(o, row);
                return (TOut)o;
            };
        }

        /// <summary>
        /// Null becomes the zero value only for non-nullable value types: null into int gives 0,
        /// while int? and string stay null.
        /// </summary>
        private static object Default(object value, Type type)
            => value == null && type.IsValueType && Nullable.GetUnderlyingType(type) == null ? Activator.CreateInstance(type) : value;

        /// <summary>
        /// "ORDER_NO" and "OrderNo" both normalize to "ORDERNO", so either spelling matches the
        /// other.
        /// </summary>
        private static string Normalize(string name) => name.Replace("_", string.Empty).ToUpperInvariant();

        private static IManagedProperty FindProperty(Type type, string name)
        {
            var n = Normalize(name);
            // An exact name match wins before the underscore- and case-insensitive one.
            return ManagedPropertyRepository.GetProperties(type).FirstOrDefault(p => p.Name == name)
                ?? ManagedPropertyRepository.GetProperties(type).FirstOrDefault(p => Normalize(p.Name) == n);
        }

        private static MemberInfo FindMember(Type type, string name)
        {
            var n = Normalize(name);
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            // Lookup order: EntityReflection, then case-insensitive property, normalized property,
            // case-insensitive field, and normalized field; the first hit is used.
            return (MemberInfo)EntityReflection.FindProperty(type, name, true)
                ?? type.GetProperty(name, flags | BindingFlags.IgnoreCase)
                ?? type.GetProperties(flags).FirstOrDefault(p => Normalize(p.Name) == n)
                ?? (MemberInfo)type.GetField(name, flags | BindingFlags.IgnoreCase)
                ?? type.GetFields(flags).FirstOrDefault(f => Normalize(f.Name) == n);
        }

        internal static Entity CreateEntity(Type type)
        {
            // A type that is not an Entity fails at the cast with InvalidCastException.
            var e = (Entity)Activator.CreateInstance(type, true);
            return e;
        }

        #region 预加载

        /// <summary>
        /// 对已读出的实体按预加载选项加载引用实体与子列表（视图属性须在查询时读出，这里不加载）
        /// </summary>
        internal static void ApplyEagerLoad(List<Entity> entities, EagerLoadOptions eager)
        {
            if (eager == null || entities == null || entities.Count == 0) return;
            // The first entity's runtime type stands for the whole list, and loading starts again
            // at depth 0.
            ApplyEager(entities, entities[0].GetType(), eager, 0);
        }

        private static void ApplyEager(List<Entity> entities, Type entityType, EagerLoadOptions eager, int depth)
        {
            if (depth >= MaxEagerDepth) return;
            // Property names are resolved on this level's entity type and added to the explicit
            // properties without duplicates.
            var properties = eager.Properties.ToList();
            foreach (var name in eager.PropertyNames)
            {
                var byName = ManagedPropertyRepository.Find(entityType, name);
                if (byName != null && !properties.Contains(byName)) properties.Add(byName);
            }
            foreach (var p in properties)
            {
                // A property is applied only when it is declared on this type or a base type, or
                // when this type resolves the same name to that very property; the rest belong to
                // other levels.
                if (!p.OwnerType.IsAssignableFrom(entityType) && ManagedPropertyRepository.Find(entityType, p.Name) != p) continue;
                // A reference-id property is loaded through its paired reference-entity property.
                if (p is IRefEntityProperty rp) LoadRefs(entities, rp, eager, depth);
                else if (p is IRefIdProperty rid && rid.RefEntityProperty != null) LoadRefs(entities, rid.RefEntityProperty, eager, depth);
                else if (p is IListProperty lp) LoadLists(entities, lp, eager, depth);
            }
        }

        private static void LoadRefs(List<Entity> entities, IRefEntityProperty rp, EagerLoadOptions eager, int depth)
        {
            // Null ids and a boxed double 0 are treated as having no reference; Distinct compares
            // boxed values, so int 5 and long 5 both remain until Key collapses them.
            var ids = entities.Select(e => e.GetProperty(rp.RefIdProperty)).Where(id => id != null && !(id is double d && d == 0)).Distinct().ToList();
            if (ids.Count == 0 || rp.RefEntityType == null) return;
            var refs = LoadByIds(rp.RefEntityType, ids, eager, depth + 1);
            foreach (var e in entities)
            {
                var id = e.GetProperty(rp.RefIdProperty);
                // Entities whose referenced row was not found are left unchanged.
                if (id != null && refs.TryGetValue(Key(id), out var r))
                {
                    e.LoadProperty(rp, r);
                }
            }
        }

        /// <summary>
        /// 引用 Id 属性的显示值：被引用实体的显示属性（[DisplayMember]）的值记在 ExtValues["属性名_Display"]；
        /// 引用为空或找不到被引用的实体时记为 null
        /// </summary>
        private static void LoadDisplayValues(List<Entity> entities, Type entityType, int depth)
        {
            // Reference-id properties are skipped when the referenced type is abstract, has no
            // primary-keyed table, or has no display property.
            foreach (var rid in ManagedPropertyRepository.GetProperties(entityType).OfType<IRefIdProperty>())
            {
                var refType = rid.RefEntityType;
                if (refType == null || refType.IsAbstract) continue;
                var table = DbTable.For(refType);
                if (table?.PrimaryKey == null) continue;
                var display = CYVIVO.MetaModel.EntityConfig.GetMeta(refType)?.DisplayProperty;
                if (display == null) continue;
                var ids = entities.Select(e => e.GetProperty(rid)).Where(id => id != null && !(id is double d && d == 0)).Distinct().ToList();
                var refs = new Dictionary<object, Entity>();
                try
                {
                    // Passing no eager options stops the nested Load from loading further
                    // references or display values.
                    if (ids.Count > 0) refs = LoadByIds(refType, ids, null, depth + 1);
                }
                catch (System.Data.Common.DbException ex)
                {
                    // 显示值只是附带的信息：被引用的表读不出时不影响主查询，记下原因
                    AppRuntime.Logger.Warn("读取 " + entityType.Name + "." + rid.Name + " 的显示值失败：" + ex.Message);
                }
                var key = rid.Name + Entity.DisplayValueSuffix;
                foreach (var e in entities)
                {
                    var id = e.GetProperty(rid);
                    // A failed read leaves refs empty, so every entity records null for this
                    // property.
                    e.ExtValues[key] = id != null && refs.TryGetValue(Key(id), out var r) ? r.GetProperty(display) : null;
                }
            }
        }

        /// <summary>
        /// Primitive numbers become double, so int 5 and long 5 share the key 5.0; strings, Guids
        /// and decimals pass through unchanged.
        /// </summary>
        private static object Key(object id) => id is IConvertible && id.GetType().IsPrimitive ? (object)Convert.ToDouble(id) : id;

        /// <summary>
        /// Ids are queried 1000 at a time, so 2500 ids give three queries of 1000, 1000 and 500
        /// rows; a repeated key keeps the last entity read.
        /// </summary>
        private static Dictionary<object, Entity> LoadByIds(Type entityType, List<object> ids, EagerLoadOptions eager, int depth)
        {
            var result = new Dictionary<object, Entity>();
            var repo = RepositoryFactory.Find(entityType);
            foreach (var chunk in Chunk(ids, 1000))
            {
                var query = new SqlQuery(entityType);
                var pk = query.Main.Table.PrimaryKey;
                query.IncludePhantoms = true;
                // Every id is added as its own query parameter inside the IN list on the quoted
                // primary-key column.
                query.AddWhereSql(query.Main.Alias + "." + DbTable.Quote(pk.Name) + " IN (" + string.Join(", ", chunk.Select(id => query.Context.AddParameter(id))) + ")");
                foreach (var e in Load(repo, query, null, eager, null, depth))
                    result[Key(e.GetId())] = e;
            }
            return result;
        }

        private static IEnumerable<List<object>> Chunk(List<object> items, int size)
        {
            // The final chunk may be shorter, and an empty list yields no chunks.
            for (int i = 0; i < items.Count; i += size) yield return items.Skip(i).Take(size).ToList();
        }

        /// <summary>子实体中指向父实体的引用属性</summary>
        internal static IRefIdProperty ParentRefOf(Type childType, Type parentType)
        {
            var props = ManagedPropertyRepository.GetProperties(childType).OfType<IRefIdProperty>()
                .Where(p => p.RefEntityType != null && p.RefEntityType.IsAssignableFrom(parentType)).ToList();
            // A property flagged as the parent reference is preferred; otherwise the first
            // candidate is used, or null when none points at the parent type.
            return props.FirstOrDefault(p => p.IsParentReference) ?? props.FirstOrDefault();
        }

        private static void LoadLists(List<Entity> entities, IListProperty lp, EagerLoadOptions eager, int depth)
        {
            var childType = lp.ItemType;
            var parentType = entities[0].GetType();
            var parentRef = ParentRefOf(childType, parentType);
            // Without a reference back to the parent, the list property stays unloaded on every
            // entity.
            if (parentRef == null) return;
            // Entities without an id are left out of the child query.
            var ids = entities.Where(e => e.HasId).Select(e => e.GetId()).Distinct().ToList();
            var children = LoadChildren(childType, parentRef, ids, eager, depth + 1);
            foreach (var e in entities)
            {
                // Each entity receives a list, which is empty when no child rows point to it.
                var list = EntityList.CreateList(lp.PropertyType, lp.ItemType);
                if (children.TryGetValue(Key(e.GetId()), out var items))
                    foreach (var c in items) list.Add(c);
                e.LoadProperty(lp, list);
                foreach (Entity c in list) c.MarkSaved();
            }
        }

        internal static Dictionary<object, List<Entity>> LoadChildren(Type childType, IRefIdProperty parentRef, List<object> parentIds, EagerLoadOptions eager, int depth)
        {
            var result = new Dictionary<object, List<Entity>>();
            // With no parent ids the database is not queried.
            if (parentIds.Count == 0) return result;
            var repo = RepositoryFactory.Find(childType);
            // 桌面客户端没有数据库：子实体经数据门户按父实体的 Id 取
            if (CYVIVO.DataPortal.DataPortalProxy.IsRemote)
                return parentIds.ToDictionary(Key, id => repo.GetByParentId(id, null, eager).Cast<Entity>().ToList());
            foreach (var chunk in Chunk(parentIds, 1000))
            {
                var query = new SqlQuery(childType);
                var col = query.Main.Table.FindColumn(parentRef);
                // If the child table has no column for the parent reference, the groups collected
                // so far are returned, which is empty on the first chunk.
                if (col == null) return result;
                query.AddWhereSql(query.Main.Alias + "." + DbTable.Quote(col.Name) + " IN (" + string.Join(", ", chunk.Select(id => query.Context.AddParameter(id))) + ")");
                foreach (var c in Load(repo, query, null, eager, null, depth))
                {
                    var pid = Key(c.GetProperty(parentRef));
                    // Children whose parent reference is null are dropped; the rest are grouped
                    // under Key of that value so the lookup in LoadLists matches.
                    if (pid == null) continue;
                    if (!result.TryGetValue(pid, out var list)) result[pid] = list = new List<Entity>();
                    list.Add(c);
                }
            }
            return result;
        }

        #endregion
    }
}
