/*
 * Handling status of a grass-silk exception, 0 to 3; New, Finished and InspectionDeal alias
 * Pending, Processed and Processing.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.QMS.QualityExceptions.GrassSilks
{
    /// <summary>
    /// 草丝异常单状态
    /// </summary>
    [Label("处理状态")]
    public enum GrassSilkStatus
    {
        [Label("待处理")]
        Pending,//待处理
        [Label("处理中")]
        Processing,//处理中
        [Label("已处理")]
        Processed,//已处理
        [Label("作废")]
        Cancel,//作废
        New = Pending, Finished = Processed, InspectionDeal = Processing,
    }
}
