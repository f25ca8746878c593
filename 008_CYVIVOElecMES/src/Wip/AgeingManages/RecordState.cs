using CYVIVO.ObjectModel;

namespace CYVIVO.Elec.MES.Wip.AgeingManages
{
    /// <summary>
    /// 试验结果
    /// </summary>
    public enum RecordState
    {
        /// <summary>
        ///合格
        /// </summary>
        [Label("合格")] 
        Qualified = 0,

        /// <summary>
        /// 不合格
        /// </summary>
        [Label("不合格")]
        UnQualified = 1,

        // 同义写法
        OK = Qualified, NG = UnQualified,
    }
}
