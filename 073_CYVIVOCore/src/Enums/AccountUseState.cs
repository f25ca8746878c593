using CYVIVO.ObjectModel;

namespace CYVIVO.Core.Enums
{
    /// <summary>
    /// 设备台账使用状态（各模块叫法不同，同一状态的别名取同一个值）
    /// </summary>
    public enum AccountUseState
    {
        /// <summary>
        /// 闲置
        /// </summary>
        [Label("闲置")]
        Unused = 0,

        [Label("闲置")]
        闲置 = Unused,

        [Label("闲置")]
        Idle = Unused,

        /// <summary>
        /// 使用中
        /// </summary>
        [Label("使用中")]
        Use = 1,

        [Label("使用中")]
        使用中 = Use,

        [Label("使用中")]
        Using = Use,
        [Label("使用中")]
        UseingInProduction = Use,

        /// <summary>
        /// 正常
        /// </summary>
        [Label("正常")]
        Normal = 2,

        /// <summary>
        /// 待验收
        /// </summary>
        [Label("待验收")]
        Waiting = 3,

        [Label("待验收")]
        待验收 = Waiting,

        /// <summary>
        /// 验收中
        /// </summary>
        [Label("验收中")]
        Applying = 4,

        [Label("验收中")]
        验收中 = Applying,

        /// <summary>
        /// 转固
        /// </summary>
        [Label("转固")]
        转固 = 5,

        /// <summary>
        /// 改模中
        /// </summary>
        [Label("改模中")]
        WaitingForMaterialChange = 6,

        [Label("改模中")]
        改模中 = WaitingForMaterialChange,

        /// <summary>
        /// 待领用
        /// </summary>
        [Label("待领用")]
        WaitExtract = 7,

        /// <summary>
        /// 维修
        /// </summary>
        [Label("维修")]
        维修 = 8,

        /// <summary>
        /// 报废
        /// </summary>
        [Label("报废")]
        报废 = 9,
        [Label("报废")]
        Scrapped = 报废,

        /// <summary>
        /// 不可用
        /// </summary>
        [Label("不可用")]
        UnAvailable = 10,
    }
}
