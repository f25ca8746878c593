/*
 * Lists shipping orders or ASNs whose INV_ORG_ID equals AppRuntime.InvOrg and that have no row of
 * the same number in SYS_UL_TRANS_LOG. It composes raw SQL from the criteria, runs it against the
 * WMS database and copies each result row into a new BillUnUploadLogView. The criteria's BillType
 * picks the base table. The date range and the bill number each add a condition only when they are
 * set.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.Instances;
using CYVIVO.Items;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Packages;
using CYVIVO.Services;
using CYVIVO.Warehouses;
using System;
using System.Data;

namespace CYVIVO.WMS.UnUploadLogs
{
    public class BillUnUploadLogViewController : DomainController
    {
        public virtual EntityList<BillUnUploadLogView> GetPage(BillUnUploadLogViewCriteria criteria)
        {
            string sql;
            // ShippingOrder selects SHIPPING_ORDER; every other BillType value falls through to
            // the ASN query.
            if (criteria.BillType == BillType.ShippingOrder)
            {
                // The LEFT JOIN with B.ID IS NULL keeps only orders that have no upload log row of
                // the same number. InvOrg is written into the text here, so this query takes no
                // parameter.
                sql = $@"
                SELECT A.ID,A.NO,A.UPDATE_DATE FROM SHIPPING_ORDER A
                LEFT JOIN SYS_UL_TRANS_LOG B
                ON A.NO = B.BILL_NO  
                WHERE A.IS_PHANTOM = '0' AND A.ORDER_STATE = 80 AND A.INV_ORG_ID = {AppRuntime.InvOrg} AND B.ID IS NULL ";
            }
            else
            {
                // The ASN version of the same search, which also excludes two transaction codes.
                // Because C.CODE <> is not true for a NULL code, ASNs with no matching transaction
                // are dropped as well.
                sql = @"
                SELECT A.ID,A.NO,A.UPDATE_DATE FROM ASN A
                LEFT JOIN SYS_UL_TRANS_LOG B
                ON A.NO = B.BILL_NO 
                LEFT JOIN TRANS_TRANSACTION C
                ON A.Transaction_Id = C.ID
                WHERE A.IS_PHANTOM = '0' AND A.ASN_STATE = 10 AND A.INV_ORG_ID = :InvOrg AND C.CODE <> 'TLYY03_SYS' AND C.CODE <> '库存初始化'
                AND B.ID IS NULL";
            }

            if (criteria.Range.BeginValue != null)
            {
                var BeginValue = (DateTime)criteria.Range.BeginValue;
                // Builds an Oracle TO_DATE literal from the value formatted to the second, so the
                // bound compares both date and time.
                var beginValueStr = $"TO_DATE('{BeginValue:yyyy-MM-dd HH:mm:ss}', 'YYYY-MM-DD HH24:MI:SS')";
                sql = $@"{sql} AND A.UPDATE_DATE >={beginValueStr}";
            }

            if (criteria.Range.EndValue != null)
            {
                var endValue = (DateTime)criteria.Range.EndValue;
                var endValueStr = $"TO_DATE('{endValue:yyyy-MM-dd HH:mm:ss}', 'YYYY-MM-DD HH24:MI:SS')";
                sql = $"{sql} AND A.UPDATE_DATE <={endValueStr}";
            }

            if (criteria.BillNo.IsNotEmpty())
            {
                // Single quotes are doubled so the bill number stays inside the quoted LIKE
                // pattern, which matches it anywhere within NO.
                var billNo = criteria.BillNo.Replace("'", "''");
                sql = $"{sql} AND A.NO LIKE '%{billNo}%'";
            }
            var dba = DbAccesserFactory.Create("WMS");
            // Only the ASN query names :InvOrg.
            var dthead = criteria.BillType == BillType.ShippingOrder ? dba.ExecuteDataTable(sql, CommandType.Text)
                : dba.ExecuteDataTable(sql, CommandType.Text, dba.ParameterFactory.CreateParameter(":InvOrg", AppRuntime.InvOrg));

            var result = new EntityList<BillUnUploadLogView>();

            foreach (DataRow row in dthead.Rows)
            {
                var resEntity = new BillUnUploadLogView();
                resEntity.BillID = Convert.ToInt32(row["ID"]);
                resEntity.BillNo = row["NO"].ToString();
                resEntity.BillDate = Convert.ToDateTime(row["UPDATE_DATE"]);
                result.Add(resEntity);
            }

            return result;
        }

    }
}
