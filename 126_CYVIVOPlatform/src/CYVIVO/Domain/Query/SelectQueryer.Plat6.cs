using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using CYVIVO.Domain.Query;

namespace CYVIVO.Domain
{
    public partial interface ISelectQueryer<TResult>
    {
        /// <summary>
        /// 把选择的列读入实体 <typeparamref name="TOut"/>（按列名对应属性，只有选择的列有值），
        /// 再按预加载选项加载引用实体与子列表
        /// </summary>
        EntityList<TOut> ToList<TOut>(PagingInfo pagingInfo, EagerLoadOptions eagerLoadOptions) where TOut : Entity;
    }

    public partial interface ISelectQueryer<T, TResult>
    {
        /// <summary>
        /// 只读出选择的列的主实体（其它属性为默认值），再按预加载选项加载引用实体与子列表
        /// </summary>
        EntityList<T> ToList(PagingInfo pagingInfo, EagerLoadOptions eagerLoadOptions);
    }

    internal partial class SelectQueryer<TResult>
    {
        public EntityList<TOut> ToList<TOut>(PagingInfo pagingInfo, EagerLoadOptions eagerLoadOptions) where TOut : Entity
        {
            NameSingleMemberColumn();
            var items = EntityLoader.LoadProjected<TOut>(_repository, _query, pagingInfo, null);
            EntityLoader.ApplyEagerLoad(items.Cast<Entity>().ToList(), eagerLoadOptions);
            var list = new EntityList<TOut>(items);
            if (!PagingInfo.IsNullOrEmpty(pagingInfo)) list.SetTotalCount(pagingInfo.TotalCount);
            else list.TotalCount = list.Count;
            return list;
        }

        /// <summary>
        /// 选择单个属性（p =&gt; p.Xxx）时，列以属性名为别名，读入实体时对应到同名属性
        /// </summary>
        private void NameSingleMemberColumn()
        {
            var projection = _query.Projection;
            if (projection == null || projection.Count != 1 || projection[0].Value != "Value" || _query.ProjectionLambda == null) return;
            if (SqlTranslator.StripConvert(_query.ProjectionLambda.Body) is MemberExpression member)
                projection[0] = new KeyValuePair<string, string>(projection[0].Key, member.Member.Name);
        }
    }

    internal partial class SelectQueryer<T, TResult>
    {
        public EntityList<T> ToList(PagingInfo pagingInfo, EagerLoadOptions eagerLoadOptions) => this.ToList<T>(pagingInfo, eagerLoadOptions);
    }
}
