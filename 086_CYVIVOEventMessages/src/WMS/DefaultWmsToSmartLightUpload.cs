/*
 * Answers both smart-light upload calls with a fresh default OABaseReturn and does not read the
 * bill, location, light code or LED state.
 */
using CYVIVO.Core.Interfases.Datas;


namespace CYVIVO.EventMessages.WMS
{
    internal class DefaultWmsToSmartLightUpload : IWmsToSmartLightUpload
    {

        public OABaseReturn UpFinAllocate(string billNo, string locCode, string lightCode, int ledState)
        {
            return new OABaseReturn();
        }

        public OABaseReturn UpLampPonit(string billNo, string locCode , string lightCode, int ledState)
        {
            return new OABaseReturn();
        }
    }
}
