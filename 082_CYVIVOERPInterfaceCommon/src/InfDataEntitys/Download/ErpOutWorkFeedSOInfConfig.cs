/*
 * Maps the staging entity to table INF_ERP_OUT_WFSO with its registered properties as columns.
 */
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using Inf = CYVIVO.ERPInterface.Common.InfDataEntitys.Download;

namespace CYVIVO.ERPInterface.Common.InfDataEntitys.Download
{
    internal class ErpOutWorkFeedSOInfConfig : EntityConfig<ErpOutWorkFeedSOInf>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("INF_ERP_OUT_WFSO").MapAllProperties();

            // Remark alone gets an explicit column length, 4000.
            Meta.Property(ErpOutWorkFeedSOInf.RemarkProperty).ColumnMeta.HasLength(4000);
            Meta.EnablePhantoms();
         }
    }
}
