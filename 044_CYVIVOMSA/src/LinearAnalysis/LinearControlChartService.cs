/*
 * Lets the linear-analysis module, as a subclass of MsaControlChartService, look up a bill and its
 * value rows by bill id through the two DAOs.
 */
using CYVIVO.Domain;
using CYVIVO.MSA.ControlCharts;

namespace CYVIVO.MSA.LinearAnalysis
{
    public class LinearControlChartService : MsaControlChartService
    {
        private readonly LinearAnalysisBillDao _linearAnalysisBillDao;
        private readonly LinearAnalysisBillValueDao _linearAnalysisBillValueDao;

        public LinearControlChartService(LinearAnalysisBillDao linearAnalysisBillDao,
            LinearAnalysisBillValueDao linearAnalysisBillValueDao)
        {
            _linearAnalysisBillDao = linearAnalysisBillDao;
            _linearAnalysisBillValueDao = linearAnalysisBillValueDao;
        }

        /// <summary>
        /// 根据单据Id，获取观测值
        /// </summary>
        /// <param name="billId"></param>
        /// <returns></returns>
        public virtual EntityList<LinearAnalysisBillValue> GetValues(double billId)
        {
            // Filters only by bill id, so reference rows (InspectIndex 0) and observed rows are
            // returned together.
            var values = _linearAnalysisBillValueDao.FindMany(c => c.LinearAnalysisBillId == billId);
            return values;
        }

        /// <summary>
        /// 根据单据Id，获取单据
        /// </summary>
        /// <param name="billId"></param>
        /// <returns></returns>
        public virtual LinearAnalysisBill GetBill(double billId)
        {
            // Returns the DAO's result as it is, with no check for a missing bill.
            var values = _linearAnalysisBillDao.GetById(billId);
            return values;
        }
    }
}
