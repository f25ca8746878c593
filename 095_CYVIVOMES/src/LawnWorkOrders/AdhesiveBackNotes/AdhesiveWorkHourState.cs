/*
 * Two-state work-hour status for adhesive backing notes, with unsubmitted at 0 as the default.
 */
using CYVIVO.ObjectModel;


namespace CYVIVO.MES.LawnWorkOrders.AdhesiveBackNotes
{
    /// <summary>
    /// 工时状态
    /// </summary>
    public enum AdhesiveWorkHourState
    {
        [Label("待提交")]
        ToBeSumbit = 0,
        [Label("已提交")]
        Submitted = 1,
    }

}
