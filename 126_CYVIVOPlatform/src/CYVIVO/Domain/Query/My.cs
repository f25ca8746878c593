/*
 * Gives short query entry points and Find/Single-style helpers over entity queryers. Find by id
 * briefly adds an Id condition to a platform-generated query and always strips it again. The
 * Single variants fetch at most two rows, which is enough to tell none, one and many apart.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using CYVIVO.Domain.Query;

namespace CYVIVO.Domain
{
    /// <summary>
    /// 不经控制器的简短查询入口
    /// </summary>
    public static class My
    {
        /// <summary>实体查询</summary>
        public static IEntityQueryer<T> Query<T>() where T : Entity => RepositoryFactory.Query<T>();

        /// <summary>
        /// 查询满足条件的实体，对每个实体执行 action（按查询结果的顺序）
        /// </summary>
        public static void QueryWhere<T>(Expression<Func<T, bool>> predicate, Action<T> action) where T : Entity
        {
            if (action == null) throw new ArgumentNullException(nameof(action));
            // The whole result is loaded before any action runs, so an action sees the complete
            // list rather than a live reader.
            var list = RepositoryFactory.Query<T>().Where(predicate).ToList();
            foreach (var e in list) action(e);
        }
    }

    /// <summary>
    /// 查询的 Find / SingleOrDefault 写法
    /// </summary>
    public static class EntityQueryerFindExtension
    {
        /// <summary>执行查询，返回实体列表（同 ToList）</summary>
        public static EntityList<T> Find<T>(this IEntityQueryer<T> queryer) where T : Entity => queryer.ToList();

        /// <summary>在查询的条件之上按主键取实体（没有时为 null）</summary>
        public static T Find<T>(this IEntityQueryer<T> queryer, object id) where T : Entity
        {
            if (id == null) return null;
            // Only platform-generated queryers expose the SQL to extend; any other implementation
            // throws NotSupportedException.
            var sql = (queryer as EntityQueryer<T>)?.Query ?? throw new NotSupportedException("只支持平台生成的查询。");
            var mark = sql.Wheres.Count;
            try
            {
                // The Id column name comes from the translator for the main table, not from a
                // hard-coded string.
                var idColumn = sql.Translator.ColumnOf(sql.Main, nameof(Entity.Id));
                // The id is bound as a parameter, not put into the SQL text. It is combined with
                // the query's existing conditions, so an entity outside them gives null.
                sql.AddWhereSql(idColumn + " = " + sql.Context.AddParameter(id));
                // The finally block removes the Id condition even if this throws, so the queryer
                // can be reused without it.
                return queryer.FirstOrDefault();
            }
            finally
            {
                while (sql.Wheres.Count > mark) sql.Wheres.RemoveAt(sql.Wheres.Count - 1);
            }
        }

        /// <summary>执行投影查询，返回结果列表（同 ToList）</summary>
        public static List<TResult> Find<TResult>(this ISelectQueryer<TResult> queryer) => queryer.ToList();

        /// <summary>满足条件的唯一实体；没有时为 null，多于一个时抛出异常</summary>
        public static T SingleOrDefault<T>(this IEntityQueryer<T> queryer, Expression<Func<T, bool>> predicate) where T : Entity
        {
            // Take(2) is enough to detect a duplicate: with five matches the list holds two rows
            // and the call throws.
            var list = queryer.Where(predicate).Take(2).ToList();
            if (list.Count > 1) throw new InvalidOperationException("满足条件的 " + typeof(T).Name + " 多于一个。");
            return list.FirstOrDefault();
        }

        /// <summary>满足条件的唯一实体；没有或多于一个时抛出异常</summary>
        public static T Single<T>(this IEntityQueryer<T> queryer, Expression<Func<T, bool>> predicate) where T : Entity
        {
            var list = queryer.Where(predicate).Take(2).ToList();
            // Zero rows and two or more rows both throw, with different messages.
            if (list.Count != 1) throw new InvalidOperationException("满足条件的 " + typeof(T).Name + (list.Count == 0 ? " 不存在。" : " 多于一个。"));
            return list[0];
        }

        /// <summary>查询的唯一实体；没有时为 null，多于一个时抛出异常</summary>
        public static T SingleOrDefault<T>(this IEntityQueryer<T> queryer) where T : Entity
        {
            // Same two-row check as above, using only the queryer's own conditions.
            var list = queryer.Take(2).ToList();
            if (list.Count > 1) throw new InvalidOperationException("满足条件的 " + typeof(T).Name + " 多于一个。");
            return list.FirstOrDefault();
        }
    }
}
