/*
 * Expression-based querying: a serializable criteria object holding the entity type and a
 * DevExpress CriteriaOperator, plus a query view whose current criteria is that object. The view's
 * DataProvider casts the criteria and calls its GetList, which ends in Fetch and the repository
 * for EntityType.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel.View;
using DevExpress.Data.Filtering;

namespace CYVIVO.Wpf
{
    /// <summary>
    /// 条件的种类：按属性填写的条件，或过滤表达式
    /// </summary>
    public enum ECriteriaType
    {
        /// <summary>
        /// Criteria filled in property by property.
        /// </summary>
        Property,
        /// <summary>
        /// Criteria given as a filter expression. This is the kind the view sets.
        /// </summary>
        Expression,
    }

    /// <summary>
    /// 表达式查询的条件：实体类型 EntityType 与一个过滤表达式（Criteria，以文本保存与读回）
    /// </summary>
    [Serializable]
    public class ExpressionCriteria : Criteria
    {
        /// <summary>条件的种类</summary>
        public ECriteriaType CriteraType { get; set; }

        /// <summary>要查询的实体类型</summary>
        public Type EntityType { get; set; }

        /// <summary>过滤表达式</summary>
        public CriteriaOperator Criteria { get; set; }

        /// <summary>由文本设置过滤表达式（空文本为没有表达式）</summary>
        public void SetCriteriaFromString(string text) => this.Criteria = CriteriaOperator.Parse(text);

        /// <summary>
        /// 查询实体类型的数据：过滤表达式没有求值器（CriteriaOperator 只保存它的文本），取全部数据
        /// </summary>
        protected override EntityList Fetch() => RepositoryFactory.Find(this.EntityType).GetAll();
    }

    /// <summary>
    /// 表达式查询视图：条件（Current）为 <see cref="ExpressionCriteria"/>，查询时由它取数
    /// </summary>
    public class CriteriaLogicalView : QueryLogicalView
    {
        public CriteriaLogicalView(WPFEntityViewMeta meta) : base(meta)
        {
            // base.Current is assigned because the new Current below is read-only and typed.
            base.Current = new ExpressionCriteria { EntityType = meta.EntityType, CriteraType = ECriteriaType.Expression };
            // Data and Current point to the same criteria object.
            this.Data = base.Current;
            // The cast assumes the provider only receives ExpressionCriteria, and it throws on any
            // other criteria.
            this.DataProvider = c => ((ExpressionCriteria)c).GetList();
        }

        /// <summary>条件</summary>
        public new ExpressionCriteria Current => (ExpressionCriteria)base.Current;
    }
}
