/*
 * Extends entity queries with eager loading by property expression, plus helpers built on
 * IEntityQueryer. Include resolves the expression to a managed property and registers it for eager
 * loading only when it is a reference or list property. DetailOptions walks composition child
 * lists breadth-first across types to build the options that FirstOrDefaultWithDetails passes in.
 * Equal and GreaterThan turn a property expression into a comparison predicate. The ToList
 * overloads run the query and then map the results in memory, and SplitDataExecute adapts an
 * action to SplitContains.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using CYVIVO.ManagedProperty;

namespace CYVIVO.Domain
{
    public partial interface IEntityQueryer<T> where T : Entity
    {
        /// <summary>查询主表实体的仓库</summary>
        IRepository Repository { get; }

        /// <summary>查询实体时一并加载表达式 p =&gt; p.Xxx 所指的引用实体或子列表（一般属性本就随实体查出）</summary>
        IEntityQueryer<T> Include<TProperty>(Expression<Func<T, TProperty>> property);
    }

    internal partial class EntityQueryer<T>
    {
        IRepository IEntityQueryer<T>.Repository => this.Repository;

        public IEntityQueryer<T> Include<TProperty>(Expression<Func<T, TProperty>> property)
        {
            // The expression is reduced to a property name and then looked up among the managed
            // properties registered for T. An unknown name throws rather than being ignored.
            var name = CYVIVO.MetaModel.EntityMetaTyping.NameOf(property);
            var mp = ManagedPropertyRepository.Find(typeof(T), name);
            if (mp == null)
                throw new ArgumentException("实体 " + typeof(T).FullName + " 没有托管属性 " + name + "，不能一并加载。");
            // 一般属性本就随实体查出，无需另行加载
            if (!(mp is IRefEntityProperty) && !(mp is IListProperty)) return this;
            // Reference and list properties go through EagerLoad, which adds them to the
            // eager-load options stored on the query.
            return this.EagerLoad(mp);
        }
    }

    /// <summary>
    /// 实体查询的扩展：一并加载明细、按属性表达式预加载、分批执行
    /// </summary>
    public static class EntityQueryerDetailExtension
    {
        /// <summary>
        /// 第一个实体，并一并加载它的明细：组合子列表（逐级向下，子实体的组合子列表也加载）
        /// </summary>
        public static T FirstOrDefaultWithDetails<T>(this IEntityQueryer<T> queryer) where T : Entity
        {
            if (queryer == null) throw new ArgumentNullException(nameof(queryer));
            // FirstOrDefault merges these detail options with any options already registered on
            // the query.
            return queryer.FirstOrDefault(DetailOptions(typeof(T)));
        }

        /// <summary>
        /// 实体类型的组合子列表（逐级向下）组成的预加载选项
        /// </summary>
        internal static EagerLoadOptions DetailOptions(Type entityType)
        {
            var options = new EagerLoadOptions();
            // visited makes each type expand once, which stops cycles. If A has a composition list
            // of B and B one of A, the queue yields A, B, A, and the second A is skipped.
            var visited = new HashSet<Type>();
            var pending = new Queue<Type>();
            pending.Enqueue(entityType);
            while (pending.Count > 0)
            {
                var type = pending.Dequeue();
                if (!visited.Add(type)) continue;
                foreach (var lp in ManagedPropertyRepository.GetProperties(type).OfType<IListProperty>())
                {
                    // Only composition lists are loaded. Other list kinds are neither loaded nor
                    // followed downward.
                    if (lp.HasManyType != HasManyType.Composition) continue;
                    options.LoadWith(lp);
                    // A null item type stops the descent below this list, but the list itself has
                    // already been added to the options.
                    if (lp.ItemType != null) pending.Enqueue(lp.ItemType);
                }
            }
            return options;
        }

        /// <summary>
        /// 加条件：表达式 p =&gt; p.Xxx 所指属性等于给出的值（值为 null 时为 IS NULL）
        /// </summary>
        public static IEntityQueryer<T> Equal<T, TValue>(this IEntityQueryer<T> queryer, Expression<Func<T, TValue>> property, TValue value) where T : Entity
            => queryer.Where(Compare(property, value, ExpressionType.Equal));

        /// <summary>
        /// 加条件：表达式 p =&gt; p.Xxx 所指属性大于给出的值
        /// </summary>
        public static IEntityQueryer<T> GreaterThan<T, TValue>(this IEntityQueryer<T> queryer, Expression<Func<T, TValue>> property, TValue value) where T : Entity
            => queryer.Where(Compare(property, value, ExpressionType.GreaterThan));

        private static Expression<Func<T, bool>> Compare<T, TValue>(Expression<Func<T, TValue>> property, TValue value, ExpressionType comparison)
        {
            if (property == null) throw new ArgumentNullException(nameof(property));
            // Typing the constant as TValue makes both operands of MakeBinary the same type, even
            // when value is null. Reusing property.Parameters keeps the body bound to the caller's
            // own parameter.
            var body = Expression.MakeBinary(comparison, property.Body, Expression.Constant(value, typeof(TValue)));
            return Expression.Lambda<Func<T, bool>>(body, property.Parameters);
        }

        /// <summary>
        /// 查询实体后对每个实体取选择器的值（选择器在内存中执行，可含 ?. 等不能翻译为 SQL 的写法）
        /// </summary>
        public static List<TResult> ToList<T, TResult>(this IEntityQueryer<T> queryer, Func<T, TResult> selector) where T : Entity
        {
            if (queryer == null) throw new ArgumentNullException(nameof(queryer));
            if (selector == null) throw new ArgumentNullException(nameof(selector));
            // The whole query is materialized first, so the selector runs on loaded entities and
            // may use constructs that have no SQL translation.
            return queryer.ToList().Select(selector).ToList();
        }

        /// <summary>
        /// 投影查询的结果逐项经转换函数（在内存中执行）得到新的列表
        /// </summary>
        public static List<TOut> ToList<TResult, TOut>(this ISelectQueryer<TResult> queryer, Func<TResult, TOut> converter)
        {
            if (queryer == null) throw new ArgumentNullException(nameof(queryer));
            if (converter == null) throw new ArgumentNullException(nameof(converter));
            return queryer.ToList().Select(converter).ToList();
        }

        /// <summary>
        /// 按批（每批不超过 splitNumber 个）执行操作；操作中在本查询上加的条件在该批执行后去掉，查询可以逐批复用。
        /// </summary>
        public static void SplitDataExecute<T, TKey>(this IEntityQueryer<T> queryer, IEnumerable<TKey> keys, Action<List<TKey>> action, int splitNumber = EntityQueryerExtension.DefaultBatchSize)
            where T : Entity
        {
            if (action == null) throw new ArgumentNullException(nameof(action));
            // The action is wrapped as a function that returns null so it fits the SplitContains
            // signature.
            queryer.SplitContains(keys, batch => { action(batch); return null; }, splitNumber);
        }
    }
}
