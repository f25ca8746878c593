/*
 * Defines one test value row under a shipping inspection bill detail, as a serializable child
 * entity stored in table OQC_SHIP_INSP_VAL. The parent link is a ref-Id property registered with
 * ReferenceType.Parent, plus a ref entity property over that Id. DetailId overrides the base and
 * is a read-only property computed from the parent Id. The remaining properties are view
 * properties that read the inspection item name, technical requirements, sampling quantity, unit
 * name and remark through the parent detail, so their values depend on that reference resolving.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.QMS.Common;
using System;
using CYVIVO.MetaModel;

namespace CYVIVO.OQC.ShippingInspBills
{
    /// <summary>
    /// 成品检验单明细行数据ICL实现。
    /// </summary>
    [Serializable, ChildEntity]
    [DisplayMember(nameof(Index))]
    [Label("成品检验测试值")]
    public class ShippingInspVal : TestValueBase
    {
        /// <summary>
        /// 检验测试值
        /// </summary>
        [Label("检验测试值")]
        public static readonly IRefIdProperty ShippingInspBillDetailIdProperty =
            P<ShippingInspVal>.RegisterRefId(e => e.ShippingInspBillDetailId, ReferenceType.Parent);
        public double ShippingInspBillDetailId
        {
            // The stored ref Id is cast to double, and setting it changes which detail this value
            // belongs to.
            get => ((double)GetRefId(ShippingInspBillDetailIdProperty));
            set => SetRefId(ShippingInspBillDetailIdProperty, value);
        }

        /// <summary>
        /// Registered over ShippingInspBillDetailIdProperty, so the parent entity and the parent Id
        /// describe the same detail.
        /// </summary>
        public static readonly RefEntityProperty<ShippingInspBillDetail> ShippingInspBillDetailProperty =
            P<ShippingInspVal>.RegisterRef(e => e.ShippingInspBillDetail, ShippingInspBillDetailIdProperty);
        public ShippingInspBillDetail ShippingInspBillDetail
        {
            // The view properties below read through this reference to the parent detail.
            get => GetRefEntity<ShippingInspBillDetail>(ShippingInspBillDetailProperty);
            set => SetRefEntity(ShippingInspBillDetailProperty, value);
        }

        /// <summary>
        /// 父明细ID。
        /// </summary>
        [Label("父明细ID")]
        public static readonly Property<double> DetailIdProperty =
            P<ShippingInspVal>.RegisterReadOnly(e => e.DetailId,
                e => e.GetDetailId(), ShippingInspBillDetailIdProperty);
        /// <summary>
        /// Registered with ShippingInspBillDetailIdProperty as its dependency, and its value comes
        /// from GetDetailId.
        /// </summary>
        public override double DetailId => GetProperty(DetailIdProperty);
        /// <summary>
        /// 重载当前父明细ID的实现方式。
        /// </summary>
        private double GetDetailId()
        {
            // Returns the parent Id unchanged, so DetailId equals ShippingInspBillDetailId.
            return ShippingInspBillDetailId;
        }

        /// <summary>
        /// 检验项目。
        /// </summary>
        [Label("检验项目")]
        public static readonly Property<string> ShippingInspBillDetailInspectItemNameProperty =
            P<ShippingInspVal>.RegisterView(e => e.ShippingInspBillDetailInspectItemName, p => p.ShippingInspBillDetail.InspectItemName);
        public string ShippingInspBillDetailInspectItemName => GetProperty(ShippingInspBillDetailInspectItemNameProperty);

        /// <summary>
        /// 技术要求。
        /// </summary>
        [Label("技术要求")]
        public static readonly Property<string> ShippingInspBillDetailTechnicalRequirementsProperty =
            P<ShippingInspVal>.RegisterView(e => e.ShippingInspBillDetailTechnicalRequirements,
                p => p.ShippingInspBillDetail.TechnicalRequirements);
        public string ShippingInspBillDetailTechnicalRequirements => GetProperty(ShippingInspBillDetailTechnicalRequirementsProperty);

        /// <summary>
        /// 抽样数量。
        /// </summary>
        [Label("样本数")]
        public static readonly Property<decimal> ShippingInspBillDetailSamplingQtyProperty =
            P<ShippingInspVal>.RegisterView(e => e.ShippingInspBillDetailSamplingQty,
                p => p.ShippingInspBillDetail.SamplingQty);
        /// <summary>
        /// Decimal, matching the detail's SamplingQty that the submit rules compare with counts of
        /// test values.
        /// </summary>
        public decimal ShippingInspBillDetailSamplingQty => GetProperty(ShippingInspBillDetailSamplingQtyProperty);

        /// <summary>
        /// 测试值单位。
        /// </summary>
        [Label("单位")]
        public static readonly Property<string> ShippingInspBillDetailUnitNameProperty =
            P<ShippingInspVal>.RegisterView(e => e.ShippingInspBillDetailUnitName,
                p => p.ShippingInspBillDetail.Unit.Name);
        /// <summary>
        /// Reads two references deep, through the detail and then its Unit, to reach the unit name.
        /// </summary>
        public string ShippingInspBillDetailUnitName => GetProperty(ShippingInspBillDetailUnitNameProperty);

        /// <summary>
        /// 说明。
        /// </summary>
        [Label("备注")]
        public static readonly Property<string> ShippingInspBillDetailRemarkProperty =
            P<ShippingInspVal>.RegisterView(e => e.ShippingInspBillDetailRemark,
                p => p.ShippingInspBillDetail.Remark);
        public string ShippingInspBillDetailRemark => GetProperty(ShippingInspBillDetailRemarkProperty);
    }

    /// <summary>
    /// 成品检验单明细行数据对应数据库配置。
    /// </summary>
    class ShippingInspValConfig : EntityConfig<ShippingInspVal>
    {
        protected override void ConfigMeta()
        {
            // All registered properties of the entity are mapped onto table OQC_SHIP_INSP_VAL.
            Meta.MapTable("OQC_SHIP_INSP_VAL").MapAllProperties();
            // DisablePhantoms is set on this entity's metadata together with the table mapping.
            Meta.DisablePhantoms();
        }
    }
}
