/*
 * Saves one MRP run result for its project type in a single transaction. It first reads the ids of
 * every existing assignment report for that project type. When the result's deleteReplenish flag
 * is set, it removes the production and purchase advices and the report rows built from those
 * reports. It then saves the new report and batch-inserts its demands, demand details, supplies,
 * relations and advices through the resolved CommonController. The scope is completed only after
 * every insert has returned.
 */
using System;
using System.Linq;
using CYVIVO.Services;
using CYVIVO.Domain;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Core.Common.Dao;
using CYVIVO.Core.Common.Controllers;
using CYVIVO.APS.Kitting.MrpAssignReports;
using CYVIVO.APS.Kitting.ProductAdvices;
using CYVIVO.APS.Kitting.PurchaseAdvices;

namespace CYVIVO.APS.Kitting.AlgorithmTemplates
{
    /// <summary>
    /// 算法数据访问对象
    /// </summary>
    public class MrpAlgorithmDao : CompositeDao
    {
        
        /// <summary>
        /// 保存计算结果
        /// </summary>
        /// <param name="mrpResult"></param>
        public virtual void SaveAssignResult(MrpResult mrpResult)
        {
            //如果要删除上次结果数据，删除所有来自采购建议，工单建议的结果数据
            var listReportIds = DB.Query<MrpAssignReport>().Where(p=> p.ProjectType == mrpResult.ProjectType).Select(p => p.Id).ToList<double>().ToList();

            // The report ids above are read before this scope opens. Every delete and insert below
            // runs inside it, and ts.Complete is the last step.
            using (var ts = DbAccesserFactory.TransactionScope(ApsCoreEntityDataProvider.ConnectionStringName, System.Data.IsolationLevel.Unspecified))
            { 

                if (mrpResult.deleteReplenish)
                {
                    // The two advice deletes run whenever deleteReplenish is set, even when
                    // listReportIds is empty. Besides a matching report id, each delete also
                    // requires the result's ProjectType.
                    DB.Delete<ProductAdvice>().Where(p => listReportIds.Contains(p.ReportId) && p.ProjectType == mrpResult.ProjectType).Execute();

                    DB.Delete<PurchaseAdvice>().Where(p => listReportIds.Contains(p.ReportId) && p.ProjectType == mrpResult.ProjectType).Execute();

                    // Without any earlier report there are no child rows to remove, so the five
                    // id-filtered deletes are skipped.
                    if (listReportIds.Count > 0)
                    {
                        // Rows that reference a report are deleted first: relations, then
                        // supplies, then demand details, then demands. The reports themselves are
                        // deleted last.
                        DB.Delete<MrpSupplyDemandRelation>()
                           .Where(a => listReportIds.Contains(a.MrpAssignReportId))
                           .Execute();

                        DB.Delete<MrpAssignSupply>()
                            .Where(p => listReportIds.Contains(p.MrpAssignReportId))
                            .Execute();

                        DB.Delete<MrpAssignDemandDetail>()
                            .Where(p => listReportIds.Contains(p.MrpAssignReportId))
                            .Execute();

                        DB.Delete<MrpAssignDemand>()
                            .Where(p => listReportIds.Contains(p.MrpAssignReportId))
                           .Execute();

                        DB.Delete<MrpAssignReport>()
                           .Where(p => listReportIds.Contains(p.Id))
                           .Execute();
                    }
                }

                // The new report is saved through the repository before the batch inserts of its
                // child lists.
                RepositoryFactory.Save(mrpResult.AssignReport);


                var dao = AppRuntime.Service.Resolve<CommonController>();
                // The lists are inserted in a fixed order: demands, demand details, supplies,
                // supply-demand relations, production advices, then purchase advices.
                dao.BatchInsertSave<MrpAssignDemand>(mrpResult.AssignDemandList, false);
                dao.BatchInsertSave<MrpAssignDemandDetail>(mrpResult.AssignDemandDetailList, false);
                dao.BatchInsertSave<MrpAssignSupply>(mrpResult.AssignSupplyList, false);

                dao.BatchInsertSave<MrpSupplyDemandRelation>(mrpResult.SupplyDemandRelationList, false);

                dao.BatchInsertSave<ProductAdvice>(mrpResult.ProductAdviceList, false);
                dao.BatchInsertSave<PurchaseAdvice>(mrpResult.PurchaseAdviceList, false);

                // This is reached only if every delete, save and batch insert above returned
                // without throwing.
                ts.Complete();
            }
        }
    }
}
