/*
 * Maps recheck bill details to the RC_INSP_BILL_DTL table. It leaves the joined defect and
 * check-value strings out of the columns and fixes lengths for the long text fields.
 */
using CYVIVO.MetaModel;
using CYVIVO.QMS.Common;

namespace CYVIVO.Recheck.RecheckInspBills
{
    class RecheckInspBillDetailConfig : EntityConfig<RecheckInspBillDetail>
    {
        protected override void ConfigMeta()
        {
            // Every other property is mapped by name, so taking a property off this exception list
            // gives it a column of its own.
            Meta.MapTable("RC_INSP_BILL_DTL").MapAllPropertiesExcept(BillDetailBase.JoinDefectCodesProperty, BillDetailBase.JoinDefectCodeDescriptionsProperty,RecheckInspBillDetail.JoinCheckValuessProperty);
            Meta.Property(BillDetailBase.DefectDescriptionProperty).ColumnMeta.HasLength(2000);
            Meta.Property(BillDetailBase.RemarkProperty).ColumnMeta.HasLength(400);
            Meta.Property(BillDetailBase.InspectionBasisProperty).ColumnMeta.HasLength(2000);
            Meta.Property(BillDetailBase.TechnicalRequirementsProperty).ColumnMeta.HasLength(2000);
            Meta.Property(BillDetailBase.DefectCodesProperty).ColumnMeta.HasLength(4000);
            // Applied after the column setup for this entity.
            Meta.DisablePhantoms();
        }
    }
}
