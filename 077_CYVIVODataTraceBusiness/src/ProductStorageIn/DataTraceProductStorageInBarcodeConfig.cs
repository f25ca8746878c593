/*
 * Maps the storage-in barcode entity to table DTRC_WO_STG_BRC with every property as a column, and
 * indexes the trace main data id column.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;

namespace CYVIVO.DataTrace.Business.ProductStorageIn
{
    class DataTraceProductStorageInBarcodeConfig : EntityConfig<DataTraceProductStorageInBarcode>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("DTRC_WO_STG_BRC").MapAllProperties();
            Meta.Property(DataTraceProductStorageInBarcode.TraceMainDataIdProperty).ColumnMeta.HasIndex();
        }
    }
}
