/*
 * Maps OutboundBillDetail to the OQC_OBB_INSP_DTL table with all properties mapped. It then sets
 * the Labels column length to 2000, leaves both work-group name properties unmapped to columns,
 * and enables phantoms.
 */
using CYVIVO.MetaModel;
using CYVIVO.OQC.OutboundBills;
using CYVIVO.QMS.Common;

namespace CYVIVO.OQC.OutboundBills
{
    ///<summary>出库检验明细</summary>
    internal class OutboundBillDetailConfig : EntityConfig<OutboundBillDetail>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("OQC_OBB_INSP_DTL").MapAllProperties();

            //Labels
            Meta[OutboundBillDetail.LabelsProperty].ColumnMeta.HasLength(2000);

            // 客户化
            this.Meta.DontMapColumn(OutboundBillDetail.AdhesiveWorkGroupNameProperty);
            this.Meta.DontMapColumn(OutboundBillDetail.TuftingWorkGroupNameProperty);

            #region  幽灵配置
            Meta.EnablePhantoms();
            #endregion 
        }
    }
}
