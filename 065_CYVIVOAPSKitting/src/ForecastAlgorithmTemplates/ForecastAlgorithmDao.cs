/*
 * Replaces every stored forecast relation with a new set inside one transaction, then regenerates
 * the forecast report from what was saved.
 */
using CYVIVO.APS.Kitting.Forecasts;
using CYVIVO.APS.Kitting.ForecastReports;
using CYVIVO.Core.Common.Controllers;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;

namespace CYVIVO.APS.Kitting.ForecastAlgorithmTemplates
{
    /// <summary>
    /// 预测冲销算法模板数据访问接口
    /// </summary>
    public class ForecastAlgorithmDao : CYVIVO.Core.Common.Dao.CompositeDao
    {
        public virtual void SaveAssignResult(EntityList<ForecastRelation> relations)
        {
            using (var trans = DbAccesserFactory.TransactionScope(ApsCoreEntityDataProvider.ConnectionStringName)) 
            {
                DB.Delete<ForecastRelation>().Execute();

                CommonController con = AppRuntime.Service.Resolve<CommonController>();
                con.BatchInsertSave(relations, true);

                // Reached only when the unfiltered delete and the batch insert both finish without
                // throwing; the report call after the block runs once the scope has closed,
                // outside the transaction.
                trans.Complete();
            }
            AppRuntime.Service.Resolve<ForecastReportController>().GenerateReport();
        }
    }
}
