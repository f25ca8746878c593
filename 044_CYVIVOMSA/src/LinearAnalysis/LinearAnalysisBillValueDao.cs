/*
 * Provides bulk deletion of the observation rows of one linear analysis bill.
 */
using CYVIVO.Core.Common.Dao;
using CYVIVO.Domain;
using CYVIVO.Core.Common.Service;
using System.Linq;
using CYVIVO.Common;

namespace CYVIVO.MSA.LinearAnalysis
{
    /// <summary>
    /// 通过Dao方式访问LinearAnalysisBillValue
    /// </summary>
    public class LinearAnalysisBillValueDao : BaseDao<LinearAnalysisBillValue>
    {
        /// <summary>
        /// 删除明细信息
        /// </summary>
        /// <param name="billId">单据id</param>
        public virtual void DeleteValues(double billId)
        {
            // A single delete statement removes every value of the bill without loading the rows.
            // An unknown billId deletes nothing.
            DB.Delete<LinearAnalysisBillValue>().Where(c => c.LinearAnalysisBillId == billId).Execute();
        }
    }
}
