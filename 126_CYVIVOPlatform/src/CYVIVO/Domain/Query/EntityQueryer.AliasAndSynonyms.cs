/*
 * Adds alias control and two synonym methods to the entity query. As swaps the main-table alias by
 * building a new queryer, so it is allowed only while the query has no conditions, joins or
 * ordering. Add and LoadWithViewProperty simply forward to Where and WithView.
 */
using System;
using System.Linq;
using System.Linq.Expressions;

namespace CYVIVO.Domain
{
    public partial interface IEntityQueryer<T> where T : Entity
    {
        /// <summary>主表在 SQL 中的别名（拼接 SQL 片段时引用主表用）</summary>
        string Alias { get; }

        /// <summary>主表改用给出的别名；须在加条件、连接、排序之前调用，返回新别名的查询</summary>
        IEntityQueryer<T> As(string alias);

        /// <summary>追加条件（同 Where）</summary>
        IEntityQueryer<T> Add(Expression<Func<T, bool>> predicate);

        /// <summary>查询实体时一并加载视图属性（同 WithView）</summary>
        IEntityQueryer<T> LoadWithViewProperty();
    }

    internal partial class EntityQueryer<T>
    {
        public string Alias => this.Query.Main.Alias;

        public IEntityQueryer<T> As(string alias)
        {
            // A blank alias, or the alias already in use, needs no rebuild, so the same queryer is
            // returned unchanged.
            if (string.IsNullOrWhiteSpace(alias) || alias == this.Alias) return this;
            // Conditions, joins and orderings live in the current SqlQuery and are not carried
            // into the new one, so they must not exist yet.
            if (this.Query.Wheres.Count > 0 || this.Query.Joins.Count > 0 || this.Query.OrderBy.Count > 0)
                throw new InvalidOperationException("As(\"" + alias + "\") 必须在加条件、连接与排序之前调用。");
            // The new queryer gets its own SqlQuery built with the alias. Only the eager-load
            // options and the Distinct flag are carried over, so callers must go on with the
            // returned object.
            var renamed = new EntityQueryer<T>(this.Repository, alias);
            if (this.QueryEagerLoad != null) renamed.QueryEagerLoad = this.QueryEagerLoad;
            renamed.Query.Distinct = this.Query.Distinct;
            return renamed;
        }

        public IEntityQueryer<T> Add(Expression<Func<T, bool>> predicate) => this.Where(predicate);

        public IEntityQueryer<T> LoadWithViewProperty() => this.WithView();
    }
}
