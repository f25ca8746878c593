/*
 * Makes SnInStockReport read from a derived SQL table instead of a plain table. The table joins
 * serial-number label rows to their packing label, sale order, customer, sluggish-stock record and
 * lot. The entity's properties are mapped onto that table's columns.
 */
using CYVIVO.MetaModel;
using CYVIVO.MetaModel.View;

namespace CYVIVO.WMS.Statistics.SnInStock
{
    partial class SnInStockReport 
    {
        internal class SnInStockReportConfig : EntityConfig<SnInStockReport>
        {
            protected override void ConfigMeta()
            {             
                // Every row is one non-phantom PACK_LABEL_SN record whose state is not 10 or 30,
                // and every join is LEFT, so a missing partner only nulls its columns. The
                // sale-order key is PROJECT_NO cut before its first '/': 'A1/3' gives 'A1', while
                // 'A1' is used whole.
                string viewDb = @"(SELECT T5.ID,T5.ID PACKING_LABEL_SN_ID,T5.ITEM_ID,T4.QTY,T4.ID PACKING_LABEL_ID 
,T6.Sluggish_Reason_Id,T5.INV_ORG_ID,T5.STORAGE_LOCATION_ID
,T5.WAREHOUSE_ID,T5.S_N_STATE,T5.ONHAND_STATE,T4.PACKAGE_NO,T5.PROJECT_NO,T5.REMARK,T5.TASK_NO,T5.SN,T5.STORER_CODE
,T6.Sluggish_Date,T6.Sluggish_Days,T6.Sluggish_Custom,T6.Price_Init,T6.Price_Sale,LOT.LOT_ATT07,LOT.LOT_ATT09,'' as INV_ORG_F,T7.NAME AS Customer_Name,T8.Delivery_Party_Desc,T8.Branch,T8.Branch_Desc,null as SILK_NET_QTY
                                    FROM PACK_LABEL_SN T5 
                                    LEFT JOIN PACK_LABEL T4 ON T5.SN=T4.NO AND T4.IS_PHANTOM=0 AND T5.INV_ORG_ID=T4.INV_ORG_ID
                                    left JOIN sale_order as T8 ON
                                                IIF(CHARINDEX('/', T5.PROJECT_NO) > 0, LEFT(T5.PROJECT_NO, CHARINDEX('/', T5.PROJECT_NO) - 1),
                                                    T5.PROJECT_NO) = T8.code AND T8.IS_PHANTOM = 0 AND T5.INV_ORG_ID = T8.INV_ORG_ID
                                    left join CSM_CUSTOMER as T7 on T7.id = T8.CUSTOMER_ID AND T7.IS_PHANTOM = 0
                                    LEFT JOIN WMS_Sluggish_Stock T6 ON T5.ID=T6.PACKING_LABEL_SN_ID AND T6.IS_PHANTOM=0 AND T5.INV_ORG_ID=T6.INV_ORG_ID
                                    LEFT JOIN LOT ON T4.LOT=LOT.CODE  AND LOT.IS_PHANTOM=0 AND T5.INV_ORG_ID=LOT.INV_ORG_ID
                                    WHERE T5.S_N_STATE NOT IN (10,30) AND T5.IS_PHANTOM=0
                            )";
                Meta.MapView(viewDb).MapAllProperties(); ;
                // The derived table has no column for WireMachineNo, so it is kept out of the
                // column mapping.
                Meta.Property(WireMachineNoProperty).DontMapColumn();
            }
        }
    }
}
