// 多实体查询：Join 后的查询携带所有已连接的实体类型，之后的 Where、OrderBy、GroupBy、Select 的表达式
// 依次接收主实体与各个连接的实体（参数少于连接数时对应前几个）。
// 显式给出类型参数的 Where<T2..>、GroupBy<T2..>、Select<T2..> 按类型对应已连接的表。
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using CYVIVO.Domain.Query;

namespace CYVIVO.Domain
{
    public partial interface IEntityQueryer<T> where T : Entity
    {
        IEntityQueryer<T, TJoin> Join<TJoin>(Expression<Func<T, TJoin, bool>> condition) where TJoin : Entity;
        IEntityQueryer<T, TJoin> Join<TJoin>(string alias, Expression<Func<T, TJoin, bool>> condition) where TJoin : Entity;
        IEntityQueryer<T, TJoin> Join<TLeft, TJoin>(Expression<Func<TLeft, TJoin, bool>> condition) where TLeft : Entity where TJoin : Entity;
        IEntityQueryer<T, TJoin> Join<TLeft, TJoin>(string alias, Expression<Func<TLeft, TJoin, bool>> condition) where TLeft : Entity where TJoin : Entity;
        IEntityQueryer<T, TJoin> Join<TJoin>(IEntityQueryer<TJoin> query, Expression<Func<T, TJoin, bool>> condition) where TJoin : Entity;
        IEntityQueryer<T, TJoin> LeftJoin<TJoin>(Expression<Func<T, TJoin, bool>> condition) where TJoin : Entity;
        IEntityQueryer<T, TJoin> LeftJoin<TJoin>(string alias, Expression<Func<T, TJoin, bool>> condition) where TJoin : Entity;
        IEntityQueryer<T, TJoin> LeftJoin<TLeft, TJoin>(Expression<Func<TLeft, TJoin, bool>> condition) where TLeft : Entity where TJoin : Entity;
        IEntityQueryer<T, TJoin> LeftJoin<TLeft, TJoin>(string alias, Expression<Func<TLeft, TJoin, bool>> condition) where TLeft : Entity where TJoin : Entity;
        IEntityQueryer<T, TJoin> LeftJoin<TJoin>(IEntityQueryer<TJoin> query, Expression<Func<T, TJoin, bool>> condition) where TJoin : Entity;
        IEntityQueryer<T, TJoin> RightJoin<TJoin>(Expression<Func<T, TJoin, bool>> condition) where TJoin : Entity;
        IEntityQueryer<T, TJoin> RightJoin<TJoin>(string alias, Expression<Func<T, TJoin, bool>> condition) where TJoin : Entity;
        IEntityQueryer<T, TJoin> RightJoin<TLeft, TJoin>(Expression<Func<TLeft, TJoin, bool>> condition) where TLeft : Entity where TJoin : Entity;
        IEntityQueryer<T, TJoin> RightJoin<TLeft, TJoin>(string alias, Expression<Func<TLeft, TJoin, bool>> condition) where TLeft : Entity where TJoin : Entity;
        IEntityQueryer<T, TJoin> RightJoin<TJoin>(IEntityQueryer<TJoin> query, Expression<Func<T, TJoin, bool>> condition) where TJoin : Entity;
        IEntityQueryer<T> GroupBy<TKey>(Expression<Func<T, TKey>> key);
        IEntityQueryer<T> GroupBy<T2>(Expression<Func<T, T2, object>> key) where T2 : Entity;
        ISelectQueryer<T, object> Select<T2>(Expression<Func<T, T2, object>> selector) where T2 : Entity;
        IEntityQueryer<T> Where<T2, T3>(Expression<Func<T, T2, T3, bool>> predicate) where T2 : Entity where T3 : Entity;
        IEntityQueryer<T> GroupBy<T2, T3>(Expression<Func<T, T2, T3, object>> key) where T2 : Entity where T3 : Entity;
        ISelectQueryer<T, object> Select<T2, T3>(Expression<Func<T, T2, T3, object>> selector) where T2 : Entity where T3 : Entity;
        IEntityQueryer<T> Where<T2, T3, T4>(Expression<Func<T, T2, T3, T4, bool>> predicate) where T2 : Entity where T3 : Entity where T4 : Entity;
        IEntityQueryer<T> GroupBy<T2, T3, T4>(Expression<Func<T, T2, T3, T4, object>> key) where T2 : Entity where T3 : Entity where T4 : Entity;
        ISelectQueryer<T, object> Select<T2, T3, T4>(Expression<Func<T, T2, T3, T4, object>> selector) where T2 : Entity where T3 : Entity where T4 : Entity;
        IEntityQueryer<T> Where<T2, T3, T4, T5>(Expression<Func<T, T2, T3, T4, T5, bool>> predicate) where T2 : Entity where T3 : Entity where T4 : Entity where T5 : Entity;
        IEntityQueryer<T> GroupBy<T2, T3, T4, T5>(Expression<Func<T, T2, T3, T4, T5, object>> key) where T2 : Entity where T3 : Entity where T4 : Entity where T5 : Entity;
        ISelectQueryer<T, object> Select<T2, T3, T4, T5>(Expression<Func<T, T2, T3, T4, T5, object>> selector) where T2 : Entity where T3 : Entity where T4 : Entity where T5 : Entity;
        IEntityQueryer<T> Where<T2, T3, T4, T5, T6>(Expression<Func<T, T2, T3, T4, T5, T6, bool>> predicate) where T2 : Entity where T3 : Entity where T4 : Entity where T5 : Entity where T6 : Entity;
        IEntityQueryer<T> GroupBy<T2, T3, T4, T5, T6>(Expression<Func<T, T2, T3, T4, T5, T6, object>> key) where T2 : Entity where T3 : Entity where T4 : Entity where T5 : Entity where T6 : Entity;
        ISelectQueryer<T, object> Select<T2, T3, T4, T5, T6>(Expression<Func<T, T2, T3, T4, T5, T6, object>> selector) where T2 : Entity where T3 : Entity where T4 : Entity where T5 : Entity where T6 : Entity;
        IEntityQueryer<T> Where<T2, T3, T4, T5, T6, T7>(Expression<Func<T, T2, T3, T4, T5, T6, T7, bool>> predicate) where T2 : Entity where T3 : Entity where T4 : Entity where T5 : Entity where T6 : Entity where T7 : Entity;
        IEntityQueryer<T> GroupBy<T2, T3, T4, T5, T6, T7>(Expression<Func<T, T2, T3, T4, T5, T6, T7, object>> key) where T2 : Entity where T3 : Entity where T4 : Entity where T5 : Entity where T6 : Entity where T7 : Entity;
        ISelectQueryer<T, object> Select<T2, T3, T4, T5, T6, T7>(Expression<Func<T, T2, T3, T4, T5, T6, T7, object>> selector) where T2 : Entity where T3 : Entity where T4 : Entity where T5 : Entity where T6 : Entity where T7 : Entity;
        IEntityQueryer<T> Where<T2, T3, T4, T5, T6, T7, T8>(Expression<Func<T, T2, T3, T4, T5, T6, T7, T8, bool>> predicate) where T2 : Entity where T3 : Entity where T4 : Entity where T5 : Entity where T6 : Entity where T7 : Entity where T8 : Entity;
        IEntityQueryer<T> GroupBy<T2, T3, T4, T5, T6, T7, T8>(Expression<Func<T, T2, T3, T4, T5, T6, T7, T8, object>> key) where T2 : Entity where T3 : Entity where T4 : Entity where T5 : Entity where T6 : Entity where T7 : Entity where T8 : Entity;
        ISelectQueryer<T, object> Select<T2, T3, T4, T5, T6, T7, T8>(Expression<Func<T, T2, T3, T4, T5, T6, T7, T8, object>> selector) where T2 : Entity where T3 : Entity where T4 : Entity where T5 : Entity where T6 : Entity where T7 : Entity where T8 : Entity;
        IEntityQueryer<T> Where<T2, T3, T4, T5, T6, T7, T8, T9>(Expression<Func<T, T2, T3, T4, T5, T6, T7, T8, T9, bool>> predicate) where T2 : Entity where T3 : Entity where T4 : Entity where T5 : Entity where T6 : Entity where T7 : Entity where T8 : Entity where T9 : Entity;
        IEntityQueryer<T> GroupBy<T2, T3, T4, T5, T6, T7, T8, T9>(Expression<Func<T, T2, T3, T4, T5, T6, T7, T8, T9, object>> key) where T2 : Entity where T3 : Entity where T4 : Entity where T5 : Entity where T6 : Entity where T7 : Entity where T8 : Entity where T9 : Entity;
        ISelectQueryer<T, object> Select<T2, T3, T4, T5, T6, T7, T8, T9>(Expression<Func<T, T2, T3, T4, T5, T6, T7, T8, T9, object>> selector) where T2 : Entity where T3 : Entity where T4 : Entity where T5 : Entity where T6 : Entity where T7 : Entity where T8 : Entity where T9 : Entity;
        IEntityQueryer<T> Where<T2, T3, T4, T5, T6, T7, T8, T9, T10>(Expression<Func<T, T2, T3, T4, T5, T6, T7, T8, T9, T10, bool>> predicate) where T2 : Entity where T3 : Entity where T4 : Entity where T5 : Entity where T6 : Entity where T7 : Entity where T8 : Entity where T9 : Entity where T10 : Entity;
        IEntityQueryer<T> GroupBy<T2, T3, T4, T5, T6, T7, T8, T9, T10>(Expression<Func<T, T2, T3, T4, T5, T6, T7, T8, T9, T10, object>> key) where T2 : Entity where T3 : Entity where T4 : Entity where T5 : Entity where T6 : Entity where T7 : Entity where T8 : Entity where T9 : Entity where T10 : Entity;
        ISelectQueryer<T, object> Select<T2, T3, T4, T5, T6, T7, T8, T9, T10>(Expression<Func<T, T2, T3, T4, T5, T6, T7, T8, T9, T10, object>> selector) where T2 : Entity where T3 : Entity where T4 : Entity where T5 : Entity where T6 : Entity where T7 : Entity where T8 : Entity where T9 : Entity where T10 : Entity;
        IEntityQueryer<T> Where<T2, T3, T4, T5, T6, T7, T8, T9, T10, T11>(Expression<Func<T, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, bool>> predicate) where T2 : Entity where T3 : Entity where T4 : Entity where T5 : Entity where T6 : Entity where T7 : Entity where T8 : Entity where T9 : Entity where T10 : Entity where T11 : Entity;
        IEntityQueryer<T> GroupBy<T2, T3, T4, T5, T6, T7, T8, T9, T10, T11>(Expression<Func<T, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, object>> key) where T2 : Entity where T3 : Entity where T4 : Entity where T5 : Entity where T6 : Entity where T7 : Entity where T8 : Entity where T9 : Entity where T10 : Entity where T11 : Entity;
        ISelectQueryer<T, object> Select<T2, T3, T4, T5, T6, T7, T8, T9, T10, T11>(Expression<Func<T, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, object>> selector) where T2 : Entity where T3 : Entity where T4 : Entity where T5 : Entity where T6 : Entity where T7 : Entity where T8 : Entity where T9 : Entity where T10 : Entity where T11 : Entity;
        IEntityQueryer<T> Where<T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12>(Expression<Func<T, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, bool>> predicate) where T2 : Entity where T3 : Entity where T4 : Entity where T5 : Entity where T6 : Entity where T7 : Entity where T8 : Entity where T9 : Entity where T10 : Entity where T11 : Entity where T12 : Entity;
        IEntityQueryer<T> GroupBy<T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12>(Expression<Func<T, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, object>> key) where T2 : Entity where T3 : Entity where T4 : Entity where T5 : Entity where T6 : Entity where T7 : Entity where T8 : Entity where T9 : Entity where T10 : Entity where T11 : Entity where T12 : Entity;
        ISelectQueryer<T, object> Select<T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12>(Expression<Func<T, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, object>> selector) where T2 : Entity where T3 : Entity where T4 : Entity where T5 : Entity where T6 : Entity where T7 : Entity where T8 : Entity where T9 : Entity where T10 : Entity where T11 : Entity where T12 : Entity;
    }

    internal partial class EntityQueryer<T>
    {
        public IEntityQueryer<T, TJoin> Join<TJoin>(Expression<Func<T, TJoin, bool>> condition) where TJoin : Entity => this.Join<TJoin>((string)null, condition);
        public IEntityQueryer<T, TJoin> Join<TJoin>(string alias, Expression<Func<T, TJoin, bool>> condition) where TJoin : Entity { Query.AddJoin(typeof(TJoin), null, condition, JoinKind.Inner, alias); return new EntityQueryer<T, TJoin>(this.Repository, this.Query); }
        public IEntityQueryer<T, TJoin> Join<TLeft, TJoin>(Expression<Func<TLeft, TJoin, bool>> condition) where TLeft : Entity where TJoin : Entity => this.Join<TLeft, TJoin>((string)null, condition);
        public IEntityQueryer<T, TJoin> Join<TLeft, TJoin>(string alias, Expression<Func<TLeft, TJoin, bool>> condition) where TLeft : Entity where TJoin : Entity { Query.AddJoin(typeof(TJoin), typeof(TLeft), condition, JoinKind.Inner, alias); return new EntityQueryer<T, TJoin>(this.Repository, this.Query); }
        public IEntityQueryer<T, TJoin> Join<TJoin>(IEntityQueryer<TJoin> query, Expression<Func<T, TJoin, bool>> condition) where TJoin : Entity { CheckJoinQuery(query); Query.AddJoin(typeof(TJoin), null, condition, JoinKind.Inner); return new EntityQueryer<T, TJoin>(this.Repository, this.Query); }
        public IEntityQueryer<T, TJoin> LeftJoin<TJoin>(Expression<Func<T, TJoin, bool>> condition) where TJoin : Entity => this.LeftJoin<TJoin>((string)null, condition);
        public IEntityQueryer<T, TJoin> LeftJoin<TJoin>(string alias, Expression<Func<T, TJoin, bool>> condition) where TJoin : Entity { Query.AddJoin(typeof(TJoin), null, condition, JoinKind.Left, alias); return new EntityQueryer<T, TJoin>(this.Repository, this.Query); }
        public IEntityQueryer<T, TJoin> LeftJoin<TLeft, TJoin>(Expression<Func<TLeft, TJoin, bool>> condition) where TLeft : Entity where TJoin : Entity => this.LeftJoin<TLeft, TJoin>((string)null, condition);
        public IEntityQueryer<T, TJoin> LeftJoin<TLeft, TJoin>(string alias, Expression<Func<TLeft, TJoin, bool>> condition) where TLeft : Entity where TJoin : Entity { Query.AddJoin(typeof(TJoin), typeof(TLeft), condition, JoinKind.Left, alias); return new EntityQueryer<T, TJoin>(this.Repository, this.Query); }
        public IEntityQueryer<T, TJoin> LeftJoin<TJoin>(IEntityQueryer<TJoin> query, Expression<Func<T, TJoin, bool>> condition) where TJoin : Entity { CheckJoinQuery(query); Query.AddJoin(typeof(TJoin), null, condition, JoinKind.Left); return new EntityQueryer<T, TJoin>(this.Repository, this.Query); }
        public IEntityQueryer<T, TJoin> RightJoin<TJoin>(Expression<Func<T, TJoin, bool>> condition) where TJoin : Entity => this.RightJoin<TJoin>((string)null, condition);
        public IEntityQueryer<T, TJoin> RightJoin<TJoin>(string alias, Expression<Func<T, TJoin, bool>> condition) where TJoin : Entity { Query.AddJoin(typeof(TJoin), null, condition, JoinKind.Right, alias); return new EntityQueryer<T, TJoin>(this.Repository, this.Query); }
        public IEntityQueryer<T, TJoin> RightJoin<TLeft, TJoin>(Expression<Func<TLeft, TJoin, bool>> condition) where TLeft : Entity where TJoin : Entity => this.RightJoin<TLeft, TJoin>((string)null, condition);
        public IEntityQueryer<T, TJoin> RightJoin<TLeft, TJoin>(string alias, Expression<Func<TLeft, TJoin, bool>> condition) where TLeft : Entity where TJoin : Entity { Query.AddJoin(typeof(TJoin), typeof(TLeft), condition, JoinKind.Right, alias); return new EntityQueryer<T, TJoin>(this.Repository, this.Query); }
        public IEntityQueryer<T, TJoin> RightJoin<TJoin>(IEntityQueryer<TJoin> query, Expression<Func<T, TJoin, bool>> condition) where TJoin : Entity { CheckJoinQuery(query); Query.AddJoin(typeof(TJoin), null, condition, JoinKind.Right); return new EntityQueryer<T, TJoin>(this.Repository, this.Query); }
        public IEntityQueryer<T> GroupBy<TKey>(Expression<Func<T, TKey>> key) { Query.AddGroupBy(key, Query.TablesByTypes()); return this; }
        public IEntityQueryer<T> GroupBy<T2>(Expression<Func<T, T2, object>> key) where T2 : Entity { Query.AddGroupBy(key, Query.TablesByTypes(typeof(T2))); return this; }
        public ISelectQueryer<T, object> Select<T2>(Expression<Func<T, T2, object>> selector) where T2 : Entity { Query.SetProjection(selector, Query.TablesByTypes(typeof(T2))); return new SelectQueryer<T, object>(this); }
        public IEntityQueryer<T> Where<T2, T3>(Expression<Func<T, T2, T3, bool>> predicate) where T2 : Entity where T3 : Entity { Query.AddWhere(predicate, Query.TablesByTypes(typeof(T2), typeof(T3))); return this; }
        public IEntityQueryer<T> GroupBy<T2, T3>(Expression<Func<T, T2, T3, object>> key) where T2 : Entity where T3 : Entity { Query.AddGroupBy(key, Query.TablesByTypes(typeof(T2), typeof(T3))); return this; }
        public ISelectQueryer<T, object> Select<T2, T3>(Expression<Func<T, T2, T3, object>> selector) where T2 : Entity where T3 : Entity { Query.SetProjection(selector, Query.TablesByTypes(typeof(T2), typeof(T3))); return new SelectQueryer<T, object>(this); }
        public IEntityQueryer<T> Where<T2, T3, T4>(Expression<Func<T, T2, T3, T4, bool>> predicate) where T2 : Entity where T3 : Entity where T4 : Entity { Query.AddWhere(predicate, Query.TablesByTypes(typeof(T2), typeof(T3), typeof(T4))); return this; }
        public IEntityQueryer<T> GroupBy<T2, T3, T4>(Expression<Func<T, T2, T3, T4, object>> key) where T2 : Entity where T3 : Entity where T4 : Entity { Query.AddGroupBy(key, Query.TablesByTypes(typeof(T2), typeof(T3), typeof(T4))); return this; }
        public ISelectQueryer<T, object> Select<T2, T3, T4>(Expression<Func<T, T2, T3, T4, object>> selector) where T2 : Entity where T3 : Entity where T4 : Entity { Query.SetProjection(selector, Query.TablesByTypes(typeof(T2), typeof(T3), typeof(T4))); return new SelectQueryer<T, object>(this); }
        public IEntityQueryer<T> Where<T2, T3, T4, T5>(Expression<Func<T, T2, T3, T4, T5, bool>> predicate) where T2 : Entity where T3 : Entity where T4 : Entity where T5 : Entity { Query.AddWhere(predicate, Query.TablesByTypes(typeof(T2), typeof(T3), typeof(T4), typeof(T5))); return this; }
        public IEntityQueryer<T> GroupBy<T2, T3, T4, T5>(Expression<Func<T, T2, T3, T4, T5, object>> key) where T2 : Entity where T3 : Entity where T4 : Entity where T5 : Entity { Query.AddGroupBy(key, Query.TablesByTypes(typeof(T2), typeof(T3), typeof(T4), typeof(T5))); return this; }
        public ISelectQueryer<T, object> Select<T2, T3, T4, T5>(Expression<Func<T, T2, T3, T4, T5, object>> selector) where T2 : Entity where T3 : Entity where T4 : Entity where T5 : Entity { Query.SetProjection(selector, Query.TablesByTypes(typeof(T2), typeof(T3), typeof(T4), typeof(T5))); return new SelectQueryer<T, object>(this); }
        public IEntityQueryer<T> Where<T2, T3, T4, T5, T6>(Expression<Func<T, T2, T3, T4, T5, T6, bool>> predicate) where T2 : Entity where T3 : Entity where T4 : Entity where T5 : Entity where T6 : Entity { Query.AddWhere(predicate, Query.TablesByTypes(typeof(T2), typeof(T3), typeof(T4), typeof(T5), typeof(T6))); return this; }
        public IEntityQueryer<T> GroupBy<T2, T3, T4, T5, T6>(Expression<Func<T, T2, T3, T4, T5, T6, object>> key) where T2 : Entity where T3 : Entity where T4 : Entity where T5 : Entity where T6 : Entity { Query.AddGroupBy(key, Query.TablesByTypes(typeof(T2), typeof(T3), typeof(T4), typeof(T5), typeof(T6))); return this; }
        public ISelectQueryer<T, object> Select<T2, T3, T4, T5, T6>(Expression<Func<T, T2, T3, T4, T5, T6, object>> selector) where T2 : Entity where T3 : Entity where T4 : Entity where T5 : Entity where T6 : Entity { Query.SetProjection(selector, Query.TablesByTypes(typeof(T2), typeof(T3), typeof(T4), typeof(T5), typeof(T6))); return new SelectQueryer<T, object>(this); }
        public IEntityQueryer<T> Where<T2, T3, T4, T5, T6, T7>(Expression<Func<T, T2, T3, T4, T5, T6, T7, bool>> predicate) where T2 : Entity where T3 : Entity where T4 : Entity where T5 : Entity where T6 : Entity where T7 : Entity { Query.AddWhere(predicate, Query.TablesByTypes(typeof(T2), typeof(T3), typeof(T4), typeof(T5), typeof(T6), typeof(T7))); return this; }
        public IEntityQueryer<T> GroupBy<T2, T3, T4, T5, T6, T7>(Expression<Func<T, T2, T3, T4, T5, T6, T7, object>> key) where T2 : Entity where T3 : Entity where T4 : Entity where T5 : Entity where T6 : Entity where T7 : Entity { Query.AddGroupBy(key, Query.TablesByTypes(typeof(T2), typeof(T3), typeof(T4), typeof(T5), typeof(T6), typeof(T7))); return this; }
        public ISelectQueryer<T, object> Select<T2, T3, T4, T5, T6, T7>(Expression<Func<T, T2, T3, T4, T5, T6, T7, object>> selector) where T2 : Entity where T3 : Entity where T4 : Entity where T5 : Entity where T6 : Entity where T7 : Entity { Query.SetProjection(selector, Query.TablesByTypes(typeof(T2), typeof(T3), typeof(T4), typeof(T5), typeof(T6), typeof(T7))); return new SelectQueryer<T, object>(this); }
        public IEntityQueryer<T> Where<T2, T3, T4, T5, T6, T7, T8>(Expression<Func<T, T2, T3, T4, T5, T6, T7, T8, bool>> predicate) where T2 : Entity where T3 : Entity where T4 : Entity where T5 : Entity where T6 : Entity where T7 : Entity where T8 : Entity { Query.AddWhere(predicate, Query.TablesByTypes(typeof(T2), typeof(T3), typeof(T4), typeof(T5), typeof(T6), typeof(T7), typeof(T8))); return this; }
        public IEntityQueryer<T> GroupBy<T2, T3, T4, T5, T6, T7, T8>(Expression<Func<T, T2, T3, T4, T5, T6, T7, T8, object>> key) where T2 : Entity where T3 : Entity where T4 : Entity where T5 : Entity where T6 : Entity where T7 : Entity where T8 : Entity { Query.AddGroupBy(key, Query.TablesByTypes(typeof(T2), typeof(T3), typeof(T4), typeof(T5), typeof(T6), typeof(T7), typeof(T8))); return this; }
        public ISelectQueryer<T, object> Select<T2, T3, T4, T5, T6, T7, T8>(Expression<Func<T, T2, T3, T4, T5, T6, T7, T8, object>> selector) where T2 : Entity where T3 : Entity where T4 : Entity where T5 : Entity where T6 : Entity where T7 : Entity where T8 : Entity { Query.SetProjection(selector, Query.TablesByTypes(typeof(T2), typeof(T3), typeof(T4), typeof(T5), typeof(T6), typeof(T7), typeof(T8))); return new SelectQueryer<T, object>(this); }
        public IEntityQueryer<T> Where<T2, T3, T4, T5, T6, T7, T8, T9>(Expression<Func<T, T2, T3, T4, T5, T6, T7, T8, T9, bool>> predicate) where T2 : Entity where T3 : Entity where T4 : Entity where T5 : Entity where T6 : Entity where T7 : Entity where T8 : Entity where T9 : Entity { Query.AddWhere(predicate, Query.TablesByTypes(typeof(T2), typeof(T3), typeof(T4), typeof(T5), typeof(T6), typeof(T7), typeof(T8), typeof(T9))); return this; }
        public IEntityQueryer<T> GroupBy<T2, T3, T4, T5, T6, T7, T8, T9>(Expression<Func<T, T2, T3, T4, T5, T6, T7, T8, T9, object>> key) where T2 : Entity where T3 : Entity where T4 : Entity where T5 : Entity where T6 : Entity where T7 : Entity where T8 : Entity where T9 : Entity { Query.AddGroupBy(key, Query.TablesByTypes(typeof(T2), typeof(T3), typeof(T4), typeof(T5), typeof(T6), typeof(T7), typeof(T8), typeof(T9))); return this; }
        public ISelectQueryer<T, object> Select<T2, T3, T4, T5, T6, T7, T8, T9>(Expression<Func<T, T2, T3, T4, T5, T6, T7, T8, T9, object>> selector) where T2 : Entity where T3 : Entity where T4 : Entity where T5 : Entity where T6 : Entity where T7 : Entity where T8 : Entity where T9 : Entity { Query.SetProjection(selector, Query.TablesByTypes(typeof(T2), typeof(T3), typeof(T4), typeof(T5), typeof(T6), typeof(T7), typeof(T8), typeof(T9))); return new SelectQueryer<T, object>(this); }
        public IEntityQueryer<T> Where<T2, T3, T4, T5, T6, T7, T8, T9, T10>(Expression<Func<T, T2, T3, T4, T5, T6, T7, T8, T9, T10, bool>> predicate) where T2 : Entity where T3 : Entity where T4 : Entity where T5 : Entity where T6 : Entity where T7 : Entity where T8 : Entity where T9 : Entity where T10 : Entity { Query.AddWhere(predicate, Query.TablesByTypes(typeof(T2), typeof(T3), typeof(T4), typeof(T5), typeof(T6), typeof(T7), typeof(T8), typeof(T9), typeof(T10))); return this; }
        public IEntityQueryer<T> GroupBy<T2, T3, T4, T5, T6, T7, T8, T9, T10>(Expression<Func<T, T2, T3, T4, T5, T6, T7, T8, T9, T10, object>> key) where T2 : Entity where T3 : Entity where T4 : Entity where T5 : Entity where T6 : Entity where T7 : Entity where T8 : Entity where T9 : Entity where T10 : Entity { Query.AddGroupBy(key, Query.TablesByTypes(typeof(T2), typeof(T3), typeof(T4), typeof(T5), typeof(T6), typeof(T7), typeof(T8), typeof(T9), typeof(T10))); return this; }
        public ISelectQueryer<T, object> Select<T2, T3, T4, T5, T6, T7, T8, T9, T10>(Expression<Func<T, T2, T3, T4, T5, T6, T7, T8, T9, T10, object>> selector) where T2 : Entity where T3 : Entity where T4 : Entity where T5 : Entity where T6 : Entity where T7 : Entity where T8 : Entity where T9 : Entity where T10 : Entity { Query.SetProjection(selector, Query.TablesByTypes(typeof(T2), typeof(T3), typeof(T4), typeof(T5), typeof(T6), typeof(T7), typeof(T8), typeof(T9), typeof(T10))); return new SelectQueryer<T, object>(this); }
        public IEntityQueryer<T> Where<T2, T3, T4, T5, T6, T7, T8, T9, T10, T11>(Expression<Func<T, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, bool>> predicate) where T2 : Entity where T3 : Entity where T4 : Entity where T5 : Entity where T6 : Entity where T7 : Entity where T8 : Entity where T9 : Entity where T10 : Entity where T11 : Entity { Query.AddWhere(predicate, Query.TablesByTypes(typeof(T2), typeof(T3), typeof(T4), typeof(T5), typeof(T6), typeof(T7), typeof(T8), typeof(T9), typeof(T10), typeof(T11))); return this; }
        public IEntityQueryer<T> GroupBy<T2, T3, T4, T5, T6, T7, T8, T9, T10, T11>(Expression<Func<T, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, object>> key) where T2 : Entity where T3 : Entity where T4 : Entity where T5 : Entity where T6 : Entity where T7 : Entity where T8 : Entity where T9 : Entity where T10 : Entity where T11 : Entity { Query.AddGroupBy(key, Query.TablesByTypes(typeof(T2), typeof(T3), typeof(T4), typeof(T5), typeof(T6), typeof(T7), typeof(T8), typeof(T9), typeof(T10), typeof(T11))); return this; }
        public ISelectQueryer<T, object> Select<T2, T3, T4, T5, T6, T7, T8, T9, T10, T11>(Expression<Func<T, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, object>> selector) where T2 : Entity where T3 : Entity where T4 : Entity where T5 : Entity where T6 : Entity where T7 : Entity where T8 : Entity where T9 : Entity where T10 : Entity where T11 : Entity { Query.SetProjection(selector, Query.TablesByTypes(typeof(T2), typeof(T3), typeof(T4), typeof(T5), typeof(T6), typeof(T7), typeof(T8), typeof(T9), typeof(T10), typeof(T11))); return new SelectQueryer<T, object>(this); }
        public IEntityQueryer<T> Where<T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12>(Expression<Func<T, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, bool>> predicate) where T2 : Entity where T3 : Entity where T4 : Entity where T5 : Entity where T6 : Entity where T7 : Entity where T8 : Entity where T9 : Entity where T10 : Entity where T11 : Entity where T12 : Entity { Query.AddWhere(predicate, Query.TablesByTypes(typeof(T2), typeof(T3), typeof(T4), typeof(T5), typeof(T6), typeof(T7), typeof(T8), typeof(T9), typeof(T10), typeof(T11), typeof(T12))); return this; }
        public IEntityQueryer<T> GroupBy<T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12>(Expression<Func<T, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, object>> key) where T2 : Entity where T3 : Entity where T4 : Entity where T5 : Entity where T6 : Entity where T7 : Entity where T8 : Entity where T9 : Entity where T10 : Entity where T11 : Entity where T12 : Entity { Query.AddGroupBy(key, Query.TablesByTypes(typeof(T2), typeof(T3), typeof(T4), typeof(T5), typeof(T6), typeof(T7), typeof(T8), typeof(T9), typeof(T10), typeof(T11), typeof(T12))); return this; }
        public ISelectQueryer<T, object> Select<T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12>(Expression<Func<T, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, object>> selector) where T2 : Entity where T3 : Entity where T4 : Entity where T5 : Entity where T6 : Entity where T7 : Entity where T8 : Entity where T9 : Entity where T10 : Entity where T11 : Entity where T12 : Entity { Query.SetProjection(selector, Query.TablesByTypes(typeof(T2), typeof(T3), typeof(T4), typeof(T5), typeof(T6), typeof(T7), typeof(T8), typeof(T9), typeof(T10), typeof(T11), typeof(T12))); return new SelectQueryer<T, object>(this); }

        /// <summary>连接另一个查询的实体：只取其实体类型（该查询不能带条件）</summary>
        private static void CheckJoinQuery<TJoin>(IEntityQueryer<TJoin> query) where TJoin : Entity
        {
            if (query is EntityQueryer<TJoin> q && (q.Query.Wheres.Count > 0 || q.Query.Context.Tables.Count > 1))
                throw new NotSupportedException("连接的查询不能带条件或连接，请把条件写在连接条件或 Where 中。");
        }
    }

    /// <summary>连接了 2 个实体的查询：表达式依次接收主实体与各个连接的实体</summary>
    public interface IEntityQueryer<T1, T2> : IEntityQueryer<T1> where T1 : Entity where T2 : Entity
    {
        new IEntityQueryer<T1, T2> Where(Expression<Func<T1, bool>> predicate);
        new IEntityQueryer<T1, T2> WhereIf(bool condition, Expression<Func<T1, bool>> predicate);
        new IEntityQueryer<T1, T2> OrderBy<TKey>(Expression<Func<T1, TKey>> key);
        new IEntityQueryer<T1, T2> OrderByDescending<TKey>(Expression<Func<T1, TKey>> key);
        new IEntityQueryer<T1, T2> ThenBy<TKey>(Expression<Func<T1, TKey>> key);
        new IEntityQueryer<T1, T2> ThenByDescending<TKey>(Expression<Func<T1, TKey>> key);
        new IEntityQueryer<T1, T2> Distinct();
        new IEntityQueryer<T1, T2> Take(int count);
        new IEntityQueryer<T1, T2> GroupBy<TKey>(Expression<Func<T1, TKey>> key);
        IEntityQueryer<T1, T2> Where(Expression<Func<T1, T2, bool>> predicate);
        IEntityQueryer<T1, T2> WhereIf(bool condition, Expression<Func<T1, T2, bool>> predicate);
        IEntityQueryer<T1, T2> OrderBy<TKey>(Expression<Func<T1, T2, TKey>> key);
        IEntityQueryer<T1, T2> OrderByDescending<TKey>(Expression<Func<T1, T2, TKey>> key);
        IEntityQueryer<T1, T2> ThenBy<TKey>(Expression<Func<T1, T2, TKey>> key);
        IEntityQueryer<T1, T2> ThenByDescending<TKey>(Expression<Func<T1, T2, TKey>> key);
        IEntityQueryer<T1, T2> GroupBy<TKey>(Expression<Func<T1, T2, TKey>> key);
        ISelectQueryer<T1, T2, TResult> Select<TResult>(Expression<Func<T1, T2, TResult>> selector);
        new IEntityQueryer<T1, T2, TJoin> Join<TJoin>(Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity;
        new IEntityQueryer<T1, T2, TJoin> Join<TJoin>(string alias, Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity;
        new IEntityQueryer<T1, T2, TJoin> Join<TLeft, TJoin>(Expression<Func<TLeft, TJoin, bool>> condition) where TLeft : Entity where TJoin : Entity;
        new IEntityQueryer<T1, T2, TJoin> Join<TLeft, TJoin>(string alias, Expression<Func<TLeft, TJoin, bool>> condition) where TLeft : Entity where TJoin : Entity;
        new IEntityQueryer<T1, T2, TJoin> Join<TJoin>(IEntityQueryer<TJoin> query, Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity;
        new IEntityQueryer<T1, T2, TJoin> LeftJoin<TJoin>(Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity;
        new IEntityQueryer<T1, T2, TJoin> LeftJoin<TJoin>(string alias, Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity;
        new IEntityQueryer<T1, T2, TJoin> LeftJoin<TLeft, TJoin>(Expression<Func<TLeft, TJoin, bool>> condition) where TLeft : Entity where TJoin : Entity;
        new IEntityQueryer<T1, T2, TJoin> LeftJoin<TLeft, TJoin>(string alias, Expression<Func<TLeft, TJoin, bool>> condition) where TLeft : Entity where TJoin : Entity;
        new IEntityQueryer<T1, T2, TJoin> LeftJoin<TJoin>(IEntityQueryer<TJoin> query, Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity;
        new IEntityQueryer<T1, T2, TJoin> RightJoin<TJoin>(Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity;
        new IEntityQueryer<T1, T2, TJoin> RightJoin<TJoin>(string alias, Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity;
        new IEntityQueryer<T1, T2, TJoin> RightJoin<TLeft, TJoin>(Expression<Func<TLeft, TJoin, bool>> condition) where TLeft : Entity where TJoin : Entity;
        new IEntityQueryer<T1, T2, TJoin> RightJoin<TLeft, TJoin>(string alias, Expression<Func<TLeft, TJoin, bool>> condition) where TLeft : Entity where TJoin : Entity;
        new IEntityQueryer<T1, T2, TJoin> RightJoin<TJoin>(IEntityQueryer<TJoin> query, Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity;
    }

    internal class EntityQueryer<T1, T2> : EntityQueryer<T1>, IEntityQueryer<T1, T2> where T1 : Entity where T2 : Entity
    {
        internal EntityQueryer(IRepository repository, SqlQuery query) : base(repository, query) { }
        public new IEntityQueryer<T1, T2> Where(Expression<Func<T1, bool>> predicate) { base.Where(predicate); return this; }
        public new IEntityQueryer<T1, T2> WhereIf(bool condition, Expression<Func<T1, bool>> predicate) { base.WhereIf(condition, predicate); return this; }
        public new IEntityQueryer<T1, T2> OrderBy<TKey>(Expression<Func<T1, TKey>> key) { base.OrderBy(key); return this; }
        public new IEntityQueryer<T1, T2> OrderByDescending<TKey>(Expression<Func<T1, TKey>> key) { base.OrderByDescending(key); return this; }
        public new IEntityQueryer<T1, T2> ThenBy<TKey>(Expression<Func<T1, TKey>> key) { base.ThenBy(key); return this; }
        public new IEntityQueryer<T1, T2> ThenByDescending<TKey>(Expression<Func<T1, TKey>> key) { base.ThenByDescending(key); return this; }
        public new IEntityQueryer<T1, T2> Distinct() { base.Distinct(); return this; }
        public new IEntityQueryer<T1, T2> Take(int count) { base.Take(count); return this; }
        public new IEntityQueryer<T1, T2> GroupBy<TKey>(Expression<Func<T1, TKey>> key) { base.GroupBy(key); return this; }
        public IEntityQueryer<T1, T2> Where(Expression<Func<T1, T2, bool>> predicate) { Query.AddWhere(predicate, Query.TablesByPosition(predicate)); return this; }
        public IEntityQueryer<T1, T2> WhereIf(bool condition, Expression<Func<T1, T2, bool>> predicate) => condition ? this.Where(predicate) : this;
        public IEntityQueryer<T1, T2> OrderBy<TKey>(Expression<Func<T1, T2, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Ascending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2> OrderByDescending<TKey>(Expression<Func<T1, T2, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Descending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2> ThenBy<TKey>(Expression<Func<T1, T2, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Ascending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2> ThenByDescending<TKey>(Expression<Func<T1, T2, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Descending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2> GroupBy<TKey>(Expression<Func<T1, T2, TKey>> key) { Query.AddGroupBy(key, Query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, TResult> Select<TResult>(Expression<Func<T1, T2, TResult>> selector) { Query.SetProjection(selector, Query.TablesByPosition(selector)); return new SelectQueryer<T1, T2, TResult>(this); }
        public new IEntityQueryer<T1, T2, TJoin> Join<TJoin>(Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity => this.Join<TJoin>((string)null, condition);
        public new IEntityQueryer<T1, T2, TJoin> Join<TJoin>(string alias, Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity { Query.AddJoin(typeof(TJoin), null, condition, JoinKind.Inner, alias); return new EntityQueryer<T1, T2, TJoin>(this.Repository, this.Query); }
        public new IEntityQueryer<T1, T2, TJoin> Join<TLeft, TJoin>(Expression<Func<TLeft, TJoin, bool>> condition) where TLeft : Entity where TJoin : Entity => this.Join<TLeft, TJoin>((string)null, condition);
        public new IEntityQueryer<T1, T2, TJoin> Join<TLeft, TJoin>(string alias, Expression<Func<TLeft, TJoin, bool>> condition) where TLeft : Entity where TJoin : Entity { Query.AddJoin(typeof(TJoin), typeof(TLeft), condition, JoinKind.Inner, alias); return new EntityQueryer<T1, T2, TJoin>(this.Repository, this.Query); }
        public new IEntityQueryer<T1, T2, TJoin> Join<TJoin>(IEntityQueryer<TJoin> query, Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity { base.Join(query, condition); return new EntityQueryer<T1, T2, TJoin>(this.Repository, this.Query); }
        public new IEntityQueryer<T1, T2, TJoin> LeftJoin<TJoin>(Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity => this.LeftJoin<TJoin>((string)null, condition);
        public new IEntityQueryer<T1, T2, TJoin> LeftJoin<TJoin>(string alias, Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity { Query.AddJoin(typeof(TJoin), null, condition, JoinKind.Left, alias); return new EntityQueryer<T1, T2, TJoin>(this.Repository, this.Query); }
        public new IEntityQueryer<T1, T2, TJoin> LeftJoin<TLeft, TJoin>(Expression<Func<TLeft, TJoin, bool>> condition) where TLeft : Entity where TJoin : Entity => this.LeftJoin<TLeft, TJoin>((string)null, condition);
        public new IEntityQueryer<T1, T2, TJoin> LeftJoin<TLeft, TJoin>(string alias, Expression<Func<TLeft, TJoin, bool>> condition) where TLeft : Entity where TJoin : Entity { Query.AddJoin(typeof(TJoin), typeof(TLeft), condition, JoinKind.Left, alias); return new EntityQueryer<T1, T2, TJoin>(this.Repository, this.Query); }
        public new IEntityQueryer<T1, T2, TJoin> LeftJoin<TJoin>(IEntityQueryer<TJoin> query, Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity { base.LeftJoin(query, condition); return new EntityQueryer<T1, T2, TJoin>(this.Repository, this.Query); }
        public new IEntityQueryer<T1, T2, TJoin> RightJoin<TJoin>(Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity => this.RightJoin<TJoin>((string)null, condition);
        public new IEntityQueryer<T1, T2, TJoin> RightJoin<TJoin>(string alias, Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity { Query.AddJoin(typeof(TJoin), null, condition, JoinKind.Right, alias); return new EntityQueryer<T1, T2, TJoin>(this.Repository, this.Query); }
        public new IEntityQueryer<T1, T2, TJoin> RightJoin<TLeft, TJoin>(Expression<Func<TLeft, TJoin, bool>> condition) where TLeft : Entity where TJoin : Entity => this.RightJoin<TLeft, TJoin>((string)null, condition);
        public new IEntityQueryer<T1, T2, TJoin> RightJoin<TLeft, TJoin>(string alias, Expression<Func<TLeft, TJoin, bool>> condition) where TLeft : Entity where TJoin : Entity { Query.AddJoin(typeof(TJoin), typeof(TLeft), condition, JoinKind.Right, alias); return new EntityQueryer<T1, T2, TJoin>(this.Repository, this.Query); }
        public new IEntityQueryer<T1, T2, TJoin> RightJoin<TJoin>(IEntityQueryer<TJoin> query, Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity { base.RightJoin(query, condition); return new EntityQueryer<T1, T2, TJoin>(this.Repository, this.Query); }
    }

    /// <summary>连接了 3 个实体的查询：表达式依次接收主实体与各个连接的实体</summary>
    public interface IEntityQueryer<T1, T2, T3> : IEntityQueryer<T1> where T1 : Entity where T2 : Entity where T3 : Entity
    {
        new IEntityQueryer<T1, T2, T3> Where(Expression<Func<T1, bool>> predicate);
        new IEntityQueryer<T1, T2, T3> WhereIf(bool condition, Expression<Func<T1, bool>> predicate);
        new IEntityQueryer<T1, T2, T3> OrderBy<TKey>(Expression<Func<T1, TKey>> key);
        new IEntityQueryer<T1, T2, T3> OrderByDescending<TKey>(Expression<Func<T1, TKey>> key);
        new IEntityQueryer<T1, T2, T3> ThenBy<TKey>(Expression<Func<T1, TKey>> key);
        new IEntityQueryer<T1, T2, T3> ThenByDescending<TKey>(Expression<Func<T1, TKey>> key);
        new IEntityQueryer<T1, T2, T3> Distinct();
        new IEntityQueryer<T1, T2, T3> Take(int count);
        new IEntityQueryer<T1, T2, T3> GroupBy<TKey>(Expression<Func<T1, TKey>> key);
        IEntityQueryer<T1, T2, T3> Where(Expression<Func<T1, T2, bool>> predicate);
        IEntityQueryer<T1, T2, T3> WhereIf(bool condition, Expression<Func<T1, T2, bool>> predicate);
        IEntityQueryer<T1, T2, T3> OrderBy<TKey>(Expression<Func<T1, T2, TKey>> key);
        IEntityQueryer<T1, T2, T3> OrderByDescending<TKey>(Expression<Func<T1, T2, TKey>> key);
        IEntityQueryer<T1, T2, T3> ThenBy<TKey>(Expression<Func<T1, T2, TKey>> key);
        IEntityQueryer<T1, T2, T3> ThenByDescending<TKey>(Expression<Func<T1, T2, TKey>> key);
        IEntityQueryer<T1, T2, T3> GroupBy<TKey>(Expression<Func<T1, T2, TKey>> key);
        ISelectQueryer<T1, T2, TResult> Select<TResult>(Expression<Func<T1, T2, TResult>> selector);
        IEntityQueryer<T1, T2, T3> Where(Expression<Func<T1, T2, T3, bool>> predicate);
        IEntityQueryer<T1, T2, T3> WhereIf(bool condition, Expression<Func<T1, T2, T3, bool>> predicate);
        IEntityQueryer<T1, T2, T3> OrderBy<TKey>(Expression<Func<T1, T2, T3, TKey>> key);
        IEntityQueryer<T1, T2, T3> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, TKey>> key);
        IEntityQueryer<T1, T2, T3> ThenBy<TKey>(Expression<Func<T1, T2, T3, TKey>> key);
        IEntityQueryer<T1, T2, T3> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, TKey>> key);
        IEntityQueryer<T1, T2, T3> GroupBy<TKey>(Expression<Func<T1, T2, T3, TKey>> key);
        ISelectQueryer<T1, T2, T3, TResult> Select<TResult>(Expression<Func<T1, T2, T3, TResult>> selector);
        new IEntityQueryer<T1, T2, T3, TJoin> Join<TJoin>(Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity;
        new IEntityQueryer<T1, T2, T3, TJoin> Join<TJoin>(string alias, Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity;
        new IEntityQueryer<T1, T2, T3, TJoin> Join<TLeft, TJoin>(Expression<Func<TLeft, TJoin, bool>> condition) where TLeft : Entity where TJoin : Entity;
        new IEntityQueryer<T1, T2, T3, TJoin> Join<TLeft, TJoin>(string alias, Expression<Func<TLeft, TJoin, bool>> condition) where TLeft : Entity where TJoin : Entity;
        new IEntityQueryer<T1, T2, T3, TJoin> Join<TJoin>(IEntityQueryer<TJoin> query, Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity;
        new IEntityQueryer<T1, T2, T3, TJoin> LeftJoin<TJoin>(Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity;
        new IEntityQueryer<T1, T2, T3, TJoin> LeftJoin<TJoin>(string alias, Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity;
        new IEntityQueryer<T1, T2, T3, TJoin> LeftJoin<TLeft, TJoin>(Expression<Func<TLeft, TJoin, bool>> condition) where TLeft : Entity where TJoin : Entity;
        new IEntityQueryer<T1, T2, T3, TJoin> LeftJoin<TLeft, TJoin>(string alias, Expression<Func<TLeft, TJoin, bool>> condition) where TLeft : Entity where TJoin : Entity;
        new IEntityQueryer<T1, T2, T3, TJoin> LeftJoin<TJoin>(IEntityQueryer<TJoin> query, Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity;
        new IEntityQueryer<T1, T2, T3, TJoin> RightJoin<TJoin>(Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity;
        new IEntityQueryer<T1, T2, T3, TJoin> RightJoin<TJoin>(string alias, Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity;
        new IEntityQueryer<T1, T2, T3, TJoin> RightJoin<TLeft, TJoin>(Expression<Func<TLeft, TJoin, bool>> condition) where TLeft : Entity where TJoin : Entity;
        new IEntityQueryer<T1, T2, T3, TJoin> RightJoin<TLeft, TJoin>(string alias, Expression<Func<TLeft, TJoin, bool>> condition) where TLeft : Entity where TJoin : Entity;
        new IEntityQueryer<T1, T2, T3, TJoin> RightJoin<TJoin>(IEntityQueryer<TJoin> query, Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity;
    }

    internal class EntityQueryer<T1, T2, T3> : EntityQueryer<T1>, IEntityQueryer<T1, T2, T3> where T1 : Entity where T2 : Entity where T3 : Entity
    {
        internal EntityQueryer(IRepository repository, SqlQuery query) : base(repository, query) { }
        public new IEntityQueryer<T1, T2, T3> Where(Expression<Func<T1, bool>> predicate) { base.Where(predicate); return this; }
        public new IEntityQueryer<T1, T2, T3> WhereIf(bool condition, Expression<Func<T1, bool>> predicate) { base.WhereIf(condition, predicate); return this; }
        public new IEntityQueryer<T1, T2, T3> OrderBy<TKey>(Expression<Func<T1, TKey>> key) { base.OrderBy(key); return this; }
        public new IEntityQueryer<T1, T2, T3> OrderByDescending<TKey>(Expression<Func<T1, TKey>> key) { base.OrderByDescending(key); return this; }
        public new IEntityQueryer<T1, T2, T3> ThenBy<TKey>(Expression<Func<T1, TKey>> key) { base.ThenBy(key); return this; }
        public new IEntityQueryer<T1, T2, T3> ThenByDescending<TKey>(Expression<Func<T1, TKey>> key) { base.ThenByDescending(key); return this; }
        public new IEntityQueryer<T1, T2, T3> Distinct() { base.Distinct(); return this; }
        public new IEntityQueryer<T1, T2, T3> Take(int count) { base.Take(count); return this; }
        public new IEntityQueryer<T1, T2, T3> GroupBy<TKey>(Expression<Func<T1, TKey>> key) { base.GroupBy(key); return this; }
        public IEntityQueryer<T1, T2, T3> Where(Expression<Func<T1, T2, bool>> predicate) { Query.AddWhere(predicate, Query.TablesByPosition(predicate)); return this; }
        public IEntityQueryer<T1, T2, T3> WhereIf(bool condition, Expression<Func<T1, T2, bool>> predicate) => condition ? this.Where(predicate) : this;
        public IEntityQueryer<T1, T2, T3> OrderBy<TKey>(Expression<Func<T1, T2, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Ascending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3> OrderByDescending<TKey>(Expression<Func<T1, T2, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Descending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3> ThenBy<TKey>(Expression<Func<T1, T2, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Ascending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3> ThenByDescending<TKey>(Expression<Func<T1, T2, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Descending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3> GroupBy<TKey>(Expression<Func<T1, T2, TKey>> key) { Query.AddGroupBy(key, Query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, TResult> Select<TResult>(Expression<Func<T1, T2, TResult>> selector) { Query.SetProjection(selector, Query.TablesByPosition(selector)); return new SelectQueryer<T1, T2, TResult>(this); }
        public IEntityQueryer<T1, T2, T3> Where(Expression<Func<T1, T2, T3, bool>> predicate) { Query.AddWhere(predicate, Query.TablesByPosition(predicate)); return this; }
        public IEntityQueryer<T1, T2, T3> WhereIf(bool condition, Expression<Func<T1, T2, T3, bool>> predicate) => condition ? this.Where(predicate) : this;
        public IEntityQueryer<T1, T2, T3> OrderBy<TKey>(Expression<Func<T1, T2, T3, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Ascending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Descending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3> ThenBy<TKey>(Expression<Func<T1, T2, T3, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Ascending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Descending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3> GroupBy<TKey>(Expression<Func<T1, T2, T3, TKey>> key) { Query.AddGroupBy(key, Query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, TResult> Select<TResult>(Expression<Func<T1, T2, T3, TResult>> selector) { Query.SetProjection(selector, Query.TablesByPosition(selector)); return new SelectQueryer<T1, T2, T3, TResult>(this); }
        public new IEntityQueryer<T1, T2, T3, TJoin> Join<TJoin>(Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity => this.Join<TJoin>((string)null, condition);
        public new IEntityQueryer<T1, T2, T3, TJoin> Join<TJoin>(string alias, Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity { Query.AddJoin(typeof(TJoin), null, condition, JoinKind.Inner, alias); return new EntityQueryer<T1, T2, T3, TJoin>(this.Repository, this.Query); }
        public new IEntityQueryer<T1, T2, T3, TJoin> Join<TLeft, TJoin>(Expression<Func<TLeft, TJoin, bool>> condition) where TLeft : Entity where TJoin : Entity => this.Join<TLeft, TJoin>((string)null, condition);
        public new IEntityQueryer<T1, T2, T3, TJoin> Join<TLeft, TJoin>(string alias, Expression<Func<TLeft, TJoin, bool>> condition) where TLeft : Entity where TJoin : Entity { Query.AddJoin(typeof(TJoin), typeof(TLeft), condition, JoinKind.Inner, alias); return new EntityQueryer<T1, T2, T3, TJoin>(this.Repository, this.Query); }
        public new IEntityQueryer<T1, T2, T3, TJoin> Join<TJoin>(IEntityQueryer<TJoin> query, Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity { base.Join(query, condition); return new EntityQueryer<T1, T2, T3, TJoin>(this.Repository, this.Query); }
        public new IEntityQueryer<T1, T2, T3, TJoin> LeftJoin<TJoin>(Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity => this.LeftJoin<TJoin>((string)null, condition);
        public new IEntityQueryer<T1, T2, T3, TJoin> LeftJoin<TJoin>(string alias, Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity { Query.AddJoin(typeof(TJoin), null, condition, JoinKind.Left, alias); return new EntityQueryer<T1, T2, T3, TJoin>(this.Repository, this.Query); }
        public new IEntityQueryer<T1, T2, T3, TJoin> LeftJoin<TLeft, TJoin>(Expression<Func<TLeft, TJoin, bool>> condition) where TLeft : Entity where TJoin : Entity => this.LeftJoin<TLeft, TJoin>((string)null, condition);
        public new IEntityQueryer<T1, T2, T3, TJoin> LeftJoin<TLeft, TJoin>(string alias, Expression<Func<TLeft, TJoin, bool>> condition) where TLeft : Entity where TJoin : Entity { Query.AddJoin(typeof(TJoin), typeof(TLeft), condition, JoinKind.Left, alias); return new EntityQueryer<T1, T2, T3, TJoin>(this.Repository, this.Query); }
        public new IEntityQueryer<T1, T2, T3, TJoin> LeftJoin<TJoin>(IEntityQueryer<TJoin> query, Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity { base.LeftJoin(query, condition); return new EntityQueryer<T1, T2, T3, TJoin>(this.Repository, this.Query); }
        public new IEntityQueryer<T1, T2, T3, TJoin> RightJoin<TJoin>(Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity => this.RightJoin<TJoin>((string)null, condition);
        public new IEntityQueryer<T1, T2, T3, TJoin> RightJoin<TJoin>(string alias, Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity { Query.AddJoin(typeof(TJoin), null, condition, JoinKind.Right, alias); return new EntityQueryer<T1, T2, T3, TJoin>(this.Repository, this.Query); }
        public new IEntityQueryer<T1, T2, T3, TJoin> RightJoin<TLeft, TJoin>(Expression<Func<TLeft, TJoin, bool>> condition) where TLeft : Entity where TJoin : Entity => this.RightJoin<TLeft, TJoin>((string)null, condition);
        public new IEntityQueryer<T1, T2, T3, TJoin> RightJoin<TLeft, TJoin>(string alias, Expression<Func<TLeft, TJoin, bool>> condition) where TLeft : Entity where TJoin : Entity { Query.AddJoin(typeof(TJoin), typeof(TLeft), condition, JoinKind.Right, alias); return new EntityQueryer<T1, T2, T3, TJoin>(this.Repository, this.Query); }
        public new IEntityQueryer<T1, T2, T3, TJoin> RightJoin<TJoin>(IEntityQueryer<TJoin> query, Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity { base.RightJoin(query, condition); return new EntityQueryer<T1, T2, T3, TJoin>(this.Repository, this.Query); }
    }

    /// <summary>连接了 4 个实体的查询：表达式依次接收主实体与各个连接的实体</summary>
    public interface IEntityQueryer<T1, T2, T3, T4> : IEntityQueryer<T1> where T1 : Entity where T2 : Entity where T3 : Entity where T4 : Entity
    {
        new IEntityQueryer<T1, T2, T3, T4> Where(Expression<Func<T1, bool>> predicate);
        new IEntityQueryer<T1, T2, T3, T4> WhereIf(bool condition, Expression<Func<T1, bool>> predicate);
        new IEntityQueryer<T1, T2, T3, T4> OrderBy<TKey>(Expression<Func<T1, TKey>> key);
        new IEntityQueryer<T1, T2, T3, T4> OrderByDescending<TKey>(Expression<Func<T1, TKey>> key);
        new IEntityQueryer<T1, T2, T3, T4> ThenBy<TKey>(Expression<Func<T1, TKey>> key);
        new IEntityQueryer<T1, T2, T3, T4> ThenByDescending<TKey>(Expression<Func<T1, TKey>> key);
        new IEntityQueryer<T1, T2, T3, T4> Distinct();
        new IEntityQueryer<T1, T2, T3, T4> Take(int count);
        new IEntityQueryer<T1, T2, T3, T4> GroupBy<TKey>(Expression<Func<T1, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4> Where(Expression<Func<T1, T2, bool>> predicate);
        IEntityQueryer<T1, T2, T3, T4> WhereIf(bool condition, Expression<Func<T1, T2, bool>> predicate);
        IEntityQueryer<T1, T2, T3, T4> OrderBy<TKey>(Expression<Func<T1, T2, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4> OrderByDescending<TKey>(Expression<Func<T1, T2, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4> ThenBy<TKey>(Expression<Func<T1, T2, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4> ThenByDescending<TKey>(Expression<Func<T1, T2, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4> GroupBy<TKey>(Expression<Func<T1, T2, TKey>> key);
        ISelectQueryer<T1, T2, TResult> Select<TResult>(Expression<Func<T1, T2, TResult>> selector);
        IEntityQueryer<T1, T2, T3, T4> Where(Expression<Func<T1, T2, T3, bool>> predicate);
        IEntityQueryer<T1, T2, T3, T4> WhereIf(bool condition, Expression<Func<T1, T2, T3, bool>> predicate);
        IEntityQueryer<T1, T2, T3, T4> OrderBy<TKey>(Expression<Func<T1, T2, T3, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4> ThenBy<TKey>(Expression<Func<T1, T2, T3, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4> GroupBy<TKey>(Expression<Func<T1, T2, T3, TKey>> key);
        ISelectQueryer<T1, T2, T3, TResult> Select<TResult>(Expression<Func<T1, T2, T3, TResult>> selector);
        IEntityQueryer<T1, T2, T3, T4> Where(Expression<Func<T1, T2, T3, T4, bool>> predicate);
        IEntityQueryer<T1, T2, T3, T4> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, bool>> predicate);
        IEntityQueryer<T1, T2, T3, T4> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, TResult> Select<TResult>(Expression<Func<T1, T2, T3, T4, TResult>> selector);
        new IEntityQueryer<T1, T2, T3, T4, TJoin> Join<TJoin>(Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity;
        new IEntityQueryer<T1, T2, T3, T4, TJoin> Join<TJoin>(string alias, Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity;
        new IEntityQueryer<T1, T2, T3, T4, TJoin> Join<TLeft, TJoin>(Expression<Func<TLeft, TJoin, bool>> condition) where TLeft : Entity where TJoin : Entity;
        new IEntityQueryer<T1, T2, T3, T4, TJoin> Join<TLeft, TJoin>(string alias, Expression<Func<TLeft, TJoin, bool>> condition) where TLeft : Entity where TJoin : Entity;
        new IEntityQueryer<T1, T2, T3, T4, TJoin> Join<TJoin>(IEntityQueryer<TJoin> query, Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity;
        new IEntityQueryer<T1, T2, T3, T4, TJoin> LeftJoin<TJoin>(Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity;
        new IEntityQueryer<T1, T2, T3, T4, TJoin> LeftJoin<TJoin>(string alias, Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity;
        new IEntityQueryer<T1, T2, T3, T4, TJoin> LeftJoin<TLeft, TJoin>(Expression<Func<TLeft, TJoin, bool>> condition) where TLeft : Entity where TJoin : Entity;
        new IEntityQueryer<T1, T2, T3, T4, TJoin> LeftJoin<TLeft, TJoin>(string alias, Expression<Func<TLeft, TJoin, bool>> condition) where TLeft : Entity where TJoin : Entity;
        new IEntityQueryer<T1, T2, T3, T4, TJoin> LeftJoin<TJoin>(IEntityQueryer<TJoin> query, Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity;
        new IEntityQueryer<T1, T2, T3, T4, TJoin> RightJoin<TJoin>(Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity;
        new IEntityQueryer<T1, T2, T3, T4, TJoin> RightJoin<TJoin>(string alias, Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity;
        new IEntityQueryer<T1, T2, T3, T4, TJoin> RightJoin<TLeft, TJoin>(Expression<Func<TLeft, TJoin, bool>> condition) where TLeft : Entity where TJoin : Entity;
        new IEntityQueryer<T1, T2, T3, T4, TJoin> RightJoin<TLeft, TJoin>(string alias, Expression<Func<TLeft, TJoin, bool>> condition) where TLeft : Entity where TJoin : Entity;
        new IEntityQueryer<T1, T2, T3, T4, TJoin> RightJoin<TJoin>(IEntityQueryer<TJoin> query, Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity;
    }

    internal class EntityQueryer<T1, T2, T3, T4> : EntityQueryer<T1>, IEntityQueryer<T1, T2, T3, T4> where T1 : Entity where T2 : Entity where T3 : Entity where T4 : Entity
    {
        internal EntityQueryer(IRepository repository, SqlQuery query) : base(repository, query) { }
        public new IEntityQueryer<T1, T2, T3, T4> Where(Expression<Func<T1, bool>> predicate) { base.Where(predicate); return this; }
        public new IEntityQueryer<T1, T2, T3, T4> WhereIf(bool condition, Expression<Func<T1, bool>> predicate) { base.WhereIf(condition, predicate); return this; }
        public new IEntityQueryer<T1, T2, T3, T4> OrderBy<TKey>(Expression<Func<T1, TKey>> key) { base.OrderBy(key); return this; }
        public new IEntityQueryer<T1, T2, T3, T4> OrderByDescending<TKey>(Expression<Func<T1, TKey>> key) { base.OrderByDescending(key); return this; }
        public new IEntityQueryer<T1, T2, T3, T4> ThenBy<TKey>(Expression<Func<T1, TKey>> key) { base.ThenBy(key); return this; }
        public new IEntityQueryer<T1, T2, T3, T4> ThenByDescending<TKey>(Expression<Func<T1, TKey>> key) { base.ThenByDescending(key); return this; }
        public new IEntityQueryer<T1, T2, T3, T4> Distinct() { base.Distinct(); return this; }
        public new IEntityQueryer<T1, T2, T3, T4> Take(int count) { base.Take(count); return this; }
        public new IEntityQueryer<T1, T2, T3, T4> GroupBy<TKey>(Expression<Func<T1, TKey>> key) { base.GroupBy(key); return this; }
        public IEntityQueryer<T1, T2, T3, T4> Where(Expression<Func<T1, T2, bool>> predicate) { Query.AddWhere(predicate, Query.TablesByPosition(predicate)); return this; }
        public IEntityQueryer<T1, T2, T3, T4> WhereIf(bool condition, Expression<Func<T1, T2, bool>> predicate) => condition ? this.Where(predicate) : this;
        public IEntityQueryer<T1, T2, T3, T4> OrderBy<TKey>(Expression<Func<T1, T2, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Ascending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4> OrderByDescending<TKey>(Expression<Func<T1, T2, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Descending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4> ThenBy<TKey>(Expression<Func<T1, T2, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Ascending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4> ThenByDescending<TKey>(Expression<Func<T1, T2, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Descending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4> GroupBy<TKey>(Expression<Func<T1, T2, TKey>> key) { Query.AddGroupBy(key, Query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, TResult> Select<TResult>(Expression<Func<T1, T2, TResult>> selector) { Query.SetProjection(selector, Query.TablesByPosition(selector)); return new SelectQueryer<T1, T2, TResult>(this); }
        public IEntityQueryer<T1, T2, T3, T4> Where(Expression<Func<T1, T2, T3, bool>> predicate) { Query.AddWhere(predicate, Query.TablesByPosition(predicate)); return this; }
        public IEntityQueryer<T1, T2, T3, T4> WhereIf(bool condition, Expression<Func<T1, T2, T3, bool>> predicate) => condition ? this.Where(predicate) : this;
        public IEntityQueryer<T1, T2, T3, T4> OrderBy<TKey>(Expression<Func<T1, T2, T3, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Ascending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Descending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4> ThenBy<TKey>(Expression<Func<T1, T2, T3, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Ascending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Descending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4> GroupBy<TKey>(Expression<Func<T1, T2, T3, TKey>> key) { Query.AddGroupBy(key, Query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, TResult> Select<TResult>(Expression<Func<T1, T2, T3, TResult>> selector) { Query.SetProjection(selector, Query.TablesByPosition(selector)); return new SelectQueryer<T1, T2, T3, TResult>(this); }
        public IEntityQueryer<T1, T2, T3, T4> Where(Expression<Func<T1, T2, T3, T4, bool>> predicate) { Query.AddWhere(predicate, Query.TablesByPosition(predicate)); return this; }
        public IEntityQueryer<T1, T2, T3, T4> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, bool>> predicate) => condition ? this.Where(predicate) : this;
        public IEntityQueryer<T1, T2, T3, T4> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Ascending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Descending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Ascending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Descending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key) { Query.AddGroupBy(key, Query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, TResult> Select<TResult>(Expression<Func<T1, T2, T3, T4, TResult>> selector) { Query.SetProjection(selector, Query.TablesByPosition(selector)); return new SelectQueryer<T1, T2, T3, T4, TResult>(this); }
        public new IEntityQueryer<T1, T2, T3, T4, TJoin> Join<TJoin>(Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity => this.Join<TJoin>((string)null, condition);
        public new IEntityQueryer<T1, T2, T3, T4, TJoin> Join<TJoin>(string alias, Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity { Query.AddJoin(typeof(TJoin), null, condition, JoinKind.Inner, alias); return new EntityQueryer<T1, T2, T3, T4, TJoin>(this.Repository, this.Query); }
        public new IEntityQueryer<T1, T2, T3, T4, TJoin> Join<TLeft, TJoin>(Expression<Func<TLeft, TJoin, bool>> condition) where TLeft : Entity where TJoin : Entity => this.Join<TLeft, TJoin>((string)null, condition);
        public new IEntityQueryer<T1, T2, T3, T4, TJoin> Join<TLeft, TJoin>(string alias, Expression<Func<TLeft, TJoin, bool>> condition) where TLeft : Entity where TJoin : Entity { Query.AddJoin(typeof(TJoin), typeof(TLeft), condition, JoinKind.Inner, alias); return new EntityQueryer<T1, T2, T3, T4, TJoin>(this.Repository, this.Query); }
        public new IEntityQueryer<T1, T2, T3, T4, TJoin> Join<TJoin>(IEntityQueryer<TJoin> query, Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity { base.Join(query, condition); return new EntityQueryer<T1, T2, T3, T4, TJoin>(this.Repository, this.Query); }
        public new IEntityQueryer<T1, T2, T3, T4, TJoin> LeftJoin<TJoin>(Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity => this.LeftJoin<TJoin>((string)null, condition);
        public new IEntityQueryer<T1, T2, T3, T4, TJoin> LeftJoin<TJoin>(string alias, Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity { Query.AddJoin(typeof(TJoin), null, condition, JoinKind.Left, alias); return new EntityQueryer<T1, T2, T3, T4, TJoin>(this.Repository, this.Query); }
        public new IEntityQueryer<T1, T2, T3, T4, TJoin> LeftJoin<TLeft, TJoin>(Expression<Func<TLeft, TJoin, bool>> condition) where TLeft : Entity where TJoin : Entity => this.LeftJoin<TLeft, TJoin>((string)null, condition);
        public new IEntityQueryer<T1, T2, T3, T4, TJoin> LeftJoin<TLeft, TJoin>(string alias, Expression<Func<TLeft, TJoin, bool>> condition) where TLeft : Entity where TJoin : Entity { Query.AddJoin(typeof(TJoin), typeof(TLeft), condition, JoinKind.Left, alias); return new EntityQueryer<T1, T2, T3, T4, TJoin>(this.Repository, this.Query); }
        public new IEntityQueryer<T1, T2, T3, T4, TJoin> LeftJoin<TJoin>(IEntityQueryer<TJoin> query, Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity { base.LeftJoin(query, condition); return new EntityQueryer<T1, T2, T3, T4, TJoin>(this.Repository, this.Query); }
        public new IEntityQueryer<T1, T2, T3, T4, TJoin> RightJoin<TJoin>(Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity => this.RightJoin<TJoin>((string)null, condition);
        public new IEntityQueryer<T1, T2, T3, T4, TJoin> RightJoin<TJoin>(string alias, Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity { Query.AddJoin(typeof(TJoin), null, condition, JoinKind.Right, alias); return new EntityQueryer<T1, T2, T3, T4, TJoin>(this.Repository, this.Query); }
        public new IEntityQueryer<T1, T2, T3, T4, TJoin> RightJoin<TLeft, TJoin>(Expression<Func<TLeft, TJoin, bool>> condition) where TLeft : Entity where TJoin : Entity => this.RightJoin<TLeft, TJoin>((string)null, condition);
        public new IEntityQueryer<T1, T2, T3, T4, TJoin> RightJoin<TLeft, TJoin>(string alias, Expression<Func<TLeft, TJoin, bool>> condition) where TLeft : Entity where TJoin : Entity { Query.AddJoin(typeof(TJoin), typeof(TLeft), condition, JoinKind.Right, alias); return new EntityQueryer<T1, T2, T3, T4, TJoin>(this.Repository, this.Query); }
        public new IEntityQueryer<T1, T2, T3, T4, TJoin> RightJoin<TJoin>(IEntityQueryer<TJoin> query, Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity { base.RightJoin(query, condition); return new EntityQueryer<T1, T2, T3, T4, TJoin>(this.Repository, this.Query); }
    }

    /// <summary>连接了 5 个实体的查询：表达式依次接收主实体与各个连接的实体</summary>
    public interface IEntityQueryer<T1, T2, T3, T4, T5> : IEntityQueryer<T1> where T1 : Entity where T2 : Entity where T3 : Entity where T4 : Entity where T5 : Entity
    {
        new IEntityQueryer<T1, T2, T3, T4, T5> Where(Expression<Func<T1, bool>> predicate);
        new IEntityQueryer<T1, T2, T3, T4, T5> WhereIf(bool condition, Expression<Func<T1, bool>> predicate);
        new IEntityQueryer<T1, T2, T3, T4, T5> OrderBy<TKey>(Expression<Func<T1, TKey>> key);
        new IEntityQueryer<T1, T2, T3, T4, T5> OrderByDescending<TKey>(Expression<Func<T1, TKey>> key);
        new IEntityQueryer<T1, T2, T3, T4, T5> ThenBy<TKey>(Expression<Func<T1, TKey>> key);
        new IEntityQueryer<T1, T2, T3, T4, T5> ThenByDescending<TKey>(Expression<Func<T1, TKey>> key);
        new IEntityQueryer<T1, T2, T3, T4, T5> Distinct();
        new IEntityQueryer<T1, T2, T3, T4, T5> Take(int count);
        new IEntityQueryer<T1, T2, T3, T4, T5> GroupBy<TKey>(Expression<Func<T1, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5> Where(Expression<Func<T1, T2, bool>> predicate);
        IEntityQueryer<T1, T2, T3, T4, T5> WhereIf(bool condition, Expression<Func<T1, T2, bool>> predicate);
        IEntityQueryer<T1, T2, T3, T4, T5> OrderBy<TKey>(Expression<Func<T1, T2, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5> OrderByDescending<TKey>(Expression<Func<T1, T2, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5> ThenBy<TKey>(Expression<Func<T1, T2, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5> ThenByDescending<TKey>(Expression<Func<T1, T2, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5> GroupBy<TKey>(Expression<Func<T1, T2, TKey>> key);
        ISelectQueryer<T1, T2, TResult> Select<TResult>(Expression<Func<T1, T2, TResult>> selector);
        IEntityQueryer<T1, T2, T3, T4, T5> Where(Expression<Func<T1, T2, T3, bool>> predicate);
        IEntityQueryer<T1, T2, T3, T4, T5> WhereIf(bool condition, Expression<Func<T1, T2, T3, bool>> predicate);
        IEntityQueryer<T1, T2, T3, T4, T5> OrderBy<TKey>(Expression<Func<T1, T2, T3, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5> ThenBy<TKey>(Expression<Func<T1, T2, T3, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5> GroupBy<TKey>(Expression<Func<T1, T2, T3, TKey>> key);
        ISelectQueryer<T1, T2, T3, TResult> Select<TResult>(Expression<Func<T1, T2, T3, TResult>> selector);
        IEntityQueryer<T1, T2, T3, T4, T5> Where(Expression<Func<T1, T2, T3, T4, bool>> predicate);
        IEntityQueryer<T1, T2, T3, T4, T5> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, bool>> predicate);
        IEntityQueryer<T1, T2, T3, T4, T5> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, TResult> Select<TResult>(Expression<Func<T1, T2, T3, T4, TResult>> selector);
        IEntityQueryer<T1, T2, T3, T4, T5> Where(Expression<Func<T1, T2, T3, T4, T5, bool>> predicate);
        IEntityQueryer<T1, T2, T3, T4, T5> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, bool>> predicate);
        IEntityQueryer<T1, T2, T3, T4, T5> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, TResult> Select<TResult>(Expression<Func<T1, T2, T3, T4, T5, TResult>> selector);
        new IEntityQueryer<T1, T2, T3, T4, T5, TJoin> Join<TJoin>(Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity;
        new IEntityQueryer<T1, T2, T3, T4, T5, TJoin> Join<TJoin>(string alias, Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity;
        new IEntityQueryer<T1, T2, T3, T4, T5, TJoin> Join<TLeft, TJoin>(Expression<Func<TLeft, TJoin, bool>> condition) where TLeft : Entity where TJoin : Entity;
        new IEntityQueryer<T1, T2, T3, T4, T5, TJoin> Join<TLeft, TJoin>(string alias, Expression<Func<TLeft, TJoin, bool>> condition) where TLeft : Entity where TJoin : Entity;
        new IEntityQueryer<T1, T2, T3, T4, T5, TJoin> Join<TJoin>(IEntityQueryer<TJoin> query, Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity;
        new IEntityQueryer<T1, T2, T3, T4, T5, TJoin> LeftJoin<TJoin>(Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity;
        new IEntityQueryer<T1, T2, T3, T4, T5, TJoin> LeftJoin<TJoin>(string alias, Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity;
        new IEntityQueryer<T1, T2, T3, T4, T5, TJoin> LeftJoin<TLeft, TJoin>(Expression<Func<TLeft, TJoin, bool>> condition) where TLeft : Entity where TJoin : Entity;
        new IEntityQueryer<T1, T2, T3, T4, T5, TJoin> LeftJoin<TLeft, TJoin>(string alias, Expression<Func<TLeft, TJoin, bool>> condition) where TLeft : Entity where TJoin : Entity;
        new IEntityQueryer<T1, T2, T3, T4, T5, TJoin> LeftJoin<TJoin>(IEntityQueryer<TJoin> query, Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity;
        new IEntityQueryer<T1, T2, T3, T4, T5, TJoin> RightJoin<TJoin>(Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity;
        new IEntityQueryer<T1, T2, T3, T4, T5, TJoin> RightJoin<TJoin>(string alias, Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity;
        new IEntityQueryer<T1, T2, T3, T4, T5, TJoin> RightJoin<TLeft, TJoin>(Expression<Func<TLeft, TJoin, bool>> condition) where TLeft : Entity where TJoin : Entity;
        new IEntityQueryer<T1, T2, T3, T4, T5, TJoin> RightJoin<TLeft, TJoin>(string alias, Expression<Func<TLeft, TJoin, bool>> condition) where TLeft : Entity where TJoin : Entity;
        new IEntityQueryer<T1, T2, T3, T4, T5, TJoin> RightJoin<TJoin>(IEntityQueryer<TJoin> query, Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity;
    }

    internal class EntityQueryer<T1, T2, T3, T4, T5> : EntityQueryer<T1>, IEntityQueryer<T1, T2, T3, T4, T5> where T1 : Entity where T2 : Entity where T3 : Entity where T4 : Entity where T5 : Entity
    {
        internal EntityQueryer(IRepository repository, SqlQuery query) : base(repository, query) { }
        public new IEntityQueryer<T1, T2, T3, T4, T5> Where(Expression<Func<T1, bool>> predicate) { base.Where(predicate); return this; }
        public new IEntityQueryer<T1, T2, T3, T4, T5> WhereIf(bool condition, Expression<Func<T1, bool>> predicate) { base.WhereIf(condition, predicate); return this; }
        public new IEntityQueryer<T1, T2, T3, T4, T5> OrderBy<TKey>(Expression<Func<T1, TKey>> key) { base.OrderBy(key); return this; }
        public new IEntityQueryer<T1, T2, T3, T4, T5> OrderByDescending<TKey>(Expression<Func<T1, TKey>> key) { base.OrderByDescending(key); return this; }
        public new IEntityQueryer<T1, T2, T3, T4, T5> ThenBy<TKey>(Expression<Func<T1, TKey>> key) { base.ThenBy(key); return this; }
        public new IEntityQueryer<T1, T2, T3, T4, T5> ThenByDescending<TKey>(Expression<Func<T1, TKey>> key) { base.ThenByDescending(key); return this; }
        public new IEntityQueryer<T1, T2, T3, T4, T5> Distinct() { base.Distinct(); return this; }
        public new IEntityQueryer<T1, T2, T3, T4, T5> Take(int count) { base.Take(count); return this; }
        public new IEntityQueryer<T1, T2, T3, T4, T5> GroupBy<TKey>(Expression<Func<T1, TKey>> key) { base.GroupBy(key); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5> Where(Expression<Func<T1, T2, bool>> predicate) { Query.AddWhere(predicate, Query.TablesByPosition(predicate)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5> WhereIf(bool condition, Expression<Func<T1, T2, bool>> predicate) => condition ? this.Where(predicate) : this;
        public IEntityQueryer<T1, T2, T3, T4, T5> OrderBy<TKey>(Expression<Func<T1, T2, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Ascending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5> OrderByDescending<TKey>(Expression<Func<T1, T2, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Descending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5> ThenBy<TKey>(Expression<Func<T1, T2, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Ascending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5> ThenByDescending<TKey>(Expression<Func<T1, T2, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Descending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5> GroupBy<TKey>(Expression<Func<T1, T2, TKey>> key) { Query.AddGroupBy(key, Query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, TResult> Select<TResult>(Expression<Func<T1, T2, TResult>> selector) { Query.SetProjection(selector, Query.TablesByPosition(selector)); return new SelectQueryer<T1, T2, TResult>(this); }
        public IEntityQueryer<T1, T2, T3, T4, T5> Where(Expression<Func<T1, T2, T3, bool>> predicate) { Query.AddWhere(predicate, Query.TablesByPosition(predicate)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5> WhereIf(bool condition, Expression<Func<T1, T2, T3, bool>> predicate) => condition ? this.Where(predicate) : this;
        public IEntityQueryer<T1, T2, T3, T4, T5> OrderBy<TKey>(Expression<Func<T1, T2, T3, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Ascending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Descending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5> ThenBy<TKey>(Expression<Func<T1, T2, T3, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Ascending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Descending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5> GroupBy<TKey>(Expression<Func<T1, T2, T3, TKey>> key) { Query.AddGroupBy(key, Query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, TResult> Select<TResult>(Expression<Func<T1, T2, T3, TResult>> selector) { Query.SetProjection(selector, Query.TablesByPosition(selector)); return new SelectQueryer<T1, T2, T3, TResult>(this); }
        public IEntityQueryer<T1, T2, T3, T4, T5> Where(Expression<Func<T1, T2, T3, T4, bool>> predicate) { Query.AddWhere(predicate, Query.TablesByPosition(predicate)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, bool>> predicate) => condition ? this.Where(predicate) : this;
        public IEntityQueryer<T1, T2, T3, T4, T5> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Ascending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Descending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Ascending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Descending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key) { Query.AddGroupBy(key, Query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, TResult> Select<TResult>(Expression<Func<T1, T2, T3, T4, TResult>> selector) { Query.SetProjection(selector, Query.TablesByPosition(selector)); return new SelectQueryer<T1, T2, T3, T4, TResult>(this); }
        public IEntityQueryer<T1, T2, T3, T4, T5> Where(Expression<Func<T1, T2, T3, T4, T5, bool>> predicate) { Query.AddWhere(predicate, Query.TablesByPosition(predicate)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, bool>> predicate) => condition ? this.Where(predicate) : this;
        public IEntityQueryer<T1, T2, T3, T4, T5> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Ascending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Descending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Ascending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Descending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key) { Query.AddGroupBy(key, Query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, TResult> Select<TResult>(Expression<Func<T1, T2, T3, T4, T5, TResult>> selector) { Query.SetProjection(selector, Query.TablesByPosition(selector)); return new SelectQueryer<T1, T2, T3, T4, T5, TResult>(this); }
        public new IEntityQueryer<T1, T2, T3, T4, T5, TJoin> Join<TJoin>(Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity => this.Join<TJoin>((string)null, condition);
        public new IEntityQueryer<T1, T2, T3, T4, T5, TJoin> Join<TJoin>(string alias, Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity { Query.AddJoin(typeof(TJoin), null, condition, JoinKind.Inner, alias); return new EntityQueryer<T1, T2, T3, T4, T5, TJoin>(this.Repository, this.Query); }
        public new IEntityQueryer<T1, T2, T3, T4, T5, TJoin> Join<TLeft, TJoin>(Expression<Func<TLeft, TJoin, bool>> condition) where TLeft : Entity where TJoin : Entity => this.Join<TLeft, TJoin>((string)null, condition);
        public new IEntityQueryer<T1, T2, T3, T4, T5, TJoin> Join<TLeft, TJoin>(string alias, Expression<Func<TLeft, TJoin, bool>> condition) where TLeft : Entity where TJoin : Entity { Query.AddJoin(typeof(TJoin), typeof(TLeft), condition, JoinKind.Inner, alias); return new EntityQueryer<T1, T2, T3, T4, T5, TJoin>(this.Repository, this.Query); }
        public new IEntityQueryer<T1, T2, T3, T4, T5, TJoin> Join<TJoin>(IEntityQueryer<TJoin> query, Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity { base.Join(query, condition); return new EntityQueryer<T1, T2, T3, T4, T5, TJoin>(this.Repository, this.Query); }
        public new IEntityQueryer<T1, T2, T3, T4, T5, TJoin> LeftJoin<TJoin>(Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity => this.LeftJoin<TJoin>((string)null, condition);
        public new IEntityQueryer<T1, T2, T3, T4, T5, TJoin> LeftJoin<TJoin>(string alias, Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity { Query.AddJoin(typeof(TJoin), null, condition, JoinKind.Left, alias); return new EntityQueryer<T1, T2, T3, T4, T5, TJoin>(this.Repository, this.Query); }
        public new IEntityQueryer<T1, T2, T3, T4, T5, TJoin> LeftJoin<TLeft, TJoin>(Expression<Func<TLeft, TJoin, bool>> condition) where TLeft : Entity where TJoin : Entity => this.LeftJoin<TLeft, TJoin>((string)null, condition);
        public new IEntityQueryer<T1, T2, T3, T4, T5, TJoin> LeftJoin<TLeft, TJoin>(string alias, Expression<Func<TLeft, TJoin, bool>> condition) where TLeft : Entity where TJoin : Entity { Query.AddJoin(typeof(TJoin), typeof(TLeft), condition, JoinKind.Left, alias); return new EntityQueryer<T1, T2, T3, T4, T5, TJoin>(this.Repository, this.Query); }
        public new IEntityQueryer<T1, T2, T3, T4, T5, TJoin> LeftJoin<TJoin>(IEntityQueryer<TJoin> query, Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity { base.LeftJoin(query, condition); return new EntityQueryer<T1, T2, T3, T4, T5, TJoin>(this.Repository, this.Query); }
        public new IEntityQueryer<T1, T2, T3, T4, T5, TJoin> RightJoin<TJoin>(Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity => this.RightJoin<TJoin>((string)null, condition);
        public new IEntityQueryer<T1, T2, T3, T4, T5, TJoin> RightJoin<TJoin>(string alias, Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity { Query.AddJoin(typeof(TJoin), null, condition, JoinKind.Right, alias); return new EntityQueryer<T1, T2, T3, T4, T5, TJoin>(this.Repository, this.Query); }
        public new IEntityQueryer<T1, T2, T3, T4, T5, TJoin> RightJoin<TLeft, TJoin>(Expression<Func<TLeft, TJoin, bool>> condition) where TLeft : Entity where TJoin : Entity => this.RightJoin<TLeft, TJoin>((string)null, condition);
        public new IEntityQueryer<T1, T2, T3, T4, T5, TJoin> RightJoin<TLeft, TJoin>(string alias, Expression<Func<TLeft, TJoin, bool>> condition) where TLeft : Entity where TJoin : Entity { Query.AddJoin(typeof(TJoin), typeof(TLeft), condition, JoinKind.Right, alias); return new EntityQueryer<T1, T2, T3, T4, T5, TJoin>(this.Repository, this.Query); }
        public new IEntityQueryer<T1, T2, T3, T4, T5, TJoin> RightJoin<TJoin>(IEntityQueryer<TJoin> query, Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity { base.RightJoin(query, condition); return new EntityQueryer<T1, T2, T3, T4, T5, TJoin>(this.Repository, this.Query); }
    }

    /// <summary>连接了 6 个实体的查询：表达式依次接收主实体与各个连接的实体</summary>
    public interface IEntityQueryer<T1, T2, T3, T4, T5, T6> : IEntityQueryer<T1> where T1 : Entity where T2 : Entity where T3 : Entity where T4 : Entity where T5 : Entity where T6 : Entity
    {
        new IEntityQueryer<T1, T2, T3, T4, T5, T6> Where(Expression<Func<T1, bool>> predicate);
        new IEntityQueryer<T1, T2, T3, T4, T5, T6> WhereIf(bool condition, Expression<Func<T1, bool>> predicate);
        new IEntityQueryer<T1, T2, T3, T4, T5, T6> OrderBy<TKey>(Expression<Func<T1, TKey>> key);
        new IEntityQueryer<T1, T2, T3, T4, T5, T6> OrderByDescending<TKey>(Expression<Func<T1, TKey>> key);
        new IEntityQueryer<T1, T2, T3, T4, T5, T6> ThenBy<TKey>(Expression<Func<T1, TKey>> key);
        new IEntityQueryer<T1, T2, T3, T4, T5, T6> ThenByDescending<TKey>(Expression<Func<T1, TKey>> key);
        new IEntityQueryer<T1, T2, T3, T4, T5, T6> Distinct();
        new IEntityQueryer<T1, T2, T3, T4, T5, T6> Take(int count);
        new IEntityQueryer<T1, T2, T3, T4, T5, T6> GroupBy<TKey>(Expression<Func<T1, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6> Where(Expression<Func<T1, T2, bool>> predicate);
        IEntityQueryer<T1, T2, T3, T4, T5, T6> WhereIf(bool condition, Expression<Func<T1, T2, bool>> predicate);
        IEntityQueryer<T1, T2, T3, T4, T5, T6> OrderBy<TKey>(Expression<Func<T1, T2, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6> OrderByDescending<TKey>(Expression<Func<T1, T2, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6> ThenBy<TKey>(Expression<Func<T1, T2, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6> ThenByDescending<TKey>(Expression<Func<T1, T2, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6> GroupBy<TKey>(Expression<Func<T1, T2, TKey>> key);
        ISelectQueryer<T1, T2, TResult> Select<TResult>(Expression<Func<T1, T2, TResult>> selector);
        IEntityQueryer<T1, T2, T3, T4, T5, T6> Where(Expression<Func<T1, T2, T3, bool>> predicate);
        IEntityQueryer<T1, T2, T3, T4, T5, T6> WhereIf(bool condition, Expression<Func<T1, T2, T3, bool>> predicate);
        IEntityQueryer<T1, T2, T3, T4, T5, T6> OrderBy<TKey>(Expression<Func<T1, T2, T3, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6> ThenBy<TKey>(Expression<Func<T1, T2, T3, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6> GroupBy<TKey>(Expression<Func<T1, T2, T3, TKey>> key);
        ISelectQueryer<T1, T2, T3, TResult> Select<TResult>(Expression<Func<T1, T2, T3, TResult>> selector);
        IEntityQueryer<T1, T2, T3, T4, T5, T6> Where(Expression<Func<T1, T2, T3, T4, bool>> predicate);
        IEntityQueryer<T1, T2, T3, T4, T5, T6> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, bool>> predicate);
        IEntityQueryer<T1, T2, T3, T4, T5, T6> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, TResult> Select<TResult>(Expression<Func<T1, T2, T3, T4, TResult>> selector);
        IEntityQueryer<T1, T2, T3, T4, T5, T6> Where(Expression<Func<T1, T2, T3, T4, T5, bool>> predicate);
        IEntityQueryer<T1, T2, T3, T4, T5, T6> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, bool>> predicate);
        IEntityQueryer<T1, T2, T3, T4, T5, T6> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, TResult> Select<TResult>(Expression<Func<T1, T2, T3, T4, T5, TResult>> selector);
        IEntityQueryer<T1, T2, T3, T4, T5, T6> Where(Expression<Func<T1, T2, T3, T4, T5, T6, bool>> predicate);
        IEntityQueryer<T1, T2, T3, T4, T5, T6> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, T6, bool>> predicate);
        IEntityQueryer<T1, T2, T3, T4, T5, T6> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, TResult> Select<TResult>(Expression<Func<T1, T2, T3, T4, T5, T6, TResult>> selector);
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, TJoin> Join<TJoin>(Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity;
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, TJoin> Join<TJoin>(string alias, Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity;
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, TJoin> Join<TLeft, TJoin>(Expression<Func<TLeft, TJoin, bool>> condition) where TLeft : Entity where TJoin : Entity;
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, TJoin> Join<TLeft, TJoin>(string alias, Expression<Func<TLeft, TJoin, bool>> condition) where TLeft : Entity where TJoin : Entity;
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, TJoin> Join<TJoin>(IEntityQueryer<TJoin> query, Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity;
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, TJoin> LeftJoin<TJoin>(Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity;
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, TJoin> LeftJoin<TJoin>(string alias, Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity;
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, TJoin> LeftJoin<TLeft, TJoin>(Expression<Func<TLeft, TJoin, bool>> condition) where TLeft : Entity where TJoin : Entity;
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, TJoin> LeftJoin<TLeft, TJoin>(string alias, Expression<Func<TLeft, TJoin, bool>> condition) where TLeft : Entity where TJoin : Entity;
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, TJoin> LeftJoin<TJoin>(IEntityQueryer<TJoin> query, Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity;
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, TJoin> RightJoin<TJoin>(Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity;
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, TJoin> RightJoin<TJoin>(string alias, Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity;
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, TJoin> RightJoin<TLeft, TJoin>(Expression<Func<TLeft, TJoin, bool>> condition) where TLeft : Entity where TJoin : Entity;
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, TJoin> RightJoin<TLeft, TJoin>(string alias, Expression<Func<TLeft, TJoin, bool>> condition) where TLeft : Entity where TJoin : Entity;
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, TJoin> RightJoin<TJoin>(IEntityQueryer<TJoin> query, Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity;
    }

    internal class EntityQueryer<T1, T2, T3, T4, T5, T6> : EntityQueryer<T1>, IEntityQueryer<T1, T2, T3, T4, T5, T6> where T1 : Entity where T2 : Entity where T3 : Entity where T4 : Entity where T5 : Entity where T6 : Entity
    {
        internal EntityQueryer(IRepository repository, SqlQuery query) : base(repository, query) { }
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6> Where(Expression<Func<T1, bool>> predicate) { base.Where(predicate); return this; }
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6> WhereIf(bool condition, Expression<Func<T1, bool>> predicate) { base.WhereIf(condition, predicate); return this; }
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6> OrderBy<TKey>(Expression<Func<T1, TKey>> key) { base.OrderBy(key); return this; }
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6> OrderByDescending<TKey>(Expression<Func<T1, TKey>> key) { base.OrderByDescending(key); return this; }
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6> ThenBy<TKey>(Expression<Func<T1, TKey>> key) { base.ThenBy(key); return this; }
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6> ThenByDescending<TKey>(Expression<Func<T1, TKey>> key) { base.ThenByDescending(key); return this; }
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6> Distinct() { base.Distinct(); return this; }
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6> Take(int count) { base.Take(count); return this; }
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6> GroupBy<TKey>(Expression<Func<T1, TKey>> key) { base.GroupBy(key); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6> Where(Expression<Func<T1, T2, bool>> predicate) { Query.AddWhere(predicate, Query.TablesByPosition(predicate)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6> WhereIf(bool condition, Expression<Func<T1, T2, bool>> predicate) => condition ? this.Where(predicate) : this;
        public IEntityQueryer<T1, T2, T3, T4, T5, T6> OrderBy<TKey>(Expression<Func<T1, T2, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Ascending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6> OrderByDescending<TKey>(Expression<Func<T1, T2, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Descending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6> ThenBy<TKey>(Expression<Func<T1, T2, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Ascending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6> ThenByDescending<TKey>(Expression<Func<T1, T2, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Descending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6> GroupBy<TKey>(Expression<Func<T1, T2, TKey>> key) { Query.AddGroupBy(key, Query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, TResult> Select<TResult>(Expression<Func<T1, T2, TResult>> selector) { Query.SetProjection(selector, Query.TablesByPosition(selector)); return new SelectQueryer<T1, T2, TResult>(this); }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6> Where(Expression<Func<T1, T2, T3, bool>> predicate) { Query.AddWhere(predicate, Query.TablesByPosition(predicate)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6> WhereIf(bool condition, Expression<Func<T1, T2, T3, bool>> predicate) => condition ? this.Where(predicate) : this;
        public IEntityQueryer<T1, T2, T3, T4, T5, T6> OrderBy<TKey>(Expression<Func<T1, T2, T3, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Ascending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Descending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6> ThenBy<TKey>(Expression<Func<T1, T2, T3, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Ascending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Descending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6> GroupBy<TKey>(Expression<Func<T1, T2, T3, TKey>> key) { Query.AddGroupBy(key, Query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, TResult> Select<TResult>(Expression<Func<T1, T2, T3, TResult>> selector) { Query.SetProjection(selector, Query.TablesByPosition(selector)); return new SelectQueryer<T1, T2, T3, TResult>(this); }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6> Where(Expression<Func<T1, T2, T3, T4, bool>> predicate) { Query.AddWhere(predicate, Query.TablesByPosition(predicate)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, bool>> predicate) => condition ? this.Where(predicate) : this;
        public IEntityQueryer<T1, T2, T3, T4, T5, T6> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Ascending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Descending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Ascending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Descending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key) { Query.AddGroupBy(key, Query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, TResult> Select<TResult>(Expression<Func<T1, T2, T3, T4, TResult>> selector) { Query.SetProjection(selector, Query.TablesByPosition(selector)); return new SelectQueryer<T1, T2, T3, T4, TResult>(this); }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6> Where(Expression<Func<T1, T2, T3, T4, T5, bool>> predicate) { Query.AddWhere(predicate, Query.TablesByPosition(predicate)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, bool>> predicate) => condition ? this.Where(predicate) : this;
        public IEntityQueryer<T1, T2, T3, T4, T5, T6> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Ascending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Descending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Ascending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Descending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key) { Query.AddGroupBy(key, Query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, TResult> Select<TResult>(Expression<Func<T1, T2, T3, T4, T5, TResult>> selector) { Query.SetProjection(selector, Query.TablesByPosition(selector)); return new SelectQueryer<T1, T2, T3, T4, T5, TResult>(this); }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6> Where(Expression<Func<T1, T2, T3, T4, T5, T6, bool>> predicate) { Query.AddWhere(predicate, Query.TablesByPosition(predicate)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, T6, bool>> predicate) => condition ? this.Where(predicate) : this;
        public IEntityQueryer<T1, T2, T3, T4, T5, T6> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Ascending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Descending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Ascending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Descending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, TKey>> key) { Query.AddGroupBy(key, Query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, TResult> Select<TResult>(Expression<Func<T1, T2, T3, T4, T5, T6, TResult>> selector) { Query.SetProjection(selector, Query.TablesByPosition(selector)); return new SelectQueryer<T1, T2, T3, T4, T5, T6, TResult>(this); }
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, TJoin> Join<TJoin>(Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity => this.Join<TJoin>((string)null, condition);
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, TJoin> Join<TJoin>(string alias, Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity { Query.AddJoin(typeof(TJoin), null, condition, JoinKind.Inner, alias); return new EntityQueryer<T1, T2, T3, T4, T5, T6, TJoin>(this.Repository, this.Query); }
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, TJoin> Join<TLeft, TJoin>(Expression<Func<TLeft, TJoin, bool>> condition) where TLeft : Entity where TJoin : Entity => this.Join<TLeft, TJoin>((string)null, condition);
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, TJoin> Join<TLeft, TJoin>(string alias, Expression<Func<TLeft, TJoin, bool>> condition) where TLeft : Entity where TJoin : Entity { Query.AddJoin(typeof(TJoin), typeof(TLeft), condition, JoinKind.Inner, alias); return new EntityQueryer<T1, T2, T3, T4, T5, T6, TJoin>(this.Repository, this.Query); }
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, TJoin> Join<TJoin>(IEntityQueryer<TJoin> query, Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity { base.Join(query, condition); return new EntityQueryer<T1, T2, T3, T4, T5, T6, TJoin>(this.Repository, this.Query); }
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, TJoin> LeftJoin<TJoin>(Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity => this.LeftJoin<TJoin>((string)null, condition);
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, TJoin> LeftJoin<TJoin>(string alias, Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity { Query.AddJoin(typeof(TJoin), null, condition, JoinKind.Left, alias); return new EntityQueryer<T1, T2, T3, T4, T5, T6, TJoin>(this.Repository, this.Query); }
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, TJoin> LeftJoin<TLeft, TJoin>(Expression<Func<TLeft, TJoin, bool>> condition) where TLeft : Entity where TJoin : Entity => this.LeftJoin<TLeft, TJoin>((string)null, condition);
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, TJoin> LeftJoin<TLeft, TJoin>(string alias, Expression<Func<TLeft, TJoin, bool>> condition) where TLeft : Entity where TJoin : Entity { Query.AddJoin(typeof(TJoin), typeof(TLeft), condition, JoinKind.Left, alias); return new EntityQueryer<T1, T2, T3, T4, T5, T6, TJoin>(this.Repository, this.Query); }
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, TJoin> LeftJoin<TJoin>(IEntityQueryer<TJoin> query, Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity { base.LeftJoin(query, condition); return new EntityQueryer<T1, T2, T3, T4, T5, T6, TJoin>(this.Repository, this.Query); }
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, TJoin> RightJoin<TJoin>(Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity => this.RightJoin<TJoin>((string)null, condition);
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, TJoin> RightJoin<TJoin>(string alias, Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity { Query.AddJoin(typeof(TJoin), null, condition, JoinKind.Right, alias); return new EntityQueryer<T1, T2, T3, T4, T5, T6, TJoin>(this.Repository, this.Query); }
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, TJoin> RightJoin<TLeft, TJoin>(Expression<Func<TLeft, TJoin, bool>> condition) where TLeft : Entity where TJoin : Entity => this.RightJoin<TLeft, TJoin>((string)null, condition);
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, TJoin> RightJoin<TLeft, TJoin>(string alias, Expression<Func<TLeft, TJoin, bool>> condition) where TLeft : Entity where TJoin : Entity { Query.AddJoin(typeof(TJoin), typeof(TLeft), condition, JoinKind.Right, alias); return new EntityQueryer<T1, T2, T3, T4, T5, T6, TJoin>(this.Repository, this.Query); }
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, TJoin> RightJoin<TJoin>(IEntityQueryer<TJoin> query, Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity { base.RightJoin(query, condition); return new EntityQueryer<T1, T2, T3, T4, T5, T6, TJoin>(this.Repository, this.Query); }
    }

    /// <summary>连接了 7 个实体的查询：表达式依次接收主实体与各个连接的实体</summary>
    public interface IEntityQueryer<T1, T2, T3, T4, T5, T6, T7> : IEntityQueryer<T1> where T1 : Entity where T2 : Entity where T3 : Entity where T4 : Entity where T5 : Entity where T6 : Entity where T7 : Entity
    {
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7> Where(Expression<Func<T1, bool>> predicate);
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7> WhereIf(bool condition, Expression<Func<T1, bool>> predicate);
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7> OrderBy<TKey>(Expression<Func<T1, TKey>> key);
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7> OrderByDescending<TKey>(Expression<Func<T1, TKey>> key);
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7> ThenBy<TKey>(Expression<Func<T1, TKey>> key);
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7> ThenByDescending<TKey>(Expression<Func<T1, TKey>> key);
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7> Distinct();
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7> Take(int count);
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7> GroupBy<TKey>(Expression<Func<T1, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7> Where(Expression<Func<T1, T2, bool>> predicate);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7> WhereIf(bool condition, Expression<Func<T1, T2, bool>> predicate);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7> OrderBy<TKey>(Expression<Func<T1, T2, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7> OrderByDescending<TKey>(Expression<Func<T1, T2, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7> ThenBy<TKey>(Expression<Func<T1, T2, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7> ThenByDescending<TKey>(Expression<Func<T1, T2, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7> GroupBy<TKey>(Expression<Func<T1, T2, TKey>> key);
        ISelectQueryer<T1, T2, TResult> Select<TResult>(Expression<Func<T1, T2, TResult>> selector);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7> Where(Expression<Func<T1, T2, T3, bool>> predicate);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7> WhereIf(bool condition, Expression<Func<T1, T2, T3, bool>> predicate);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7> OrderBy<TKey>(Expression<Func<T1, T2, T3, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7> ThenBy<TKey>(Expression<Func<T1, T2, T3, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7> GroupBy<TKey>(Expression<Func<T1, T2, T3, TKey>> key);
        ISelectQueryer<T1, T2, T3, TResult> Select<TResult>(Expression<Func<T1, T2, T3, TResult>> selector);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7> Where(Expression<Func<T1, T2, T3, T4, bool>> predicate);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, bool>> predicate);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, TResult> Select<TResult>(Expression<Func<T1, T2, T3, T4, TResult>> selector);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7> Where(Expression<Func<T1, T2, T3, T4, T5, bool>> predicate);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, bool>> predicate);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, TResult> Select<TResult>(Expression<Func<T1, T2, T3, T4, T5, TResult>> selector);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7> Where(Expression<Func<T1, T2, T3, T4, T5, T6, bool>> predicate);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, T6, bool>> predicate);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, TResult> Select<TResult>(Expression<Func<T1, T2, T3, T4, T5, T6, TResult>> selector);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7> Where(Expression<Func<T1, T2, T3, T4, T5, T6, T7, bool>> predicate);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, T6, T7, bool>> predicate);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, TResult> Select<TResult>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, TResult>> selector);
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, TJoin> Join<TJoin>(Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity;
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, TJoin> Join<TJoin>(string alias, Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity;
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, TJoin> Join<TLeft, TJoin>(Expression<Func<TLeft, TJoin, bool>> condition) where TLeft : Entity where TJoin : Entity;
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, TJoin> Join<TLeft, TJoin>(string alias, Expression<Func<TLeft, TJoin, bool>> condition) where TLeft : Entity where TJoin : Entity;
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, TJoin> Join<TJoin>(IEntityQueryer<TJoin> query, Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity;
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, TJoin> LeftJoin<TJoin>(Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity;
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, TJoin> LeftJoin<TJoin>(string alias, Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity;
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, TJoin> LeftJoin<TLeft, TJoin>(Expression<Func<TLeft, TJoin, bool>> condition) where TLeft : Entity where TJoin : Entity;
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, TJoin> LeftJoin<TLeft, TJoin>(string alias, Expression<Func<TLeft, TJoin, bool>> condition) where TLeft : Entity where TJoin : Entity;
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, TJoin> LeftJoin<TJoin>(IEntityQueryer<TJoin> query, Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity;
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, TJoin> RightJoin<TJoin>(Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity;
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, TJoin> RightJoin<TJoin>(string alias, Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity;
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, TJoin> RightJoin<TLeft, TJoin>(Expression<Func<TLeft, TJoin, bool>> condition) where TLeft : Entity where TJoin : Entity;
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, TJoin> RightJoin<TLeft, TJoin>(string alias, Expression<Func<TLeft, TJoin, bool>> condition) where TLeft : Entity where TJoin : Entity;
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, TJoin> RightJoin<TJoin>(IEntityQueryer<TJoin> query, Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity;
    }

    internal class EntityQueryer<T1, T2, T3, T4, T5, T6, T7> : EntityQueryer<T1>, IEntityQueryer<T1, T2, T3, T4, T5, T6, T7> where T1 : Entity where T2 : Entity where T3 : Entity where T4 : Entity where T5 : Entity where T6 : Entity where T7 : Entity
    {
        internal EntityQueryer(IRepository repository, SqlQuery query) : base(repository, query) { }
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7> Where(Expression<Func<T1, bool>> predicate) { base.Where(predicate); return this; }
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7> WhereIf(bool condition, Expression<Func<T1, bool>> predicate) { base.WhereIf(condition, predicate); return this; }
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7> OrderBy<TKey>(Expression<Func<T1, TKey>> key) { base.OrderBy(key); return this; }
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7> OrderByDescending<TKey>(Expression<Func<T1, TKey>> key) { base.OrderByDescending(key); return this; }
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7> ThenBy<TKey>(Expression<Func<T1, TKey>> key) { base.ThenBy(key); return this; }
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7> ThenByDescending<TKey>(Expression<Func<T1, TKey>> key) { base.ThenByDescending(key); return this; }
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7> Distinct() { base.Distinct(); return this; }
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7> Take(int count) { base.Take(count); return this; }
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7> GroupBy<TKey>(Expression<Func<T1, TKey>> key) { base.GroupBy(key); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7> Where(Expression<Func<T1, T2, bool>> predicate) { Query.AddWhere(predicate, Query.TablesByPosition(predicate)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7> WhereIf(bool condition, Expression<Func<T1, T2, bool>> predicate) => condition ? this.Where(predicate) : this;
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7> OrderBy<TKey>(Expression<Func<T1, T2, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Ascending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7> OrderByDescending<TKey>(Expression<Func<T1, T2, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Descending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7> ThenBy<TKey>(Expression<Func<T1, T2, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Ascending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7> ThenByDescending<TKey>(Expression<Func<T1, T2, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Descending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7> GroupBy<TKey>(Expression<Func<T1, T2, TKey>> key) { Query.AddGroupBy(key, Query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, TResult> Select<TResult>(Expression<Func<T1, T2, TResult>> selector) { Query.SetProjection(selector, Query.TablesByPosition(selector)); return new SelectQueryer<T1, T2, TResult>(this); }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7> Where(Expression<Func<T1, T2, T3, bool>> predicate) { Query.AddWhere(predicate, Query.TablesByPosition(predicate)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7> WhereIf(bool condition, Expression<Func<T1, T2, T3, bool>> predicate) => condition ? this.Where(predicate) : this;
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7> OrderBy<TKey>(Expression<Func<T1, T2, T3, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Ascending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Descending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7> ThenBy<TKey>(Expression<Func<T1, T2, T3, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Ascending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Descending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7> GroupBy<TKey>(Expression<Func<T1, T2, T3, TKey>> key) { Query.AddGroupBy(key, Query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, TResult> Select<TResult>(Expression<Func<T1, T2, T3, TResult>> selector) { Query.SetProjection(selector, Query.TablesByPosition(selector)); return new SelectQueryer<T1, T2, T3, TResult>(this); }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7> Where(Expression<Func<T1, T2, T3, T4, bool>> predicate) { Query.AddWhere(predicate, Query.TablesByPosition(predicate)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, bool>> predicate) => condition ? this.Where(predicate) : this;
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Ascending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Descending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Ascending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Descending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key) { Query.AddGroupBy(key, Query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, TResult> Select<TResult>(Expression<Func<T1, T2, T3, T4, TResult>> selector) { Query.SetProjection(selector, Query.TablesByPosition(selector)); return new SelectQueryer<T1, T2, T3, T4, TResult>(this); }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7> Where(Expression<Func<T1, T2, T3, T4, T5, bool>> predicate) { Query.AddWhere(predicate, Query.TablesByPosition(predicate)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, bool>> predicate) => condition ? this.Where(predicate) : this;
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Ascending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Descending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Ascending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Descending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key) { Query.AddGroupBy(key, Query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, TResult> Select<TResult>(Expression<Func<T1, T2, T3, T4, T5, TResult>> selector) { Query.SetProjection(selector, Query.TablesByPosition(selector)); return new SelectQueryer<T1, T2, T3, T4, T5, TResult>(this); }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7> Where(Expression<Func<T1, T2, T3, T4, T5, T6, bool>> predicate) { Query.AddWhere(predicate, Query.TablesByPosition(predicate)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, T6, bool>> predicate) => condition ? this.Where(predicate) : this;
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Ascending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Descending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Ascending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Descending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, TKey>> key) { Query.AddGroupBy(key, Query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, TResult> Select<TResult>(Expression<Func<T1, T2, T3, T4, T5, T6, TResult>> selector) { Query.SetProjection(selector, Query.TablesByPosition(selector)); return new SelectQueryer<T1, T2, T3, T4, T5, T6, TResult>(this); }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7> Where(Expression<Func<T1, T2, T3, T4, T5, T6, T7, bool>> predicate) { Query.AddWhere(predicate, Query.TablesByPosition(predicate)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, T6, T7, bool>> predicate) => condition ? this.Where(predicate) : this;
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Ascending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Descending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Ascending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Descending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, TKey>> key) { Query.AddGroupBy(key, Query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, TResult> Select<TResult>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, TResult>> selector) { Query.SetProjection(selector, Query.TablesByPosition(selector)); return new SelectQueryer<T1, T2, T3, T4, T5, T6, T7, TResult>(this); }
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, TJoin> Join<TJoin>(Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity => this.Join<TJoin>((string)null, condition);
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, TJoin> Join<TJoin>(string alias, Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity { Query.AddJoin(typeof(TJoin), null, condition, JoinKind.Inner, alias); return new EntityQueryer<T1, T2, T3, T4, T5, T6, T7, TJoin>(this.Repository, this.Query); }
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, TJoin> Join<TLeft, TJoin>(Expression<Func<TLeft, TJoin, bool>> condition) where TLeft : Entity where TJoin : Entity => this.Join<TLeft, TJoin>((string)null, condition);
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, TJoin> Join<TLeft, TJoin>(string alias, Expression<Func<TLeft, TJoin, bool>> condition) where TLeft : Entity where TJoin : Entity { Query.AddJoin(typeof(TJoin), typeof(TLeft), condition, JoinKind.Inner, alias); return new EntityQueryer<T1, T2, T3, T4, T5, T6, T7, TJoin>(this.Repository, this.Query); }
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, TJoin> Join<TJoin>(IEntityQueryer<TJoin> query, Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity { base.Join(query, condition); return new EntityQueryer<T1, T2, T3, T4, T5, T6, T7, TJoin>(this.Repository, this.Query); }
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, TJoin> LeftJoin<TJoin>(Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity => this.LeftJoin<TJoin>((string)null, condition);
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, TJoin> LeftJoin<TJoin>(string alias, Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity { Query.AddJoin(typeof(TJoin), null, condition, JoinKind.Left, alias); return new EntityQueryer<T1, T2, T3, T4, T5, T6, T7, TJoin>(this.Repository, this.Query); }
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, TJoin> LeftJoin<TLeft, TJoin>(Expression<Func<TLeft, TJoin, bool>> condition) where TLeft : Entity where TJoin : Entity => this.LeftJoin<TLeft, TJoin>((string)null, condition);
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, TJoin> LeftJoin<TLeft, TJoin>(string alias, Expression<Func<TLeft, TJoin, bool>> condition) where TLeft : Entity where TJoin : Entity { Query.AddJoin(typeof(TJoin), typeof(TLeft), condition, JoinKind.Left, alias); return new EntityQueryer<T1, T2, T3, T4, T5, T6, T7, TJoin>(this.Repository, this.Query); }
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, TJoin> LeftJoin<TJoin>(IEntityQueryer<TJoin> query, Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity { base.LeftJoin(query, condition); return new EntityQueryer<T1, T2, T3, T4, T5, T6, T7, TJoin>(this.Repository, this.Query); }
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, TJoin> RightJoin<TJoin>(Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity => this.RightJoin<TJoin>((string)null, condition);
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, TJoin> RightJoin<TJoin>(string alias, Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity { Query.AddJoin(typeof(TJoin), null, condition, JoinKind.Right, alias); return new EntityQueryer<T1, T2, T3, T4, T5, T6, T7, TJoin>(this.Repository, this.Query); }
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, TJoin> RightJoin<TLeft, TJoin>(Expression<Func<TLeft, TJoin, bool>> condition) where TLeft : Entity where TJoin : Entity => this.RightJoin<TLeft, TJoin>((string)null, condition);
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, TJoin> RightJoin<TLeft, TJoin>(string alias, Expression<Func<TLeft, TJoin, bool>> condition) where TLeft : Entity where TJoin : Entity { Query.AddJoin(typeof(TJoin), typeof(TLeft), condition, JoinKind.Right, alias); return new EntityQueryer<T1, T2, T3, T4, T5, T6, T7, TJoin>(this.Repository, this.Query); }
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, TJoin> RightJoin<TJoin>(IEntityQueryer<TJoin> query, Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity { base.RightJoin(query, condition); return new EntityQueryer<T1, T2, T3, T4, T5, T6, T7, TJoin>(this.Repository, this.Query); }
    }

    /// <summary>连接了 8 个实体的查询：表达式依次接收主实体与各个连接的实体</summary>
    public interface IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8> : IEntityQueryer<T1> where T1 : Entity where T2 : Entity where T3 : Entity where T4 : Entity where T5 : Entity where T6 : Entity where T7 : Entity where T8 : Entity
    {
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8> Where(Expression<Func<T1, bool>> predicate);
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8> WhereIf(bool condition, Expression<Func<T1, bool>> predicate);
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8> OrderBy<TKey>(Expression<Func<T1, TKey>> key);
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8> OrderByDescending<TKey>(Expression<Func<T1, TKey>> key);
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8> ThenBy<TKey>(Expression<Func<T1, TKey>> key);
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8> ThenByDescending<TKey>(Expression<Func<T1, TKey>> key);
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8> Distinct();
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8> Take(int count);
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8> GroupBy<TKey>(Expression<Func<T1, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8> Where(Expression<Func<T1, T2, bool>> predicate);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8> WhereIf(bool condition, Expression<Func<T1, T2, bool>> predicate);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8> OrderBy<TKey>(Expression<Func<T1, T2, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8> OrderByDescending<TKey>(Expression<Func<T1, T2, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8> ThenBy<TKey>(Expression<Func<T1, T2, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8> ThenByDescending<TKey>(Expression<Func<T1, T2, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8> GroupBy<TKey>(Expression<Func<T1, T2, TKey>> key);
        ISelectQueryer<T1, T2, TResult> Select<TResult>(Expression<Func<T1, T2, TResult>> selector);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8> Where(Expression<Func<T1, T2, T3, bool>> predicate);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8> WhereIf(bool condition, Expression<Func<T1, T2, T3, bool>> predicate);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8> OrderBy<TKey>(Expression<Func<T1, T2, T3, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8> ThenBy<TKey>(Expression<Func<T1, T2, T3, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8> GroupBy<TKey>(Expression<Func<T1, T2, T3, TKey>> key);
        ISelectQueryer<T1, T2, T3, TResult> Select<TResult>(Expression<Func<T1, T2, T3, TResult>> selector);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8> Where(Expression<Func<T1, T2, T3, T4, bool>> predicate);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, bool>> predicate);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, TResult> Select<TResult>(Expression<Func<T1, T2, T3, T4, TResult>> selector);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8> Where(Expression<Func<T1, T2, T3, T4, T5, bool>> predicate);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, bool>> predicate);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, TResult> Select<TResult>(Expression<Func<T1, T2, T3, T4, T5, TResult>> selector);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8> Where(Expression<Func<T1, T2, T3, T4, T5, T6, bool>> predicate);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, T6, bool>> predicate);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, TResult> Select<TResult>(Expression<Func<T1, T2, T3, T4, T5, T6, TResult>> selector);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8> Where(Expression<Func<T1, T2, T3, T4, T5, T6, T7, bool>> predicate);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, T6, T7, bool>> predicate);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, TResult> Select<TResult>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, TResult>> selector);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8> Where(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, bool>> predicate);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, bool>> predicate);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TResult> Select<TResult>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, TResult>> selector);
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TJoin> Join<TJoin>(Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity;
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TJoin> Join<TJoin>(string alias, Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity;
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TJoin> Join<TLeft, TJoin>(Expression<Func<TLeft, TJoin, bool>> condition) where TLeft : Entity where TJoin : Entity;
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TJoin> Join<TLeft, TJoin>(string alias, Expression<Func<TLeft, TJoin, bool>> condition) where TLeft : Entity where TJoin : Entity;
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TJoin> Join<TJoin>(IEntityQueryer<TJoin> query, Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity;
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TJoin> LeftJoin<TJoin>(Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity;
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TJoin> LeftJoin<TJoin>(string alias, Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity;
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TJoin> LeftJoin<TLeft, TJoin>(Expression<Func<TLeft, TJoin, bool>> condition) where TLeft : Entity where TJoin : Entity;
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TJoin> LeftJoin<TLeft, TJoin>(string alias, Expression<Func<TLeft, TJoin, bool>> condition) where TLeft : Entity where TJoin : Entity;
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TJoin> LeftJoin<TJoin>(IEntityQueryer<TJoin> query, Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity;
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TJoin> RightJoin<TJoin>(Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity;
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TJoin> RightJoin<TJoin>(string alias, Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity;
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TJoin> RightJoin<TLeft, TJoin>(Expression<Func<TLeft, TJoin, bool>> condition) where TLeft : Entity where TJoin : Entity;
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TJoin> RightJoin<TLeft, TJoin>(string alias, Expression<Func<TLeft, TJoin, bool>> condition) where TLeft : Entity where TJoin : Entity;
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TJoin> RightJoin<TJoin>(IEntityQueryer<TJoin> query, Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity;
    }

    internal class EntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8> : EntityQueryer<T1>, IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8> where T1 : Entity where T2 : Entity where T3 : Entity where T4 : Entity where T5 : Entity where T6 : Entity where T7 : Entity where T8 : Entity
    {
        internal EntityQueryer(IRepository repository, SqlQuery query) : base(repository, query) { }
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8> Where(Expression<Func<T1, bool>> predicate) { base.Where(predicate); return this; }
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8> WhereIf(bool condition, Expression<Func<T1, bool>> predicate) { base.WhereIf(condition, predicate); return this; }
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8> OrderBy<TKey>(Expression<Func<T1, TKey>> key) { base.OrderBy(key); return this; }
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8> OrderByDescending<TKey>(Expression<Func<T1, TKey>> key) { base.OrderByDescending(key); return this; }
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8> ThenBy<TKey>(Expression<Func<T1, TKey>> key) { base.ThenBy(key); return this; }
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8> ThenByDescending<TKey>(Expression<Func<T1, TKey>> key) { base.ThenByDescending(key); return this; }
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8> Distinct() { base.Distinct(); return this; }
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8> Take(int count) { base.Take(count); return this; }
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8> GroupBy<TKey>(Expression<Func<T1, TKey>> key) { base.GroupBy(key); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8> Where(Expression<Func<T1, T2, bool>> predicate) { Query.AddWhere(predicate, Query.TablesByPosition(predicate)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8> WhereIf(bool condition, Expression<Func<T1, T2, bool>> predicate) => condition ? this.Where(predicate) : this;
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8> OrderBy<TKey>(Expression<Func<T1, T2, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Ascending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8> OrderByDescending<TKey>(Expression<Func<T1, T2, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Descending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8> ThenBy<TKey>(Expression<Func<T1, T2, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Ascending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8> ThenByDescending<TKey>(Expression<Func<T1, T2, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Descending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8> GroupBy<TKey>(Expression<Func<T1, T2, TKey>> key) { Query.AddGroupBy(key, Query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, TResult> Select<TResult>(Expression<Func<T1, T2, TResult>> selector) { Query.SetProjection(selector, Query.TablesByPosition(selector)); return new SelectQueryer<T1, T2, TResult>(this); }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8> Where(Expression<Func<T1, T2, T3, bool>> predicate) { Query.AddWhere(predicate, Query.TablesByPosition(predicate)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8> WhereIf(bool condition, Expression<Func<T1, T2, T3, bool>> predicate) => condition ? this.Where(predicate) : this;
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8> OrderBy<TKey>(Expression<Func<T1, T2, T3, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Ascending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Descending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8> ThenBy<TKey>(Expression<Func<T1, T2, T3, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Ascending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Descending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8> GroupBy<TKey>(Expression<Func<T1, T2, T3, TKey>> key) { Query.AddGroupBy(key, Query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, TResult> Select<TResult>(Expression<Func<T1, T2, T3, TResult>> selector) { Query.SetProjection(selector, Query.TablesByPosition(selector)); return new SelectQueryer<T1, T2, T3, TResult>(this); }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8> Where(Expression<Func<T1, T2, T3, T4, bool>> predicate) { Query.AddWhere(predicate, Query.TablesByPosition(predicate)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, bool>> predicate) => condition ? this.Where(predicate) : this;
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Ascending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Descending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Ascending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Descending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key) { Query.AddGroupBy(key, Query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, TResult> Select<TResult>(Expression<Func<T1, T2, T3, T4, TResult>> selector) { Query.SetProjection(selector, Query.TablesByPosition(selector)); return new SelectQueryer<T1, T2, T3, T4, TResult>(this); }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8> Where(Expression<Func<T1, T2, T3, T4, T5, bool>> predicate) { Query.AddWhere(predicate, Query.TablesByPosition(predicate)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, bool>> predicate) => condition ? this.Where(predicate) : this;
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Ascending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Descending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Ascending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Descending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key) { Query.AddGroupBy(key, Query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, TResult> Select<TResult>(Expression<Func<T1, T2, T3, T4, T5, TResult>> selector) { Query.SetProjection(selector, Query.TablesByPosition(selector)); return new SelectQueryer<T1, T2, T3, T4, T5, TResult>(this); }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8> Where(Expression<Func<T1, T2, T3, T4, T5, T6, bool>> predicate) { Query.AddWhere(predicate, Query.TablesByPosition(predicate)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, T6, bool>> predicate) => condition ? this.Where(predicate) : this;
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Ascending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Descending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Ascending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Descending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, TKey>> key) { Query.AddGroupBy(key, Query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, TResult> Select<TResult>(Expression<Func<T1, T2, T3, T4, T5, T6, TResult>> selector) { Query.SetProjection(selector, Query.TablesByPosition(selector)); return new SelectQueryer<T1, T2, T3, T4, T5, T6, TResult>(this); }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8> Where(Expression<Func<T1, T2, T3, T4, T5, T6, T7, bool>> predicate) { Query.AddWhere(predicate, Query.TablesByPosition(predicate)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, T6, T7, bool>> predicate) => condition ? this.Where(predicate) : this;
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Ascending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Descending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Ascending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Descending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, TKey>> key) { Query.AddGroupBy(key, Query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, TResult> Select<TResult>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, TResult>> selector) { Query.SetProjection(selector, Query.TablesByPosition(selector)); return new SelectQueryer<T1, T2, T3, T4, T5, T6, T7, TResult>(this); }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8> Where(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, bool>> predicate) { Query.AddWhere(predicate, Query.TablesByPosition(predicate)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, bool>> predicate) => condition ? this.Where(predicate) : this;
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Ascending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Descending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Ascending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Descending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, TKey>> key) { Query.AddGroupBy(key, Query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TResult> Select<TResult>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, TResult>> selector) { Query.SetProjection(selector, Query.TablesByPosition(selector)); return new SelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TResult>(this); }
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TJoin> Join<TJoin>(Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity => this.Join<TJoin>((string)null, condition);
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TJoin> Join<TJoin>(string alias, Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity { Query.AddJoin(typeof(TJoin), null, condition, JoinKind.Inner, alias); return new EntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TJoin>(this.Repository, this.Query); }
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TJoin> Join<TLeft, TJoin>(Expression<Func<TLeft, TJoin, bool>> condition) where TLeft : Entity where TJoin : Entity => this.Join<TLeft, TJoin>((string)null, condition);
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TJoin> Join<TLeft, TJoin>(string alias, Expression<Func<TLeft, TJoin, bool>> condition) where TLeft : Entity where TJoin : Entity { Query.AddJoin(typeof(TJoin), typeof(TLeft), condition, JoinKind.Inner, alias); return new EntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TJoin>(this.Repository, this.Query); }
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TJoin> Join<TJoin>(IEntityQueryer<TJoin> query, Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity { base.Join(query, condition); return new EntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TJoin>(this.Repository, this.Query); }
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TJoin> LeftJoin<TJoin>(Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity => this.LeftJoin<TJoin>((string)null, condition);
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TJoin> LeftJoin<TJoin>(string alias, Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity { Query.AddJoin(typeof(TJoin), null, condition, JoinKind.Left, alias); return new EntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TJoin>(this.Repository, this.Query); }
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TJoin> LeftJoin<TLeft, TJoin>(Expression<Func<TLeft, TJoin, bool>> condition) where TLeft : Entity where TJoin : Entity => this.LeftJoin<TLeft, TJoin>((string)null, condition);
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TJoin> LeftJoin<TLeft, TJoin>(string alias, Expression<Func<TLeft, TJoin, bool>> condition) where TLeft : Entity where TJoin : Entity { Query.AddJoin(typeof(TJoin), typeof(TLeft), condition, JoinKind.Left, alias); return new EntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TJoin>(this.Repository, this.Query); }
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TJoin> LeftJoin<TJoin>(IEntityQueryer<TJoin> query, Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity { base.LeftJoin(query, condition); return new EntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TJoin>(this.Repository, this.Query); }
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TJoin> RightJoin<TJoin>(Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity => this.RightJoin<TJoin>((string)null, condition);
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TJoin> RightJoin<TJoin>(string alias, Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity { Query.AddJoin(typeof(TJoin), null, condition, JoinKind.Right, alias); return new EntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TJoin>(this.Repository, this.Query); }
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TJoin> RightJoin<TLeft, TJoin>(Expression<Func<TLeft, TJoin, bool>> condition) where TLeft : Entity where TJoin : Entity => this.RightJoin<TLeft, TJoin>((string)null, condition);
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TJoin> RightJoin<TLeft, TJoin>(string alias, Expression<Func<TLeft, TJoin, bool>> condition) where TLeft : Entity where TJoin : Entity { Query.AddJoin(typeof(TJoin), typeof(TLeft), condition, JoinKind.Right, alias); return new EntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TJoin>(this.Repository, this.Query); }
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TJoin> RightJoin<TJoin>(IEntityQueryer<TJoin> query, Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity { base.RightJoin(query, condition); return new EntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TJoin>(this.Repository, this.Query); }
    }

    /// <summary>连接了 9 个实体的查询：表达式依次接收主实体与各个连接的实体</summary>
    public interface IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9> : IEntityQueryer<T1> where T1 : Entity where T2 : Entity where T3 : Entity where T4 : Entity where T5 : Entity where T6 : Entity where T7 : Entity where T8 : Entity where T9 : Entity
    {
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9> Where(Expression<Func<T1, bool>> predicate);
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9> WhereIf(bool condition, Expression<Func<T1, bool>> predicate);
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9> OrderBy<TKey>(Expression<Func<T1, TKey>> key);
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9> OrderByDescending<TKey>(Expression<Func<T1, TKey>> key);
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9> ThenBy<TKey>(Expression<Func<T1, TKey>> key);
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9> ThenByDescending<TKey>(Expression<Func<T1, TKey>> key);
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9> Distinct();
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9> Take(int count);
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9> GroupBy<TKey>(Expression<Func<T1, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9> Where(Expression<Func<T1, T2, bool>> predicate);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9> WhereIf(bool condition, Expression<Func<T1, T2, bool>> predicate);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9> OrderBy<TKey>(Expression<Func<T1, T2, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9> OrderByDescending<TKey>(Expression<Func<T1, T2, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9> ThenBy<TKey>(Expression<Func<T1, T2, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9> ThenByDescending<TKey>(Expression<Func<T1, T2, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9> GroupBy<TKey>(Expression<Func<T1, T2, TKey>> key);
        ISelectQueryer<T1, T2, TResult> Select<TResult>(Expression<Func<T1, T2, TResult>> selector);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9> Where(Expression<Func<T1, T2, T3, bool>> predicate);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9> WhereIf(bool condition, Expression<Func<T1, T2, T3, bool>> predicate);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9> OrderBy<TKey>(Expression<Func<T1, T2, T3, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9> ThenBy<TKey>(Expression<Func<T1, T2, T3, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9> GroupBy<TKey>(Expression<Func<T1, T2, T3, TKey>> key);
        ISelectQueryer<T1, T2, T3, TResult> Select<TResult>(Expression<Func<T1, T2, T3, TResult>> selector);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9> Where(Expression<Func<T1, T2, T3, T4, bool>> predicate);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, bool>> predicate);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, TResult> Select<TResult>(Expression<Func<T1, T2, T3, T4, TResult>> selector);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9> Where(Expression<Func<T1, T2, T3, T4, T5, bool>> predicate);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, bool>> predicate);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, TResult> Select<TResult>(Expression<Func<T1, T2, T3, T4, T5, TResult>> selector);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9> Where(Expression<Func<T1, T2, T3, T4, T5, T6, bool>> predicate);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, T6, bool>> predicate);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, TResult> Select<TResult>(Expression<Func<T1, T2, T3, T4, T5, T6, TResult>> selector);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9> Where(Expression<Func<T1, T2, T3, T4, T5, T6, T7, bool>> predicate);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, T6, T7, bool>> predicate);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, TResult> Select<TResult>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, TResult>> selector);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9> Where(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, bool>> predicate);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, bool>> predicate);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TResult> Select<TResult>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, TResult>> selector);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9> Where(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, bool>> predicate);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, bool>> predicate);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> Select<TResult>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult>> selector);
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TJoin> Join<TJoin>(Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity;
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TJoin> Join<TJoin>(string alias, Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity;
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TJoin> Join<TLeft, TJoin>(Expression<Func<TLeft, TJoin, bool>> condition) where TLeft : Entity where TJoin : Entity;
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TJoin> Join<TLeft, TJoin>(string alias, Expression<Func<TLeft, TJoin, bool>> condition) where TLeft : Entity where TJoin : Entity;
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TJoin> Join<TJoin>(IEntityQueryer<TJoin> query, Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity;
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TJoin> LeftJoin<TJoin>(Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity;
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TJoin> LeftJoin<TJoin>(string alias, Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity;
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TJoin> LeftJoin<TLeft, TJoin>(Expression<Func<TLeft, TJoin, bool>> condition) where TLeft : Entity where TJoin : Entity;
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TJoin> LeftJoin<TLeft, TJoin>(string alias, Expression<Func<TLeft, TJoin, bool>> condition) where TLeft : Entity where TJoin : Entity;
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TJoin> LeftJoin<TJoin>(IEntityQueryer<TJoin> query, Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity;
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TJoin> RightJoin<TJoin>(Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity;
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TJoin> RightJoin<TJoin>(string alias, Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity;
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TJoin> RightJoin<TLeft, TJoin>(Expression<Func<TLeft, TJoin, bool>> condition) where TLeft : Entity where TJoin : Entity;
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TJoin> RightJoin<TLeft, TJoin>(string alias, Expression<Func<TLeft, TJoin, bool>> condition) where TLeft : Entity where TJoin : Entity;
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TJoin> RightJoin<TJoin>(IEntityQueryer<TJoin> query, Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity;
    }

    internal class EntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9> : EntityQueryer<T1>, IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9> where T1 : Entity where T2 : Entity where T3 : Entity where T4 : Entity where T5 : Entity where T6 : Entity where T7 : Entity where T8 : Entity where T9 : Entity
    {
        internal EntityQueryer(IRepository repository, SqlQuery query) : base(repository, query) { }
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9> Where(Expression<Func<T1, bool>> predicate) { base.Where(predicate); return this; }
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9> WhereIf(bool condition, Expression<Func<T1, bool>> predicate) { base.WhereIf(condition, predicate); return this; }
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9> OrderBy<TKey>(Expression<Func<T1, TKey>> key) { base.OrderBy(key); return this; }
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9> OrderByDescending<TKey>(Expression<Func<T1, TKey>> key) { base.OrderByDescending(key); return this; }
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9> ThenBy<TKey>(Expression<Func<T1, TKey>> key) { base.ThenBy(key); return this; }
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9> ThenByDescending<TKey>(Expression<Func<T1, TKey>> key) { base.ThenByDescending(key); return this; }
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9> Distinct() { base.Distinct(); return this; }
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9> Take(int count) { base.Take(count); return this; }
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9> GroupBy<TKey>(Expression<Func<T1, TKey>> key) { base.GroupBy(key); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9> Where(Expression<Func<T1, T2, bool>> predicate) { Query.AddWhere(predicate, Query.TablesByPosition(predicate)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9> WhereIf(bool condition, Expression<Func<T1, T2, bool>> predicate) => condition ? this.Where(predicate) : this;
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9> OrderBy<TKey>(Expression<Func<T1, T2, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Ascending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9> OrderByDescending<TKey>(Expression<Func<T1, T2, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Descending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9> ThenBy<TKey>(Expression<Func<T1, T2, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Ascending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9> ThenByDescending<TKey>(Expression<Func<T1, T2, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Descending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9> GroupBy<TKey>(Expression<Func<T1, T2, TKey>> key) { Query.AddGroupBy(key, Query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, TResult> Select<TResult>(Expression<Func<T1, T2, TResult>> selector) { Query.SetProjection(selector, Query.TablesByPosition(selector)); return new SelectQueryer<T1, T2, TResult>(this); }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9> Where(Expression<Func<T1, T2, T3, bool>> predicate) { Query.AddWhere(predicate, Query.TablesByPosition(predicate)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9> WhereIf(bool condition, Expression<Func<T1, T2, T3, bool>> predicate) => condition ? this.Where(predicate) : this;
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9> OrderBy<TKey>(Expression<Func<T1, T2, T3, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Ascending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Descending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9> ThenBy<TKey>(Expression<Func<T1, T2, T3, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Ascending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Descending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9> GroupBy<TKey>(Expression<Func<T1, T2, T3, TKey>> key) { Query.AddGroupBy(key, Query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, TResult> Select<TResult>(Expression<Func<T1, T2, T3, TResult>> selector) { Query.SetProjection(selector, Query.TablesByPosition(selector)); return new SelectQueryer<T1, T2, T3, TResult>(this); }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9> Where(Expression<Func<T1, T2, T3, T4, bool>> predicate) { Query.AddWhere(predicate, Query.TablesByPosition(predicate)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, bool>> predicate) => condition ? this.Where(predicate) : this;
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Ascending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Descending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Ascending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Descending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key) { Query.AddGroupBy(key, Query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, TResult> Select<TResult>(Expression<Func<T1, T2, T3, T4, TResult>> selector) { Query.SetProjection(selector, Query.TablesByPosition(selector)); return new SelectQueryer<T1, T2, T3, T4, TResult>(this); }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9> Where(Expression<Func<T1, T2, T3, T4, T5, bool>> predicate) { Query.AddWhere(predicate, Query.TablesByPosition(predicate)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, bool>> predicate) => condition ? this.Where(predicate) : this;
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Ascending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Descending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Ascending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Descending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key) { Query.AddGroupBy(key, Query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, TResult> Select<TResult>(Expression<Func<T1, T2, T3, T4, T5, TResult>> selector) { Query.SetProjection(selector, Query.TablesByPosition(selector)); return new SelectQueryer<T1, T2, T3, T4, T5, TResult>(this); }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9> Where(Expression<Func<T1, T2, T3, T4, T5, T6, bool>> predicate) { Query.AddWhere(predicate, Query.TablesByPosition(predicate)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, T6, bool>> predicate) => condition ? this.Where(predicate) : this;
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Ascending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Descending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Ascending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Descending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, TKey>> key) { Query.AddGroupBy(key, Query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, TResult> Select<TResult>(Expression<Func<T1, T2, T3, T4, T5, T6, TResult>> selector) { Query.SetProjection(selector, Query.TablesByPosition(selector)); return new SelectQueryer<T1, T2, T3, T4, T5, T6, TResult>(this); }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9> Where(Expression<Func<T1, T2, T3, T4, T5, T6, T7, bool>> predicate) { Query.AddWhere(predicate, Query.TablesByPosition(predicate)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, T6, T7, bool>> predicate) => condition ? this.Where(predicate) : this;
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Ascending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Descending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Ascending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Descending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, TKey>> key) { Query.AddGroupBy(key, Query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, TResult> Select<TResult>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, TResult>> selector) { Query.SetProjection(selector, Query.TablesByPosition(selector)); return new SelectQueryer<T1, T2, T3, T4, T5, T6, T7, TResult>(this); }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9> Where(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, bool>> predicate) { Query.AddWhere(predicate, Query.TablesByPosition(predicate)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, bool>> predicate) => condition ? this.Where(predicate) : this;
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Ascending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Descending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Ascending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Descending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, TKey>> key) { Query.AddGroupBy(key, Query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TResult> Select<TResult>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, TResult>> selector) { Query.SetProjection(selector, Query.TablesByPosition(selector)); return new SelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TResult>(this); }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9> Where(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, bool>> predicate) { Query.AddWhere(predicate, Query.TablesByPosition(predicate)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, bool>> predicate) => condition ? this.Where(predicate) : this;
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Ascending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Descending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Ascending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Descending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, TKey>> key) { Query.AddGroupBy(key, Query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> Select<TResult>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult>> selector) { Query.SetProjection(selector, Query.TablesByPosition(selector)); return new SelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult>(this); }
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TJoin> Join<TJoin>(Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity => this.Join<TJoin>((string)null, condition);
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TJoin> Join<TJoin>(string alias, Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity { Query.AddJoin(typeof(TJoin), null, condition, JoinKind.Inner, alias); return new EntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TJoin>(this.Repository, this.Query); }
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TJoin> Join<TLeft, TJoin>(Expression<Func<TLeft, TJoin, bool>> condition) where TLeft : Entity where TJoin : Entity => this.Join<TLeft, TJoin>((string)null, condition);
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TJoin> Join<TLeft, TJoin>(string alias, Expression<Func<TLeft, TJoin, bool>> condition) where TLeft : Entity where TJoin : Entity { Query.AddJoin(typeof(TJoin), typeof(TLeft), condition, JoinKind.Inner, alias); return new EntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TJoin>(this.Repository, this.Query); }
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TJoin> Join<TJoin>(IEntityQueryer<TJoin> query, Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity { base.Join(query, condition); return new EntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TJoin>(this.Repository, this.Query); }
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TJoin> LeftJoin<TJoin>(Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity => this.LeftJoin<TJoin>((string)null, condition);
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TJoin> LeftJoin<TJoin>(string alias, Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity { Query.AddJoin(typeof(TJoin), null, condition, JoinKind.Left, alias); return new EntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TJoin>(this.Repository, this.Query); }
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TJoin> LeftJoin<TLeft, TJoin>(Expression<Func<TLeft, TJoin, bool>> condition) where TLeft : Entity where TJoin : Entity => this.LeftJoin<TLeft, TJoin>((string)null, condition);
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TJoin> LeftJoin<TLeft, TJoin>(string alias, Expression<Func<TLeft, TJoin, bool>> condition) where TLeft : Entity where TJoin : Entity { Query.AddJoin(typeof(TJoin), typeof(TLeft), condition, JoinKind.Left, alias); return new EntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TJoin>(this.Repository, this.Query); }
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TJoin> LeftJoin<TJoin>(IEntityQueryer<TJoin> query, Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity { base.LeftJoin(query, condition); return new EntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TJoin>(this.Repository, this.Query); }
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TJoin> RightJoin<TJoin>(Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity => this.RightJoin<TJoin>((string)null, condition);
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TJoin> RightJoin<TJoin>(string alias, Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity { Query.AddJoin(typeof(TJoin), null, condition, JoinKind.Right, alias); return new EntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TJoin>(this.Repository, this.Query); }
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TJoin> RightJoin<TLeft, TJoin>(Expression<Func<TLeft, TJoin, bool>> condition) where TLeft : Entity where TJoin : Entity => this.RightJoin<TLeft, TJoin>((string)null, condition);
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TJoin> RightJoin<TLeft, TJoin>(string alias, Expression<Func<TLeft, TJoin, bool>> condition) where TLeft : Entity where TJoin : Entity { Query.AddJoin(typeof(TJoin), typeof(TLeft), condition, JoinKind.Right, alias); return new EntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TJoin>(this.Repository, this.Query); }
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TJoin> RightJoin<TJoin>(IEntityQueryer<TJoin> query, Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity { base.RightJoin(query, condition); return new EntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TJoin>(this.Repository, this.Query); }
    }

    /// <summary>连接了 10 个实体的查询：表达式依次接收主实体与各个连接的实体</summary>
    public interface IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> : IEntityQueryer<T1> where T1 : Entity where T2 : Entity where T3 : Entity where T4 : Entity where T5 : Entity where T6 : Entity where T7 : Entity where T8 : Entity where T9 : Entity where T10 : Entity
    {
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> Where(Expression<Func<T1, bool>> predicate);
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> WhereIf(bool condition, Expression<Func<T1, bool>> predicate);
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> OrderBy<TKey>(Expression<Func<T1, TKey>> key);
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> OrderByDescending<TKey>(Expression<Func<T1, TKey>> key);
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> ThenBy<TKey>(Expression<Func<T1, TKey>> key);
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> ThenByDescending<TKey>(Expression<Func<T1, TKey>> key);
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> Distinct();
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> Take(int count);
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> GroupBy<TKey>(Expression<Func<T1, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> Where(Expression<Func<T1, T2, bool>> predicate);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> WhereIf(bool condition, Expression<Func<T1, T2, bool>> predicate);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> OrderBy<TKey>(Expression<Func<T1, T2, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> OrderByDescending<TKey>(Expression<Func<T1, T2, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> ThenBy<TKey>(Expression<Func<T1, T2, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> ThenByDescending<TKey>(Expression<Func<T1, T2, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> GroupBy<TKey>(Expression<Func<T1, T2, TKey>> key);
        ISelectQueryer<T1, T2, TResult> Select<TResult>(Expression<Func<T1, T2, TResult>> selector);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> Where(Expression<Func<T1, T2, T3, bool>> predicate);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> WhereIf(bool condition, Expression<Func<T1, T2, T3, bool>> predicate);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> OrderBy<TKey>(Expression<Func<T1, T2, T3, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> ThenBy<TKey>(Expression<Func<T1, T2, T3, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> GroupBy<TKey>(Expression<Func<T1, T2, T3, TKey>> key);
        ISelectQueryer<T1, T2, T3, TResult> Select<TResult>(Expression<Func<T1, T2, T3, TResult>> selector);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> Where(Expression<Func<T1, T2, T3, T4, bool>> predicate);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, bool>> predicate);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, TResult> Select<TResult>(Expression<Func<T1, T2, T3, T4, TResult>> selector);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> Where(Expression<Func<T1, T2, T3, T4, T5, bool>> predicate);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, bool>> predicate);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, TResult> Select<TResult>(Expression<Func<T1, T2, T3, T4, T5, TResult>> selector);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> Where(Expression<Func<T1, T2, T3, T4, T5, T6, bool>> predicate);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, T6, bool>> predicate);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, TResult> Select<TResult>(Expression<Func<T1, T2, T3, T4, T5, T6, TResult>> selector);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> Where(Expression<Func<T1, T2, T3, T4, T5, T6, T7, bool>> predicate);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, T6, T7, bool>> predicate);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, TResult> Select<TResult>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, TResult>> selector);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> Where(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, bool>> predicate);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, bool>> predicate);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TResult> Select<TResult>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, TResult>> selector);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> Where(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, bool>> predicate);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, bool>> predicate);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> Select<TResult>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult>> selector);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> Where(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, bool>> predicate);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, bool>> predicate);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> Select<TResult>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult>> selector);
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TJoin> Join<TJoin>(Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity;
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TJoin> Join<TJoin>(string alias, Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity;
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TJoin> Join<TLeft, TJoin>(Expression<Func<TLeft, TJoin, bool>> condition) where TLeft : Entity where TJoin : Entity;
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TJoin> Join<TLeft, TJoin>(string alias, Expression<Func<TLeft, TJoin, bool>> condition) where TLeft : Entity where TJoin : Entity;
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TJoin> Join<TJoin>(IEntityQueryer<TJoin> query, Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity;
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TJoin> LeftJoin<TJoin>(Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity;
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TJoin> LeftJoin<TJoin>(string alias, Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity;
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TJoin> LeftJoin<TLeft, TJoin>(Expression<Func<TLeft, TJoin, bool>> condition) where TLeft : Entity where TJoin : Entity;
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TJoin> LeftJoin<TLeft, TJoin>(string alias, Expression<Func<TLeft, TJoin, bool>> condition) where TLeft : Entity where TJoin : Entity;
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TJoin> LeftJoin<TJoin>(IEntityQueryer<TJoin> query, Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity;
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TJoin> RightJoin<TJoin>(Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity;
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TJoin> RightJoin<TJoin>(string alias, Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity;
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TJoin> RightJoin<TLeft, TJoin>(Expression<Func<TLeft, TJoin, bool>> condition) where TLeft : Entity where TJoin : Entity;
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TJoin> RightJoin<TLeft, TJoin>(string alias, Expression<Func<TLeft, TJoin, bool>> condition) where TLeft : Entity where TJoin : Entity;
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TJoin> RightJoin<TJoin>(IEntityQueryer<TJoin> query, Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity;
    }

    internal class EntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> : EntityQueryer<T1>, IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> where T1 : Entity where T2 : Entity where T3 : Entity where T4 : Entity where T5 : Entity where T6 : Entity where T7 : Entity where T8 : Entity where T9 : Entity where T10 : Entity
    {
        internal EntityQueryer(IRepository repository, SqlQuery query) : base(repository, query) { }
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> Where(Expression<Func<T1, bool>> predicate) { base.Where(predicate); return this; }
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> WhereIf(bool condition, Expression<Func<T1, bool>> predicate) { base.WhereIf(condition, predicate); return this; }
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> OrderBy<TKey>(Expression<Func<T1, TKey>> key) { base.OrderBy(key); return this; }
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> OrderByDescending<TKey>(Expression<Func<T1, TKey>> key) { base.OrderByDescending(key); return this; }
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> ThenBy<TKey>(Expression<Func<T1, TKey>> key) { base.ThenBy(key); return this; }
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> ThenByDescending<TKey>(Expression<Func<T1, TKey>> key) { base.ThenByDescending(key); return this; }
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> Distinct() { base.Distinct(); return this; }
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> Take(int count) { base.Take(count); return this; }
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> GroupBy<TKey>(Expression<Func<T1, TKey>> key) { base.GroupBy(key); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> Where(Expression<Func<T1, T2, bool>> predicate) { Query.AddWhere(predicate, Query.TablesByPosition(predicate)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> WhereIf(bool condition, Expression<Func<T1, T2, bool>> predicate) => condition ? this.Where(predicate) : this;
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> OrderBy<TKey>(Expression<Func<T1, T2, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Ascending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> OrderByDescending<TKey>(Expression<Func<T1, T2, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Descending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> ThenBy<TKey>(Expression<Func<T1, T2, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Ascending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> ThenByDescending<TKey>(Expression<Func<T1, T2, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Descending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> GroupBy<TKey>(Expression<Func<T1, T2, TKey>> key) { Query.AddGroupBy(key, Query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, TResult> Select<TResult>(Expression<Func<T1, T2, TResult>> selector) { Query.SetProjection(selector, Query.TablesByPosition(selector)); return new SelectQueryer<T1, T2, TResult>(this); }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> Where(Expression<Func<T1, T2, T3, bool>> predicate) { Query.AddWhere(predicate, Query.TablesByPosition(predicate)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> WhereIf(bool condition, Expression<Func<T1, T2, T3, bool>> predicate) => condition ? this.Where(predicate) : this;
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> OrderBy<TKey>(Expression<Func<T1, T2, T3, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Ascending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Descending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> ThenBy<TKey>(Expression<Func<T1, T2, T3, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Ascending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Descending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> GroupBy<TKey>(Expression<Func<T1, T2, T3, TKey>> key) { Query.AddGroupBy(key, Query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, TResult> Select<TResult>(Expression<Func<T1, T2, T3, TResult>> selector) { Query.SetProjection(selector, Query.TablesByPosition(selector)); return new SelectQueryer<T1, T2, T3, TResult>(this); }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> Where(Expression<Func<T1, T2, T3, T4, bool>> predicate) { Query.AddWhere(predicate, Query.TablesByPosition(predicate)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, bool>> predicate) => condition ? this.Where(predicate) : this;
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Ascending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Descending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Ascending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Descending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key) { Query.AddGroupBy(key, Query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, TResult> Select<TResult>(Expression<Func<T1, T2, T3, T4, TResult>> selector) { Query.SetProjection(selector, Query.TablesByPosition(selector)); return new SelectQueryer<T1, T2, T3, T4, TResult>(this); }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> Where(Expression<Func<T1, T2, T3, T4, T5, bool>> predicate) { Query.AddWhere(predicate, Query.TablesByPosition(predicate)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, bool>> predicate) => condition ? this.Where(predicate) : this;
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Ascending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Descending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Ascending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Descending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key) { Query.AddGroupBy(key, Query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, TResult> Select<TResult>(Expression<Func<T1, T2, T3, T4, T5, TResult>> selector) { Query.SetProjection(selector, Query.TablesByPosition(selector)); return new SelectQueryer<T1, T2, T3, T4, T5, TResult>(this); }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> Where(Expression<Func<T1, T2, T3, T4, T5, T6, bool>> predicate) { Query.AddWhere(predicate, Query.TablesByPosition(predicate)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, T6, bool>> predicate) => condition ? this.Where(predicate) : this;
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Ascending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Descending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Ascending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Descending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, TKey>> key) { Query.AddGroupBy(key, Query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, TResult> Select<TResult>(Expression<Func<T1, T2, T3, T4, T5, T6, TResult>> selector) { Query.SetProjection(selector, Query.TablesByPosition(selector)); return new SelectQueryer<T1, T2, T3, T4, T5, T6, TResult>(this); }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> Where(Expression<Func<T1, T2, T3, T4, T5, T6, T7, bool>> predicate) { Query.AddWhere(predicate, Query.TablesByPosition(predicate)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, T6, T7, bool>> predicate) => condition ? this.Where(predicate) : this;
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Ascending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Descending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Ascending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Descending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, TKey>> key) { Query.AddGroupBy(key, Query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, TResult> Select<TResult>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, TResult>> selector) { Query.SetProjection(selector, Query.TablesByPosition(selector)); return new SelectQueryer<T1, T2, T3, T4, T5, T6, T7, TResult>(this); }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> Where(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, bool>> predicate) { Query.AddWhere(predicate, Query.TablesByPosition(predicate)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, bool>> predicate) => condition ? this.Where(predicate) : this;
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Ascending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Descending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Ascending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Descending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, TKey>> key) { Query.AddGroupBy(key, Query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TResult> Select<TResult>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, TResult>> selector) { Query.SetProjection(selector, Query.TablesByPosition(selector)); return new SelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TResult>(this); }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> Where(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, bool>> predicate) { Query.AddWhere(predicate, Query.TablesByPosition(predicate)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, bool>> predicate) => condition ? this.Where(predicate) : this;
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Ascending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Descending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Ascending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Descending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, TKey>> key) { Query.AddGroupBy(key, Query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> Select<TResult>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult>> selector) { Query.SetProjection(selector, Query.TablesByPosition(selector)); return new SelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult>(this); }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> Where(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, bool>> predicate) { Query.AddWhere(predicate, Query.TablesByPosition(predicate)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, bool>> predicate) => condition ? this.Where(predicate) : this;
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Ascending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Descending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Ascending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Descending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TKey>> key) { Query.AddGroupBy(key, Query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> Select<TResult>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult>> selector) { Query.SetProjection(selector, Query.TablesByPosition(selector)); return new SelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult>(this); }
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TJoin> Join<TJoin>(Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity => this.Join<TJoin>((string)null, condition);
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TJoin> Join<TJoin>(string alias, Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity { Query.AddJoin(typeof(TJoin), null, condition, JoinKind.Inner, alias); return new EntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TJoin>(this.Repository, this.Query); }
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TJoin> Join<TLeft, TJoin>(Expression<Func<TLeft, TJoin, bool>> condition) where TLeft : Entity where TJoin : Entity => this.Join<TLeft, TJoin>((string)null, condition);
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TJoin> Join<TLeft, TJoin>(string alias, Expression<Func<TLeft, TJoin, bool>> condition) where TLeft : Entity where TJoin : Entity { Query.AddJoin(typeof(TJoin), typeof(TLeft), condition, JoinKind.Inner, alias); return new EntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TJoin>(this.Repository, this.Query); }
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TJoin> Join<TJoin>(IEntityQueryer<TJoin> query, Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity { base.Join(query, condition); return new EntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TJoin>(this.Repository, this.Query); }
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TJoin> LeftJoin<TJoin>(Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity => this.LeftJoin<TJoin>((string)null, condition);
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TJoin> LeftJoin<TJoin>(string alias, Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity { Query.AddJoin(typeof(TJoin), null, condition, JoinKind.Left, alias); return new EntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TJoin>(this.Repository, this.Query); }
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TJoin> LeftJoin<TLeft, TJoin>(Expression<Func<TLeft, TJoin, bool>> condition) where TLeft : Entity where TJoin : Entity => this.LeftJoin<TLeft, TJoin>((string)null, condition);
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TJoin> LeftJoin<TLeft, TJoin>(string alias, Expression<Func<TLeft, TJoin, bool>> condition) where TLeft : Entity where TJoin : Entity { Query.AddJoin(typeof(TJoin), typeof(TLeft), condition, JoinKind.Left, alias); return new EntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TJoin>(this.Repository, this.Query); }
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TJoin> LeftJoin<TJoin>(IEntityQueryer<TJoin> query, Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity { base.LeftJoin(query, condition); return new EntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TJoin>(this.Repository, this.Query); }
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TJoin> RightJoin<TJoin>(Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity => this.RightJoin<TJoin>((string)null, condition);
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TJoin> RightJoin<TJoin>(string alias, Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity { Query.AddJoin(typeof(TJoin), null, condition, JoinKind.Right, alias); return new EntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TJoin>(this.Repository, this.Query); }
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TJoin> RightJoin<TLeft, TJoin>(Expression<Func<TLeft, TJoin, bool>> condition) where TLeft : Entity where TJoin : Entity => this.RightJoin<TLeft, TJoin>((string)null, condition);
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TJoin> RightJoin<TLeft, TJoin>(string alias, Expression<Func<TLeft, TJoin, bool>> condition) where TLeft : Entity where TJoin : Entity { Query.AddJoin(typeof(TJoin), typeof(TLeft), condition, JoinKind.Right, alias); return new EntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TJoin>(this.Repository, this.Query); }
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TJoin> RightJoin<TJoin>(IEntityQueryer<TJoin> query, Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity { base.RightJoin(query, condition); return new EntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TJoin>(this.Repository, this.Query); }
    }

    /// <summary>连接了 11 个实体的查询：表达式依次接收主实体与各个连接的实体</summary>
    public interface IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> : IEntityQueryer<T1> where T1 : Entity where T2 : Entity where T3 : Entity where T4 : Entity where T5 : Entity where T6 : Entity where T7 : Entity where T8 : Entity where T9 : Entity where T10 : Entity where T11 : Entity
    {
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> Where(Expression<Func<T1, bool>> predicate);
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> WhereIf(bool condition, Expression<Func<T1, bool>> predicate);
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> OrderBy<TKey>(Expression<Func<T1, TKey>> key);
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> OrderByDescending<TKey>(Expression<Func<T1, TKey>> key);
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> ThenBy<TKey>(Expression<Func<T1, TKey>> key);
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> ThenByDescending<TKey>(Expression<Func<T1, TKey>> key);
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> Distinct();
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> Take(int count);
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> GroupBy<TKey>(Expression<Func<T1, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> Where(Expression<Func<T1, T2, bool>> predicate);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> WhereIf(bool condition, Expression<Func<T1, T2, bool>> predicate);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> OrderBy<TKey>(Expression<Func<T1, T2, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> OrderByDescending<TKey>(Expression<Func<T1, T2, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> ThenBy<TKey>(Expression<Func<T1, T2, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> ThenByDescending<TKey>(Expression<Func<T1, T2, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> GroupBy<TKey>(Expression<Func<T1, T2, TKey>> key);
        ISelectQueryer<T1, T2, TResult> Select<TResult>(Expression<Func<T1, T2, TResult>> selector);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> Where(Expression<Func<T1, T2, T3, bool>> predicate);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> WhereIf(bool condition, Expression<Func<T1, T2, T3, bool>> predicate);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> OrderBy<TKey>(Expression<Func<T1, T2, T3, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> ThenBy<TKey>(Expression<Func<T1, T2, T3, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> GroupBy<TKey>(Expression<Func<T1, T2, T3, TKey>> key);
        ISelectQueryer<T1, T2, T3, TResult> Select<TResult>(Expression<Func<T1, T2, T3, TResult>> selector);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> Where(Expression<Func<T1, T2, T3, T4, bool>> predicate);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, bool>> predicate);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, TResult> Select<TResult>(Expression<Func<T1, T2, T3, T4, TResult>> selector);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> Where(Expression<Func<T1, T2, T3, T4, T5, bool>> predicate);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, bool>> predicate);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, TResult> Select<TResult>(Expression<Func<T1, T2, T3, T4, T5, TResult>> selector);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> Where(Expression<Func<T1, T2, T3, T4, T5, T6, bool>> predicate);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, T6, bool>> predicate);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, TResult> Select<TResult>(Expression<Func<T1, T2, T3, T4, T5, T6, TResult>> selector);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> Where(Expression<Func<T1, T2, T3, T4, T5, T6, T7, bool>> predicate);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, T6, T7, bool>> predicate);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, TResult> Select<TResult>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, TResult>> selector);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> Where(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, bool>> predicate);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, bool>> predicate);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TResult> Select<TResult>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, TResult>> selector);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> Where(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, bool>> predicate);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, bool>> predicate);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> Select<TResult>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult>> selector);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> Where(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, bool>> predicate);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, bool>> predicate);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> Select<TResult>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult>> selector);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> Where(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, bool>> predicate);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, bool>> predicate);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> Select<TResult>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult>> selector);
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TJoin> Join<TJoin>(Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity;
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TJoin> Join<TJoin>(string alias, Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity;
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TJoin> Join<TLeft, TJoin>(Expression<Func<TLeft, TJoin, bool>> condition) where TLeft : Entity where TJoin : Entity;
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TJoin> Join<TLeft, TJoin>(string alias, Expression<Func<TLeft, TJoin, bool>> condition) where TLeft : Entity where TJoin : Entity;
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TJoin> Join<TJoin>(IEntityQueryer<TJoin> query, Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity;
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TJoin> LeftJoin<TJoin>(Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity;
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TJoin> LeftJoin<TJoin>(string alias, Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity;
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TJoin> LeftJoin<TLeft, TJoin>(Expression<Func<TLeft, TJoin, bool>> condition) where TLeft : Entity where TJoin : Entity;
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TJoin> LeftJoin<TLeft, TJoin>(string alias, Expression<Func<TLeft, TJoin, bool>> condition) where TLeft : Entity where TJoin : Entity;
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TJoin> LeftJoin<TJoin>(IEntityQueryer<TJoin> query, Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity;
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TJoin> RightJoin<TJoin>(Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity;
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TJoin> RightJoin<TJoin>(string alias, Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity;
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TJoin> RightJoin<TLeft, TJoin>(Expression<Func<TLeft, TJoin, bool>> condition) where TLeft : Entity where TJoin : Entity;
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TJoin> RightJoin<TLeft, TJoin>(string alias, Expression<Func<TLeft, TJoin, bool>> condition) where TLeft : Entity where TJoin : Entity;
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TJoin> RightJoin<TJoin>(IEntityQueryer<TJoin> query, Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity;
    }

    internal class EntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> : EntityQueryer<T1>, IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> where T1 : Entity where T2 : Entity where T3 : Entity where T4 : Entity where T5 : Entity where T6 : Entity where T7 : Entity where T8 : Entity where T9 : Entity where T10 : Entity where T11 : Entity
    {
        internal EntityQueryer(IRepository repository, SqlQuery query) : base(repository, query) { }
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> Where(Expression<Func<T1, bool>> predicate) { base.Where(predicate); return this; }
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> WhereIf(bool condition, Expression<Func<T1, bool>> predicate) { base.WhereIf(condition, predicate); return this; }
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> OrderBy<TKey>(Expression<Func<T1, TKey>> key) { base.OrderBy(key); return this; }
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> OrderByDescending<TKey>(Expression<Func<T1, TKey>> key) { base.OrderByDescending(key); return this; }
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> ThenBy<TKey>(Expression<Func<T1, TKey>> key) { base.ThenBy(key); return this; }
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> ThenByDescending<TKey>(Expression<Func<T1, TKey>> key) { base.ThenByDescending(key); return this; }
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> Distinct() { base.Distinct(); return this; }
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> Take(int count) { base.Take(count); return this; }
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> GroupBy<TKey>(Expression<Func<T1, TKey>> key) { base.GroupBy(key); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> Where(Expression<Func<T1, T2, bool>> predicate) { Query.AddWhere(predicate, Query.TablesByPosition(predicate)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> WhereIf(bool condition, Expression<Func<T1, T2, bool>> predicate) => condition ? this.Where(predicate) : this;
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> OrderBy<TKey>(Expression<Func<T1, T2, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Ascending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> OrderByDescending<TKey>(Expression<Func<T1, T2, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Descending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> ThenBy<TKey>(Expression<Func<T1, T2, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Ascending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> ThenByDescending<TKey>(Expression<Func<T1, T2, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Descending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> GroupBy<TKey>(Expression<Func<T1, T2, TKey>> key) { Query.AddGroupBy(key, Query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, TResult> Select<TResult>(Expression<Func<T1, T2, TResult>> selector) { Query.SetProjection(selector, Query.TablesByPosition(selector)); return new SelectQueryer<T1, T2, TResult>(this); }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> Where(Expression<Func<T1, T2, T3, bool>> predicate) { Query.AddWhere(predicate, Query.TablesByPosition(predicate)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> WhereIf(bool condition, Expression<Func<T1, T2, T3, bool>> predicate) => condition ? this.Where(predicate) : this;
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> OrderBy<TKey>(Expression<Func<T1, T2, T3, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Ascending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Descending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> ThenBy<TKey>(Expression<Func<T1, T2, T3, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Ascending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Descending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> GroupBy<TKey>(Expression<Func<T1, T2, T3, TKey>> key) { Query.AddGroupBy(key, Query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, TResult> Select<TResult>(Expression<Func<T1, T2, T3, TResult>> selector) { Query.SetProjection(selector, Query.TablesByPosition(selector)); return new SelectQueryer<T1, T2, T3, TResult>(this); }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> Where(Expression<Func<T1, T2, T3, T4, bool>> predicate) { Query.AddWhere(predicate, Query.TablesByPosition(predicate)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, bool>> predicate) => condition ? this.Where(predicate) : this;
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Ascending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Descending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Ascending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Descending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key) { Query.AddGroupBy(key, Query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, TResult> Select<TResult>(Expression<Func<T1, T2, T3, T4, TResult>> selector) { Query.SetProjection(selector, Query.TablesByPosition(selector)); return new SelectQueryer<T1, T2, T3, T4, TResult>(this); }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> Where(Expression<Func<T1, T2, T3, T4, T5, bool>> predicate) { Query.AddWhere(predicate, Query.TablesByPosition(predicate)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, bool>> predicate) => condition ? this.Where(predicate) : this;
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Ascending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Descending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Ascending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Descending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key) { Query.AddGroupBy(key, Query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, TResult> Select<TResult>(Expression<Func<T1, T2, T3, T4, T5, TResult>> selector) { Query.SetProjection(selector, Query.TablesByPosition(selector)); return new SelectQueryer<T1, T2, T3, T4, T5, TResult>(this); }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> Where(Expression<Func<T1, T2, T3, T4, T5, T6, bool>> predicate) { Query.AddWhere(predicate, Query.TablesByPosition(predicate)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, T6, bool>> predicate) => condition ? this.Where(predicate) : this;
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Ascending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Descending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Ascending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Descending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, TKey>> key) { Query.AddGroupBy(key, Query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, TResult> Select<TResult>(Expression<Func<T1, T2, T3, T4, T5, T6, TResult>> selector) { Query.SetProjection(selector, Query.TablesByPosition(selector)); return new SelectQueryer<T1, T2, T3, T4, T5, T6, TResult>(this); }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> Where(Expression<Func<T1, T2, T3, T4, T5, T6, T7, bool>> predicate) { Query.AddWhere(predicate, Query.TablesByPosition(predicate)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, T6, T7, bool>> predicate) => condition ? this.Where(predicate) : this;
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Ascending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Descending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Ascending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Descending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, TKey>> key) { Query.AddGroupBy(key, Query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, TResult> Select<TResult>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, TResult>> selector) { Query.SetProjection(selector, Query.TablesByPosition(selector)); return new SelectQueryer<T1, T2, T3, T4, T5, T6, T7, TResult>(this); }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> Where(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, bool>> predicate) { Query.AddWhere(predicate, Query.TablesByPosition(predicate)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, bool>> predicate) => condition ? this.Where(predicate) : this;
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Ascending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Descending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Ascending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Descending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, TKey>> key) { Query.AddGroupBy(key, Query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TResult> Select<TResult>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, TResult>> selector) { Query.SetProjection(selector, Query.TablesByPosition(selector)); return new SelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TResult>(this); }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> Where(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, bool>> predicate) { Query.AddWhere(predicate, Query.TablesByPosition(predicate)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, bool>> predicate) => condition ? this.Where(predicate) : this;
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Ascending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Descending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Ascending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Descending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, TKey>> key) { Query.AddGroupBy(key, Query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> Select<TResult>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult>> selector) { Query.SetProjection(selector, Query.TablesByPosition(selector)); return new SelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult>(this); }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> Where(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, bool>> predicate) { Query.AddWhere(predicate, Query.TablesByPosition(predicate)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, bool>> predicate) => condition ? this.Where(predicate) : this;
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Ascending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Descending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Ascending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Descending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TKey>> key) { Query.AddGroupBy(key, Query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> Select<TResult>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult>> selector) { Query.SetProjection(selector, Query.TablesByPosition(selector)); return new SelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult>(this); }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> Where(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, bool>> predicate) { Query.AddWhere(predicate, Query.TablesByPosition(predicate)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, bool>> predicate) => condition ? this.Where(predicate) : this;
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Ascending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Descending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Ascending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Descending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TKey>> key) { Query.AddGroupBy(key, Query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> Select<TResult>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult>> selector) { Query.SetProjection(selector, Query.TablesByPosition(selector)); return new SelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult>(this); }
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TJoin> Join<TJoin>(Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity => this.Join<TJoin>((string)null, condition);
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TJoin> Join<TJoin>(string alias, Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity { Query.AddJoin(typeof(TJoin), null, condition, JoinKind.Inner, alias); return new EntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TJoin>(this.Repository, this.Query); }
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TJoin> Join<TLeft, TJoin>(Expression<Func<TLeft, TJoin, bool>> condition) where TLeft : Entity where TJoin : Entity => this.Join<TLeft, TJoin>((string)null, condition);
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TJoin> Join<TLeft, TJoin>(string alias, Expression<Func<TLeft, TJoin, bool>> condition) where TLeft : Entity where TJoin : Entity { Query.AddJoin(typeof(TJoin), typeof(TLeft), condition, JoinKind.Inner, alias); return new EntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TJoin>(this.Repository, this.Query); }
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TJoin> Join<TJoin>(IEntityQueryer<TJoin> query, Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity { base.Join(query, condition); return new EntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TJoin>(this.Repository, this.Query); }
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TJoin> LeftJoin<TJoin>(Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity => this.LeftJoin<TJoin>((string)null, condition);
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TJoin> LeftJoin<TJoin>(string alias, Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity { Query.AddJoin(typeof(TJoin), null, condition, JoinKind.Left, alias); return new EntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TJoin>(this.Repository, this.Query); }
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TJoin> LeftJoin<TLeft, TJoin>(Expression<Func<TLeft, TJoin, bool>> condition) where TLeft : Entity where TJoin : Entity => this.LeftJoin<TLeft, TJoin>((string)null, condition);
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TJoin> LeftJoin<TLeft, TJoin>(string alias, Expression<Func<TLeft, TJoin, bool>> condition) where TLeft : Entity where TJoin : Entity { Query.AddJoin(typeof(TJoin), typeof(TLeft), condition, JoinKind.Left, alias); return new EntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TJoin>(this.Repository, this.Query); }
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TJoin> LeftJoin<TJoin>(IEntityQueryer<TJoin> query, Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity { base.LeftJoin(query, condition); return new EntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TJoin>(this.Repository, this.Query); }
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TJoin> RightJoin<TJoin>(Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity => this.RightJoin<TJoin>((string)null, condition);
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TJoin> RightJoin<TJoin>(string alias, Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity { Query.AddJoin(typeof(TJoin), null, condition, JoinKind.Right, alias); return new EntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TJoin>(this.Repository, this.Query); }
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TJoin> RightJoin<TLeft, TJoin>(Expression<Func<TLeft, TJoin, bool>> condition) where TLeft : Entity where TJoin : Entity => this.RightJoin<TLeft, TJoin>((string)null, condition);
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TJoin> RightJoin<TLeft, TJoin>(string alias, Expression<Func<TLeft, TJoin, bool>> condition) where TLeft : Entity where TJoin : Entity { Query.AddJoin(typeof(TJoin), typeof(TLeft), condition, JoinKind.Right, alias); return new EntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TJoin>(this.Repository, this.Query); }
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TJoin> RightJoin<TJoin>(IEntityQueryer<TJoin> query, Expression<Func<T1, TJoin, bool>> condition) where TJoin : Entity { base.RightJoin(query, condition); return new EntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TJoin>(this.Repository, this.Query); }
    }

    /// <summary>连接了 12 个实体的查询：表达式依次接收主实体与各个连接的实体</summary>
    public interface IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> : IEntityQueryer<T1> where T1 : Entity where T2 : Entity where T3 : Entity where T4 : Entity where T5 : Entity where T6 : Entity where T7 : Entity where T8 : Entity where T9 : Entity where T10 : Entity where T11 : Entity where T12 : Entity
    {
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> Where(Expression<Func<T1, bool>> predicate);
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> WhereIf(bool condition, Expression<Func<T1, bool>> predicate);
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> OrderBy<TKey>(Expression<Func<T1, TKey>> key);
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> OrderByDescending<TKey>(Expression<Func<T1, TKey>> key);
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> ThenBy<TKey>(Expression<Func<T1, TKey>> key);
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> ThenByDescending<TKey>(Expression<Func<T1, TKey>> key);
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> Distinct();
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> Take(int count);
        new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> GroupBy<TKey>(Expression<Func<T1, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> Where(Expression<Func<T1, T2, bool>> predicate);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> WhereIf(bool condition, Expression<Func<T1, T2, bool>> predicate);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> OrderBy<TKey>(Expression<Func<T1, T2, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> OrderByDescending<TKey>(Expression<Func<T1, T2, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> ThenBy<TKey>(Expression<Func<T1, T2, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> ThenByDescending<TKey>(Expression<Func<T1, T2, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> GroupBy<TKey>(Expression<Func<T1, T2, TKey>> key);
        ISelectQueryer<T1, T2, TResult> Select<TResult>(Expression<Func<T1, T2, TResult>> selector);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> Where(Expression<Func<T1, T2, T3, bool>> predicate);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> WhereIf(bool condition, Expression<Func<T1, T2, T3, bool>> predicate);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> OrderBy<TKey>(Expression<Func<T1, T2, T3, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> ThenBy<TKey>(Expression<Func<T1, T2, T3, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> GroupBy<TKey>(Expression<Func<T1, T2, T3, TKey>> key);
        ISelectQueryer<T1, T2, T3, TResult> Select<TResult>(Expression<Func<T1, T2, T3, TResult>> selector);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> Where(Expression<Func<T1, T2, T3, T4, bool>> predicate);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, bool>> predicate);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, TResult> Select<TResult>(Expression<Func<T1, T2, T3, T4, TResult>> selector);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> Where(Expression<Func<T1, T2, T3, T4, T5, bool>> predicate);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, bool>> predicate);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, TResult> Select<TResult>(Expression<Func<T1, T2, T3, T4, T5, TResult>> selector);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> Where(Expression<Func<T1, T2, T3, T4, T5, T6, bool>> predicate);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, T6, bool>> predicate);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, TResult> Select<TResult>(Expression<Func<T1, T2, T3, T4, T5, T6, TResult>> selector);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> Where(Expression<Func<T1, T2, T3, T4, T5, T6, T7, bool>> predicate);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, T6, T7, bool>> predicate);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, TResult> Select<TResult>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, TResult>> selector);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> Where(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, bool>> predicate);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, bool>> predicate);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TResult> Select<TResult>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, TResult>> selector);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> Where(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, bool>> predicate);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, bool>> predicate);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> Select<TResult>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult>> selector);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> Where(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, bool>> predicate);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, bool>> predicate);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> Select<TResult>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult>> selector);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> Where(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, bool>> predicate);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, bool>> predicate);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> Select<TResult>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult>> selector);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> Where(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, bool>> predicate);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, bool>> predicate);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TKey>> key);
        IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> Select<TResult>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult>> selector);
    }

    internal class EntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> : EntityQueryer<T1>, IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> where T1 : Entity where T2 : Entity where T3 : Entity where T4 : Entity where T5 : Entity where T6 : Entity where T7 : Entity where T8 : Entity where T9 : Entity where T10 : Entity where T11 : Entity where T12 : Entity
    {
        internal EntityQueryer(IRepository repository, SqlQuery query) : base(repository, query) { }
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> Where(Expression<Func<T1, bool>> predicate) { base.Where(predicate); return this; }
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> WhereIf(bool condition, Expression<Func<T1, bool>> predicate) { base.WhereIf(condition, predicate); return this; }
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> OrderBy<TKey>(Expression<Func<T1, TKey>> key) { base.OrderBy(key); return this; }
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> OrderByDescending<TKey>(Expression<Func<T1, TKey>> key) { base.OrderByDescending(key); return this; }
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> ThenBy<TKey>(Expression<Func<T1, TKey>> key) { base.ThenBy(key); return this; }
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> ThenByDescending<TKey>(Expression<Func<T1, TKey>> key) { base.ThenByDescending(key); return this; }
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> Distinct() { base.Distinct(); return this; }
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> Take(int count) { base.Take(count); return this; }
        public new IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> GroupBy<TKey>(Expression<Func<T1, TKey>> key) { base.GroupBy(key); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> Where(Expression<Func<T1, T2, bool>> predicate) { Query.AddWhere(predicate, Query.TablesByPosition(predicate)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> WhereIf(bool condition, Expression<Func<T1, T2, bool>> predicate) => condition ? this.Where(predicate) : this;
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> OrderBy<TKey>(Expression<Func<T1, T2, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Ascending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> OrderByDescending<TKey>(Expression<Func<T1, T2, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Descending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> ThenBy<TKey>(Expression<Func<T1, T2, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Ascending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> ThenByDescending<TKey>(Expression<Func<T1, T2, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Descending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> GroupBy<TKey>(Expression<Func<T1, T2, TKey>> key) { Query.AddGroupBy(key, Query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, TResult> Select<TResult>(Expression<Func<T1, T2, TResult>> selector) { Query.SetProjection(selector, Query.TablesByPosition(selector)); return new SelectQueryer<T1, T2, TResult>(this); }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> Where(Expression<Func<T1, T2, T3, bool>> predicate) { Query.AddWhere(predicate, Query.TablesByPosition(predicate)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> WhereIf(bool condition, Expression<Func<T1, T2, T3, bool>> predicate) => condition ? this.Where(predicate) : this;
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> OrderBy<TKey>(Expression<Func<T1, T2, T3, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Ascending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Descending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> ThenBy<TKey>(Expression<Func<T1, T2, T3, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Ascending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Descending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> GroupBy<TKey>(Expression<Func<T1, T2, T3, TKey>> key) { Query.AddGroupBy(key, Query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, TResult> Select<TResult>(Expression<Func<T1, T2, T3, TResult>> selector) { Query.SetProjection(selector, Query.TablesByPosition(selector)); return new SelectQueryer<T1, T2, T3, TResult>(this); }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> Where(Expression<Func<T1, T2, T3, T4, bool>> predicate) { Query.AddWhere(predicate, Query.TablesByPosition(predicate)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, bool>> predicate) => condition ? this.Where(predicate) : this;
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Ascending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Descending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Ascending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Descending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key) { Query.AddGroupBy(key, Query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, TResult> Select<TResult>(Expression<Func<T1, T2, T3, T4, TResult>> selector) { Query.SetProjection(selector, Query.TablesByPosition(selector)); return new SelectQueryer<T1, T2, T3, T4, TResult>(this); }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> Where(Expression<Func<T1, T2, T3, T4, T5, bool>> predicate) { Query.AddWhere(predicate, Query.TablesByPosition(predicate)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, bool>> predicate) => condition ? this.Where(predicate) : this;
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Ascending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Descending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Ascending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Descending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key) { Query.AddGroupBy(key, Query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, TResult> Select<TResult>(Expression<Func<T1, T2, T3, T4, T5, TResult>> selector) { Query.SetProjection(selector, Query.TablesByPosition(selector)); return new SelectQueryer<T1, T2, T3, T4, T5, TResult>(this); }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> Where(Expression<Func<T1, T2, T3, T4, T5, T6, bool>> predicate) { Query.AddWhere(predicate, Query.TablesByPosition(predicate)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, T6, bool>> predicate) => condition ? this.Where(predicate) : this;
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Ascending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Descending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Ascending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Descending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, TKey>> key) { Query.AddGroupBy(key, Query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, TResult> Select<TResult>(Expression<Func<T1, T2, T3, T4, T5, T6, TResult>> selector) { Query.SetProjection(selector, Query.TablesByPosition(selector)); return new SelectQueryer<T1, T2, T3, T4, T5, T6, TResult>(this); }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> Where(Expression<Func<T1, T2, T3, T4, T5, T6, T7, bool>> predicate) { Query.AddWhere(predicate, Query.TablesByPosition(predicate)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, T6, T7, bool>> predicate) => condition ? this.Where(predicate) : this;
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Ascending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Descending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Ascending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Descending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, TKey>> key) { Query.AddGroupBy(key, Query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, TResult> Select<TResult>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, TResult>> selector) { Query.SetProjection(selector, Query.TablesByPosition(selector)); return new SelectQueryer<T1, T2, T3, T4, T5, T6, T7, TResult>(this); }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> Where(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, bool>> predicate) { Query.AddWhere(predicate, Query.TablesByPosition(predicate)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, bool>> predicate) => condition ? this.Where(predicate) : this;
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Ascending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Descending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Ascending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Descending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, TKey>> key) { Query.AddGroupBy(key, Query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TResult> Select<TResult>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, TResult>> selector) { Query.SetProjection(selector, Query.TablesByPosition(selector)); return new SelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TResult>(this); }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> Where(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, bool>> predicate) { Query.AddWhere(predicate, Query.TablesByPosition(predicate)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, bool>> predicate) => condition ? this.Where(predicate) : this;
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Ascending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Descending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Ascending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Descending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, TKey>> key) { Query.AddGroupBy(key, Query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> Select<TResult>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult>> selector) { Query.SetProjection(selector, Query.TablesByPosition(selector)); return new SelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult>(this); }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> Where(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, bool>> predicate) { Query.AddWhere(predicate, Query.TablesByPosition(predicate)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, bool>> predicate) => condition ? this.Where(predicate) : this;
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Ascending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Descending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Ascending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Descending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TKey>> key) { Query.AddGroupBy(key, Query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> Select<TResult>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult>> selector) { Query.SetProjection(selector, Query.TablesByPosition(selector)); return new SelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult>(this); }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> Where(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, bool>> predicate) { Query.AddWhere(predicate, Query.TablesByPosition(predicate)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, bool>> predicate) => condition ? this.Where(predicate) : this;
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Ascending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Descending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Ascending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Descending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TKey>> key) { Query.AddGroupBy(key, Query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> Select<TResult>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult>> selector) { Query.SetProjection(selector, Query.TablesByPosition(selector)); return new SelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult>(this); }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> Where(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, bool>> predicate) { Query.AddWhere(predicate, Query.TablesByPosition(predicate)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, bool>> predicate) => condition ? this.Where(predicate) : this;
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Ascending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Descending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Ascending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TKey>> key) { Query.AddOrderBy(key, ListSortDirection.Descending, Query.TablesByPosition(key)); return this; }
        public IEntityQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TKey>> key) { Query.AddGroupBy(key, Query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> Select<TResult>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult>> selector) { Query.SetProjection(selector, Query.TablesByPosition(selector)); return new SelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult>(this); }
    }

    /// <summary>投影后的实体查询：仍可按主实体加条件、排序与分组</summary>
    public partial interface ISelectQueryer<T, TResult> : ISelectQueryer<TResult> where T : Entity
    {
        new ISelectQueryer<T, TResult> Distinct();
        new ISelectQueryer<T, TResult> Take(int count);
        ISelectQueryer<T, TResult> Where(Expression<Func<T, bool>> predicate);
        ISelectQueryer<T, TResult> WhereIf(bool condition, Expression<Func<T, bool>> predicate);
        /// <summary>投影后再连接一个表（给出表的别名），用于其后的条件</summary>
        ISelectQueryer<T, TResult> Join<TJoin>(string alias, Expression<Func<T, TJoin, bool>> condition) where TJoin : Entity;
        ISelectQueryer<T, TResult> OrderBy<TKey>(Expression<Func<T, TKey>> key);
        ISelectQueryer<T, TResult> OrderByDescending<TKey>(Expression<Func<T, TKey>> key);
        ISelectQueryer<T, TResult> ThenBy<TKey>(Expression<Func<T, TKey>> key);
        ISelectQueryer<T, TResult> ThenByDescending<TKey>(Expression<Func<T, TKey>> key);
        ISelectQueryer<T, TResult> GroupBy<TKey>(Expression<Func<T, TKey>> key);
        ISelectQueryer<T, TResult> GroupBy<T2>(Expression<Func<T, T2, object>> key) where T2 : Entity;
        ISelectQueryer<T, TResult> Where<T2>(Expression<Func<T, T2, bool>> predicate) where T2 : Entity;
        ISelectQueryer<T, TResult> GroupBy<T2, T3>(Expression<Func<T, T2, T3, object>> key) where T2 : Entity where T3 : Entity;
        ISelectQueryer<T, TResult> Where<T2, T3>(Expression<Func<T, T2, T3, bool>> predicate) where T2 : Entity where T3 : Entity;
        ISelectQueryer<T, TResult> GroupBy<T2, T3, T4>(Expression<Func<T, T2, T3, T4, object>> key) where T2 : Entity where T3 : Entity where T4 : Entity;
        ISelectQueryer<T, TResult> Where<T2, T3, T4>(Expression<Func<T, T2, T3, T4, bool>> predicate) where T2 : Entity where T3 : Entity where T4 : Entity;
        ISelectQueryer<T, TResult> GroupBy<T2, T3, T4, T5>(Expression<Func<T, T2, T3, T4, T5, object>> key) where T2 : Entity where T3 : Entity where T4 : Entity where T5 : Entity;
        ISelectQueryer<T, TResult> Where<T2, T3, T4, T5>(Expression<Func<T, T2, T3, T4, T5, bool>> predicate) where T2 : Entity where T3 : Entity where T4 : Entity where T5 : Entity;
        ISelectQueryer<T, TResult> GroupBy<T2, T3, T4, T5, T6>(Expression<Func<T, T2, T3, T4, T5, T6, object>> key) where T2 : Entity where T3 : Entity where T4 : Entity where T5 : Entity where T6 : Entity;
        ISelectQueryer<T, TResult> Where<T2, T3, T4, T5, T6>(Expression<Func<T, T2, T3, T4, T5, T6, bool>> predicate) where T2 : Entity where T3 : Entity where T4 : Entity where T5 : Entity where T6 : Entity;
        ISelectQueryer<T, TResult> GroupBy<T2, T3, T4, T5, T6, T7>(Expression<Func<T, T2, T3, T4, T5, T6, T7, object>> key) where T2 : Entity where T3 : Entity where T4 : Entity where T5 : Entity where T6 : Entity where T7 : Entity;
        ISelectQueryer<T, TResult> Where<T2, T3, T4, T5, T6, T7>(Expression<Func<T, T2, T3, T4, T5, T6, T7, bool>> predicate) where T2 : Entity where T3 : Entity where T4 : Entity where T5 : Entity where T6 : Entity where T7 : Entity;
        ISelectQueryer<T, TResult> GroupBy<T2, T3, T4, T5, T6, T7, T8>(Expression<Func<T, T2, T3, T4, T5, T6, T7, T8, object>> key) where T2 : Entity where T3 : Entity where T4 : Entity where T5 : Entity where T6 : Entity where T7 : Entity where T8 : Entity;
        ISelectQueryer<T, TResult> Where<T2, T3, T4, T5, T6, T7, T8>(Expression<Func<T, T2, T3, T4, T5, T6, T7, T8, bool>> predicate) where T2 : Entity where T3 : Entity where T4 : Entity where T5 : Entity where T6 : Entity where T7 : Entity where T8 : Entity;
        ISelectQueryer<T, TResult> GroupBy<T2, T3, T4, T5, T6, T7, T8, T9>(Expression<Func<T, T2, T3, T4, T5, T6, T7, T8, T9, object>> key) where T2 : Entity where T3 : Entity where T4 : Entity where T5 : Entity where T6 : Entity where T7 : Entity where T8 : Entity where T9 : Entity;
        ISelectQueryer<T, TResult> Where<T2, T3, T4, T5, T6, T7, T8, T9>(Expression<Func<T, T2, T3, T4, T5, T6, T7, T8, T9, bool>> predicate) where T2 : Entity where T3 : Entity where T4 : Entity where T5 : Entity where T6 : Entity where T7 : Entity where T8 : Entity where T9 : Entity;
        ISelectQueryer<T, TResult> GroupBy<T2, T3, T4, T5, T6, T7, T8, T9, T10>(Expression<Func<T, T2, T3, T4, T5, T6, T7, T8, T9, T10, object>> key) where T2 : Entity where T3 : Entity where T4 : Entity where T5 : Entity where T6 : Entity where T7 : Entity where T8 : Entity where T9 : Entity where T10 : Entity;
        ISelectQueryer<T, TResult> Where<T2, T3, T4, T5, T6, T7, T8, T9, T10>(Expression<Func<T, T2, T3, T4, T5, T6, T7, T8, T9, T10, bool>> predicate) where T2 : Entity where T3 : Entity where T4 : Entity where T5 : Entity where T6 : Entity where T7 : Entity where T8 : Entity where T9 : Entity where T10 : Entity;
        ISelectQueryer<T, TResult> GroupBy<T2, T3, T4, T5, T6, T7, T8, T9, T10, T11>(Expression<Func<T, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, object>> key) where T2 : Entity where T3 : Entity where T4 : Entity where T5 : Entity where T6 : Entity where T7 : Entity where T8 : Entity where T9 : Entity where T10 : Entity where T11 : Entity;
        ISelectQueryer<T, TResult> Where<T2, T3, T4, T5, T6, T7, T8, T9, T10, T11>(Expression<Func<T, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, bool>> predicate) where T2 : Entity where T3 : Entity where T4 : Entity where T5 : Entity where T6 : Entity where T7 : Entity where T8 : Entity where T9 : Entity where T10 : Entity where T11 : Entity;
        ISelectQueryer<T, TResult> GroupBy<T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12>(Expression<Func<T, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, object>> key) where T2 : Entity where T3 : Entity where T4 : Entity where T5 : Entity where T6 : Entity where T7 : Entity where T8 : Entity where T9 : Entity where T10 : Entity where T11 : Entity where T12 : Entity;
        ISelectQueryer<T, TResult> Where<T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12>(Expression<Func<T, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, bool>> predicate) where T2 : Entity where T3 : Entity where T4 : Entity where T5 : Entity where T6 : Entity where T7 : Entity where T8 : Entity where T9 : Entity where T10 : Entity where T11 : Entity where T12 : Entity;
    }

    internal partial class SelectQueryer<T, TResult> : SelectQueryer<TResult>, ISelectQueryer<T, TResult> where T : Entity
    {
        internal readonly EntityQueryer<T> Queryer;
        internal SelectQueryer(EntityQueryer<T> queryer) : base(queryer.Repository, queryer.Query) { this.Queryer = queryer; }
        public new ISelectQueryer<T, TResult> Distinct() { base.Distinct(); return this; }
        public new ISelectQueryer<T, TResult> Take(int count) { base.Take(count); return this; }
        public ISelectQueryer<T, TResult> Where(Expression<Func<T, bool>> predicate) { Queryer.Where(predicate); return this; }
        public ISelectQueryer<T, TResult> WhereIf(bool condition, Expression<Func<T, bool>> predicate) { Queryer.WhereIf(condition, predicate); return this; }
        public ISelectQueryer<T, TResult> Join<TJoin>(string alias, Expression<Func<T, TJoin, bool>> condition) where TJoin : Entity { Queryer.Join<TJoin>(alias, condition); return this; }
        public ISelectQueryer<T, TResult> OrderBy<TKey>(Expression<Func<T, TKey>> key) { Queryer.OrderBy(key); return this; }
        public ISelectQueryer<T, TResult> OrderByDescending<TKey>(Expression<Func<T, TKey>> key) { Queryer.OrderByDescending(key); return this; }
        public ISelectQueryer<T, TResult> ThenBy<TKey>(Expression<Func<T, TKey>> key) { Queryer.ThenBy(key); return this; }
        public ISelectQueryer<T, TResult> ThenByDescending<TKey>(Expression<Func<T, TKey>> key) { Queryer.ThenByDescending(key); return this; }
        public ISelectQueryer<T, TResult> GroupBy<TKey>(Expression<Func<T, TKey>> key) { Queryer.GroupBy(key); return this; }
        public ISelectQueryer<T, TResult> GroupBy<T2>(Expression<Func<T, T2, object>> key) where T2 : Entity { _query.AddGroupBy(key, _query.TablesByTypes(typeof(T2))); return this; }
        public ISelectQueryer<T, TResult> Where<T2>(Expression<Func<T, T2, bool>> predicate) where T2 : Entity { _query.AddWhere(predicate, _query.TablesByTypes(typeof(T2))); return this; }
        public ISelectQueryer<T, TResult> GroupBy<T2, T3>(Expression<Func<T, T2, T3, object>> key) where T2 : Entity where T3 : Entity { _query.AddGroupBy(key, _query.TablesByTypes(typeof(T2), typeof(T3))); return this; }
        public ISelectQueryer<T, TResult> Where<T2, T3>(Expression<Func<T, T2, T3, bool>> predicate) where T2 : Entity where T3 : Entity { _query.AddWhere(predicate, _query.TablesByTypes(typeof(T2), typeof(T3))); return this; }
        public ISelectQueryer<T, TResult> GroupBy<T2, T3, T4>(Expression<Func<T, T2, T3, T4, object>> key) where T2 : Entity where T3 : Entity where T4 : Entity { _query.AddGroupBy(key, _query.TablesByTypes(typeof(T2), typeof(T3), typeof(T4))); return this; }
        public ISelectQueryer<T, TResult> Where<T2, T3, T4>(Expression<Func<T, T2, T3, T4, bool>> predicate) where T2 : Entity where T3 : Entity where T4 : Entity { _query.AddWhere(predicate, _query.TablesByTypes(typeof(T2), typeof(T3), typeof(T4))); return this; }
        public ISelectQueryer<T, TResult> GroupBy<T2, T3, T4, T5>(Expression<Func<T, T2, T3, T4, T5, object>> key) where T2 : Entity where T3 : Entity where T4 : Entity where T5 : Entity { _query.AddGroupBy(key, _query.TablesByTypes(typeof(T2), typeof(T3), typeof(T4), typeof(T5))); return this; }
        public ISelectQueryer<T, TResult> Where<T2, T3, T4, T5>(Expression<Func<T, T2, T3, T4, T5, bool>> predicate) where T2 : Entity where T3 : Entity where T4 : Entity where T5 : Entity { _query.AddWhere(predicate, _query.TablesByTypes(typeof(T2), typeof(T3), typeof(T4), typeof(T5))); return this; }
        public ISelectQueryer<T, TResult> GroupBy<T2, T3, T4, T5, T6>(Expression<Func<T, T2, T3, T4, T5, T6, object>> key) where T2 : Entity where T3 : Entity where T4 : Entity where T5 : Entity where T6 : Entity { _query.AddGroupBy(key, _query.TablesByTypes(typeof(T2), typeof(T3), typeof(T4), typeof(T5), typeof(T6))); return this; }
        public ISelectQueryer<T, TResult> Where<T2, T3, T4, T5, T6>(Expression<Func<T, T2, T3, T4, T5, T6, bool>> predicate) where T2 : Entity where T3 : Entity where T4 : Entity where T5 : Entity where T6 : Entity { _query.AddWhere(predicate, _query.TablesByTypes(typeof(T2), typeof(T3), typeof(T4), typeof(T5), typeof(T6))); return this; }
        public ISelectQueryer<T, TResult> GroupBy<T2, T3, T4, T5, T6, T7>(Expression<Func<T, T2, T3, T4, T5, T6, T7, object>> key) where T2 : Entity where T3 : Entity where T4 : Entity where T5 : Entity where T6 : Entity where T7 : Entity { _query.AddGroupBy(key, _query.TablesByTypes(typeof(T2), typeof(T3), typeof(T4), typeof(T5), typeof(T6), typeof(T7))); return this; }
        public ISelectQueryer<T, TResult> Where<T2, T3, T4, T5, T6, T7>(Expression<Func<T, T2, T3, T4, T5, T6, T7, bool>> predicate) where T2 : Entity where T3 : Entity where T4 : Entity where T5 : Entity where T6 : Entity where T7 : Entity { _query.AddWhere(predicate, _query.TablesByTypes(typeof(T2), typeof(T3), typeof(T4), typeof(T5), typeof(T6), typeof(T7))); return this; }
        public ISelectQueryer<T, TResult> GroupBy<T2, T3, T4, T5, T6, T7, T8>(Expression<Func<T, T2, T3, T4, T5, T6, T7, T8, object>> key) where T2 : Entity where T3 : Entity where T4 : Entity where T5 : Entity where T6 : Entity where T7 : Entity where T8 : Entity { _query.AddGroupBy(key, _query.TablesByTypes(typeof(T2), typeof(T3), typeof(T4), typeof(T5), typeof(T6), typeof(T7), typeof(T8))); return this; }
        public ISelectQueryer<T, TResult> Where<T2, T3, T4, T5, T6, T7, T8>(Expression<Func<T, T2, T3, T4, T5, T6, T7, T8, bool>> predicate) where T2 : Entity where T3 : Entity where T4 : Entity where T5 : Entity where T6 : Entity where T7 : Entity where T8 : Entity { _query.AddWhere(predicate, _query.TablesByTypes(typeof(T2), typeof(T3), typeof(T4), typeof(T5), typeof(T6), typeof(T7), typeof(T8))); return this; }
        public ISelectQueryer<T, TResult> GroupBy<T2, T3, T4, T5, T6, T7, T8, T9>(Expression<Func<T, T2, T3, T4, T5, T6, T7, T8, T9, object>> key) where T2 : Entity where T3 : Entity where T4 : Entity where T5 : Entity where T6 : Entity where T7 : Entity where T8 : Entity where T9 : Entity { _query.AddGroupBy(key, _query.TablesByTypes(typeof(T2), typeof(T3), typeof(T4), typeof(T5), typeof(T6), typeof(T7), typeof(T8), typeof(T9))); return this; }
        public ISelectQueryer<T, TResult> Where<T2, T3, T4, T5, T6, T7, T8, T9>(Expression<Func<T, T2, T3, T4, T5, T6, T7, T8, T9, bool>> predicate) where T2 : Entity where T3 : Entity where T4 : Entity where T5 : Entity where T6 : Entity where T7 : Entity where T8 : Entity where T9 : Entity { _query.AddWhere(predicate, _query.TablesByTypes(typeof(T2), typeof(T3), typeof(T4), typeof(T5), typeof(T6), typeof(T7), typeof(T8), typeof(T9))); return this; }
        public ISelectQueryer<T, TResult> GroupBy<T2, T3, T4, T5, T6, T7, T8, T9, T10>(Expression<Func<T, T2, T3, T4, T5, T6, T7, T8, T9, T10, object>> key) where T2 : Entity where T3 : Entity where T4 : Entity where T5 : Entity where T6 : Entity where T7 : Entity where T8 : Entity where T9 : Entity where T10 : Entity { _query.AddGroupBy(key, _query.TablesByTypes(typeof(T2), typeof(T3), typeof(T4), typeof(T5), typeof(T6), typeof(T7), typeof(T8), typeof(T9), typeof(T10))); return this; }
        public ISelectQueryer<T, TResult> Where<T2, T3, T4, T5, T6, T7, T8, T9, T10>(Expression<Func<T, T2, T3, T4, T5, T6, T7, T8, T9, T10, bool>> predicate) where T2 : Entity where T3 : Entity where T4 : Entity where T5 : Entity where T6 : Entity where T7 : Entity where T8 : Entity where T9 : Entity where T10 : Entity { _query.AddWhere(predicate, _query.TablesByTypes(typeof(T2), typeof(T3), typeof(T4), typeof(T5), typeof(T6), typeof(T7), typeof(T8), typeof(T9), typeof(T10))); return this; }
        public ISelectQueryer<T, TResult> GroupBy<T2, T3, T4, T5, T6, T7, T8, T9, T10, T11>(Expression<Func<T, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, object>> key) where T2 : Entity where T3 : Entity where T4 : Entity where T5 : Entity where T6 : Entity where T7 : Entity where T8 : Entity where T9 : Entity where T10 : Entity where T11 : Entity { _query.AddGroupBy(key, _query.TablesByTypes(typeof(T2), typeof(T3), typeof(T4), typeof(T5), typeof(T6), typeof(T7), typeof(T8), typeof(T9), typeof(T10), typeof(T11))); return this; }
        public ISelectQueryer<T, TResult> Where<T2, T3, T4, T5, T6, T7, T8, T9, T10, T11>(Expression<Func<T, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, bool>> predicate) where T2 : Entity where T3 : Entity where T4 : Entity where T5 : Entity where T6 : Entity where T7 : Entity where T8 : Entity where T9 : Entity where T10 : Entity where T11 : Entity { _query.AddWhere(predicate, _query.TablesByTypes(typeof(T2), typeof(T3), typeof(T4), typeof(T5), typeof(T6), typeof(T7), typeof(T8), typeof(T9), typeof(T10), typeof(T11))); return this; }
        public ISelectQueryer<T, TResult> GroupBy<T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12>(Expression<Func<T, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, object>> key) where T2 : Entity where T3 : Entity where T4 : Entity where T5 : Entity where T6 : Entity where T7 : Entity where T8 : Entity where T9 : Entity where T10 : Entity where T11 : Entity where T12 : Entity { _query.AddGroupBy(key, _query.TablesByTypes(typeof(T2), typeof(T3), typeof(T4), typeof(T5), typeof(T6), typeof(T7), typeof(T8), typeof(T9), typeof(T10), typeof(T11), typeof(T12))); return this; }
        public ISelectQueryer<T, TResult> Where<T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12>(Expression<Func<T, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, bool>> predicate) where T2 : Entity where T3 : Entity where T4 : Entity where T5 : Entity where T6 : Entity where T7 : Entity where T8 : Entity where T9 : Entity where T10 : Entity where T11 : Entity where T12 : Entity { _query.AddWhere(predicate, _query.TablesByTypes(typeof(T2), typeof(T3), typeof(T4), typeof(T5), typeof(T6), typeof(T7), typeof(T8), typeof(T9), typeof(T10), typeof(T11), typeof(T12))); return this; }
    }

    /// <summary>投影后的 2 实体查询</summary>
    public interface ISelectQueryer<T1, T2, TResult> : ISelectQueryer<T1, TResult> where T1 : Entity where T2 : Entity
    {
        new ISelectQueryer<T1, T2, TResult> Distinct();
        new ISelectQueryer<T1, T2, TResult> Take(int count);
        new ISelectQueryer<T1, T2, TResult> Where(Expression<Func<T1, bool>> predicate);
        new ISelectQueryer<T1, T2, TResult> WhereIf(bool condition, Expression<Func<T1, bool>> predicate);
        new ISelectQueryer<T1, T2, TResult> OrderBy<TKey>(Expression<Func<T1, TKey>> key);
        new ISelectQueryer<T1, T2, TResult> OrderByDescending<TKey>(Expression<Func<T1, TKey>> key);
        new ISelectQueryer<T1, T2, TResult> ThenBy<TKey>(Expression<Func<T1, TKey>> key);
        new ISelectQueryer<T1, T2, TResult> ThenByDescending<TKey>(Expression<Func<T1, TKey>> key);
        new ISelectQueryer<T1, T2, TResult> GroupBy<TKey>(Expression<Func<T1, TKey>> key);
        ISelectQueryer<T1, T2, TResult> Where(Expression<Func<T1, T2, bool>> predicate);
        ISelectQueryer<T1, T2, TResult> WhereIf(bool condition, Expression<Func<T1, T2, bool>> predicate);
        ISelectQueryer<T1, T2, TResult> OrderBy<TKey>(Expression<Func<T1, T2, TKey>> key);
        ISelectQueryer<T1, T2, TResult> OrderByDescending<TKey>(Expression<Func<T1, T2, TKey>> key);
        ISelectQueryer<T1, T2, TResult> ThenBy<TKey>(Expression<Func<T1, T2, TKey>> key);
        ISelectQueryer<T1, T2, TResult> ThenByDescending<TKey>(Expression<Func<T1, T2, TKey>> key);
        ISelectQueryer<T1, T2, TResult> GroupBy<TKey>(Expression<Func<T1, T2, TKey>> key);
    }

    internal class SelectQueryer<T1, T2, TResult> : SelectQueryer<T1, TResult>, ISelectQueryer<T1, T2, TResult> where T1 : Entity where T2 : Entity
    {
        internal SelectQueryer(EntityQueryer<T1> queryer) : base(queryer) { }
        public new ISelectQueryer<T1, T2, TResult> Distinct() { base.Distinct(); return this; }
        public new ISelectQueryer<T1, T2, TResult> Take(int count) { base.Take(count); return this; }
        public new ISelectQueryer<T1, T2, TResult> Where(Expression<Func<T1, bool>> predicate) { base.Where(predicate); return this; }
        public new ISelectQueryer<T1, T2, TResult> WhereIf(bool condition, Expression<Func<T1, bool>> predicate) { base.WhereIf(condition, predicate); return this; }
        public new ISelectQueryer<T1, T2, TResult> OrderBy<TKey>(Expression<Func<T1, TKey>> key) { base.OrderBy(key); return this; }
        public new ISelectQueryer<T1, T2, TResult> OrderByDescending<TKey>(Expression<Func<T1, TKey>> key) { base.OrderByDescending(key); return this; }
        public new ISelectQueryer<T1, T2, TResult> ThenBy<TKey>(Expression<Func<T1, TKey>> key) { base.ThenBy(key); return this; }
        public new ISelectQueryer<T1, T2, TResult> ThenByDescending<TKey>(Expression<Func<T1, TKey>> key) { base.ThenByDescending(key); return this; }
        public new ISelectQueryer<T1, T2, TResult> GroupBy<TKey>(Expression<Func<T1, TKey>> key) { base.GroupBy(key); return this; }
        public ISelectQueryer<T1, T2, TResult> Where(Expression<Func<T1, T2, bool>> predicate) { _query.AddWhere(predicate, _query.TablesByPosition(predicate)); return this; }
        public ISelectQueryer<T1, T2, TResult> WhereIf(bool condition, Expression<Func<T1, T2, bool>> predicate) => condition ? this.Where(predicate) : this;
        public ISelectQueryer<T1, T2, TResult> OrderBy<TKey>(Expression<Func<T1, T2, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Ascending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, TResult> OrderByDescending<TKey>(Expression<Func<T1, T2, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Descending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, TResult> ThenBy<TKey>(Expression<Func<T1, T2, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Ascending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, TResult> ThenByDescending<TKey>(Expression<Func<T1, T2, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Descending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, TResult> GroupBy<TKey>(Expression<Func<T1, T2, TKey>> key) { _query.AddGroupBy(key, _query.TablesByPosition(key)); return this; }
    }

    /// <summary>投影后的 3 实体查询</summary>
    public interface ISelectQueryer<T1, T2, T3, TResult> : ISelectQueryer<T1, TResult> where T1 : Entity where T2 : Entity where T3 : Entity
    {
        new ISelectQueryer<T1, T2, T3, TResult> Distinct();
        new ISelectQueryer<T1, T2, T3, TResult> Take(int count);
        new ISelectQueryer<T1, T2, T3, TResult> Where(Expression<Func<T1, bool>> predicate);
        new ISelectQueryer<T1, T2, T3, TResult> WhereIf(bool condition, Expression<Func<T1, bool>> predicate);
        new ISelectQueryer<T1, T2, T3, TResult> OrderBy<TKey>(Expression<Func<T1, TKey>> key);
        new ISelectQueryer<T1, T2, T3, TResult> OrderByDescending<TKey>(Expression<Func<T1, TKey>> key);
        new ISelectQueryer<T1, T2, T3, TResult> ThenBy<TKey>(Expression<Func<T1, TKey>> key);
        new ISelectQueryer<T1, T2, T3, TResult> ThenByDescending<TKey>(Expression<Func<T1, TKey>> key);
        new ISelectQueryer<T1, T2, T3, TResult> GroupBy<TKey>(Expression<Func<T1, TKey>> key);
        ISelectQueryer<T1, T2, T3, TResult> Where(Expression<Func<T1, T2, bool>> predicate);
        ISelectQueryer<T1, T2, T3, TResult> WhereIf(bool condition, Expression<Func<T1, T2, bool>> predicate);
        ISelectQueryer<T1, T2, T3, TResult> OrderBy<TKey>(Expression<Func<T1, T2, TKey>> key);
        ISelectQueryer<T1, T2, T3, TResult> OrderByDescending<TKey>(Expression<Func<T1, T2, TKey>> key);
        ISelectQueryer<T1, T2, T3, TResult> ThenBy<TKey>(Expression<Func<T1, T2, TKey>> key);
        ISelectQueryer<T1, T2, T3, TResult> ThenByDescending<TKey>(Expression<Func<T1, T2, TKey>> key);
        ISelectQueryer<T1, T2, T3, TResult> GroupBy<TKey>(Expression<Func<T1, T2, TKey>> key);
        ISelectQueryer<T1, T2, T3, TResult> Where(Expression<Func<T1, T2, T3, bool>> predicate);
        ISelectQueryer<T1, T2, T3, TResult> WhereIf(bool condition, Expression<Func<T1, T2, T3, bool>> predicate);
        ISelectQueryer<T1, T2, T3, TResult> OrderBy<TKey>(Expression<Func<T1, T2, T3, TKey>> key);
        ISelectQueryer<T1, T2, T3, TResult> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, TKey>> key);
        ISelectQueryer<T1, T2, T3, TResult> ThenBy<TKey>(Expression<Func<T1, T2, T3, TKey>> key);
        ISelectQueryer<T1, T2, T3, TResult> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, TKey>> key);
        ISelectQueryer<T1, T2, T3, TResult> GroupBy<TKey>(Expression<Func<T1, T2, T3, TKey>> key);
    }

    internal class SelectQueryer<T1, T2, T3, TResult> : SelectQueryer<T1, TResult>, ISelectQueryer<T1, T2, T3, TResult> where T1 : Entity where T2 : Entity where T3 : Entity
    {
        internal SelectQueryer(EntityQueryer<T1> queryer) : base(queryer) { }
        public new ISelectQueryer<T1, T2, T3, TResult> Distinct() { base.Distinct(); return this; }
        public new ISelectQueryer<T1, T2, T3, TResult> Take(int count) { base.Take(count); return this; }
        public new ISelectQueryer<T1, T2, T3, TResult> Where(Expression<Func<T1, bool>> predicate) { base.Where(predicate); return this; }
        public new ISelectQueryer<T1, T2, T3, TResult> WhereIf(bool condition, Expression<Func<T1, bool>> predicate) { base.WhereIf(condition, predicate); return this; }
        public new ISelectQueryer<T1, T2, T3, TResult> OrderBy<TKey>(Expression<Func<T1, TKey>> key) { base.OrderBy(key); return this; }
        public new ISelectQueryer<T1, T2, T3, TResult> OrderByDescending<TKey>(Expression<Func<T1, TKey>> key) { base.OrderByDescending(key); return this; }
        public new ISelectQueryer<T1, T2, T3, TResult> ThenBy<TKey>(Expression<Func<T1, TKey>> key) { base.ThenBy(key); return this; }
        public new ISelectQueryer<T1, T2, T3, TResult> ThenByDescending<TKey>(Expression<Func<T1, TKey>> key) { base.ThenByDescending(key); return this; }
        public new ISelectQueryer<T1, T2, T3, TResult> GroupBy<TKey>(Expression<Func<T1, TKey>> key) { base.GroupBy(key); return this; }
        public ISelectQueryer<T1, T2, T3, TResult> Where(Expression<Func<T1, T2, bool>> predicate) { _query.AddWhere(predicate, _query.TablesByPosition(predicate)); return this; }
        public ISelectQueryer<T1, T2, T3, TResult> WhereIf(bool condition, Expression<Func<T1, T2, bool>> predicate) => condition ? this.Where(predicate) : this;
        public ISelectQueryer<T1, T2, T3, TResult> OrderBy<TKey>(Expression<Func<T1, T2, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Ascending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, TResult> OrderByDescending<TKey>(Expression<Func<T1, T2, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Descending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, TResult> ThenBy<TKey>(Expression<Func<T1, T2, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Ascending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, TResult> ThenByDescending<TKey>(Expression<Func<T1, T2, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Descending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, TResult> GroupBy<TKey>(Expression<Func<T1, T2, TKey>> key) { _query.AddGroupBy(key, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, TResult> Where(Expression<Func<T1, T2, T3, bool>> predicate) { _query.AddWhere(predicate, _query.TablesByPosition(predicate)); return this; }
        public ISelectQueryer<T1, T2, T3, TResult> WhereIf(bool condition, Expression<Func<T1, T2, T3, bool>> predicate) => condition ? this.Where(predicate) : this;
        public ISelectQueryer<T1, T2, T3, TResult> OrderBy<TKey>(Expression<Func<T1, T2, T3, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Ascending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, TResult> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Descending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, TResult> ThenBy<TKey>(Expression<Func<T1, T2, T3, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Ascending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, TResult> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Descending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, TResult> GroupBy<TKey>(Expression<Func<T1, T2, T3, TKey>> key) { _query.AddGroupBy(key, _query.TablesByPosition(key)); return this; }
    }

    /// <summary>投影后的 4 实体查询</summary>
    public interface ISelectQueryer<T1, T2, T3, T4, TResult> : ISelectQueryer<T1, TResult> where T1 : Entity where T2 : Entity where T3 : Entity where T4 : Entity
    {
        new ISelectQueryer<T1, T2, T3, T4, TResult> Distinct();
        new ISelectQueryer<T1, T2, T3, T4, TResult> Take(int count);
        new ISelectQueryer<T1, T2, T3, T4, TResult> Where(Expression<Func<T1, bool>> predicate);
        new ISelectQueryer<T1, T2, T3, T4, TResult> WhereIf(bool condition, Expression<Func<T1, bool>> predicate);
        new ISelectQueryer<T1, T2, T3, T4, TResult> OrderBy<TKey>(Expression<Func<T1, TKey>> key);
        new ISelectQueryer<T1, T2, T3, T4, TResult> OrderByDescending<TKey>(Expression<Func<T1, TKey>> key);
        new ISelectQueryer<T1, T2, T3, T4, TResult> ThenBy<TKey>(Expression<Func<T1, TKey>> key);
        new ISelectQueryer<T1, T2, T3, T4, TResult> ThenByDescending<TKey>(Expression<Func<T1, TKey>> key);
        new ISelectQueryer<T1, T2, T3, T4, TResult> GroupBy<TKey>(Expression<Func<T1, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, TResult> Where(Expression<Func<T1, T2, bool>> predicate);
        ISelectQueryer<T1, T2, T3, T4, TResult> WhereIf(bool condition, Expression<Func<T1, T2, bool>> predicate);
        ISelectQueryer<T1, T2, T3, T4, TResult> OrderBy<TKey>(Expression<Func<T1, T2, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, TResult> OrderByDescending<TKey>(Expression<Func<T1, T2, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, TResult> ThenBy<TKey>(Expression<Func<T1, T2, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, TResult> ThenByDescending<TKey>(Expression<Func<T1, T2, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, TResult> GroupBy<TKey>(Expression<Func<T1, T2, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, TResult> Where(Expression<Func<T1, T2, T3, bool>> predicate);
        ISelectQueryer<T1, T2, T3, T4, TResult> WhereIf(bool condition, Expression<Func<T1, T2, T3, bool>> predicate);
        ISelectQueryer<T1, T2, T3, T4, TResult> OrderBy<TKey>(Expression<Func<T1, T2, T3, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, TResult> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, TResult> ThenBy<TKey>(Expression<Func<T1, T2, T3, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, TResult> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, TResult> GroupBy<TKey>(Expression<Func<T1, T2, T3, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, TResult> Where(Expression<Func<T1, T2, T3, T4, bool>> predicate);
        ISelectQueryer<T1, T2, T3, T4, TResult> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, bool>> predicate);
        ISelectQueryer<T1, T2, T3, T4, TResult> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, TResult> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, TResult> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, TResult> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, TResult> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key);
    }

    internal class SelectQueryer<T1, T2, T3, T4, TResult> : SelectQueryer<T1, TResult>, ISelectQueryer<T1, T2, T3, T4, TResult> where T1 : Entity where T2 : Entity where T3 : Entity where T4 : Entity
    {
        internal SelectQueryer(EntityQueryer<T1> queryer) : base(queryer) { }
        public new ISelectQueryer<T1, T2, T3, T4, TResult> Distinct() { base.Distinct(); return this; }
        public new ISelectQueryer<T1, T2, T3, T4, TResult> Take(int count) { base.Take(count); return this; }
        public new ISelectQueryer<T1, T2, T3, T4, TResult> Where(Expression<Func<T1, bool>> predicate) { base.Where(predicate); return this; }
        public new ISelectQueryer<T1, T2, T3, T4, TResult> WhereIf(bool condition, Expression<Func<T1, bool>> predicate) { base.WhereIf(condition, predicate); return this; }
        public new ISelectQueryer<T1, T2, T3, T4, TResult> OrderBy<TKey>(Expression<Func<T1, TKey>> key) { base.OrderBy(key); return this; }
        public new ISelectQueryer<T1, T2, T3, T4, TResult> OrderByDescending<TKey>(Expression<Func<T1, TKey>> key) { base.OrderByDescending(key); return this; }
        public new ISelectQueryer<T1, T2, T3, T4, TResult> ThenBy<TKey>(Expression<Func<T1, TKey>> key) { base.ThenBy(key); return this; }
        public new ISelectQueryer<T1, T2, T3, T4, TResult> ThenByDescending<TKey>(Expression<Func<T1, TKey>> key) { base.ThenByDescending(key); return this; }
        public new ISelectQueryer<T1, T2, T3, T4, TResult> GroupBy<TKey>(Expression<Func<T1, TKey>> key) { base.GroupBy(key); return this; }
        public ISelectQueryer<T1, T2, T3, T4, TResult> Where(Expression<Func<T1, T2, bool>> predicate) { _query.AddWhere(predicate, _query.TablesByPosition(predicate)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, TResult> WhereIf(bool condition, Expression<Func<T1, T2, bool>> predicate) => condition ? this.Where(predicate) : this;
        public ISelectQueryer<T1, T2, T3, T4, TResult> OrderBy<TKey>(Expression<Func<T1, T2, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Ascending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, TResult> OrderByDescending<TKey>(Expression<Func<T1, T2, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Descending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, TResult> ThenBy<TKey>(Expression<Func<T1, T2, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Ascending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, TResult> ThenByDescending<TKey>(Expression<Func<T1, T2, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Descending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, TResult> GroupBy<TKey>(Expression<Func<T1, T2, TKey>> key) { _query.AddGroupBy(key, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, TResult> Where(Expression<Func<T1, T2, T3, bool>> predicate) { _query.AddWhere(predicate, _query.TablesByPosition(predicate)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, TResult> WhereIf(bool condition, Expression<Func<T1, T2, T3, bool>> predicate) => condition ? this.Where(predicate) : this;
        public ISelectQueryer<T1, T2, T3, T4, TResult> OrderBy<TKey>(Expression<Func<T1, T2, T3, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Ascending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, TResult> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Descending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, TResult> ThenBy<TKey>(Expression<Func<T1, T2, T3, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Ascending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, TResult> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Descending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, TResult> GroupBy<TKey>(Expression<Func<T1, T2, T3, TKey>> key) { _query.AddGroupBy(key, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, TResult> Where(Expression<Func<T1, T2, T3, T4, bool>> predicate) { _query.AddWhere(predicate, _query.TablesByPosition(predicate)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, TResult> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, bool>> predicate) => condition ? this.Where(predicate) : this;
        public ISelectQueryer<T1, T2, T3, T4, TResult> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Ascending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, TResult> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Descending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, TResult> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Ascending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, TResult> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Descending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, TResult> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key) { _query.AddGroupBy(key, _query.TablesByPosition(key)); return this; }
    }

    /// <summary>投影后的 5 实体查询</summary>
    public interface ISelectQueryer<T1, T2, T3, T4, T5, TResult> : ISelectQueryer<T1, TResult> where T1 : Entity where T2 : Entity where T3 : Entity where T4 : Entity where T5 : Entity
    {
        new ISelectQueryer<T1, T2, T3, T4, T5, TResult> Distinct();
        new ISelectQueryer<T1, T2, T3, T4, T5, TResult> Take(int count);
        new ISelectQueryer<T1, T2, T3, T4, T5, TResult> Where(Expression<Func<T1, bool>> predicate);
        new ISelectQueryer<T1, T2, T3, T4, T5, TResult> WhereIf(bool condition, Expression<Func<T1, bool>> predicate);
        new ISelectQueryer<T1, T2, T3, T4, T5, TResult> OrderBy<TKey>(Expression<Func<T1, TKey>> key);
        new ISelectQueryer<T1, T2, T3, T4, T5, TResult> OrderByDescending<TKey>(Expression<Func<T1, TKey>> key);
        new ISelectQueryer<T1, T2, T3, T4, T5, TResult> ThenBy<TKey>(Expression<Func<T1, TKey>> key);
        new ISelectQueryer<T1, T2, T3, T4, T5, TResult> ThenByDescending<TKey>(Expression<Func<T1, TKey>> key);
        new ISelectQueryer<T1, T2, T3, T4, T5, TResult> GroupBy<TKey>(Expression<Func<T1, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, TResult> Where(Expression<Func<T1, T2, bool>> predicate);
        ISelectQueryer<T1, T2, T3, T4, T5, TResult> WhereIf(bool condition, Expression<Func<T1, T2, bool>> predicate);
        ISelectQueryer<T1, T2, T3, T4, T5, TResult> OrderBy<TKey>(Expression<Func<T1, T2, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, TResult> OrderByDescending<TKey>(Expression<Func<T1, T2, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, TResult> ThenBy<TKey>(Expression<Func<T1, T2, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, TResult> ThenByDescending<TKey>(Expression<Func<T1, T2, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, TResult> GroupBy<TKey>(Expression<Func<T1, T2, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, TResult> Where(Expression<Func<T1, T2, T3, bool>> predicate);
        ISelectQueryer<T1, T2, T3, T4, T5, TResult> WhereIf(bool condition, Expression<Func<T1, T2, T3, bool>> predicate);
        ISelectQueryer<T1, T2, T3, T4, T5, TResult> OrderBy<TKey>(Expression<Func<T1, T2, T3, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, TResult> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, TResult> ThenBy<TKey>(Expression<Func<T1, T2, T3, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, TResult> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, TResult> GroupBy<TKey>(Expression<Func<T1, T2, T3, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, TResult> Where(Expression<Func<T1, T2, T3, T4, bool>> predicate);
        ISelectQueryer<T1, T2, T3, T4, T5, TResult> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, bool>> predicate);
        ISelectQueryer<T1, T2, T3, T4, T5, TResult> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, TResult> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, TResult> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, TResult> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, TResult> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, TResult> Where(Expression<Func<T1, T2, T3, T4, T5, bool>> predicate);
        ISelectQueryer<T1, T2, T3, T4, T5, TResult> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, bool>> predicate);
        ISelectQueryer<T1, T2, T3, T4, T5, TResult> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, TResult> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, TResult> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, TResult> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, TResult> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key);
    }

    internal class SelectQueryer<T1, T2, T3, T4, T5, TResult> : SelectQueryer<T1, TResult>, ISelectQueryer<T1, T2, T3, T4, T5, TResult> where T1 : Entity where T2 : Entity where T3 : Entity where T4 : Entity where T5 : Entity
    {
        internal SelectQueryer(EntityQueryer<T1> queryer) : base(queryer) { }
        public new ISelectQueryer<T1, T2, T3, T4, T5, TResult> Distinct() { base.Distinct(); return this; }
        public new ISelectQueryer<T1, T2, T3, T4, T5, TResult> Take(int count) { base.Take(count); return this; }
        public new ISelectQueryer<T1, T2, T3, T4, T5, TResult> Where(Expression<Func<T1, bool>> predicate) { base.Where(predicate); return this; }
        public new ISelectQueryer<T1, T2, T3, T4, T5, TResult> WhereIf(bool condition, Expression<Func<T1, bool>> predicate) { base.WhereIf(condition, predicate); return this; }
        public new ISelectQueryer<T1, T2, T3, T4, T5, TResult> OrderBy<TKey>(Expression<Func<T1, TKey>> key) { base.OrderBy(key); return this; }
        public new ISelectQueryer<T1, T2, T3, T4, T5, TResult> OrderByDescending<TKey>(Expression<Func<T1, TKey>> key) { base.OrderByDescending(key); return this; }
        public new ISelectQueryer<T1, T2, T3, T4, T5, TResult> ThenBy<TKey>(Expression<Func<T1, TKey>> key) { base.ThenBy(key); return this; }
        public new ISelectQueryer<T1, T2, T3, T4, T5, TResult> ThenByDescending<TKey>(Expression<Func<T1, TKey>> key) { base.ThenByDescending(key); return this; }
        public new ISelectQueryer<T1, T2, T3, T4, T5, TResult> GroupBy<TKey>(Expression<Func<T1, TKey>> key) { base.GroupBy(key); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, TResult> Where(Expression<Func<T1, T2, bool>> predicate) { _query.AddWhere(predicate, _query.TablesByPosition(predicate)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, TResult> WhereIf(bool condition, Expression<Func<T1, T2, bool>> predicate) => condition ? this.Where(predicate) : this;
        public ISelectQueryer<T1, T2, T3, T4, T5, TResult> OrderBy<TKey>(Expression<Func<T1, T2, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Ascending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, TResult> OrderByDescending<TKey>(Expression<Func<T1, T2, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Descending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, TResult> ThenBy<TKey>(Expression<Func<T1, T2, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Ascending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, TResult> ThenByDescending<TKey>(Expression<Func<T1, T2, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Descending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, TResult> GroupBy<TKey>(Expression<Func<T1, T2, TKey>> key) { _query.AddGroupBy(key, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, TResult> Where(Expression<Func<T1, T2, T3, bool>> predicate) { _query.AddWhere(predicate, _query.TablesByPosition(predicate)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, TResult> WhereIf(bool condition, Expression<Func<T1, T2, T3, bool>> predicate) => condition ? this.Where(predicate) : this;
        public ISelectQueryer<T1, T2, T3, T4, T5, TResult> OrderBy<TKey>(Expression<Func<T1, T2, T3, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Ascending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, TResult> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Descending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, TResult> ThenBy<TKey>(Expression<Func<T1, T2, T3, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Ascending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, TResult> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Descending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, TResult> GroupBy<TKey>(Expression<Func<T1, T2, T3, TKey>> key) { _query.AddGroupBy(key, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, TResult> Where(Expression<Func<T1, T2, T3, T4, bool>> predicate) { _query.AddWhere(predicate, _query.TablesByPosition(predicate)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, TResult> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, bool>> predicate) => condition ? this.Where(predicate) : this;
        public ISelectQueryer<T1, T2, T3, T4, T5, TResult> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Ascending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, TResult> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Descending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, TResult> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Ascending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, TResult> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Descending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, TResult> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key) { _query.AddGroupBy(key, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, TResult> Where(Expression<Func<T1, T2, T3, T4, T5, bool>> predicate) { _query.AddWhere(predicate, _query.TablesByPosition(predicate)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, TResult> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, bool>> predicate) => condition ? this.Where(predicate) : this;
        public ISelectQueryer<T1, T2, T3, T4, T5, TResult> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Ascending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, TResult> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Descending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, TResult> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Ascending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, TResult> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Descending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, TResult> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key) { _query.AddGroupBy(key, _query.TablesByPosition(key)); return this; }
    }

    /// <summary>投影后的 6 实体查询</summary>
    public interface ISelectQueryer<T1, T2, T3, T4, T5, T6, TResult> : ISelectQueryer<T1, TResult> where T1 : Entity where T2 : Entity where T3 : Entity where T4 : Entity where T5 : Entity where T6 : Entity
    {
        new ISelectQueryer<T1, T2, T3, T4, T5, T6, TResult> Distinct();
        new ISelectQueryer<T1, T2, T3, T4, T5, T6, TResult> Take(int count);
        new ISelectQueryer<T1, T2, T3, T4, T5, T6, TResult> Where(Expression<Func<T1, bool>> predicate);
        new ISelectQueryer<T1, T2, T3, T4, T5, T6, TResult> WhereIf(bool condition, Expression<Func<T1, bool>> predicate);
        new ISelectQueryer<T1, T2, T3, T4, T5, T6, TResult> OrderBy<TKey>(Expression<Func<T1, TKey>> key);
        new ISelectQueryer<T1, T2, T3, T4, T5, T6, TResult> OrderByDescending<TKey>(Expression<Func<T1, TKey>> key);
        new ISelectQueryer<T1, T2, T3, T4, T5, T6, TResult> ThenBy<TKey>(Expression<Func<T1, TKey>> key);
        new ISelectQueryer<T1, T2, T3, T4, T5, T6, TResult> ThenByDescending<TKey>(Expression<Func<T1, TKey>> key);
        new ISelectQueryer<T1, T2, T3, T4, T5, T6, TResult> GroupBy<TKey>(Expression<Func<T1, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, TResult> Where(Expression<Func<T1, T2, bool>> predicate);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, TResult> WhereIf(bool condition, Expression<Func<T1, T2, bool>> predicate);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, TResult> OrderBy<TKey>(Expression<Func<T1, T2, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, TResult> OrderByDescending<TKey>(Expression<Func<T1, T2, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, TResult> ThenBy<TKey>(Expression<Func<T1, T2, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, TResult> ThenByDescending<TKey>(Expression<Func<T1, T2, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, TResult> GroupBy<TKey>(Expression<Func<T1, T2, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, TResult> Where(Expression<Func<T1, T2, T3, bool>> predicate);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, TResult> WhereIf(bool condition, Expression<Func<T1, T2, T3, bool>> predicate);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, TResult> OrderBy<TKey>(Expression<Func<T1, T2, T3, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, TResult> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, TResult> ThenBy<TKey>(Expression<Func<T1, T2, T3, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, TResult> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, TResult> GroupBy<TKey>(Expression<Func<T1, T2, T3, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, TResult> Where(Expression<Func<T1, T2, T3, T4, bool>> predicate);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, TResult> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, bool>> predicate);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, TResult> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, TResult> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, TResult> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, TResult> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, TResult> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, TResult> Where(Expression<Func<T1, T2, T3, T4, T5, bool>> predicate);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, TResult> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, bool>> predicate);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, TResult> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, TResult> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, TResult> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, TResult> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, TResult> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, TResult> Where(Expression<Func<T1, T2, T3, T4, T5, T6, bool>> predicate);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, TResult> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, T6, bool>> predicate);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, TResult> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, TResult> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, TResult> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, TResult> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, TResult> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, TKey>> key);
    }

    internal class SelectQueryer<T1, T2, T3, T4, T5, T6, TResult> : SelectQueryer<T1, TResult>, ISelectQueryer<T1, T2, T3, T4, T5, T6, TResult> where T1 : Entity where T2 : Entity where T3 : Entity where T4 : Entity where T5 : Entity where T6 : Entity
    {
        internal SelectQueryer(EntityQueryer<T1> queryer) : base(queryer) { }
        public new ISelectQueryer<T1, T2, T3, T4, T5, T6, TResult> Distinct() { base.Distinct(); return this; }
        public new ISelectQueryer<T1, T2, T3, T4, T5, T6, TResult> Take(int count) { base.Take(count); return this; }
        public new ISelectQueryer<T1, T2, T3, T4, T5, T6, TResult> Where(Expression<Func<T1, bool>> predicate) { base.Where(predicate); return this; }
        public new ISelectQueryer<T1, T2, T3, T4, T5, T6, TResult> WhereIf(bool condition, Expression<Func<T1, bool>> predicate) { base.WhereIf(condition, predicate); return this; }
        public new ISelectQueryer<T1, T2, T3, T4, T5, T6, TResult> OrderBy<TKey>(Expression<Func<T1, TKey>> key) { base.OrderBy(key); return this; }
        public new ISelectQueryer<T1, T2, T3, T4, T5, T6, TResult> OrderByDescending<TKey>(Expression<Func<T1, TKey>> key) { base.OrderByDescending(key); return this; }
        public new ISelectQueryer<T1, T2, T3, T4, T5, T6, TResult> ThenBy<TKey>(Expression<Func<T1, TKey>> key) { base.ThenBy(key); return this; }
        public new ISelectQueryer<T1, T2, T3, T4, T5, T6, TResult> ThenByDescending<TKey>(Expression<Func<T1, TKey>> key) { base.ThenByDescending(key); return this; }
        public new ISelectQueryer<T1, T2, T3, T4, T5, T6, TResult> GroupBy<TKey>(Expression<Func<T1, TKey>> key) { base.GroupBy(key); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, TResult> Where(Expression<Func<T1, T2, bool>> predicate) { _query.AddWhere(predicate, _query.TablesByPosition(predicate)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, TResult> WhereIf(bool condition, Expression<Func<T1, T2, bool>> predicate) => condition ? this.Where(predicate) : this;
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, TResult> OrderBy<TKey>(Expression<Func<T1, T2, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Ascending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, TResult> OrderByDescending<TKey>(Expression<Func<T1, T2, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Descending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, TResult> ThenBy<TKey>(Expression<Func<T1, T2, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Ascending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, TResult> ThenByDescending<TKey>(Expression<Func<T1, T2, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Descending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, TResult> GroupBy<TKey>(Expression<Func<T1, T2, TKey>> key) { _query.AddGroupBy(key, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, TResult> Where(Expression<Func<T1, T2, T3, bool>> predicate) { _query.AddWhere(predicate, _query.TablesByPosition(predicate)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, TResult> WhereIf(bool condition, Expression<Func<T1, T2, T3, bool>> predicate) => condition ? this.Where(predicate) : this;
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, TResult> OrderBy<TKey>(Expression<Func<T1, T2, T3, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Ascending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, TResult> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Descending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, TResult> ThenBy<TKey>(Expression<Func<T1, T2, T3, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Ascending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, TResult> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Descending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, TResult> GroupBy<TKey>(Expression<Func<T1, T2, T3, TKey>> key) { _query.AddGroupBy(key, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, TResult> Where(Expression<Func<T1, T2, T3, T4, bool>> predicate) { _query.AddWhere(predicate, _query.TablesByPosition(predicate)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, TResult> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, bool>> predicate) => condition ? this.Where(predicate) : this;
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, TResult> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Ascending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, TResult> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Descending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, TResult> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Ascending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, TResult> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Descending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, TResult> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key) { _query.AddGroupBy(key, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, TResult> Where(Expression<Func<T1, T2, T3, T4, T5, bool>> predicate) { _query.AddWhere(predicate, _query.TablesByPosition(predicate)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, TResult> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, bool>> predicate) => condition ? this.Where(predicate) : this;
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, TResult> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Ascending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, TResult> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Descending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, TResult> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Ascending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, TResult> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Descending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, TResult> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key) { _query.AddGroupBy(key, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, TResult> Where(Expression<Func<T1, T2, T3, T4, T5, T6, bool>> predicate) { _query.AddWhere(predicate, _query.TablesByPosition(predicate)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, TResult> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, T6, bool>> predicate) => condition ? this.Where(predicate) : this;
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, TResult> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Ascending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, TResult> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Descending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, TResult> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Ascending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, TResult> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Descending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, TResult> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, TKey>> key) { _query.AddGroupBy(key, _query.TablesByPosition(key)); return this; }
    }

    /// <summary>投影后的 7 实体查询</summary>
    public interface ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, TResult> : ISelectQueryer<T1, TResult> where T1 : Entity where T2 : Entity where T3 : Entity where T4 : Entity where T5 : Entity where T6 : Entity where T7 : Entity
    {
        new ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, TResult> Distinct();
        new ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, TResult> Take(int count);
        new ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, TResult> Where(Expression<Func<T1, bool>> predicate);
        new ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, TResult> WhereIf(bool condition, Expression<Func<T1, bool>> predicate);
        new ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, TResult> OrderBy<TKey>(Expression<Func<T1, TKey>> key);
        new ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, TResult> OrderByDescending<TKey>(Expression<Func<T1, TKey>> key);
        new ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, TResult> ThenBy<TKey>(Expression<Func<T1, TKey>> key);
        new ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, TResult> ThenByDescending<TKey>(Expression<Func<T1, TKey>> key);
        new ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, TResult> GroupBy<TKey>(Expression<Func<T1, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, TResult> Where(Expression<Func<T1, T2, bool>> predicate);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, TResult> WhereIf(bool condition, Expression<Func<T1, T2, bool>> predicate);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, TResult> OrderBy<TKey>(Expression<Func<T1, T2, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, TResult> OrderByDescending<TKey>(Expression<Func<T1, T2, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, TResult> ThenBy<TKey>(Expression<Func<T1, T2, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, TResult> ThenByDescending<TKey>(Expression<Func<T1, T2, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, TResult> GroupBy<TKey>(Expression<Func<T1, T2, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, TResult> Where(Expression<Func<T1, T2, T3, bool>> predicate);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, TResult> WhereIf(bool condition, Expression<Func<T1, T2, T3, bool>> predicate);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, TResult> OrderBy<TKey>(Expression<Func<T1, T2, T3, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, TResult> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, TResult> ThenBy<TKey>(Expression<Func<T1, T2, T3, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, TResult> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, TResult> GroupBy<TKey>(Expression<Func<T1, T2, T3, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, TResult> Where(Expression<Func<T1, T2, T3, T4, bool>> predicate);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, TResult> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, bool>> predicate);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, TResult> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, TResult> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, TResult> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, TResult> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, TResult> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, TResult> Where(Expression<Func<T1, T2, T3, T4, T5, bool>> predicate);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, TResult> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, bool>> predicate);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, TResult> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, TResult> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, TResult> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, TResult> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, TResult> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, TResult> Where(Expression<Func<T1, T2, T3, T4, T5, T6, bool>> predicate);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, TResult> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, T6, bool>> predicate);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, TResult> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, TResult> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, TResult> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, TResult> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, TResult> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, TResult> Where(Expression<Func<T1, T2, T3, T4, T5, T6, T7, bool>> predicate);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, TResult> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, T6, T7, bool>> predicate);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, TResult> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, TResult> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, TResult> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, TResult> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, TResult> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, TKey>> key);
    }

    internal class SelectQueryer<T1, T2, T3, T4, T5, T6, T7, TResult> : SelectQueryer<T1, TResult>, ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, TResult> where T1 : Entity where T2 : Entity where T3 : Entity where T4 : Entity where T5 : Entity where T6 : Entity where T7 : Entity
    {
        internal SelectQueryer(EntityQueryer<T1> queryer) : base(queryer) { }
        public new ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, TResult> Distinct() { base.Distinct(); return this; }
        public new ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, TResult> Take(int count) { base.Take(count); return this; }
        public new ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, TResult> Where(Expression<Func<T1, bool>> predicate) { base.Where(predicate); return this; }
        public new ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, TResult> WhereIf(bool condition, Expression<Func<T1, bool>> predicate) { base.WhereIf(condition, predicate); return this; }
        public new ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, TResult> OrderBy<TKey>(Expression<Func<T1, TKey>> key) { base.OrderBy(key); return this; }
        public new ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, TResult> OrderByDescending<TKey>(Expression<Func<T1, TKey>> key) { base.OrderByDescending(key); return this; }
        public new ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, TResult> ThenBy<TKey>(Expression<Func<T1, TKey>> key) { base.ThenBy(key); return this; }
        public new ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, TResult> ThenByDescending<TKey>(Expression<Func<T1, TKey>> key) { base.ThenByDescending(key); return this; }
        public new ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, TResult> GroupBy<TKey>(Expression<Func<T1, TKey>> key) { base.GroupBy(key); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, TResult> Where(Expression<Func<T1, T2, bool>> predicate) { _query.AddWhere(predicate, _query.TablesByPosition(predicate)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, TResult> WhereIf(bool condition, Expression<Func<T1, T2, bool>> predicate) => condition ? this.Where(predicate) : this;
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, TResult> OrderBy<TKey>(Expression<Func<T1, T2, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Ascending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, TResult> OrderByDescending<TKey>(Expression<Func<T1, T2, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Descending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, TResult> ThenBy<TKey>(Expression<Func<T1, T2, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Ascending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, TResult> ThenByDescending<TKey>(Expression<Func<T1, T2, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Descending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, TResult> GroupBy<TKey>(Expression<Func<T1, T2, TKey>> key) { _query.AddGroupBy(key, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, TResult> Where(Expression<Func<T1, T2, T3, bool>> predicate) { _query.AddWhere(predicate, _query.TablesByPosition(predicate)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, TResult> WhereIf(bool condition, Expression<Func<T1, T2, T3, bool>> predicate) => condition ? this.Where(predicate) : this;
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, TResult> OrderBy<TKey>(Expression<Func<T1, T2, T3, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Ascending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, TResult> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Descending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, TResult> ThenBy<TKey>(Expression<Func<T1, T2, T3, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Ascending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, TResult> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Descending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, TResult> GroupBy<TKey>(Expression<Func<T1, T2, T3, TKey>> key) { _query.AddGroupBy(key, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, TResult> Where(Expression<Func<T1, T2, T3, T4, bool>> predicate) { _query.AddWhere(predicate, _query.TablesByPosition(predicate)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, TResult> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, bool>> predicate) => condition ? this.Where(predicate) : this;
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, TResult> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Ascending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, TResult> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Descending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, TResult> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Ascending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, TResult> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Descending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, TResult> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key) { _query.AddGroupBy(key, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, TResult> Where(Expression<Func<T1, T2, T3, T4, T5, bool>> predicate) { _query.AddWhere(predicate, _query.TablesByPosition(predicate)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, TResult> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, bool>> predicate) => condition ? this.Where(predicate) : this;
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, TResult> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Ascending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, TResult> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Descending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, TResult> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Ascending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, TResult> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Descending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, TResult> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key) { _query.AddGroupBy(key, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, TResult> Where(Expression<Func<T1, T2, T3, T4, T5, T6, bool>> predicate) { _query.AddWhere(predicate, _query.TablesByPosition(predicate)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, TResult> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, T6, bool>> predicate) => condition ? this.Where(predicate) : this;
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, TResult> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Ascending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, TResult> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Descending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, TResult> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Ascending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, TResult> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Descending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, TResult> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, TKey>> key) { _query.AddGroupBy(key, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, TResult> Where(Expression<Func<T1, T2, T3, T4, T5, T6, T7, bool>> predicate) { _query.AddWhere(predicate, _query.TablesByPosition(predicate)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, TResult> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, T6, T7, bool>> predicate) => condition ? this.Where(predicate) : this;
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, TResult> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Ascending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, TResult> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Descending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, TResult> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Ascending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, TResult> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Descending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, TResult> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, TKey>> key) { _query.AddGroupBy(key, _query.TablesByPosition(key)); return this; }
    }

    /// <summary>投影后的 8 实体查询</summary>
    public interface ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TResult> : ISelectQueryer<T1, TResult> where T1 : Entity where T2 : Entity where T3 : Entity where T4 : Entity where T5 : Entity where T6 : Entity where T7 : Entity where T8 : Entity
    {
        new ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TResult> Distinct();
        new ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TResult> Take(int count);
        new ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TResult> Where(Expression<Func<T1, bool>> predicate);
        new ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TResult> WhereIf(bool condition, Expression<Func<T1, bool>> predicate);
        new ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TResult> OrderBy<TKey>(Expression<Func<T1, TKey>> key);
        new ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TResult> OrderByDescending<TKey>(Expression<Func<T1, TKey>> key);
        new ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TResult> ThenBy<TKey>(Expression<Func<T1, TKey>> key);
        new ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TResult> ThenByDescending<TKey>(Expression<Func<T1, TKey>> key);
        new ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TResult> GroupBy<TKey>(Expression<Func<T1, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TResult> Where(Expression<Func<T1, T2, bool>> predicate);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TResult> WhereIf(bool condition, Expression<Func<T1, T2, bool>> predicate);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TResult> OrderBy<TKey>(Expression<Func<T1, T2, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TResult> OrderByDescending<TKey>(Expression<Func<T1, T2, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TResult> ThenBy<TKey>(Expression<Func<T1, T2, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TResult> ThenByDescending<TKey>(Expression<Func<T1, T2, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TResult> GroupBy<TKey>(Expression<Func<T1, T2, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TResult> Where(Expression<Func<T1, T2, T3, bool>> predicate);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TResult> WhereIf(bool condition, Expression<Func<T1, T2, T3, bool>> predicate);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TResult> OrderBy<TKey>(Expression<Func<T1, T2, T3, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TResult> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TResult> ThenBy<TKey>(Expression<Func<T1, T2, T3, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TResult> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TResult> GroupBy<TKey>(Expression<Func<T1, T2, T3, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TResult> Where(Expression<Func<T1, T2, T3, T4, bool>> predicate);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TResult> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, bool>> predicate);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TResult> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TResult> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TResult> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TResult> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TResult> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TResult> Where(Expression<Func<T1, T2, T3, T4, T5, bool>> predicate);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TResult> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, bool>> predicate);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TResult> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TResult> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TResult> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TResult> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TResult> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TResult> Where(Expression<Func<T1, T2, T3, T4, T5, T6, bool>> predicate);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TResult> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, T6, bool>> predicate);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TResult> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TResult> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TResult> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TResult> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TResult> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TResult> Where(Expression<Func<T1, T2, T3, T4, T5, T6, T7, bool>> predicate);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TResult> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, T6, T7, bool>> predicate);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TResult> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TResult> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TResult> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TResult> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TResult> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TResult> Where(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, bool>> predicate);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TResult> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, bool>> predicate);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TResult> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TResult> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TResult> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TResult> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TResult> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, TKey>> key);
    }

    internal class SelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TResult> : SelectQueryer<T1, TResult>, ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TResult> where T1 : Entity where T2 : Entity where T3 : Entity where T4 : Entity where T5 : Entity where T6 : Entity where T7 : Entity where T8 : Entity
    {
        internal SelectQueryer(EntityQueryer<T1> queryer) : base(queryer) { }
        public new ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TResult> Distinct() { base.Distinct(); return this; }
        public new ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TResult> Take(int count) { base.Take(count); return this; }
        public new ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TResult> Where(Expression<Func<T1, bool>> predicate) { base.Where(predicate); return this; }
        public new ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TResult> WhereIf(bool condition, Expression<Func<T1, bool>> predicate) { base.WhereIf(condition, predicate); return this; }
        public new ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TResult> OrderBy<TKey>(Expression<Func<T1, TKey>> key) { base.OrderBy(key); return this; }
        public new ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TResult> OrderByDescending<TKey>(Expression<Func<T1, TKey>> key) { base.OrderByDescending(key); return this; }
        public new ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TResult> ThenBy<TKey>(Expression<Func<T1, TKey>> key) { base.ThenBy(key); return this; }
        public new ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TResult> ThenByDescending<TKey>(Expression<Func<T1, TKey>> key) { base.ThenByDescending(key); return this; }
        public new ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TResult> GroupBy<TKey>(Expression<Func<T1, TKey>> key) { base.GroupBy(key); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TResult> Where(Expression<Func<T1, T2, bool>> predicate) { _query.AddWhere(predicate, _query.TablesByPosition(predicate)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TResult> WhereIf(bool condition, Expression<Func<T1, T2, bool>> predicate) => condition ? this.Where(predicate) : this;
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TResult> OrderBy<TKey>(Expression<Func<T1, T2, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Ascending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TResult> OrderByDescending<TKey>(Expression<Func<T1, T2, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Descending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TResult> ThenBy<TKey>(Expression<Func<T1, T2, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Ascending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TResult> ThenByDescending<TKey>(Expression<Func<T1, T2, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Descending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TResult> GroupBy<TKey>(Expression<Func<T1, T2, TKey>> key) { _query.AddGroupBy(key, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TResult> Where(Expression<Func<T1, T2, T3, bool>> predicate) { _query.AddWhere(predicate, _query.TablesByPosition(predicate)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TResult> WhereIf(bool condition, Expression<Func<T1, T2, T3, bool>> predicate) => condition ? this.Where(predicate) : this;
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TResult> OrderBy<TKey>(Expression<Func<T1, T2, T3, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Ascending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TResult> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Descending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TResult> ThenBy<TKey>(Expression<Func<T1, T2, T3, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Ascending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TResult> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Descending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TResult> GroupBy<TKey>(Expression<Func<T1, T2, T3, TKey>> key) { _query.AddGroupBy(key, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TResult> Where(Expression<Func<T1, T2, T3, T4, bool>> predicate) { _query.AddWhere(predicate, _query.TablesByPosition(predicate)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TResult> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, bool>> predicate) => condition ? this.Where(predicate) : this;
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TResult> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Ascending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TResult> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Descending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TResult> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Ascending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TResult> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Descending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TResult> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key) { _query.AddGroupBy(key, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TResult> Where(Expression<Func<T1, T2, T3, T4, T5, bool>> predicate) { _query.AddWhere(predicate, _query.TablesByPosition(predicate)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TResult> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, bool>> predicate) => condition ? this.Where(predicate) : this;
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TResult> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Ascending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TResult> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Descending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TResult> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Ascending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TResult> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Descending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TResult> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key) { _query.AddGroupBy(key, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TResult> Where(Expression<Func<T1, T2, T3, T4, T5, T6, bool>> predicate) { _query.AddWhere(predicate, _query.TablesByPosition(predicate)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TResult> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, T6, bool>> predicate) => condition ? this.Where(predicate) : this;
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TResult> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Ascending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TResult> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Descending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TResult> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Ascending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TResult> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Descending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TResult> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, TKey>> key) { _query.AddGroupBy(key, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TResult> Where(Expression<Func<T1, T2, T3, T4, T5, T6, T7, bool>> predicate) { _query.AddWhere(predicate, _query.TablesByPosition(predicate)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TResult> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, T6, T7, bool>> predicate) => condition ? this.Where(predicate) : this;
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TResult> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Ascending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TResult> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Descending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TResult> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Ascending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TResult> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Descending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TResult> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, TKey>> key) { _query.AddGroupBy(key, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TResult> Where(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, bool>> predicate) { _query.AddWhere(predicate, _query.TablesByPosition(predicate)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TResult> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, bool>> predicate) => condition ? this.Where(predicate) : this;
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TResult> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Ascending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TResult> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Descending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TResult> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Ascending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TResult> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Descending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, TResult> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, TKey>> key) { _query.AddGroupBy(key, _query.TablesByPosition(key)); return this; }
    }

    /// <summary>投影后的 9 实体查询</summary>
    public interface ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> : ISelectQueryer<T1, TResult> where T1 : Entity where T2 : Entity where T3 : Entity where T4 : Entity where T5 : Entity where T6 : Entity where T7 : Entity where T8 : Entity where T9 : Entity
    {
        new ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> Distinct();
        new ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> Take(int count);
        new ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> Where(Expression<Func<T1, bool>> predicate);
        new ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> WhereIf(bool condition, Expression<Func<T1, bool>> predicate);
        new ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> OrderBy<TKey>(Expression<Func<T1, TKey>> key);
        new ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> OrderByDescending<TKey>(Expression<Func<T1, TKey>> key);
        new ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> ThenBy<TKey>(Expression<Func<T1, TKey>> key);
        new ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> ThenByDescending<TKey>(Expression<Func<T1, TKey>> key);
        new ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> GroupBy<TKey>(Expression<Func<T1, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> Where(Expression<Func<T1, T2, bool>> predicate);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> WhereIf(bool condition, Expression<Func<T1, T2, bool>> predicate);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> OrderBy<TKey>(Expression<Func<T1, T2, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> OrderByDescending<TKey>(Expression<Func<T1, T2, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> ThenBy<TKey>(Expression<Func<T1, T2, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> ThenByDescending<TKey>(Expression<Func<T1, T2, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> GroupBy<TKey>(Expression<Func<T1, T2, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> Where(Expression<Func<T1, T2, T3, bool>> predicate);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> WhereIf(bool condition, Expression<Func<T1, T2, T3, bool>> predicate);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> OrderBy<TKey>(Expression<Func<T1, T2, T3, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> ThenBy<TKey>(Expression<Func<T1, T2, T3, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> GroupBy<TKey>(Expression<Func<T1, T2, T3, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> Where(Expression<Func<T1, T2, T3, T4, bool>> predicate);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, bool>> predicate);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> Where(Expression<Func<T1, T2, T3, T4, T5, bool>> predicate);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, bool>> predicate);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> Where(Expression<Func<T1, T2, T3, T4, T5, T6, bool>> predicate);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, T6, bool>> predicate);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> Where(Expression<Func<T1, T2, T3, T4, T5, T6, T7, bool>> predicate);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, T6, T7, bool>> predicate);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> Where(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, bool>> predicate);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, bool>> predicate);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> Where(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, bool>> predicate);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, bool>> predicate);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, TKey>> key);
    }

    internal class SelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> : SelectQueryer<T1, TResult>, ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> where T1 : Entity where T2 : Entity where T3 : Entity where T4 : Entity where T5 : Entity where T6 : Entity where T7 : Entity where T8 : Entity where T9 : Entity
    {
        internal SelectQueryer(EntityQueryer<T1> queryer) : base(queryer) { }
        public new ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> Distinct() { base.Distinct(); return this; }
        public new ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> Take(int count) { base.Take(count); return this; }
        public new ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> Where(Expression<Func<T1, bool>> predicate) { base.Where(predicate); return this; }
        public new ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> WhereIf(bool condition, Expression<Func<T1, bool>> predicate) { base.WhereIf(condition, predicate); return this; }
        public new ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> OrderBy<TKey>(Expression<Func<T1, TKey>> key) { base.OrderBy(key); return this; }
        public new ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> OrderByDescending<TKey>(Expression<Func<T1, TKey>> key) { base.OrderByDescending(key); return this; }
        public new ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> ThenBy<TKey>(Expression<Func<T1, TKey>> key) { base.ThenBy(key); return this; }
        public new ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> ThenByDescending<TKey>(Expression<Func<T1, TKey>> key) { base.ThenByDescending(key); return this; }
        public new ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> GroupBy<TKey>(Expression<Func<T1, TKey>> key) { base.GroupBy(key); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> Where(Expression<Func<T1, T2, bool>> predicate) { _query.AddWhere(predicate, _query.TablesByPosition(predicate)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> WhereIf(bool condition, Expression<Func<T1, T2, bool>> predicate) => condition ? this.Where(predicate) : this;
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> OrderBy<TKey>(Expression<Func<T1, T2, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Ascending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> OrderByDescending<TKey>(Expression<Func<T1, T2, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Descending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> ThenBy<TKey>(Expression<Func<T1, T2, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Ascending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> ThenByDescending<TKey>(Expression<Func<T1, T2, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Descending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> GroupBy<TKey>(Expression<Func<T1, T2, TKey>> key) { _query.AddGroupBy(key, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> Where(Expression<Func<T1, T2, T3, bool>> predicate) { _query.AddWhere(predicate, _query.TablesByPosition(predicate)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> WhereIf(bool condition, Expression<Func<T1, T2, T3, bool>> predicate) => condition ? this.Where(predicate) : this;
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> OrderBy<TKey>(Expression<Func<T1, T2, T3, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Ascending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Descending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> ThenBy<TKey>(Expression<Func<T1, T2, T3, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Ascending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Descending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> GroupBy<TKey>(Expression<Func<T1, T2, T3, TKey>> key) { _query.AddGroupBy(key, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> Where(Expression<Func<T1, T2, T3, T4, bool>> predicate) { _query.AddWhere(predicate, _query.TablesByPosition(predicate)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, bool>> predicate) => condition ? this.Where(predicate) : this;
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Ascending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Descending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Ascending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Descending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key) { _query.AddGroupBy(key, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> Where(Expression<Func<T1, T2, T3, T4, T5, bool>> predicate) { _query.AddWhere(predicate, _query.TablesByPosition(predicate)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, bool>> predicate) => condition ? this.Where(predicate) : this;
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Ascending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Descending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Ascending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Descending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key) { _query.AddGroupBy(key, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> Where(Expression<Func<T1, T2, T3, T4, T5, T6, bool>> predicate) { _query.AddWhere(predicate, _query.TablesByPosition(predicate)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, T6, bool>> predicate) => condition ? this.Where(predicate) : this;
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Ascending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Descending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Ascending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Descending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, TKey>> key) { _query.AddGroupBy(key, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> Where(Expression<Func<T1, T2, T3, T4, T5, T6, T7, bool>> predicate) { _query.AddWhere(predicate, _query.TablesByPosition(predicate)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, T6, T7, bool>> predicate) => condition ? this.Where(predicate) : this;
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Ascending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Descending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Ascending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Descending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, TKey>> key) { _query.AddGroupBy(key, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> Where(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, bool>> predicate) { _query.AddWhere(predicate, _query.TablesByPosition(predicate)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, bool>> predicate) => condition ? this.Where(predicate) : this;
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Ascending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Descending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Ascending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Descending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, TKey>> key) { _query.AddGroupBy(key, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> Where(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, bool>> predicate) { _query.AddWhere(predicate, _query.TablesByPosition(predicate)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, bool>> predicate) => condition ? this.Where(predicate) : this;
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Ascending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Descending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Ascending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Descending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, TKey>> key) { _query.AddGroupBy(key, _query.TablesByPosition(key)); return this; }
    }

    /// <summary>投影后的 10 实体查询</summary>
    public interface ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> : ISelectQueryer<T1, TResult> where T1 : Entity where T2 : Entity where T3 : Entity where T4 : Entity where T5 : Entity where T6 : Entity where T7 : Entity where T8 : Entity where T9 : Entity where T10 : Entity
    {
        new ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> Distinct();
        new ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> Take(int count);
        new ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> Where(Expression<Func<T1, bool>> predicate);
        new ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> WhereIf(bool condition, Expression<Func<T1, bool>> predicate);
        new ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> OrderBy<TKey>(Expression<Func<T1, TKey>> key);
        new ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> OrderByDescending<TKey>(Expression<Func<T1, TKey>> key);
        new ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> ThenBy<TKey>(Expression<Func<T1, TKey>> key);
        new ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> ThenByDescending<TKey>(Expression<Func<T1, TKey>> key);
        new ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> GroupBy<TKey>(Expression<Func<T1, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> Where(Expression<Func<T1, T2, bool>> predicate);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> WhereIf(bool condition, Expression<Func<T1, T2, bool>> predicate);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> OrderBy<TKey>(Expression<Func<T1, T2, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> OrderByDescending<TKey>(Expression<Func<T1, T2, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> ThenBy<TKey>(Expression<Func<T1, T2, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> ThenByDescending<TKey>(Expression<Func<T1, T2, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> GroupBy<TKey>(Expression<Func<T1, T2, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> Where(Expression<Func<T1, T2, T3, bool>> predicate);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> WhereIf(bool condition, Expression<Func<T1, T2, T3, bool>> predicate);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> OrderBy<TKey>(Expression<Func<T1, T2, T3, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> ThenBy<TKey>(Expression<Func<T1, T2, T3, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> GroupBy<TKey>(Expression<Func<T1, T2, T3, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> Where(Expression<Func<T1, T2, T3, T4, bool>> predicate);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, bool>> predicate);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> Where(Expression<Func<T1, T2, T3, T4, T5, bool>> predicate);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, bool>> predicate);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> Where(Expression<Func<T1, T2, T3, T4, T5, T6, bool>> predicate);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, T6, bool>> predicate);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> Where(Expression<Func<T1, T2, T3, T4, T5, T6, T7, bool>> predicate);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, T6, T7, bool>> predicate);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> Where(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, bool>> predicate);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, bool>> predicate);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> Where(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, bool>> predicate);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, bool>> predicate);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> Where(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, bool>> predicate);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, bool>> predicate);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TKey>> key);
    }

    internal class SelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> : SelectQueryer<T1, TResult>, ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> where T1 : Entity where T2 : Entity where T3 : Entity where T4 : Entity where T5 : Entity where T6 : Entity where T7 : Entity where T8 : Entity where T9 : Entity where T10 : Entity
    {
        internal SelectQueryer(EntityQueryer<T1> queryer) : base(queryer) { }
        public new ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> Distinct() { base.Distinct(); return this; }
        public new ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> Take(int count) { base.Take(count); return this; }
        public new ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> Where(Expression<Func<T1, bool>> predicate) { base.Where(predicate); return this; }
        public new ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> WhereIf(bool condition, Expression<Func<T1, bool>> predicate) { base.WhereIf(condition, predicate); return this; }
        public new ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> OrderBy<TKey>(Expression<Func<T1, TKey>> key) { base.OrderBy(key); return this; }
        public new ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> OrderByDescending<TKey>(Expression<Func<T1, TKey>> key) { base.OrderByDescending(key); return this; }
        public new ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> ThenBy<TKey>(Expression<Func<T1, TKey>> key) { base.ThenBy(key); return this; }
        public new ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> ThenByDescending<TKey>(Expression<Func<T1, TKey>> key) { base.ThenByDescending(key); return this; }
        public new ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> GroupBy<TKey>(Expression<Func<T1, TKey>> key) { base.GroupBy(key); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> Where(Expression<Func<T1, T2, bool>> predicate) { _query.AddWhere(predicate, _query.TablesByPosition(predicate)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> WhereIf(bool condition, Expression<Func<T1, T2, bool>> predicate) => condition ? this.Where(predicate) : this;
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> OrderBy<TKey>(Expression<Func<T1, T2, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Ascending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> OrderByDescending<TKey>(Expression<Func<T1, T2, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Descending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> ThenBy<TKey>(Expression<Func<T1, T2, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Ascending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> ThenByDescending<TKey>(Expression<Func<T1, T2, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Descending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> GroupBy<TKey>(Expression<Func<T1, T2, TKey>> key) { _query.AddGroupBy(key, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> Where(Expression<Func<T1, T2, T3, bool>> predicate) { _query.AddWhere(predicate, _query.TablesByPosition(predicate)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> WhereIf(bool condition, Expression<Func<T1, T2, T3, bool>> predicate) => condition ? this.Where(predicate) : this;
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> OrderBy<TKey>(Expression<Func<T1, T2, T3, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Ascending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Descending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> ThenBy<TKey>(Expression<Func<T1, T2, T3, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Ascending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Descending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> GroupBy<TKey>(Expression<Func<T1, T2, T3, TKey>> key) { _query.AddGroupBy(key, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> Where(Expression<Func<T1, T2, T3, T4, bool>> predicate) { _query.AddWhere(predicate, _query.TablesByPosition(predicate)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, bool>> predicate) => condition ? this.Where(predicate) : this;
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Ascending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Descending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Ascending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Descending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key) { _query.AddGroupBy(key, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> Where(Expression<Func<T1, T2, T3, T4, T5, bool>> predicate) { _query.AddWhere(predicate, _query.TablesByPosition(predicate)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, bool>> predicate) => condition ? this.Where(predicate) : this;
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Ascending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Descending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Ascending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Descending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key) { _query.AddGroupBy(key, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> Where(Expression<Func<T1, T2, T3, T4, T5, T6, bool>> predicate) { _query.AddWhere(predicate, _query.TablesByPosition(predicate)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, T6, bool>> predicate) => condition ? this.Where(predicate) : this;
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Ascending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Descending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Ascending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Descending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, TKey>> key) { _query.AddGroupBy(key, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> Where(Expression<Func<T1, T2, T3, T4, T5, T6, T7, bool>> predicate) { _query.AddWhere(predicate, _query.TablesByPosition(predicate)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, T6, T7, bool>> predicate) => condition ? this.Where(predicate) : this;
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Ascending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Descending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Ascending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Descending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, TKey>> key) { _query.AddGroupBy(key, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> Where(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, bool>> predicate) { _query.AddWhere(predicate, _query.TablesByPosition(predicate)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, bool>> predicate) => condition ? this.Where(predicate) : this;
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Ascending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Descending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Ascending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Descending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, TKey>> key) { _query.AddGroupBy(key, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> Where(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, bool>> predicate) { _query.AddWhere(predicate, _query.TablesByPosition(predicate)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, bool>> predicate) => condition ? this.Where(predicate) : this;
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Ascending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Descending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Ascending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Descending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, TKey>> key) { _query.AddGroupBy(key, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> Where(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, bool>> predicate) { _query.AddWhere(predicate, _query.TablesByPosition(predicate)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, bool>> predicate) => condition ? this.Where(predicate) : this;
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Ascending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Descending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Ascending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Descending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TKey>> key) { _query.AddGroupBy(key, _query.TablesByPosition(key)); return this; }
    }

    /// <summary>投影后的 11 实体查询</summary>
    public interface ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> : ISelectQueryer<T1, TResult> where T1 : Entity where T2 : Entity where T3 : Entity where T4 : Entity where T5 : Entity where T6 : Entity where T7 : Entity where T8 : Entity where T9 : Entity where T10 : Entity where T11 : Entity
    {
        new ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> Distinct();
        new ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> Take(int count);
        new ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> Where(Expression<Func<T1, bool>> predicate);
        new ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> WhereIf(bool condition, Expression<Func<T1, bool>> predicate);
        new ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> OrderBy<TKey>(Expression<Func<T1, TKey>> key);
        new ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> OrderByDescending<TKey>(Expression<Func<T1, TKey>> key);
        new ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> ThenBy<TKey>(Expression<Func<T1, TKey>> key);
        new ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> ThenByDescending<TKey>(Expression<Func<T1, TKey>> key);
        new ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> GroupBy<TKey>(Expression<Func<T1, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> Where(Expression<Func<T1, T2, bool>> predicate);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> WhereIf(bool condition, Expression<Func<T1, T2, bool>> predicate);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> OrderBy<TKey>(Expression<Func<T1, T2, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> OrderByDescending<TKey>(Expression<Func<T1, T2, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> ThenBy<TKey>(Expression<Func<T1, T2, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> ThenByDescending<TKey>(Expression<Func<T1, T2, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> GroupBy<TKey>(Expression<Func<T1, T2, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> Where(Expression<Func<T1, T2, T3, bool>> predicate);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> WhereIf(bool condition, Expression<Func<T1, T2, T3, bool>> predicate);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> OrderBy<TKey>(Expression<Func<T1, T2, T3, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> ThenBy<TKey>(Expression<Func<T1, T2, T3, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> GroupBy<TKey>(Expression<Func<T1, T2, T3, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> Where(Expression<Func<T1, T2, T3, T4, bool>> predicate);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, bool>> predicate);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> Where(Expression<Func<T1, T2, T3, T4, T5, bool>> predicate);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, bool>> predicate);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> Where(Expression<Func<T1, T2, T3, T4, T5, T6, bool>> predicate);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, T6, bool>> predicate);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> Where(Expression<Func<T1, T2, T3, T4, T5, T6, T7, bool>> predicate);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, T6, T7, bool>> predicate);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> Where(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, bool>> predicate);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, bool>> predicate);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> Where(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, bool>> predicate);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, bool>> predicate);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> Where(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, bool>> predicate);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, bool>> predicate);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> Where(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, bool>> predicate);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, bool>> predicate);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TKey>> key);
    }

    internal class SelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> : SelectQueryer<T1, TResult>, ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> where T1 : Entity where T2 : Entity where T3 : Entity where T4 : Entity where T5 : Entity where T6 : Entity where T7 : Entity where T8 : Entity where T9 : Entity where T10 : Entity where T11 : Entity
    {
        internal SelectQueryer(EntityQueryer<T1> queryer) : base(queryer) { }
        public new ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> Distinct() { base.Distinct(); return this; }
        public new ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> Take(int count) { base.Take(count); return this; }
        public new ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> Where(Expression<Func<T1, bool>> predicate) { base.Where(predicate); return this; }
        public new ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> WhereIf(bool condition, Expression<Func<T1, bool>> predicate) { base.WhereIf(condition, predicate); return this; }
        public new ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> OrderBy<TKey>(Expression<Func<T1, TKey>> key) { base.OrderBy(key); return this; }
        public new ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> OrderByDescending<TKey>(Expression<Func<T1, TKey>> key) { base.OrderByDescending(key); return this; }
        public new ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> ThenBy<TKey>(Expression<Func<T1, TKey>> key) { base.ThenBy(key); return this; }
        public new ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> ThenByDescending<TKey>(Expression<Func<T1, TKey>> key) { base.ThenByDescending(key); return this; }
        public new ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> GroupBy<TKey>(Expression<Func<T1, TKey>> key) { base.GroupBy(key); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> Where(Expression<Func<T1, T2, bool>> predicate) { _query.AddWhere(predicate, _query.TablesByPosition(predicate)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> WhereIf(bool condition, Expression<Func<T1, T2, bool>> predicate) => condition ? this.Where(predicate) : this;
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> OrderBy<TKey>(Expression<Func<T1, T2, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Ascending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> OrderByDescending<TKey>(Expression<Func<T1, T2, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Descending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> ThenBy<TKey>(Expression<Func<T1, T2, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Ascending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> ThenByDescending<TKey>(Expression<Func<T1, T2, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Descending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> GroupBy<TKey>(Expression<Func<T1, T2, TKey>> key) { _query.AddGroupBy(key, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> Where(Expression<Func<T1, T2, T3, bool>> predicate) { _query.AddWhere(predicate, _query.TablesByPosition(predicate)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> WhereIf(bool condition, Expression<Func<T1, T2, T3, bool>> predicate) => condition ? this.Where(predicate) : this;
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> OrderBy<TKey>(Expression<Func<T1, T2, T3, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Ascending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Descending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> ThenBy<TKey>(Expression<Func<T1, T2, T3, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Ascending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Descending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> GroupBy<TKey>(Expression<Func<T1, T2, T3, TKey>> key) { _query.AddGroupBy(key, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> Where(Expression<Func<T1, T2, T3, T4, bool>> predicate) { _query.AddWhere(predicate, _query.TablesByPosition(predicate)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, bool>> predicate) => condition ? this.Where(predicate) : this;
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Ascending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Descending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Ascending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Descending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key) { _query.AddGroupBy(key, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> Where(Expression<Func<T1, T2, T3, T4, T5, bool>> predicate) { _query.AddWhere(predicate, _query.TablesByPosition(predicate)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, bool>> predicate) => condition ? this.Where(predicate) : this;
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Ascending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Descending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Ascending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Descending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key) { _query.AddGroupBy(key, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> Where(Expression<Func<T1, T2, T3, T4, T5, T6, bool>> predicate) { _query.AddWhere(predicate, _query.TablesByPosition(predicate)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, T6, bool>> predicate) => condition ? this.Where(predicate) : this;
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Ascending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Descending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Ascending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Descending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, TKey>> key) { _query.AddGroupBy(key, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> Where(Expression<Func<T1, T2, T3, T4, T5, T6, T7, bool>> predicate) { _query.AddWhere(predicate, _query.TablesByPosition(predicate)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, T6, T7, bool>> predicate) => condition ? this.Where(predicate) : this;
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Ascending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Descending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Ascending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Descending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, TKey>> key) { _query.AddGroupBy(key, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> Where(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, bool>> predicate) { _query.AddWhere(predicate, _query.TablesByPosition(predicate)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, bool>> predicate) => condition ? this.Where(predicate) : this;
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Ascending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Descending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Ascending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Descending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, TKey>> key) { _query.AddGroupBy(key, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> Where(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, bool>> predicate) { _query.AddWhere(predicate, _query.TablesByPosition(predicate)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, bool>> predicate) => condition ? this.Where(predicate) : this;
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Ascending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Descending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Ascending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Descending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, TKey>> key) { _query.AddGroupBy(key, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> Where(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, bool>> predicate) { _query.AddWhere(predicate, _query.TablesByPosition(predicate)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, bool>> predicate) => condition ? this.Where(predicate) : this;
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Ascending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Descending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Ascending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Descending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TKey>> key) { _query.AddGroupBy(key, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> Where(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, bool>> predicate) { _query.AddWhere(predicate, _query.TablesByPosition(predicate)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, bool>> predicate) => condition ? this.Where(predicate) : this;
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Ascending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Descending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Ascending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Descending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TKey>> key) { _query.AddGroupBy(key, _query.TablesByPosition(key)); return this; }
    }

    /// <summary>投影后的 12 实体查询</summary>
    public interface ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> : ISelectQueryer<T1, TResult> where T1 : Entity where T2 : Entity where T3 : Entity where T4 : Entity where T5 : Entity where T6 : Entity where T7 : Entity where T8 : Entity where T9 : Entity where T10 : Entity where T11 : Entity where T12 : Entity
    {
        new ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> Distinct();
        new ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> Take(int count);
        new ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> Where(Expression<Func<T1, bool>> predicate);
        new ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> WhereIf(bool condition, Expression<Func<T1, bool>> predicate);
        new ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> OrderBy<TKey>(Expression<Func<T1, TKey>> key);
        new ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> OrderByDescending<TKey>(Expression<Func<T1, TKey>> key);
        new ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> ThenBy<TKey>(Expression<Func<T1, TKey>> key);
        new ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> ThenByDescending<TKey>(Expression<Func<T1, TKey>> key);
        new ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> GroupBy<TKey>(Expression<Func<T1, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> Where(Expression<Func<T1, T2, bool>> predicate);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> WhereIf(bool condition, Expression<Func<T1, T2, bool>> predicate);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> OrderBy<TKey>(Expression<Func<T1, T2, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> OrderByDescending<TKey>(Expression<Func<T1, T2, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> ThenBy<TKey>(Expression<Func<T1, T2, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> ThenByDescending<TKey>(Expression<Func<T1, T2, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> GroupBy<TKey>(Expression<Func<T1, T2, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> Where(Expression<Func<T1, T2, T3, bool>> predicate);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> WhereIf(bool condition, Expression<Func<T1, T2, T3, bool>> predicate);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> OrderBy<TKey>(Expression<Func<T1, T2, T3, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> ThenBy<TKey>(Expression<Func<T1, T2, T3, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> GroupBy<TKey>(Expression<Func<T1, T2, T3, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> Where(Expression<Func<T1, T2, T3, T4, bool>> predicate);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, bool>> predicate);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> Where(Expression<Func<T1, T2, T3, T4, T5, bool>> predicate);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, bool>> predicate);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> Where(Expression<Func<T1, T2, T3, T4, T5, T6, bool>> predicate);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, T6, bool>> predicate);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> Where(Expression<Func<T1, T2, T3, T4, T5, T6, T7, bool>> predicate);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, T6, T7, bool>> predicate);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> Where(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, bool>> predicate);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, bool>> predicate);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> Where(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, bool>> predicate);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, bool>> predicate);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> Where(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, bool>> predicate);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, bool>> predicate);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> Where(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, bool>> predicate);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, bool>> predicate);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> Where(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, bool>> predicate);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, bool>> predicate);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TKey>> key);
        ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TKey>> key);
    }

    internal class SelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> : SelectQueryer<T1, TResult>, ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> where T1 : Entity where T2 : Entity where T3 : Entity where T4 : Entity where T5 : Entity where T6 : Entity where T7 : Entity where T8 : Entity where T9 : Entity where T10 : Entity where T11 : Entity where T12 : Entity
    {
        internal SelectQueryer(EntityQueryer<T1> queryer) : base(queryer) { }
        public new ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> Distinct() { base.Distinct(); return this; }
        public new ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> Take(int count) { base.Take(count); return this; }
        public new ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> Where(Expression<Func<T1, bool>> predicate) { base.Where(predicate); return this; }
        public new ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> WhereIf(bool condition, Expression<Func<T1, bool>> predicate) { base.WhereIf(condition, predicate); return this; }
        public new ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> OrderBy<TKey>(Expression<Func<T1, TKey>> key) { base.OrderBy(key); return this; }
        public new ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> OrderByDescending<TKey>(Expression<Func<T1, TKey>> key) { base.OrderByDescending(key); return this; }
        public new ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> ThenBy<TKey>(Expression<Func<T1, TKey>> key) { base.ThenBy(key); return this; }
        public new ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> ThenByDescending<TKey>(Expression<Func<T1, TKey>> key) { base.ThenByDescending(key); return this; }
        public new ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> GroupBy<TKey>(Expression<Func<T1, TKey>> key) { base.GroupBy(key); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> Where(Expression<Func<T1, T2, bool>> predicate) { _query.AddWhere(predicate, _query.TablesByPosition(predicate)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> WhereIf(bool condition, Expression<Func<T1, T2, bool>> predicate) => condition ? this.Where(predicate) : this;
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> OrderBy<TKey>(Expression<Func<T1, T2, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Ascending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> OrderByDescending<TKey>(Expression<Func<T1, T2, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Descending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> ThenBy<TKey>(Expression<Func<T1, T2, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Ascending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> ThenByDescending<TKey>(Expression<Func<T1, T2, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Descending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> GroupBy<TKey>(Expression<Func<T1, T2, TKey>> key) { _query.AddGroupBy(key, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> Where(Expression<Func<T1, T2, T3, bool>> predicate) { _query.AddWhere(predicate, _query.TablesByPosition(predicate)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> WhereIf(bool condition, Expression<Func<T1, T2, T3, bool>> predicate) => condition ? this.Where(predicate) : this;
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> OrderBy<TKey>(Expression<Func<T1, T2, T3, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Ascending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Descending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> ThenBy<TKey>(Expression<Func<T1, T2, T3, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Ascending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Descending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> GroupBy<TKey>(Expression<Func<T1, T2, T3, TKey>> key) { _query.AddGroupBy(key, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> Where(Expression<Func<T1, T2, T3, T4, bool>> predicate) { _query.AddWhere(predicate, _query.TablesByPosition(predicate)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, bool>> predicate) => condition ? this.Where(predicate) : this;
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Ascending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Descending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Ascending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Descending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, TKey>> key) { _query.AddGroupBy(key, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> Where(Expression<Func<T1, T2, T3, T4, T5, bool>> predicate) { _query.AddWhere(predicate, _query.TablesByPosition(predicate)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, bool>> predicate) => condition ? this.Where(predicate) : this;
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Ascending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Descending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Ascending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Descending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, TKey>> key) { _query.AddGroupBy(key, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> Where(Expression<Func<T1, T2, T3, T4, T5, T6, bool>> predicate) { _query.AddWhere(predicate, _query.TablesByPosition(predicate)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, T6, bool>> predicate) => condition ? this.Where(predicate) : this;
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Ascending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Descending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Ascending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Descending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, TKey>> key) { _query.AddGroupBy(key, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> Where(Expression<Func<T1, T2, T3, T4, T5, T6, T7, bool>> predicate) { _query.AddWhere(predicate, _query.TablesByPosition(predicate)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, T6, T7, bool>> predicate) => condition ? this.Where(predicate) : this;
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Ascending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Descending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Ascending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Descending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, TKey>> key) { _query.AddGroupBy(key, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> Where(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, bool>> predicate) { _query.AddWhere(predicate, _query.TablesByPosition(predicate)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, bool>> predicate) => condition ? this.Where(predicate) : this;
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Ascending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Descending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Ascending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Descending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, TKey>> key) { _query.AddGroupBy(key, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> Where(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, bool>> predicate) { _query.AddWhere(predicate, _query.TablesByPosition(predicate)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, bool>> predicate) => condition ? this.Where(predicate) : this;
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Ascending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Descending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Ascending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Descending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, TKey>> key) { _query.AddGroupBy(key, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> Where(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, bool>> predicate) { _query.AddWhere(predicate, _query.TablesByPosition(predicate)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, bool>> predicate) => condition ? this.Where(predicate) : this;
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Ascending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Descending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Ascending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Descending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TKey>> key) { _query.AddGroupBy(key, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> Where(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, bool>> predicate) { _query.AddWhere(predicate, _query.TablesByPosition(predicate)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, bool>> predicate) => condition ? this.Where(predicate) : this;
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Ascending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Descending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Ascending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Descending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TKey>> key) { _query.AddGroupBy(key, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> Where(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, bool>> predicate) { _query.AddWhere(predicate, _query.TablesByPosition(predicate)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> WhereIf(bool condition, Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, bool>> predicate) => condition ? this.Where(predicate) : this;
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> OrderBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Ascending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> OrderByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Descending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> ThenBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Ascending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> ThenByDescending<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TKey>> key) { _query.AddOrderBy(key, ListSortDirection.Descending, _query.TablesByPosition(key)); return this; }
        public ISelectQueryer<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult> GroupBy<TKey>(Expression<Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TKey>> key) { _query.AddGroupBy(key, _query.TablesByPosition(key)); return this; }
    }

}
