/*
 * Maps the requisition entity to the DTRC_PRE_MAT_ORDER table with all its properties, indexes the
 * trace main data id column and enables inventory-organization handling through
 * InvOrgEntityMetaExtension.
 */
using CYVIVO.MetaModel;
using CYVIVO.Common.Catalogs;
using CYVIVO.CSM.Customers;
using CYVIVO.Domain;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Resources;
using CYVIVO.WMS.Shipment;

namespace CYVIVO.DataTrace.Business.DataTracePreMaterialOrders
{
    class DataTracePreMaterialOrderConfig : EntityConfig<DataTracePreMaterialOrder>
    {
        protected override void ConfigMeta()
        {
            Meta
                .MapTable("DTRC_PRE_MAT_ORDER")
                .MapAllProperties();

            // The index matches the lookup by TraceMainDataId used to list records for one trace.
            Meta.Property(DataTracePreMaterialOrder.TraceMainDataIdProperty).ColumnMeta.HasIndex();

            InvOrgEntityMetaExtension.EnableInvOrg(Meta);


        }
    }
}
