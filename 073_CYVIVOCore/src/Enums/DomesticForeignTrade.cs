using CYVIVO.ObjectModel;

namespace CYVIVO.Core.Enums
{
    /// <summary>
    /// 内外贸类型
    /// </summary>
    public enum DomesticForeignTrade
    {
        /// <summary>
        /// 内贸
        /// </summary>
        [Label("内贸")]
        Domestic = 0,
        /// <summary>
        /// 外贸
        /// </summary>
        [Label("外贸")]
        Foreign = 1,
        // 调用方使用的值
        InternalTrade = Domestic,
    }
}
