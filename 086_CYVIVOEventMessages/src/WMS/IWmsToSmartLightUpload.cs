/*
 * Declares light-control uploads. Each call takes a bill number, a location code, a light code and
 * an integer LED state, and returns an OABaseReturn result.
 */
using CYVIVO.Core.Interfases.Datas;
using CYVIVO.Services;

namespace CYVIVO.EventMessages.WMS
{
    [Service(FallbackType = typeof(DefaultWmsToSmartLightUpload))]
    public interface IWmsToSmartLightUpload
    {
        /// <summary>
        /// 亮灯
        /// </summary>
        OABaseReturn UpFinAllocate(string  billNo,string locCode, string lightCode,int ledState);
        OABaseReturn UpLampPonit(string billNo, string  locCode, string lightCode, int ledState);

    }
}
