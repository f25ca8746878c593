using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Statistics.Sluggish
{
    /// <summary>
    /// 呆滞等级：最大库龄对照呆滞分级库龄1、库龄2
    /// </summary>
    public enum SluggishLevel
    {
        /// <summary>
        /// 一级呆滞：库龄达到呆滞分级库龄1
        /// </summary>
        [Label("一级呆滞")]
        Level1 = 1,
        /// <summary>
        /// 二级呆滞：库龄达到呆滞分级库龄2
        /// </summary>
        [Label("二级呆滞")]
        Level2 = 2
    }
}
