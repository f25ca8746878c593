/*
 * Fills each record's PurchaseQty from inventory transfer transactions before audit. One query
 * reads INV_TRAN joined to LOT for all records at once, filtered by transfer type, the current
 * inventory organization, and each record's item and batch. The matching QTY values are then
 * summed in memory per record.
 */
using CYVIVO.Data;
using CYVIVO.Domain;
using System;
using System.Linq;
using System.Text;

namespace CYVIVO.MES.FailProcess
{
    public class FailProcessRecordController : DomainController
    {
        /// <summary>
        /// Changes the given records in place and returns the same list; an empty list returns a
        /// new empty list without opening a database connection.
        /// </summary>
        public virtual EntityList<FailProcessRecord> PreAudit(EntityList<FailProcessRecord> entities)
        {
            if (!entities.Any()) return new EntityList<FailProcessRecord>();
            System.Data.DataTable dt = new System.Data.DataTable();
            //查询信息
            using (IDbAccesser access = DbAccesserFactory.Create("MES"))
            {
                StringBuilder queryStr = new StringBuilder();
                string strWhere = string.Empty;
                // Builds one parenthesised item-and-batch condition per record, joined by OR, so
                // two records give (A) OR (B); single quotes in the batch are doubled so the text
                // stays inside the SQL literal.
                for (int i = 0; i < entities.Count; i++)
                {
                    var entity = entities[i];
                    strWhere += $@"
                    (T0.ITEM_ID = {entity.ItemId} 
	                AND T1.LOT_ATT04 = '{entity.ProductBatch?.Replace("'", "''")}') ";
                    if (i < entities.Count - 1)
                        strWhere += "OR";
                }
                queryStr.Append($@"SELECT
	                T0.ITEM_ID ITEM_ID,
	                T1.LOT_ATT04 PRODUCT_BATCH,
	                T0.TRANSACTION_TYPE TRANSACTION_TYPE,
	                T0.ORDER_TYPE ORDER_TYPE,
	                T0.QTY
                FROM
	                INV_TRAN T0 
                LEFT JOIN LOT T1 ON T0.LOT_ID = T1.ID AND T1.IS_PHANTOM = '0'
                WHERE
	                T0.IS_PHANTOM = '0'
                    AND T0.TRANSACTION_TYPE = {(int)InternalBillTransactionType.IVTransfer} 
                    AND T0.ORDER_TYPE = {(int)InvOrderType.IVTransfer}
                    AND T0.INV_ORG_ID={AppRuntime.InvOrg}
                    AND ({strWhere})");

                dt = access.ExecuteDataTable(queryStr.ToString());
            }

            // Each record scans every returned row and adds QTY wherever both the item id and the
            // batch text match, so records sharing an item and batch get the same total, and a
            // record with no match gets 0.
            foreach (var entity in entities)
            {
                decimal qty = 0;
                foreach (System.Data.DataRow dr in dt.Rows)
                {
                    if (entity.ItemId == double.Parse(dr["ITEM_ID"].ToString()) &&
                        entity.ProductBatch == dr["PRODUCT_BATCH"].ToString())
                    {
                        qty += decimal.Parse(dr["QTY"].ToString());
                    }
                }
                entity.PurchaseQty = qty;
            }

            //返回信息
            return entities;
        }
    }
}
