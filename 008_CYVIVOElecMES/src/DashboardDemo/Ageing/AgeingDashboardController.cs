/*
 * Loads four demo ageing tables from an uploaded workbook and reads them back as dashboard
 * results. ImportAgeingDashboard replaces each table with rows from a named sheet inside one MES
 * transaction. The two read methods return nothing useful until it has run. GetEquipAccountInfo
 * joins stored equipment rows to live EquipAccount records by Code. GetCardSnInfo turns an
 * equipment Id into its Code and uses it to select that equipment's card-slot summary and rows.
 */
using System.Linq;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Data;
using System.Text;

using CYVIVO.Domain;
using CYVIVO.Core;
using CYVIVO.CSM.Customers;
using CYVIVO.Elec.Core.Common;
using CYVIVO.Elec.MES.Wip.AgeingManages;

namespace CYVIVO.Elec.MES.DashboardDemo.Ageing
{
    /// <summary>
    /// 老化模块DashBoard控制器
    /// </summary>
    public class AgeingDashboardController : DomainController
    {
        /// <summary>
        /// 导入
        /// </summary>
        /// <param name="excelData"></param>
        public virtual void ImportAgeingDashboard(byte[] excelData)
        {
            // All deletes and saves share one transaction scope. Complete is reached only after
            // all four sheets are written, so an exception part way through never reaches it.
            using (CYVIVO.Data.Transaction.SingleTransactionScope t = CYVIVO.Data.DbAccesserFactory.TransactionScope("MES", System.Data.IsolationLevel.Unspecified))
            {
                System.Data.DataTable dataTable = null;

                //设备信息统计
                dataTable = DataUtils.GetDataTableFromBytes("设备信息统计", excelData);
                // The table is emptied before saving, so each import replaces the data instead of
                // adding to it. The sheet is read first, so a failed read happens before this
                // delete.
                DB.Delete<DemoEquipAccountTotalInfo>().Execute();
                // Only row index 1 is saved and row 0 is skipped, so this table holds at most one
                // record. A sheet with one or no rows leaves it empty.
                if (dataTable.Rows.Count > 1)
                {
                    DemoEquipAccountTotalInfo find = new DemoEquipAccountTotalInfo();
                    DataUtils.AutoMappingDataRow(dataTable.Rows[1], find);
                    RepositoryFactory.Save(find);
                }

                //设备信息
                dataTable = DataUtils.GetDataTableFromBytes("设备信息", excelData);
                DB.Delete<DemoEquipAccountInfo>().Execute();
                // Row 0 is skipped here and in the two card sheets below, so a sheet of 5 rows
                // gives 4 saved records.
                for (int i = 1; i < dataTable.Rows.Count; i++)
                {
                    DemoEquipAccountInfo find = new DemoEquipAccountInfo();
                    DataUtils.AutoMappingDataRow(dataTable.Rows[i], find);
                    RepositoryFactory.Save(find);
                }

                //卡位信息统计
                dataTable = DataUtils.GetDataTableFromBytes("卡位信息统计", excelData);
                DB.Delete<DemoCardSnTotalInfo>().Execute();
                for (int i = 1; i < dataTable.Rows.Count; i++)
                {
                    DemoCardSnTotalInfo find = new DemoCardSnTotalInfo();
                    DataUtils.AutoMappingDataRow(dataTable.Rows[i], find);
                    RepositoryFactory.Save(find);
                }

                //卡位信息
                dataTable = DataUtils.GetDataTableFromBytes("卡位信息", excelData);
                DB.Delete<DemoCardSnInfo>().Execute();
                for (int i = 1; i < dataTable.Rows.Count; i++)
                {
                    DemoCardSnInfo find = new DemoCardSnInfo();
                    DataUtils.AutoMappingDataRow(dataTable.Rows[i], find);
                    RepositoryFactory.Save(find);
                }

                t.Complete();
            }
        }

        /// <summary>
        /// 获取统计信息
        /// </summary>
        /// <param name="queryInfo"></param>
        /// <returns></returns>
        public virtual EquipAccountTotalInfo GetEquipAccountInfo(EquipAccountQueryInfo queryInfo)
        {
            EquipAccountTotalInfo qc = new EquipAccountTotalInfo();

            // Only the first totals record is used. With none stored, an empty result returns
            // before EquipAccounts is assigned.
            DemoEquipAccountTotalInfo find = Query<DemoEquipAccountTotalInfo>().FirstOrDefault();
            if (find == null)
                return qc;

            DataUtils.AutoMapping(find, qc);

            qc.EquipAccounts = new List<EquipAccountInfo>();

            EntityList<DemoEquipAccountInfo> entityList = Query<DemoEquipAccountInfo>().ToList();

            foreach (var item in entityList)
            {
                EquipAccountInfo equip = new EquipAccountInfo();
                DataUtils.AutoMapping(item, equip);

                // Each stored row runs its own EquipAccount query. A Code with no match keeps
                // whatever AutoMapping copied from the stored row.
                var equipAccount = Query<CYVIVO.EMS.Equipments.Accounts.EquipAccount>().Where(p => p.Code == equip.Code).FirstOrDefault();

                if (equipAccount != null)
                {
                    var byteArray = equipAccount.GetPhoto();

                    if (byteArray != null)
                        equip.Picture = Encoding.Default.GetString(byteArray);

                    equip.EquipAccountId = equipAccount.Id;
                }

                // The counter restarts for each equipment. Requested names A, B and C give A=内容1,
                // B=内容2 and C=内容3 on every equipment. Only the names are used, and a null
                // Parameters throws here.
                int count = 0;
                foreach (var parameterItem in queryInfo.Parameters)
                {
                    count++;
                    equip.Parameters.Add(new EquipParameterInfo
                    {
                        Name = parameterItem.Name,
                        Content = string.Concat("内容", count.ToString())
                    });
                }

                qc.EquipAccounts.Add(equip);
            }
            return qc;
        }


        /// <summary>
        /// 获取统计信息
        /// </summary>
        /// <param name="equipId"></param>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public virtual CardSnTotalInfo GetCardSnInfo(double equipId, List<EquipParameterInfo> parameters)
        {
            CardSnTotalInfo qc = new CardSnTotalInfo();
            // equipId is matched against the live account Id. If there is no account, or no card
            // totals for its Code, an empty result returns before CardSns is assigned.
            var eAccount = Query<CYVIVO.EMS.Equipments.Accounts.EquipAccount>().Where(p => p.Id == equipId).FirstOrDefault();

            if (eAccount == null)
                return qc;

            DemoCardSnTotalInfo find = Query<DemoCardSnTotalInfo>().Where(p => p.Code == eAccount.Code).FirstOrDefault();
            if (find == null)
                return qc;

            DataUtils.AutoMapping(find, qc);

            // Card-slot rows are tied to the equipment only by Code, so every stored row with that
            // code is listed.
            EntityList<DemoCardSnInfo> entityList = Query<DemoCardSnInfo>()
                .Where(p => p.Code == eAccount.Code)
                .ToList();

            qc.CardSns = new List<CardSnInfo>();

            foreach (var item in entityList)
            {
                CardSnInfo cardSn = new CardSnInfo();
                DataUtils.AutoMapping(item, cardSn);
                // Uses the same placeholder scheme as above, restarting at 内容1 for each card slot.
                int count = 0;
                foreach (var parameterItem in parameters)
                {
                    count++;
                    cardSn.Parameters.Add(new EquipParameterInfo
                    {
                        Name = parameterItem.Name,
                        Content = string.Concat("内容", count.ToString())
                    });
                }

                qc.CardSns.Add(cardSn);
            }
            return qc;
        }
    }
}
