using CYVIVO.ObjectModel;

namespace CYVIVO.ZENNOTIA.BaseData.Enums
{
    /// <summary>
    /// 季节枚举
    /// </summary>
    public enum SeasonEnum
    {
        /// <summary>
        /// 夏季
        /// </summary>
        [Label("夏季")]
        Summer,

        /// <summary>
        /// 冬季
        /// </summary>
        [Label("冬季")]
        Winter
       
    }
}
