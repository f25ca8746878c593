/*
 * Reads and writes the history of packing labels in PACK_LABEL_LOG. The two GetPackingLabelLogs
 * overloads filter and page log rows and load view properties. GetPackingLabelLogsForSplit looks
 * up rows by their change description. InsertPackingLabelLogs copies the current PACK_LABEL rows
 * into the log with one set-based SQL statement.
 */
using CYVIVO.Data;
using CYVIVO.WMS.Common;
using System;
using System.Data;
using System.Linq;

namespace CYVIVO.WMS.Labels
{
    public class PackingLabelLogDao : CYVIVO.Core.Common.Dao.BaseDao<PackingLabelLog>
    {
        public virtual CYVIVO.Domain.EntityList<PackingLabelLog> GetPackingLabelLogs(PackingLabelLogCriteria criteria)
        {
            var q = this.Query();

            // The join makes Item columns available, so the item code and name filters below can
            // use them.
            q.LeftJoin<CYVIVO.Items.Item>((x, y) => x.ItemId == y.Id);

            // Text filters match substrings, and each filter is applied only when its criterion is
            // non-empty, so a blank criteria object returns every log row.
            if (!criteria.AsnNo.IsNullOrEmpty()) q.Where(p => p.AsnNo.Contains(criteria.AsnNo));
            if (!criteria.PackageNo.IsNullOrEmpty()) q.Where(p => p.PackageNo.Contains(criteria.PackageNo));
            if (!criteria.No.IsNullOrEmpty()) q.Where(p => p.No.Contains(criteria.No));

            if (!criteria.ItemCode.IsNullOrEmpty()) q.Where<CYVIVO.Items.Item>((x, y) => x.ItemId == y.Id && y.Code.Contains(criteria.ItemCode));
            if (!criteria.ItemName.IsNullOrEmpty()) q.Where<CYVIVO.Items.Item>((x, y) => x.ItemId == y.Id && y.Name.Contains(criteria.ItemName));
            if (!criteria.LotCode.IsNullOrEmpty()) q.Where(p => p.LotCode.Contains(criteria.LotCode));
            if (criteria.OperateType.HasValue) q.Where(p => p.OperateType == criteria.OperateType.Value);

            // Both date bounds are inclusive and independent, so either end of the range can be
            // left open.
            if (criteria.CreateDate.BeginValue.HasValue) q.Where(p => p.CreateDate >= criteria.CreateDate.BeginValue);
            if (criteria.CreateDate.EndValue.HasValue) q.Where(p => p.CreateDate <= criteria.CreateDate.EndValue);

            CYVIVO.Domain.EagerLoadOptions options = new CYVIVO.Domain.EagerLoadOptions();

            options.LoadWithViewProperty();

            // Ordering is applied before paging, so each page is a slice of the sorted result.
            q.OrderBy(criteria.OrderInfoList);

            return q.ToList(criteria.PagingInfo, options);
        }

        public virtual CYVIVO.Domain.EntityList<PackingLabelLog> GetPackingLabelLogs(double packingLabelId, string keyword, PagingInfo pagingInfo)
        {
            var q = this.Query().Where(p => p.PackingLabelId == packingLabelId);

            // The one keyword is matched as a substring against the label number, ASN number and
            // package number at once.
            if (!keyword.IsNullOrEmpty()) q.Where(p => p.No.Contains(keyword) || p.AsnNo.Contains(keyword) || p.PackageNo.Contains(keyword));

            return q.ToList(pagingInfo, new CYVIVO.Domain.EagerLoadOptions().LoadWithViewProperty());
        }

        public virtual CYVIVO.Domain.EntityList<PackingLabelLog> GetPackingLabelLogsForSplit(string no)
        {
            // This is an exact match on ChangeDesc, the text that InsertPackingLabelLogs stores
            // from its changeDesc argument.
            var q = this.Query().Where(p => p.ChangeDesc == no);

            // Null paging info returns all matching rows.
            return q.ToList(null, new CYVIVO.Domain.EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// idSql is placed verbatim as the WHERE condition on PACK_LABEL, so one log row is written
        /// for each label it selects.
        /// </summary>
        public virtual void InsertPackingLabelLogs(string idSql, OperateType operateType,string changeDesc= null)
        {
            var db = CYVIVO.Domain.ORM.RdbDataProvider.Get(CYVIVO.Domain.RepositoryFactory.Find<PackingLabelLog>()).DbSetting;

            // Each log ID comes from the sequence's NEXTVAL. SOURCE_DATA maps to LINE_NO, LOT to
            // LOT_CODE, and the label's ID to PACKING_LABEL_ID. Single quotes in changeDesc are
            // doubled to fit inside the SQL string literal.
            string sql = string.Format(@"INSERT INTO PACK_LABEL_LOG (ID,UPDATE_DATE,CREATE_DATE,ASN_NO,IS_MIX_PACKING,IS_SCRAPPED,IS_SEQUENCE,ITEM_EXT_PROP_NAME,ITEM_ID,ITEM_PACKAGE_RULE_ID,LINE_NO,LOT_CODE,NO,PACKAGE_NO,PACKED_QTY,PACKING_LABEL_ID,PACKING_TYPE_ID,QTY,INV_ORG_ID,CREATE_BY,UPDATE_BY,OPERATE_TYPE,CHANGE_DESC,Enterprise_Id,Work_Order_Id,Label_Status,IS_PRINTED,PRINT_TIMES,GENERATE_LOT_FLAG,INIT_PROJECT_NO,INIT_TASK_NO,ORDER_NO) SELECT {4},sysdate,sysdate,ASN_NO,IS_MIX_PACKING,IS_SCRAPPED,IS_SEQUENCE,ITEM_EXT_PROP_NAME,ITEM_ID,ITEM_PACKAGE_RULE_ID,SOURCE_DATA,LOT,NO,PACKAGE_NO,PACKED_QTY,ID,PACKING_TYPE_ID,QTY,INV_ORG_ID,{1},{1},{2},'{3}',Enterprise_Id,Work_Order_Id,Label_Status,IS_PRINTED,PRINT_TIMES,GENERATE_LOT_FLAG,INIT_PROJECT_NO,INIT_TASK_NO,ORDER_NO FROM PACK_LABEL WHERE ({0})"
                                                   , idSql, AppRuntime.IdentityId, (int)operateType, (changeDesc ?? "").Replace("'", "''"), "SEQ_PACK_LABEL_LOG_ID.NEXTVAL");

            DbAccesser dba = new DbAccesser(db);

            dba.ExecuteNonQuery(sql);
        }
    }
}
