using CYVIVO.Common.BarcodeLinks;
using CYVIVO.DataBase.Meta;
using CYVIVO.DataBase.Schema;
using CYVIVO.DataBase.Utils;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation.Rules;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ORMapping;
using CYVIVO.Tech.Items;
using CYVIVO.WMS.Common.WMSConstantExtensions;
using CYVIVO.WMS.Receipt.ProductStorageIns;

namespace CYVIVO.DataTrace.Business.ProductStorageIn
{
    class DataTraceProductStorageInBarcodeConfig : EntityConfig<DataTraceProductStorageInBarcode>
    {
        protected override void ConfigMeta()
        {
            // All properties are mapped to table DTRC_WO_STG_BRC, so a new property here needs a
            // matching column.
            Meta.MapTable("DTRC_WO_STG_BRC").MapAllProperties();
            // Indexed because barcodes are looked up by trace master data, both in the list
            // queryer and in the sync-finished check.
            Meta.Property(DataTraceProductStorageInBarcode.TraceMainDataIdProperty).ColumnMeta.HasIndex();
        }
    }
}
