using System.Collections.Generic;
using CYVIVO.Core.Interfases.Datas;
using CYVIVO.Services;

namespace CYVIVO.EventMessages.MES
{
    /// <summary>
    /// Callers resolve this contract through the service attribute; when no other implementation is
    /// registered, DefaultUpLoadInterfaseOA is used instead.
    /// </summary>
    [Service(FallbackType = typeof(DefaultUpLoadInterfaseOA))]
    public interface IUpLoadInterfaseOA
    {
       OABaseReturn UpInspectionResults(string oaId, string inspectState);
       /// <summary>
       /// Most uploads take only a bill id of type double, so the implementation loads the bill
       /// itself before sending it.
       /// </summary>
       OABaseReturn UpProductionNote(double id);
       OABaseReturn UpIQCBill(double id);
       OABaseReturn UpMaintainRecord(double id);
       OABaseReturn UpAdhesiveBacking(string orderNo, decimal bjPass, decimal bjUnPass);
       OABaseReturn UpSparePartStore(double id);
       OABaseReturn UpSparePartApp(double id);
       OABaseReturn UpEquipChange(double id);
       /// <summary>
       /// Several scheduling rows are passed together, so one call returns one result for the whole
       /// list.
       /// </summary>
       OABaseReturn UpDissipationQty(List<UpSchedulingData> schedulingDatas);
       OABaseReturn UpFixedAssetsApply(double id);
       OABaseReturn UpEquipMove(double id);
       OABaseReturn UpScheduleReleaseFactoryDate(List<UpSchedulingData> schedulingDatas);
       OABaseReturn UpScheduleReleaseShopDate(List<UpSchedulingData> schedulingDatas);
       OABaseReturn CreateSampleStoreToWmSoft(List<double> id);
       OABaseReturn CreateSampleStoreOutToWmSoft(List<double> id);//样品出库
       /// <summary>
       /// Each id list is sent as a single batch, with one result for the batch.
       /// </summary>
       OABaseReturn CreateSampleAllocateToWmSoft(List<double> id);//样品调拨
    }
}
