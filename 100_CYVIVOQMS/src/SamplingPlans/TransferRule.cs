/*
 * Defines the transfer rule root entity: a required unique code, a required unique description of
 * up to 4000 characters, and a list of TransferRuleDetail children. TransferRuleConfig maps all of
 * it to the BD_TRANSFER_RULE table, and the entity can be queried by criteria and is shown by its
 * Code.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;

namespace CYVIVO.QMS.SamplingPlans
{
    /// <summary>
    /// 转移规则META
    /// </summary>
    [ObjectModel.Label("转移规则")]
    [ObjectModel.DisplayMember("Code")]
    [RootEntity]
    [CriteriaQuery]
    [Serializable]
    public class TransferRule : DataEntity
    {
        #region RegisterProperty

        /// <summary>
        /// 规则编码
        /// </summary>
        [ObjectModel.Label("编码")]
        [Domain.MaxLength(80)]
        [Domain.NotDuplicate]
        [Domain.Required]
        public static readonly Domain.Property<string> CodeProperty = P<TransferRule>.Register(e => e.Code);

        /// <summary>
        /// 规则描述
        /// </summary>
        [ObjectModel.Label("描述")]
        [Domain.MaxLength(4000)]
        [Domain.NotDuplicate]
        [Domain.Required]
        public static readonly Domain.Property<string> DescriptionProperty = P<TransferRule>.Register(e => e.Description);

        /// <summary>
        /// 转移规则明细属性
        /// </summary>
        [ObjectModel.Label("规则明细")]
        public static readonly Domain.ListProperty<EntityList<TransferRuleDetail>> TransferRuleDetailListProperty
            = P<TransferRule>.RegisterList<EntityList<TransferRuleDetail>>(e => e.TransferRuleDetailList);

        #endregion RegisterProperty

        #region 构造函数

        /// <summary>
        /// Each new instance starts with UpdateDate set to the local clock time at construction,
        /// not UTC.
        /// </summary>
        public TransferRule() => UpdateDate = DateTime.Now;

        #endregion

        #region Poperties
        /// <summary>
        /// 编码信息
        /// </summary>
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        /// <summary>
        /// 描述信息
        /// </summary>
        public string Description
        {
            get { return GetProperty(DescriptionProperty); }
            set { SetProperty(DescriptionProperty, value); }
        }

        /// <summary>
        /// 规则明细
        /// </summary>
        public EntityList<TransferRuleDetail> TransferRuleDetailList
        {
            // The list comes from GetLazyList and has no setter, so callers change the returned
            // list instead of assigning a new one.
            get { return GetLazyList(TransferRuleDetailListProperty); }
        }
        #endregion
    }

    internal class TransferRuleConfig : EntityConfig<TransferRule>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("BD_TRANSFER_RULE").MapAllProperties();
            // The column length is set explicitly to 4000 so storage matches the MaxLength(4000)
            // attribute on DescriptionProperty.
            Meta.Property(TransferRule.DescriptionProperty).ColumnMeta.HasLength(4000);
            Meta.EnablePhantoms();
        }
    }
}
