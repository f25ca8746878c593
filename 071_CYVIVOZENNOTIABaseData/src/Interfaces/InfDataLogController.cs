/*
 * Records SCADA interface calls: the single method builds a log entity from the call details and
 * persists it through RF before handing it back.
 */
using CYVIVO.Domain;
using CYVIVO.ZENNOTIA.BaseData.Enums;
using System;

namespace CYVIVO.ZENNOTIA.BaseData.Interfaces
{
    /// <summary>
    /// SCADA接口日志
    /// </summary>
    public class InfDataLogController : DomainController
    {
        /// <summary>
        /// 新建并保存一条SCADA接口日志，返回已保存的日志，调用方随后补写响应、结束时间与结果再保存
        /// </summary>
        public virtual ScadaInfDataLog SaveScadaInfDataLog(InfType infType, string requestContent, DateTime beginDate, CallDirection callDirection,
            CallResult callResult, string apiUrl, int qty, string remark = null)
        {
            // Type and direction go through the constructor; the other fields are set by the
            // initializer after the constructor runs, so they replace any values it set.
            var log = new ScadaInfDataLog(infType, callDirection)
            {
                BeginDate = beginDate,
                CallResult = callResult,
                RequestContent = requestContent,
                ApiUrl = apiUrl,
                Qty = qty,
                Remark = remark
            };
            // The log is persisted before the method returns.
            RF.Save(log);
            return log;
        }
    }
}
