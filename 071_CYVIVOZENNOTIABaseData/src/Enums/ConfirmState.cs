using CYVIVO.ObjectModel;

namespace CYVIVO.ZENNOTIA.BaseData.Enums
{
    /// <summary>
    /// 确认状态
    /// </summary>
    public enum ConfirmState
    {
        /// <summary>
        /// An unset ConfirmState reads as ToBeConfirmed.
        /// </summary>
        [Label("待确认")]
        ToBeConfirmed,

        [Label("已确认")]
        Confirmed,
    }
}
