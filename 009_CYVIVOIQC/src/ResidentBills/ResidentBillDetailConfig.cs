/*
 * Maps resident bill details to the IQC_RESIDE_BILL_DTL table, leaving the computed defect and
 * failing value text out of the mapping and setting column lengths for the long text fields.
 */
using CYVIVO.IQC.ResidentBills;
using CYVIVO.MetaModel;
using CYVIVO.QMS.Common;
using Defects = CYVIVO.Defects;

namespace CYVIVO.IQC.ResidentBills
{
    internal class ResidentBillDetailConfig : EntityConfig<ResidentBillDetail>
    {
        /// <summary>
        /// The joined defect code, defect description and failing value properties are not columns,
        /// so they hold data only when code fills them.
        /// </summary>
        protected override void ConfigMeta()
        {
            //映射表
            Meta.MapTable("IQC_RESIDE_BILL_DTL").MapAllPropertiesExcept(
                 BillDetailBase.JoinDefectCodesProperty, BillDetailBase.JoinDefectCodeDescriptionsProperty,
                 ResidentBillDetail.JoinCheckValuessProperty);
            //字符长度
            Meta.Property(BillDetailBase.DefectDescriptionProperty).ColumnMeta.HasLength(2000);
            // Remarks take up to 400 characters; the description, basis and requirement columns
            // take 2000, and defect codes take 4000.
            Meta.Property(BillDetailBase.RemarkProperty).ColumnMeta.HasLength(400);
            Meta.Property(BillDetailBase.InspectionBasisProperty).ColumnMeta.HasLength(2000);
            Meta.Property(BillDetailBase.TechnicalRequirementsProperty).ColumnMeta.HasLength(2000);
            Meta.Property(BillDetailBase.DefectCodesProperty).ColumnMeta.HasLength(4000);

            //屏蔽虚属性
            Meta.DisablePhantoms();
        }
    }
}
