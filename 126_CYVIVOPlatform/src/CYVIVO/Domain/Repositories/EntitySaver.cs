/*
 * Persists a single entity, an entity list or any sequence of entities. Save flattens the input
 * and validates it locally, then takes one of two paths. On a remote client it sends everything
 * through the repository proxy and merges the server's copies back. Otherwise it runs SaveCore for
 * each entity inside one transaction scope. SaveCore dispatches by persistence status to delete,
 * insert or update, raises Submitting and Submitted around each write, and recurses into loaded
 * child lists. The repository's overridable Insert, Update and Delete end in InsertRow, UpdateRow
 * and DeleteRow, which build parameterised SQL.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Data;
using CYVIVO.Diagnostics;
using CYVIVO.Domain.ORM;
using CYVIVO.Domain.Query;
using CYVIVO.ManagedProperty;

namespace CYVIVO.Domain
{
    /// <summary>
    /// 保存实体：新建的插入、修改的更新、标记删除的删除（启用伪删除时只设置 IS_PHANTOM），
    /// 子列表随父实体保存；整个保存在一个事务中。
    /// </summary>
    internal static class EntitySaver
    {
        /// <summary>
        /// validate turns on local validation of dirty entities. withChildren false writes only the
        /// given entities and leaves their child lists unsaved.
        /// </summary>
        public static void Save(object entityOrList, bool validate, bool withChildren = true)
        {
            if (entityOrList == null) return;
            // A single entity becomes a one-item list. An EntityList contributes its current items
            // followed by its DeletedList, so removals are saved too. Any other sequence keeps
            // only its Entity items, and anything else throws ArgumentException.
            var entities = entityOrList is Entity single ? new List<Entity> { single }
                : entityOrList is EntityList list ? list.Cast<Entity>().Concat(list.DeletedList).ToList()
                : entityOrList is IEnumerable en ? en.OfType<Entity>().ToList()
                : throw new ArgumentException("只能保存实体或实体列表。", nameof(entityOrList));
            // An empty list or sequence does nothing; entities[0] below relies on at least one
            // item.
            if (entities.Count == 0) return;
            // 桌面客户端没有数据库（验证重复等规则要查询）：实体在服务器保存时验证
            if (validate && !CYVIVO.DataPortal.DataPortalProxy.IsRemote)
            {
                // Deleted and unchanged entities skip validation, and the first failure throws
                // before any database work starts.
                foreach (var e in entities.Where(e => e.PersistenceStatus != PersistenceStatus.Deleted && e.IsDirty))
                    e.ValidateAndThrow();
            }
            // The first entity's repository supplies the database setting of the transaction for
            // the whole batch.
            var repo = RepositoryFactory.Find(entities[0].GetType());
            if (CYVIVO.DataPortal.DataPortalProxy.IsRemote)
            {
                // 桌面客户端：仓库是数据门户的代理，实体在服务器保存，服务器保存后的实体（主键、值与状态）写回；
                // 列表序列化时只含其中的实体：列表与已加载的子列表中移除的实体以删除状态一并发送（子列表中的先删除，同 SaveChildren）
                var deleted = entities.SelectMany(DeletedChildren).ToList();
                var answer = repo.Save(deleted.Concat(entities).ToArray());
                foreach (var pair in entities.Zip(((IEnumerable)answer).Cast<Entity>().Skip(deleted.Count), (e, s) => new { e, s })) Merge(pair.e, pair.s);
                foreach (var e in entities) e.MarkSaved();
                // The list itself is marked too, which resets its own tracking such as
                // DeletedList.
                if (entityOrList is EntityList saved) saved.MarkSaved();
                return;
            }
            // Every row is written within this one scope. If any SaveCore throws, Complete is
            // never reached, the scope is disposed uncompleted, and nothing below marks the
            // entities saved.
            using (var scope = DbAccesserFactory.TransactionScope(repo.DbSetting))
            {
                foreach (var e in entities) SaveCore(e, withChildren);
                scope.Complete();
            }
            // Without children, only each entity's own state is reset with MarkSelfSaved, so child
            // lists keep their pending changes; the EntityList is not marked in this case.
            if (!withChildren) { foreach (var e in entities) e.MarkSelfSaved(); return; }
            foreach (var e in entities) e.MarkSaved();
            if (entityOrList is EntityList l) l.MarkSaved();
        }

        /// <summary>服务器保存后的实体写回客户端的实体，已加载的子列表逐项写回</summary>
        private static void Merge(Entity entity, Entity saved)
        {
            // Copies the server's database-row values (keys, values, status) over the client
            // entity. It then pairs child lists loaded on both sides item by item, by position,
            // and recurses; a list loaded on only one side is left alone.
            entity.Clone(saved, CloneOptions.ReadDbRow());
            foreach (var lp in ManagedPropertyRepository.GetProperties(entity.GetType()).OfType<IListProperty>().Where(lp => entity.IsListLoaded(lp) && saved.IsListLoaded(lp)))
                foreach (var pair in entity.GetList(lp).Cast<Entity>().Zip(saved.GetList(lp).Cast<Entity>(), (e, s) => new { e, s })) Merge(pair.e, pair.s);
        }

        /// <summary>实体已加载的子列表（逐级）中移除的实体</summary>
        private static IEnumerable<Entity> DeletedChildren(Entity entity)
            => ManagedPropertyRepository.GetProperties(entity.GetType()).OfType<IListProperty>().Where(entity.IsListLoaded).Select(entity.GetList)
                .SelectMany(list => list.DeletedList.Concat(list.Cast<Entity>().SelectMany(DeletedChildren)));

        /// <summary>
        /// Writes one entity according to its status. Unchanged entities write nothing themselves
        /// but still go through SaveChildren, so their changed children get saved. Children are
        /// saved after the parent's own row, so a new parent already has its id when SaveChildren
        /// copies it into their parent reference.
        /// </summary>
        private static void SaveCore(Entity entity, bool withChildren = true)
        {
            var repo = RepositoryFactory.Find(entity.GetType());
            // 每次提交是一段事件追踪，对象为 SubmitArgs（诊断模块的监听者按它记录调用栈）
            switch (entity.PersistenceStatus)
            {
                case PersistenceStatus.Deleted:
                    // Deletion raises its own Submitting and Submitted inside Delete, after the
                    // no-id check there.
                    using (EventTrace.Start("Submit", new SubmitArgs(entity, SubmitAction.Delete)))
                        Delete(entity, repo);
                    return;
                case PersistenceStatus.New:
                    using (EventTrace.Start("Submit", new SubmitArgs(entity, SubmitAction.Insert)))
                    {
                        // The order matters here. Submitting handlers run first. PrepareInsert
                        // then stamps audit fields and assigns an id, so OnInserting sees the
                        // complete entity just before its row is inserted. Submitted fires only
                        // after the children are saved.
                        Submitting(entity, SubmitAction.Insert);
                        PrepareInsert(entity);
                        repo.DataProvider.OnInserting(entity);
                        repo.DoInsert(entity);
                        if (withChildren) SaveChildren(entity);
                        Submitted(entity, SubmitAction.Insert);
                    }
                    break;
                case PersistenceStatus.Modified:
                    using (EventTrace.Start("Submit", new SubmitArgs(entity, SubmitAction.Update)))
                    {
                        Submitting(entity, SubmitAction.Update);
                        // Updates restamp only the update audit fields, and the creator fields
                        // stay as loaded. UpdateByName keeps its old value when the identity has
                        // no usable name.
                        if (entity is DataEntity ude)
                        {
                            ude.UpdateBy = AppRuntime.IdentityId;
                            ude.UpdateDate = DateTime.Now;
                            var updaterName = IdentityName();
                            if (updaterName != null) ude.UpdateByName = updaterName;
                        }
                        repo.DataProvider.OnUpdating(entity);
                        repo.DoUpdate(entity);
                        if (withChildren) SaveChildren(entity);
                        Submitted(entity, SubmitAction.Update);
                    }
                    break;
                default:
                    // Unchanged entities raise no submit events.
                    if (withChildren) SaveChildren(entity);
                    break;
            }
        }

        private static void Submitting(Entity entity, SubmitAction action)
        {
            var e = new EntitySubmittingEventArgs(entity, action);
            RepositoryFactory.Find(entity.GetType()).DataProvider.OnSubmitting(e);
            // Provider-level Submitting handlers always run. Only the global SubmitEventContainer
            // dispatch is skipped for types marked IgnoreSubmitting, including marks inherited
            // from a base type.
            if (entity.GetType().IsDefined(typeof(IgnoreSubmittingAttribute), true)) return;
            SubmitEventContainer.Instance.DispatchSubmitting(e);
        }

        private static void Submitted(Entity entity, SubmitAction action)
        {
            var e = new EntitySubmittedEventArgs(entity, action);
            RepositoryFactory.Find(entity.GetType()).DataProvider.OnSubmitted(e);
            // Same rule as Submitting: the provider event runs, and IgnoreSubmitted skips only the
            // global dispatch.
            if (entity.GetType().IsDefined(typeof(IgnoreSubmittedAttribute), true)) return;
            SubmitEventContainer.Instance.DispatchSubmitted(e);
        }

        /// <summary>
        /// Resolves the value written for one mapped column. A Phantom column is always written as
        /// 0. An InvOrg column uses the entity's value and falls back to AppRuntime.InvOrg when it
        /// is unmapped or null.
        /// </summary>
        private static object ValueOf(Entity entity, DbColumn column)
        {
            switch (column.Kind)
            {
                case DbColumnKind.Phantom: return 0;
                case DbColumnKind.InvOrg:
                    return (column.Property != null ? entity.GetProperty(column.Property) : null) ?? AppRuntime.InvOrg;
            }
            // The key comes from GetId rather than the property store.
            if (column.Property == Entity.IdProperty) return entity.GetId();
            var value = entity.GetProperty(column.Property);
            // A non-nullable reference id holding 0.0 is passed as null, so an unset reference is
            // not written as the key 0.
            if (column.Property is IRefIdProperty && value is double d && d == 0 && !((IRefIdProperty)column.Property).Nullable)
                return null;
            return value;
        }

        private static DbTable TableOf(Entity entity)
        {
            var table = DbTable.For(entity.GetType());
            // Entities without a table mapping, or mapped to a view, throw here before any SQL is
            // built.
            if (table == null || table.IsView) throw new InvalidOperationException("实体 " + entity.GetType().FullName + " 没有映射到数据表，不能保存。");
            return table;
        }

        /// <summary>当前身份的名称；没有身份（或名称为空）时为 null</summary>
        private static string IdentityName()
        {
            var name = AppRuntime.Identity?.Name;
            return string.IsNullOrWhiteSpace(name) ? null : name;
        }

        /// <summary>
        /// Creator fields are filled only while still empty, so values the caller already set
        /// survive. Update fields always get the current identity, with the same timestamp as a
        /// fresh creation date.
        /// </summary>
        private static void PrepareInsert(Entity entity)
        {
            if (entity is DataEntity de)
            {
                var now = DateTime.Now;
                if (de.CreateBy == 0) de.CreateBy = AppRuntime.IdentityId;
                if (de.CreateDate == default(DateTime)) de.CreateDate = now;
                de.UpdateBy = AppRuntime.IdentityId;
                de.UpdateDate = now;
                var name = IdentityName();
                if (string.IsNullOrEmpty(de.CreateByName)) de.CreateByName = name;
                if (name != null) de.UpdateByName = name;
            }
            // An entity without an id gets one by key type: a 32-digit hex GUID string for string
            // keys, a new Guid for Guid keys, and otherwise the next number from IdGenerator.
            if (!entity.HasId)
            {
                var keyType = PropertyKinds.KeyType(entity.GetType());
                if (keyType == typeof(string)) entity.SetId(Guid.NewGuid().ToString("N"));
                else if (keyType == typeof(Guid)) entity.SetId(Guid.NewGuid());
                else entity.SetId(IdGenerator.Next(entity.GetType()));
            }
        }

        /// <summary>插入实体的行</summary>
        internal static void InsertRow(Entity entity, IRepository repo)
        {
            var table = TableOf(entity);
            // NoInsert columns are left out. Parameter names use each column's position in this
            // list, so UseDbTime columns leave gaps. Example: for columns A, B (UseDbTime) and C
            // the SQL ends VALUES (@p0, NOW(), @p2), and only p0 and p2 are created.
            var columns = table.Columns.Where(c => !c.NoInsert).ToList();
            using (var db = DbAccesserFactory.Create(repo.DbSetting))
            {
                var ps = columns.Select((c, i) => c.UseDbTime ? null : db.ParameterFactory.CreateParameter("p" + i, PropertyKinds.ToDbValue(ValueOf(entity, c))))
                    .Where(p => p != null).ToArray();
                var sql = "INSERT INTO " + DbTable.Quote(table.Name) + " (" + string.Join(", ", columns.Select(c => DbTable.Quote(c.Name)))
                    + ") VALUES (" + string.Join(", ", columns.Select((c, i) => c.UseDbTime ? "NOW()" : "@p" + i)) + ")";
                db.ExecuteNonQuery(sql, ps);
            }
        }

        /// <summary>更新实体的行</summary>
        internal static void UpdateRow(Entity entity, IRepository repo)
        {
            var table = TableOf(entity);
            // Only plain Property columns are updated; the key, NoUpdate columns and special kinds
            // such as Phantom and InvOrg keep their stored values. With no such column, or no
            // primary key, no statement runs.
            var columns = table.Columns.Where(c => c.Kind == DbColumnKind.Property && !c.IsPrimaryKey && !c.NoUpdate).ToList();
            if (columns.Count == 0 || table.PrimaryKey == null) return;
            using (var db = DbAccesserFactory.Create(repo.DbSetting))
            {
                var ps = columns.Select((c, i) => c.UseDbTime ? null : db.ParameterFactory.CreateParameter("p" + i, PropertyKinds.ToDbValue(ValueOf(entity, c))))
                    .Where(p => p != null).ToList();
                // The key uses its own @id name, which can't collide with the positional p names.
                ps.Add(db.ParameterFactory.CreateParameter("id", PropertyKinds.ToDbValue(entity.GetId())));
                var sql = "UPDATE " + DbTable.Quote(table.Name) + " SET " + string.Join(", ", columns.Select((c, i) => DbTable.Quote(c.Name) + " = " + (c.UseDbTime ? "NOW()" : "@p" + i)))
                    + " WHERE " + DbTable.Quote(table.PrimaryKey.Name) + " = @id";
                db.ExecuteNonQuery(sql, ps.ToArray());
            }
        }

        private static void Delete(Entity entity, EntityRepository repo)
        {
            // An entity that never received an id has no row, so deleting it does nothing and
            // raises no events.
            if (!entity.HasId) return;
            Submitting(entity, SubmitAction.Delete);
            // 组合关系的子实体先删除
            foreach (var lp in ManagedPropertyRepository.GetProperties(entity.GetType()).OfType<IListProperty>())
            {
                // Only composition children cascade, and only when they map to a real table. Both
                // current and already-removed children with an id are marked deleted and sent
                // through SaveCore. That recurses into their own compositions, so the deepest rows
                // go before this entity's row.
                if (lp.HasManyType != HasManyType.Composition) continue;
                var childTable = DbTable.For(lp.ItemType);
                if (childTable == null || childTable.IsView) continue;
                var list = entity.GetList(lp);
                foreach (var child in list.Cast<Entity>().Concat(list.DeletedList).ToList())
                {
                    if (!child.HasId) continue;
                    child.MarkDeleted();
                    SaveCore(child);
                }
            }
            repo.DataProvider.OnDeleting(entity);
            repo.DoDelete(entity);
            Submitted(entity, SubmitAction.Delete);
        }

        /// <summary>删除实体的行（启用伪删除时只设置 IS_PHANTOM）</summary>
        internal static void DeleteRow(Entity entity, IRepository repo)
        {
            var table = TableOf(entity);
            using (var db = DbAccesserFactory.Create(repo.DbSetting))
            {
                var id = db.ParameterFactory.CreateParameter("id", PropertyKinds.ToDbValue(entity.GetId()));
                // With a phantom column the row stays and the flag is set to 1 (inserts write 0).
                // Otherwise the row is physically removed.
                if (table.PhantomColumn != null)
                    db.ExecuteNonQuery("UPDATE " + DbTable.Quote(table.Name) + " SET " + DbTable.Quote(table.PhantomColumn.Name) + " = 1 WHERE " + DbTable.Quote(table.PrimaryKey.Name) + " = @id", id);
                else
                    db.ExecuteNonQuery("DELETE FROM " + DbTable.Quote(table.Name) + " WHERE " + DbTable.Quote(table.PrimaryKey.Name) + " = @id", id);
            }
        }

        /// <summary>
        /// Only lists already loaded are visited, so children never fetched are left untouched.
        /// Lists of view-mapped or unmapped item types are skipped.
        /// </summary>
        private static void SaveChildren(Entity entity)
        {
            foreach (var lp in ManagedPropertyRepository.GetProperties(entity.GetType()).OfType<IListProperty>())
            {
                if (!entity.IsListLoaded(lp)) continue;
                var list = entity.GetList(lp);
                var childTable = DbTable.For(lp.ItemType);
                if (childTable == null || childTable.IsView) continue;
                var parentRef = EntityLoader.ParentRefOf(lp.ItemType, entity.GetType());
                // Removed children are saved first, over a snapshot of DeletedList, so their
                // deletes precede inserts and updates of the remaining items.
                foreach (var child in list.DeletedList.ToList()) SaveCore(child);
                foreach (Entity child in list)
                {
                    // The parent reference is rewritten only when it differs. Key compares
                    // primitive numbers as doubles, so an int 5 and a double 5.0 count as equal
                    // and cause no change.
                    if (parentRef != null && !object.Equals(Key(child.GetProperty(parentRef)), Key(entity.GetId())))
                        child.SetProperty(parentRef, entity.GetId());
                    SaveCore(child);
                }
            }
        }

        /// <summary>
        /// Primitive numeric ids are widened to double for comparison; strings, Guids and null pass
        /// through unchanged.
        /// </summary>
        private static object Key(object id) => id is IConvertible && id != null && id.GetType().IsPrimitive ? (object)Convert.ToDouble(id) : id;

        /// <summary>
        /// 删除实体（设为删除状态后保存）
        /// </summary>
        public static void Delete(Entity entity)
        {
            // Null is ignored. Validation is off because a deleted entity would be skipped by
            // validation anyway.
            if (entity == null) return;
            entity.MarkDeleted();
            Save(entity, false);
        }
    }
}
