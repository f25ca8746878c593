/*
 * Child entity under an outbound inspection bill detail that holds one test value row, mapped to
 * table OQC_OOB_INSP_VAL with phantoms disabled. Its parent link is a non-nullable detail Id with
 * a matching entity reference. The DetailId inherited from TestValueBase is hidden by a read-only
 * property computed from that Id. Three view properties read the item name, inspection basis and
 * test tool through the parent detail reference.
 */
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.QMS.Common;
using CYVIVO.Domain;

namespace CYVIVO.OQC.OobInspBills
{
    /// <summary>出货检测明细验证--出货检测明细验证明细。</summary>
    [Serializable]
    [ChildEntity]
    [DisplayMember(nameof(Index))]
    [Label("出货检验测试值")]
    public class OobInspVal : TestValueBase
    {
        /// <summary>检验单明细Id属性。</summary>
        [Label("出货检验单明细")]
        public static readonly IRefIdProperty OobInspBIllDetailIdProperty = P<OobInspVal>.RegisterRefId(e => e.OobInspBillDetailId, ReferenceType.Parent);

        /// <summary>检验单明细Id属性。</summary>
        public double OobInspBillDetailId { get => GetRefId(OobInspBIllDetailIdProperty); set => SetRefId(OobInspBIllDetailIdProperty, value); }

        /// <summary>检验单明细实体属性。</summary>
        public static readonly RefEntityProperty<OobInspBillDetail> OobInspBIllDetailProperty = P<OobInspVal>.RegisterRef(e => e.OobInspBillDetail, OobInspBIllDetailIdProperty);

        /// <summary>检验单明细实体属性。</summary>
        public OobInspBillDetail OobInspBillDetail { get => GetRefEntity(OobInspBIllDetailProperty); set => SetRefEntity(OobInspBIllDetailProperty, value); }

        /// <summary>父明细ID属性。</summary>
        [Label("父明细ID")]
        public static readonly new Property<double> DetailIdProperty = P<OobInspVal>.RegisterReadOnly(e => e.DetailId, e => e.GetDetailId(), OobInspBIllDetailIdProperty);

        /// <summary>父明细ID属性。</summary>
        public override double DetailId => this.GetProperty(DetailIdProperty);

        /// <summary>
        /// Computes the read-only DetailIdProperty, which is registered with
        /// OobInspBIllDetailIdProperty as its dependency, so DetailId always equals
        /// OobInspBillDetailId. For example, a value under detail 42 reports DetailId 42.
        /// </summary>
        private double GetDetailId()
        {
            return OobInspBillDetailId;
        }

        /// <summary>关联出货检验单明细的检验项目属性。</summary>
        [Label("检验项目")]
        public static readonly Property<string> OobInspBillDetailInspectItemNameProperty = P<OobInspVal>.RegisterView(e => e.OobInspBillDetailInspectItemName, p => p.OobInspBillDetail.InspectItemName);

        /// <summary>关联出货检验单明细的检验项目属性。</summary>
        public string OobInspBillDetailInspectItemName { get => GetProperty(OobInspBillDetailInspectItemNameProperty); }

        /// <summary>关联出货检验单明细的检验依据属性。</summary>
        [Label("检验依据")]
        public static readonly Property<string> OobInspBillDetailInspectionBasisProperty = P<OobInspVal>.RegisterView(e => e.OobInspBillDetailInspectionBasis, p => p.OobInspBillDetail.InspectionBasis);

        /// <summary>关联出货检验单明细的检验依据属性。</summary>
        public string OobInspBillDetailInspectionBasis { get => GetProperty(OobInspBillDetailInspectionBasisProperty); }

        /// <summary>关联出货检验单明细的检验工具属性。</summary>
        [Label("检验工具")]
        public static readonly Property<string> OobInspBillDetailTestToolProperty = P<OobInspVal>.RegisterView(e => e.OobInspBillDetailTestTool, p => p.OobInspBillDetail.TestTool);

        /// <summary>关联出货检验单明细的检验工具属性。</summary>
        public string OobInspBillDetailTestTool { get => GetProperty(OobInspBillDetailTestToolProperty); }
    }

    /// <summary>
    /// Entity configuration applied to OobInspVal metadata. It sets the table name and maps all
    /// registered properties in one call.
    /// </summary>
    internal class OobInspValConfig : EntityConfig<OobInspVal>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("OQC_OOB_INSP_VAL").MapAllProperties();
            Meta.DisablePhantoms();
        }
    }
}
