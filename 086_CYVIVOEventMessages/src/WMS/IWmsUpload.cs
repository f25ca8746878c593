/*
 * Declares weighbridge uploads. Arrival and delivery plans are sent by id list with an integer
 * delete flag, and a release is sent by one number string. Each returns WeighbridgeBaseReturn.
 */
using CYVIVO.Core.Interfases.Datas;
using CYVIVO.Services;
using System.Collections.Generic;

namespace CYVIVO.EventMessages.WMS
{
    [Service(FallbackType = typeof(DefaultWmsUpload))]
    public interface IWmsUpload
    {


         WeighbridgeBaseReturn UpArrivalPlan(List<double> ids, int isDelete);

         WeighbridgeBaseReturn UpDeliveryPlan(List<double> ids, int isDelete);
         WeighbridgeBaseReturn UpRelease(string curNo);





    }
}
