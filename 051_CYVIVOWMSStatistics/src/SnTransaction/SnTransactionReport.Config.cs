/*
 * Serves the serial-number transaction report from a read query rather than a table. Six SELECT
 * branches, one for each kind of SN line table (ASN, shipping order, allocation, on-hand
 * adjustment, process input, process output), are stacked with UNION ALL into one derived table.
 * Each branch joins its SN row to its detail and header rows and picks one matching inventory
 * transaction. It then pulls label, sluggish-stock, employee, transaction-name and location data
 * through optional joins. The entity's properties are mapped onto the resulting columns, except
 * five properties that no branch produces.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using RFC = System.ComponentModel.DataAnnotations;

namespace CYVIVO.WMS.Statistics.SnTransaction
{
	partial class SnTransactionReport
	{
    /// <summary>
    /// Being nested in the partial entity lets ConfigMeta name the entity's static property fields,
    /// such as SaleOrderCodeProperty, without qualification. UNION ALL matches columns by position,
    /// not by name. A new column must therefore be added at the same position in all six SELECT
    /// lists, with a compatible type. The result's column names come from the first SELECT only, so
    /// the aliases written in the ASN branch are the names the property mapping sees.
    /// </summary>
    internal class SnTransactionReportConfig : EntityConfig<SnTransactionReport>
    {
			/// <summary>
			/// Branch differences that matter when editing. The allocation branch is the only one
			/// that fills MAINCHINE_NO, from RES_WIP_SCHE through WIP_RESOURCE_ID. Cost_Center_ID
			/// is read from the detail row only in the ASN and shipping branches; the other four
			/// select null. The two INV_PROCESS branches return empty strings for SAP_VOUCHER and
			/// Un_Posting_Sap_Voucher, and look up TRANS_TRANSACTION from the inventory transaction
			/// instead of the header. Those two branches also have no filter on the transaction
			/// name. The adjustment branch reads the serial from T0.NO and joins labels on that
			/// column.
			/// </summary>
			protected override void ConfigMeta()
			{
				// In each branch, CROSS APPLY with TOP 1 keeps at most one INV_TRAN row per SN
				// row. The row is filtered by a literal transaction type and by bill id and detail
				// id; the shipping branch matches the header NO against BILL_NO instead. An SN row
				// with no matching transaction is dropped. PACK_LABEL and PACK_LABEL_SN are left
				// joins on serial plus INV_ORG_ID, and WMS_Sluggish_Stock hangs off PACK_LABEL_SN,
				// so their columns can be null. In the first four branches, NULL NOT LIKE is not
				// true, so headers without a named TRANS_TRANSACTION row are excluded too.
				var sql = @"(SELECT T5.Onhand_State,T3.ID
                                    ,T3.ID Inv_Transaction_Id,T3.TRANSACTION_DATE,T3.BILL_NO,T3.BILL_DTL_NO,T3.ORDER_TYPE,T3.Task_No,T3.PROJECT_NO,T3.ORDER_NO
                                    ,T8.NAME Transaction_Name,T8.RFC_PROCESS_NAME,T1.SAP_VOUCHER,T4.PACKAGE_NO,T0.SN,T3.ITEM_ID,'' MAINCHINE_NO,T0.QTY
                                    ,T4.Volume_No,T4.VOLUME_NO_SORTIE,T4.Color_Master_Batch,T4.Lot,T4.Product_Batch,T4.LOT_ATT07,T4.Remark
                                    ,T6.Sluggish_Reason_Id
                                    ,T1.Cost_Center_ID,T0.INV_ORG_ID,T3.Transaction_Type,T6.Sluggish_Date,T6.Sluggish_Days,T6.Price_Sale,T7.NAME UPDATE_NAME,T1.Un_Posting_Sap_Voucher,T3.SUPPLIER_ID,T3.Po_No,T3.CUSTOMER_ID,T3.FROM_WAREHOUSE_ID,T3.TO_WAREHOUSE_ID
                                    ,[T9].NAME From_Location_Name,[T9].CODE From_Location_CODE,[T10].NAME TO_Location_Name,[T10].CODE TO_Location_CODE
                                    FROM ASN_SN T0 
                                    INNER JOIN ASN_DTL T1 ON T0.ASN_DETAIL_ID=T1.ID AND T1.IS_PHANTOM=0
                                    INNER JOIN ASN T2 ON T0.ASN_ID = T2.ID AND T2.ASN_STATE=10 AND T2.IS_PHANTOM=0
                                    CROSS APPLY (
                                        SELECT TOP 1 *
                                        FROM INV_TRAN(nolock) T3
                                        WHERE  T0.ASN_ID=T3.BILL_ID AND T0.ASN_DETAIL_ID = T3.BILL_DTL_ID AND T3.TRANSACTION_TYPE IN(2,50)
                                    ) T3
                                    LEFT JOIN PACK_LABEL T4 ON T0.SN=T4.NO AND T4.IS_PHANTOM=0 AND T0.INV_ORG_ID=T4.INV_ORG_ID
                                    LEFT JOIN PACK_LABEL_SN T5 ON T0.SN=T5.SN AND T5.IS_PHANTOM=0 AND T0.INV_ORG_ID=T5.INV_ORG_ID
                                    LEFT JOIN WMS_Sluggish_Stock T6 ON T5.ID=T6.PACKING_LABEL_SN_ID AND T6.IS_PHANTOM=0
                                    LEFT JOIN RES_EMP T7 ON T0.UPDATE_BY=T7.ID
                                    LEFT JOIN TRANS_TRANSACTION T8 ON T2.TRANSACTION_ID = T8.ID 
                                    LEFT OUTER JOIN [WH_LOCATION] AS [T9] ON [T3].[FROM_LOCATION_ID] = [T9].[ID]
                                    LEFT OUTER JOIN [WH_LOCATION] AS [T10] ON [T3].[TO_LOCATION_ID] = [T10].[ID]
                                    WHERE  T0.IS_PHANTOM=0 AND T8.NAME NOT LIKE '%冲销%'
                            UNION ALL

                             SELECT T5.Onhand_State,T3.ID
                                    ,T3.ID Inv_Transaction_Id,T3.TRANSACTION_DATE,T3.BILL_NO,T3.BILL_DTL_NO,T3.ORDER_TYPE,T3.Task_No,T3.PROJECT_NO,T3.ORDER_NO
                                    ,T8.NAME Transaction_Name,T8.RFC_PROCESS_NAME,T1.SAP_VOUCHER,T4.PACKAGE_NO,T0.SN,T3.ITEM_ID,'' MAINCHINE_NO,T0.QTY
                                    ,T4.Volume_No,T4.VOLUME_NO_SORTIE,T4.Color_Master_Batch,T4.Lot,T4.Product_Batch,T4.LOT_ATT07,T4.Remark
                                    ,T6.Sluggish_Reason_Id
                                    ,T1.Cost_Center_ID,T0.INV_ORG_ID,T3.Transaction_Type,T6.Sluggish_Date,T6.Sluggish_Days,T6.Price_Sale,T7.NAME UPDATE_NAME,T1.Un_Posting_Sap_Voucher,T3.SUPPLIER_ID,T3.Po_No,T3.CUSTOMER_ID,T3.FROM_WAREHOUSE_ID,T3.TO_WAREHOUSE_ID
                                    ,[T9].NAME From_Location_Name,[T9].CODE From_Location_CODE,[T10].NAME TO_Location_Name,[T10].CODE TO_Location_CODE
                                    FROM SHIPPING_ORDER_SN(nolock) T0 
                                    INNER JOIN SHIPPING_ORDER_DTL(nolock) T1 ON T0.SHIPPING_ORDER_DETAIL_ID=T1.ID AND T1.IS_PHANTOM=0
                                    INNER JOIN SHIPPING_ORDER(nolock) T2 ON T0.SHIPPING_ORDER_ID = T2.ID AND T2.Order_State in(70,80) AND T2.IS_PHANTOM=0
                                    CROSS APPLY (
                                        SELECT TOP 1 *
                                        FROM INV_TRAN(nolock) T3
                                        WHERE  T3.TRANSACTION_TYPE=60 AND T2.NO=T3.BILL_NO AND T1.ID = T3.BILL_DTL_ID
                                    ) T3
									LEFT JOIN PACK_LABEL T4 ON T0.SN=T4.NO AND T4.IS_PHANTOM=0 AND T0.INV_ORG_ID=T4.INV_ORG_ID
									LEFT JOIN PACK_LABEL_SN T5 ON T0.SN=T5.SN AND T5.IS_PHANTOM=0 AND T0.INV_ORG_ID=T5.INV_ORG_ID
									LEFT JOIN WMS_Sluggish_Stock T6 ON T5.ID=T6.PACKING_LABEL_SN_ID AND T6.IS_PHANTOM=0
                                    LEFT JOIN RES_EMP T7 ON T0.UPDATE_BY=T7.ID
									LEFT JOIN TRANS_TRANSACTION T8 ON T2.TRANSACTION_ID = T8.ID 
                                    LEFT OUTER JOIN [WH_LOCATION] AS [T9] ON [T3].[FROM_LOCATION_ID] = [T9].[ID]
                                    LEFT OUTER JOIN [WH_LOCATION] AS [T10] ON [T3].[TO_LOCATION_ID] = [T10].[ID]
									WHERE T0.IS_PHANTOM=0 AND T8.NAME NOT LIKE '%冲销%'

                                    UNION ALL

							SELECT T5.Onhand_State,T3.ID
                                    ,T3.ID Inv_Transaction_Id,T3.TRANSACTION_DATE,T3.BILL_NO,T3.BILL_DTL_NO,T3.ORDER_TYPE,T3.Task_No,T3.PROJECT_NO,T3.ORDER_NO
                                    ,T8.NAME Transaction_Name,T8.RFC_PROCESS_NAME,T1.SAP_VOUCHER,T4.PACKAGE_NO,T0.SN,T3.ITEM_ID,T11.CODE MAINCHINE_NO,T0.QTY
                                    ,T4.Volume_No,T4.VOLUME_NO_SORTIE,T4.Color_Master_Batch,T4.Lot,T4.Product_Batch,T4.LOT_ATT07,T4.Remark
                                    ,T6.Sluggish_Reason_Id
                                    ,null Cost_Center_ID,T0.INV_ORG_ID,T3.Transaction_Type,T6.Sluggish_Date,T6.Sluggish_Days,T6.Price_Sale,T7.NAME UPDATE_NAME,T1.Un_Posting_Sap_Voucher,T3.SUPPLIER_ID,T3.Po_No,T3.CUSTOMER_ID,T3.FROM_WAREHOUSE_ID,T3.TO_WAREHOUSE_ID
                                    ,[T9].NAME From_Location_Name,[T9].CODE From_Location_CODE,[T10].NAME TO_Location_Name,[T10].CODE TO_Location_CODE
                                    FROM INV_ALLOCATE_SN T0 
                                    INNER JOIN INV_ALLOCATE_DTL T1 ON T0.INVENTORY_ALLOCATE_DETAIL_ID=T1.ID AND T1.IS_PHANTOM=0
                                    INNER JOIN INV_ALLOCATE T2 ON T0.INVENTORY_ALLOCATE_ID = T2.ID AND T2.ALLOCATE_STATE in(6,7,8)
                                    CROSS APPLY (
                                        SELECT TOP 1 *
                                        FROM INV_TRAN(nolock) T3
                                        WHERE  T3.TRANSACTION_TYPE =75 AND T0.INVENTORY_ALLOCATE_ID=T3.BILL_ID AND T0.INVENTORY_ALLOCATE_DETAIL_ID = T3.BILL_DTL_ID 
                                    ) T3
									LEFT JOIN PACK_LABEL T4 ON T0.SN=T4.NO AND T4.IS_PHANTOM=0 AND T0.INV_ORG_ID=T4.INV_ORG_ID
									LEFT JOIN PACK_LABEL_SN T5 ON T0.SN=T5.SN AND T5.IS_PHANTOM=0 AND T0.INV_ORG_ID=T5.INV_ORG_ID
									LEFT JOIN WMS_Sluggish_Stock T6 ON T5.ID=T6.PACKING_LABEL_SN_ID AND T6.IS_PHANTOM=0
                                    LEFT JOIN RES_EMP T7 ON T0.UPDATE_BY=T7.ID
									LEFT JOIN TRANS_TRANSACTION T8 ON T2.TRANSACTION_ID = T8.ID
                                    LEFT OUTER JOIN [WH_LOCATION] AS [T9] ON [T3].[FROM_LOCATION_ID] = [T9].[ID]
                                    LEFT OUTER JOIN [WH_LOCATION] AS [T10] ON [T3].[TO_LOCATION_ID] = [T10].[ID] 
                                    LEFT JOIN RES_WIP_SCHE AS T11 ON T0.WIP_RESOURCE_ID = T11.ID
									WHERE T0.IS_PHANTOM=0 AND T8.NAME NOT LIKE '%冲销%'

                                UNION ALL

							SELECT T5.Onhand_State,T3.ID
                                    ,T3.ID Inv_Transaction_Id,T3.TRANSACTION_DATE,T3.BILL_NO,T3.BILL_DTL_NO,T3.ORDER_TYPE,T3.Task_No,T3.PROJECT_NO,T3.ORDER_NO
                                    ,T8.NAME Transaction_Name,T8.RFC_PROCESS_NAME,T1.SAP_VOUCHER,T4.PACKAGE_NO,T0.NO SN,T3.ITEM_ID,'' MAINCHINE_NO,T0.QTY
                                    ,T4.Volume_No,T4.VOLUME_NO_SORTIE,T4.Color_Master_Batch,T4.Lot,T4.Product_Batch,T4.LOT_ATT07,T4.Remark
                                    ,T6.Sluggish_Reason_Id
                                    ,null Cost_Center_ID,T0.INV_ORG_ID,T3.Transaction_Type,T6.Sluggish_Date,T6.Sluggish_Days,T6.Price_Sale,T7.NAME UPDATE_NAME,T1.Un_Posting_Sap_Voucher,T3.SUPPLIER_ID,T3.Po_No,T3.CUSTOMER_ID,T3.FROM_WAREHOUSE_ID,T3.TO_WAREHOUSE_ID
                                    ,[T9].NAME From_Location_Name,[T9].CODE From_Location_CODE,[T10].NAME TO_Location_Name,[T10].CODE TO_Location_CODE
                                    FROM INV_ONHAND_ADJUST_SN T0
                                    INNER JOIN INV_ONHAND_ADJUST_DTL T1 ON T0.ONHAND_ADJUST_DETAIL_ID=T1.ID AND T1.IS_PHANTOM=0
                                    INNER JOIN INV_ONHAND_ADJUST T2 ON T0.ONHAND_ADJUST_ID = T2.ID AND T2.Order_Type=221 AND T2.State=20
                                    CROSS APPLY (
                                        SELECT TOP 1 *
                                        FROM INV_TRAN(nolock) T3
                                        WHERE  T3.TRANSACTION_TYPE =40 AND T0.ONHAND_ADJUST_ID=T3.BILL_ID AND T0.ONHAND_ADJUST_DETAIL_ID = T3.BILL_DTL_ID
                                    ) T3
                                    LEFT JOIN PACK_LABEL T4 ON T0.NO=T4.NO AND T4.IS_PHANTOM=0 AND T0.INV_ORG_ID=T4.INV_ORG_ID
                                    LEFT JOIN PACK_LABEL_SN T5 ON T0.NO=T5.SN AND T5.IS_PHANTOM=0 AND T0.INV_ORG_ID=T5.INV_ORG_ID
                                    LEFT JOIN WMS_Sluggish_Stock T6 ON T5.ID=T6.PACKING_LABEL_SN_ID AND T6.IS_PHANTOM=0
                                    LEFT JOIN RES_EMP T7 ON T0.UPDATE_BY=T7.ID
                                    LEFT JOIN TRANS_TRANSACTION T8 ON T2.TRANSACTION_ID = T8.ID
                                    LEFT OUTER JOIN [WH_LOCATION] AS [T9] ON [T3].[FROM_LOCATION_ID] = [T9].[ID]
                                    LEFT OUTER JOIN [WH_LOCATION] AS [T10] ON [T3].[TO_LOCATION_ID] = [T10].[ID] 
                                    WHERE T0.IS_PHANTOM=0 AND T8.NAME NOT LIKE '%冲销%'

                            UNION ALL

							SELECT T5.Onhand_State,T3.ID
                                    ,T3.ID Inv_Transaction_Id,T3.TRANSACTION_DATE,T3.BILL_NO,T3.BILL_DTL_NO,T3.ORDER_TYPE,T3.Task_No,T3.PROJECT_NO,T3.ORDER_NO
                                    ,T8.NAME Transaction_Name,T8.RFC_PROCESS_NAME,'' SAP_VOUCHER,T4.PACKAGE_NO,T0.SN,T3.ITEM_ID,'' MAINCHINE_NO,T0.QTY
                                    ,T4.Volume_No,T4.VOLUME_NO_SORTIE,T4.Color_Master_Batch,T4.Lot,T4.Product_Batch,T4.LOT_ATT07,T4.Remark
                                    ,T6.Sluggish_Reason_Id
                                    ,null Cost_Center_ID,T0.INV_ORG_ID,T3.Transaction_Type,T6.Sluggish_Date,T6.Sluggish_Days,T6.Price_Sale,T7.NAME UPDATE_NAME,'' Un_Posting_Sap_Voucher,T3.SUPPLIER_ID,T3.Po_No,T3.CUSTOMER_ID,T3.FROM_WAREHOUSE_ID,T3.TO_WAREHOUSE_ID
                                    ,[T9].NAME From_Location_Name,[T9].CODE From_Location_CODE,[T10].NAME TO_Location_Name,[T10].CODE TO_Location_CODE
                                    FROM INV_INPUT_SN T0
                                    INNER JOIN INV_INPUT_DTL T1 ON T0.INPUT_DETAIL_ID=T1.ID AND T1.IS_PHANTOM=0
                                    INNER JOIN INV_PROCESS T2 ON T0.INVENTORY_PROCESS_ID = T2.ID AND T2.PROCESS_STATE=4
                                    CROSS APPLY (
                                        SELECT TOP 1 *
                                        FROM INV_TRAN(nolock) T3
                                        WHERE  T3.TRANSACTION_TYPE =114 AND T0.INVENTORY_PROCESS_ID=T3.BILL_ID AND T0.INPUT_DETAIL_ID = T3.BILL_DTL_ID
                                    ) T3
                                    LEFT JOIN PACK_LABEL T4 ON T0.SN=T4.NO AND T4.IS_PHANTOM=0 AND T0.INV_ORG_ID=T4.INV_ORG_ID
                                    LEFT JOIN PACK_LABEL_SN T5 ON T0.SN=T5.SN AND T5.IS_PHANTOM=0 AND T0.INV_ORG_ID=T5.INV_ORG_ID
                                    LEFT JOIN WMS_Sluggish_Stock T6 ON T5.ID=T6.PACKING_LABEL_SN_ID AND T6.IS_PHANTOM=0
                                    LEFT JOIN RES_EMP T7 ON T0.UPDATE_BY=T7.ID
                                    LEFT JOIN TRANS_TRANSACTION T8 ON T3.TRANSACTION_ID = T8.ID
                                    LEFT OUTER JOIN [WH_LOCATION] AS [T9] ON [T3].[FROM_LOCATION_ID] = [T9].[ID]
                                    LEFT OUTER JOIN [WH_LOCATION] AS [T10] ON [T3].[TO_LOCATION_ID] = [T10].[ID] 
                                    WHERE T0.IS_PHANTOM=0

                            UNION ALL

							SELECT T5.Onhand_State,T3.ID
                                    ,T3.ID Inv_Transaction_Id,T3.TRANSACTION_DATE,T3.BILL_NO,T3.BILL_DTL_NO,T3.ORDER_TYPE,T3.Task_No,T3.PROJECT_NO,T3.ORDER_NO
                                    ,T8.NAME Transaction_Name,T8.RFC_PROCESS_NAME,'' SAP_VOUCHER,T4.PACKAGE_NO,T0.SN,T3.ITEM_ID,'' MAINCHINE_NO,T0.QTY
                                    ,T4.Volume_No,T4.VOLUME_NO_SORTIE,T4.Color_Master_Batch,T4.Lot,T4.Product_Batch,T4.LOT_ATT07,T4.Remark
                                    ,T6.Sluggish_Reason_Id
                                    ,null Cost_Center_ID,T0.INV_ORG_ID,T3.Transaction_Type,T6.Sluggish_Date,T6.Sluggish_Days,T6.Price_Sale,T7.NAME UPDATE_NAME,'' Un_Posting_Sap_Voucher,T3.SUPPLIER_ID,T3.Po_No,T3.CUSTOMER_ID,T3.FROM_WAREHOUSE_ID,T3.TO_WAREHOUSE_ID
                                    ,[T9].NAME From_Location_Name,[T9].CODE From_Location_CODE,[T10].NAME TO_Location_Name,[T10].CODE TO_Location_CODE
                                    FROM INV_OUTPUT_SN T0
                                    INNER JOIN INV_OUTPUT_DTL T1 ON T0.OUTPUT_DETAIL_ID=T1.ID AND T1.IS_PHANTOM=0
                                    INNER JOIN INV_PROCESS T2 ON T0.INVENTORY_PROCESS_ID = T2.ID AND T2.PROCESS_STATE=4
                                    CROSS APPLY (
                                        SELECT TOP 1 *
                                        FROM INV_TRAN(nolock) T3
                                        WHERE  T3.TRANSACTION_TYPE =115 AND T0.INVENTORY_PROCESS_ID=T3.BILL_ID AND T0.OUTPUT_DETAIL_ID = T3.BILL_DTL_ID
                                    ) T3
                                    LEFT JOIN PACK_LABEL T4 ON T0.SN=T4.NO AND T4.IS_PHANTOM=0 AND T0.INV_ORG_ID=T4.INV_ORG_ID
                                    LEFT JOIN PACK_LABEL_SN T5 ON T0.SN=T5.SN AND T5.IS_PHANTOM=0 AND T0.INV_ORG_ID=T5.INV_ORG_ID
                                    LEFT JOIN WMS_Sluggish_Stock T6 ON T5.ID=T6.PACKING_LABEL_SN_ID AND T6.IS_PHANTOM=0
                                    LEFT JOIN RES_EMP T7 ON T0.UPDATE_BY=T7.ID
                                    LEFT JOIN TRANS_TRANSACTION T8 ON T3.TRANSACTION_ID = T8.ID
                                    LEFT OUTER JOIN [WH_LOCATION] AS [T9] ON [T3].[FROM_LOCATION_ID] = [T9].[ID]
                                    LEFT OUTER JOIN [WH_LOCATION] AS [T10] ON [T3].[TO_LOCATION_ID] = [T10].[ID] 
                                    WHERE T0.IS_PHANTOM=0


                            )";
				// MapView takes the parenthesised union as the entity's source, and
				// MapAllProperties maps the registered properties onto it. The DontMapColumn calls
				// that follow remove properties from that mapping. Select-list aliases such as
				// Transaction_Name, UPDATE_NAME and From_Location_Name line up with the properties
				// TransactionName, UpdateName and FromLocationName. T3.ID is selected as ID, so a
				// row's Id is the matched inventory transaction's id, not the SN row's own id.
				Meta.MapView(sql).MapAllProperties();

				// SaleOrderCode has no column in any of the six SELECT lists, so it is kept out of
				// the mapping. ProjectNo carries T3.PROJECT_NO under the same label.
				Meta.Property(SaleOrderCodeProperty).DontMapColumn();
				// CustomerName has no source column either. The customer name that does reach the
				// report is CustomerName2, a view property read through CUSTOMER_ID from the
				// matched transaction.
				Meta.Property(CustomerNameProperty).DontMapColumn();
				// Branch is left out because none of the branches returns a column for it, so rows
				// read from the union do not fill it.
				Meta.Property(BranchProperty).DontMapColumn();
				// BranchDesc is excluded for the same reason as Branch: no SELECT list produces
				// it.
				Meta.Property(BranchDescProperty).DontMapColumn();
				// DeliveryPartyDesc is excluded as well. It shares its label with CustomerName2,
				// but only CustomerName2 is backed by data, through the Customer reference.
				Meta.Property(DeliveryPartyDescProperty).DontMapColumn();
			}
    }
	}
}
