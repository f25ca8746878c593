/*
 * Maps PurchaseHistoryAdvice to the APS_PURCHASE_HIS_ADVICE table with every registered property
 * as a column, indexes ReportId, and turns off data sync and phantoms for this entity.
 */
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;

namespace CYVIVO.APS.Kitting.MrpAssignHistoryReports
{
    internal class PurchaseHistoryAdviceConfig : EntityConfig<PurchaseHistoryAdvice>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("APS_PURCHASE_HIS_ADVICE")
                .MapAllProperties();
                
            Meta.Property(PurchaseHistoryAdvice.ReportIdProperty).ColumnMeta.HasIndex();
           
            Meta.DisableDataSync();

            Meta.DisablePhantoms();
        }
    }

}
