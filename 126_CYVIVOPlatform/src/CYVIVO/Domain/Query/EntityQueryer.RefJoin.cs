/*
 * Supports a second from clause in query syntax. The Join extension gives the clause its in-memory
 * meaning, while SelectMany recognizes a call to Join and turns it into a table join. SelectMany
 * reads the reference property name from the expression and builds an equality between the main
 * entity's reference id and the referenced entity's key. It then joins, projects, and renames the
 * projected columns to view column names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using CYVIVO.ManagedProperty;
using CYVIVO.Domain.Query;
using CYVIVO.MetaModel;

namespace CYVIVO.Domain
{
    public partial interface IEntityQueryer<T> where T : Entity
    {
        /// <summary>
        /// 查询语法的第二个 from：<c>from a in Query&lt;A&gt;() from b in a.Join(e =&gt; e.B) select new V { ... }</c>，
        /// 按引用属性内联表，选择的列以视图列名（ToColumnName）为别名，供 MapView 使用
        /// </summary>
        ISelectQueryer<TResult> SelectMany<TRef, TResult>(Expression<Func<T, IEnumerable<TRef>>> join, Expression<Func<T, TRef, TResult>> result) where TRef : Entity;
    }

    internal partial class EntityQueryer<T>
    {
        public ISelectQueryer<TResult> SelectMany<TRef, TResult>(Expression<Func<T, IEnumerable<TRef>>> join, Expression<Func<T, TRef, TResult>> result) where TRef : Entity
        {
            var call = join.Body as MethodCallExpression;
            // Only the form x.Join(e => e.Ref) is recognized. Join is a static extension method,
            // so argument 1 is the reference lambda, and any conversion and quote around it are
            // stripped before the member name is read.
            var reference = call?.Method.Name == nameof(EntityRefJoinExtension.Join) ? SqlTranslator.StripConvert(call.Arguments[1]) : null;
            if (reference is UnaryExpression quote) reference = quote.Operand;
            var refName = ((reference as LambdaExpression)?.Body as MemberExpression)?.Member.Name
                ?? throw new NotSupportedException("查询语法的第二个 from 只支持 x.Join(e => e.引用属性)：" + join);
            // First throws if T has no reference property with that name.
            var refProperty = ManagedPropertyRepository.GetProperties(typeof(T)).OfType<IRefEntityProperty>().First(p => p.Name == refName);

            var a = Expression.Parameter(typeof(T), "a");
            var b = Expression.Parameter(typeof(TRef), "b");
            var id = Expression.Property(a, refProperty.RefIdProperty.Name);
            var key = Expression.Property(b, KeyProperty(typeof(TRef)));
            // When the id and key types differ, for example int? against int, the key is converted
            // to the id's type so that Expression.Equal gets matching operands.
            var on = Expression.Lambda<Func<T, TRef, bool>>(Expression.Equal(id, id.Type == key.Type ? (Expression)key : Expression.Convert(key, id.Type)), a, b);
            this.Join<TRef>(on);

            var select = this.Select<TRef, TResult>(result);
            // The projection values are rewritten to view column names only after Select has
            // filled them in.
            this.Query.Projection = this.Query.Projection.Select(p => new KeyValuePair<string, string>(p.Key, EntityMeta.ToColumnName(p.Value))).ToList();
            return select;
        }

        /// <summary>实体最派生一层声明的 Id（Entity&lt;TKey&gt; 以 new 隐藏了基类的 Id）</summary>
        private static System.Reflection.PropertyInfo KeyProperty(Type type)
        {
            // Walks from the most derived type upward and returns the first public instance Id
            // declared on a type itself, so a hiding Id is found before the base one.
            for (var t = type; ; t = t.BaseType)
            {
                var p = t.GetProperty("Id", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.DeclaredOnly);
                if (p != null) return p;
            }
        }
    }

    public static class EntityRefJoinExtension
    {
        /// <summary>
        /// 实体的引用实体（没有时为空序列）；在实体查询的查询语法中表示按该引用内联表
        /// </summary>
        public static IEnumerable<TRef> Join<TEntity, TRef>(this TEntity entity, Expression<Func<TEntity, TRef>> reference) where TEntity : Entity where TRef : Entity
        {
            // Compiles the lambda on every call and wraps the result as zero or one item. In
            // memory, the from clause therefore drops entities that have no reference, as an inner
            // join would.
            var target = reference.Compile()(entity);
            return target == null ? Enumerable.Empty<TRef>() : new[] { target };
        }
    }
}
