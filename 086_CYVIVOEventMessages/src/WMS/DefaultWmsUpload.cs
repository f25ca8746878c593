/*
 * Answers each weighbridge upload call with a new default WeighbridgeBaseReturn; the ids, delete
 * flag and number are not read, so a null ids list is also accepted.
 */
using System.Collections.Generic;
using CYVIVO.Core.Interfases.Datas;

namespace CYVIVO.EventMessages.WMS
{
    internal class DefaultWmsUpload : IWmsUpload
    {
        public WeighbridgeBaseReturn UpArrivalPlan(List<double> ids, int isDelete)
        {
            return new WeighbridgeBaseReturn();
        }

        public WeighbridgeBaseReturn UpDeliveryPlan(List<double> ids, int isDelete)
        {
            return new WeighbridgeBaseReturn();
        }

        public WeighbridgeBaseReturn UpRelease(string curNo)
        {
            return new WeighbridgeBaseReturn();
        }
    }
}
