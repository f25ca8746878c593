/*
 * Holds the production batch number configuration: an optional reference to the NumberRule that
 * builds batch numbers, plus a flag for taking the value from the purchase order number. The rule
 * is stored as a nullable id with an entity reference property registered on that id, so code can
 * reach it either by id or as an entity. Display shows the rule's name, or a fixed marker when
 * none is chosen.
 */
using System;
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Common.Configs;
using CYVIVO.Common;
using CYVIVO.Common.NumberRules;

namespace CYVIVO.WMS.Common.Configs
{
    #region 生产批次配置

    /// <summary>
    /// 生产批次编码配置
    /// </summary>
    [Serializable, RootEntity]
    [DisplayMember("ProductBatchNoRule"), Label("生产批次生成规则配置")]
    public class ProductBatchNoConfigValue : ConfigValue
    {
        #region 属性
        /// <summary>
        /// 生产批次编码生成规则
        /// </summary>
        [Label("生产批次规则")]
        public static readonly IRefIdProperty ProductBatchNoRuleIdProperty = P<ProductBatchNoConfigValue>.RegisterRefId<double>(e => e.ProductBatchNoRuleId, ReferenceType.Normal);

        /// <summary>
        /// Null when no rule is chosen; in that case Display returns NIL.
        /// </summary>
        public double? ProductBatchNoRuleId
        {
            get { return GetRefNullableId(ProductBatchNoRuleIdProperty); }
            set { SetRefNullableId(ProductBatchNoRuleIdProperty, value); }
        }

        /// <summary>
        /// Registered against ProductBatchNoRuleIdProperty, so this entity reference and the id
        /// above describe the same link.
        /// </summary>
        public static readonly RefEntityProperty<NumberRule> ProductBatchNoRuleProperty = P<ProductBatchNoConfigValue>.RegisterRef(e => e.ProductBatchNoRule, ProductBatchNoRuleIdProperty);

        public NumberRule ProductBatchNoRule
        {
            get { return GetRefEntity(ProductBatchNoRuleProperty); }
            set
            {
                SetRefEntity(ProductBatchNoRuleProperty, value);
            }
        }

        /// <summary>
        /// Stored separately from the rule reference; nothing in this class ties the two together.
        /// </summary>
        [Label("取值采购订单号")]
        public static readonly Property<bool> IsGetValFromPoProperty = P<ProductBatchNoConfigValue>.Register(e => e.IsGetValFromPo);

        /// <summary>
        ///采购订单号取值
        /// </summary>
        public bool IsGetValFromPo
        {
            get
            {
                return GetProperty(IsGetValFromPoProperty);
            }
            set
            {
                SetProperty(IsGetValFromPoProperty, value);
            }
        }
        #endregion

        /// <summary>
        /// Returns the literal NIL when no rule is set; otherwise it returns the rule's Name, which
        /// may itself be null.
        /// </summary>
        public override string Display()
        {
            return ProductBatchNoRule == null ? "NIL" : ProductBatchNoRule?.Name;
        }
    }
    #endregion
}
