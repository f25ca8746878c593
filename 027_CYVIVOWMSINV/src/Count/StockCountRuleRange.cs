/*
 * Defines a range row that belongs to a stock count rule, linked to the rule by a parent-type id
 * reference and mapped to INV_STOCK_COUNT_RULE_RANGE with phantoms enabled. OrderType is not
 * stored on the range; it is a read-only view taken from the parent rule.
 */
using System;
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.INV.Count
{
    /// <summary>
    /// 盘点范围
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("盘点范围")]
    public class StockCountRuleRange : BaseRange
    {
        #region 属性

        /// <summary>
        /// ReferenceType.Parent marks the owning StockCountRule as this row's parent; the id is a
        /// non-nullable double, so the getter casts straight to double.
        /// </summary>
        public static readonly IRefIdProperty StockCountRuleIdProperty =
         P<StockCountRuleRange>.RegisterRefId(e => e.StockCountRuleId, ReferenceType.Parent);
        /// <summary>
        /// 盘点规则ID
        /// </summary>
        public double StockCountRuleId
        {
            get
            {
                return (double)this.GetRefId(StockCountRuleIdProperty);
            }
            set
            {
                this.SetRefId(StockCountRuleIdProperty, value);
            }
        }

        public static readonly RefEntityProperty<StockCountRule> StockCountRuleProperty =
             P<StockCountRuleRange>.RegisterRef(e => e.StockCountRule, StockCountRuleIdProperty);
        /// <summary>
        /// 盘点规则实体
        /// </summary>
        public StockCountRule StockCountRule
        {
            get
            {
                return this.GetRefEntity(StockCountRuleProperty);
            }
            set
            {
                this.SetRefEntity(StockCountRuleProperty, value);
            }
        }

        /// <summary>
        /// 订单类型
        /// </summary>
        public OrderType OrderType
        {
            get { return this.GetProperty(OrderTypeProperty); }
        }
        /// <summary>
        /// RegisterView reads OrderType through the StockCountRule reference, and the property has
        /// no setter, so the range always shows its rule's order type.
        /// </summary>
        [Label("订单类型")]
        public static readonly Property<OrderType> OrderTypeProperty = P<StockCountRuleRange>.RegisterView(e => e.OrderType, p => p.StockCountRule.OrderType);


        #endregion


    }


    internal class StockCountRuleRangeConfig : EntityConfig<StockCountRuleRange>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties maps the registered properties of the range to columns of this
            // table.
            Meta.MapTable("INV_STOCK_COUNT_RULE_RANGE").MapAllProperties();

            Meta.EnablePhantoms();
        }
    }
}
