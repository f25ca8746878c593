using CYVIVO.LES;
using CYVIVO.ObjectModel;
using CYVIVO.Resources;

namespace CYVIVO.WMS.INV.Count
{
    /// <summary>
    /// 账户时间类型
    /// </summary>
    public enum AccountDateType
    {
        /// <summary>
        /// 今天
        /// </summary>
        [Label("今天")]
        Today = 0,

        /// <summary>
        /// 昨天
        /// </summary>
        [Label("昨天")]
        Yesterday = 10,

        /// <summary>
        /// 最近两天
        /// </summary>
        [Label("最近两天")]
        Last2Day = 20,

        /// <summary>
        /// 最近三天
        /// </summary>
        [Label("最近三天")]
        Last3Day = 30,

        /// <summary>
        /// 本周
        /// </summary>
        [Label("本周")]
        ThisWeek = 40,


        /// <summary>
        /// 上周
        /// </summary>
        [Label("上周")]
        LastWeek = 50,

        /// <summary>
        /// 本月
        /// </summary>
        [Label("本月")]
        ThisMonth = 60,

        /// <summary>
        /// 自定义时间
        /// </summary>
        [Label("自定义")]
        UserDefined = 70,


    }
}
