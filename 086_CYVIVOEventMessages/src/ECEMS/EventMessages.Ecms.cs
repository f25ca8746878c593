/*
 * Declares the ECEMS collector-data query IInstrumentGather and its Service fallback
 * DefaultInstrumentGather, which ignores the code and both time strings.
 */
using CYVIVO.Services;
using CYVIVO.EventMessages.ECEMS.Datas;

namespace CYVIVO.EventMessages.ECEMS
{
    [Service(FallbackType = typeof(DefaultInstrumentGather))]
    public interface IInstrumentGather
    {
        /// <summary>
        /// 获取ecems 4.0 采集器数据电,汽,水
        /// </summary>
        /// <param name="code"></param>
        /// <param name="stratDt"></param>
        /// <param name="endDt"></param>
        /// <returns></returns>
        EcemsBaseReturn GetEcemsGather(string code, string stratDt, string endDt);
    }

    public class DefaultInstrumentGather : IInstrumentGather
    {
        public EcemsBaseReturn GetEcemsGather(string code, string stratDt, string endDt)
        {
            // The new result has success false, a null message and an empty data list, so callers
            // looping over data see no readings.
            return new EcemsBaseReturn();
        }
    }
}
