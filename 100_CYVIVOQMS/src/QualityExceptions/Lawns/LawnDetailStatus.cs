/*
 * Handling status of a lawn exception line, 0 to 4; Pending and ToProcess alias Processing (0),
 * and Completed aliases Processed (3).
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.QMS.QualityExceptions.Lawns
{
    /// <summary>
    /// 草坪异常单行状态
    /// </summary>
    [Label("处理状态")]
    public enum LawnDetailStatus
    {
        [Label("待处理")]
        Processing,//待处理
        [Label("待放卷")]
        Releasing,//待放卷
        [Label("待复判")]
        Reviewing,//待复判
        [Label("已处理")]
        Processed,//已处理
        [Label("作废")]
        Cancel,//作废
        Pending = Processing, Completed = Processed, ToProcess = Processing,

    }
}
