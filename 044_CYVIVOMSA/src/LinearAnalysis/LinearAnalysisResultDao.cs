/*
 * Provides storage for linear analysis results, which hold chart information as a JSON string.
 * AddLinearAnalysisResult saves a new result but does not link it to any bill, so the caller must
 * set the bill's ResultId. GetLinearAnalysisResult finds a result through that link, and
 * UpdateLinearAnalysisResult overwrites the JSON in place.
 */
using CYVIVO.Core.Common.Dao;
using CYVIVO.Domain;
using CYVIVO.Core.Common.Service;
using System.Linq;
using CYVIVO.Common;

namespace CYVIVO.MSA.LinearAnalysis
{
    /// <summary>
    /// 通过Dao方式访问LinearAnalysisResult
    /// </summary>
    public class LinearAnalysisResultDao : BaseDao<LinearAnalysisResult>
    {
        /// <summary>
        /// 添加线性分析结果数据
        /// </summary>
        /// <param name="jsonResult">json格式的线性分析结果</param>
        /// <returns></returns>
        public LinearAnalysisResult AddLinearAnalysisResult(string jsonResult)
        {
            // Only ChartInfo is set. The other fields keep their defaults.
            var linearAnalysisResult = new LinearAnalysisResult
            {
                ChartInfo = jsonResult
            };
            Save(linearAnalysisResult);
            return linearAnalysisResult;
        }

        /// <summary>
        /// 根据单据Id获取线性分析结果数据
        /// </summary>
        /// <param name="billId">线性分析单据Id</param>
        /// <returns>检验分析结果，没有结果为空</returns>
        public LinearAnalysisResult GetLinearAnalysisResult(double billId)
        {
            // The join matches the result to the bill through the bill's ResultId. A bill with a
            // null ResultId or an unknown billId gives no row, so the method returns null.
            var query = Query()
                .Join<LinearAnalysisBill>((rst, bill) => rst.Id == bill.ResultId)
                .Where<LinearAnalysisBill>((rst, bill) => bill.Id == billId);

            return query.FirstOrDefault();
        }

        /// <summary>
        /// 更新Chart信息
        /// </summary>
        /// <param name="id">结果主键</param>
        /// <param name="jsonResult">Json格式结果</param>
        public void UpdateLinearAnalysisResult(double id,string jsonResult)
        {
            // Only ChartInfo is written. An id that matches no row changes nothing and gives no
            // error.
            Update().Set(p => p.ChartInfo, jsonResult)
                .Where(p => p.Id == id)
                .Execute();

        }

    }
}
