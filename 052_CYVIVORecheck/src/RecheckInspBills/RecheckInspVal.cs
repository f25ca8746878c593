/*
 * Child entity for one recheck test value, stored in table RC_INSP_VAL and linked to its bill
 * detail by a simple reference. DetailId is read-only and taken from that reference id. Three view
 * properties read the item name, inspection basis and test tool through the referenced detail, so
 * they depend on that detail being loadable.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.QMS.Common;
using System;

namespace CYVIVO.Recheck.RecheckInspBills
{
    [Serializable, ChildEntity, DisplayMember(nameof(RecheckInspVal.Index)), Label("超期复检测试值")]
    public class RecheckInspVal : TestValueBase
    {
        //超期复检单明细Id
        public double RecheckInspBillDetailId
        {
            // The stored reference id is cast to double; the entity property below is registered
            // against this id property, so both describe the same link.
            get { return (double)GetRefId(RecheckInspBIllDetailIdProperty); }
            set { SetRefId(RecheckInspBIllDetailIdProperty, value); }
        }
        [Label("超期复检单明细")]
        public static readonly IRefIdProperty RecheckInspBIllDetailIdProperty = P<RecheckInspVal>.RegisterRefId(e => e.RecheckInspBillDetailId, ReferenceType.Simple);

        //超期复检单明细
        public RecheckInspBillDetail RecheckInspBillDetail
        {
            get { return GetRefEntity(RecheckInspBIllDetailProperty); }
            set { SetRefEntity(RecheckInspBIllDetailProperty, value); }
        }
        public static readonly RefEntityProperty<RecheckInspBillDetail> RecheckInspBIllDetailProperty = P<RecheckInspVal>.RegisterRef(e => e.RecheckInspBillDetail, RecheckInspBIllDetailIdProperty);

        //检验明细ID
        public override double DetailId
        {
            get { return GetProperty(DetailIdProperty); }
        }
        /// <summary>
        /// Registered read-only with the reference id property passed in; GetDetailId supplies the
        /// value, which is simply RecheckInspBillDetailId, and this fulfils TestValueBase's
        /// DetailId.
        /// </summary>
        [Label("父明细ID")]
        public static readonly Property<double> DetailIdProperty = P<RecheckInspVal>.RegisterReadOnly(e => e.DetailId, e => e.GetDetailId(), RecheckInspBIllDetailIdProperty);
        private double GetDetailId()
        {
            return RecheckInspBillDetailId;
        }

        //检验项目
        public string RecheckInspBillDetailInspectItemName
        {
            get { return GetProperty(RecheckInspBillDetailInspectItemNameProperty); }
        }
        /// <summary>
        /// View properties are read-only paths through RecheckInspBillDetail and have no setters.
        /// </summary>
        [Label("检验项目")]
        public static readonly Property<string> RecheckInspBillDetailInspectItemNameProperty = P<RecheckInspVal>.RegisterView(e => e.RecheckInspBillDetailInspectItemName, p => p.RecheckInspBillDetail.InspectItemName);

        //检验依据
        public string RecheckInspBillDetailInspectionBasis
        {
            get { return GetProperty(RecheckInspBillDetailInspectionBasisProperty); }
        }
        [Label("检验依据")]
        public static readonly Property<string> RecheckInspBillDetailInspectionBasisProperty = P<RecheckInspVal>.RegisterView(e => e.RecheckInspBillDetailInspectionBasis, p => p.RecheckInspBillDetail.InspectionBasis);

        //检验工具
        public string RecheckInspBillDetailTestTool
        {
            get { return GetProperty(RecheckInspBillDetailTestToolProperty); }
        }
        [Label("检验工具")]
        public static readonly Property<string> RecheckInspBillDetailTestToolProperty = P<RecheckInspVal>.RegisterView(e => e.RecheckInspBillDetailTestTool, p => p.RecheckInspBillDetail.TestTool);
    }

    /// <summary>
    /// Maps every property to the table and disables phantoms for this entity.
    /// </summary>
    internal class RecheckInspValConfig : EntityConfig<RecheckInspVal>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("RC_INSP_VAL").MapAllProperties();
            Meta.DisablePhantoms();
        }
    }
}
