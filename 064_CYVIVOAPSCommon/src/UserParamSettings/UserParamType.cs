using CYVIVO.ObjectModel;

namespace CYVIVO.APS.Common.UserParamSettings
{
    /// <summary>
    /// 个人参数设置，参数类型
    /// </summary>
    public enum UserParamType
    {
        /// <summary>
        /// 显示范围，图形化排程中排程信息机械设备展示配置
        /// </summary>
        [Label("显示范围")]
        SHOWRANGE = 0,

        /// <summary>
        /// 图形化排程的图形设置
        /// </summary>
        [Label("图形设置")]
        SHAPESETTING = 1,

        /// <summary>
        /// 规则参数配置
        /// </summary>
        [Label("规则参数")]
        RULEPARAM = 2,

        /// <summary>
        /// 计划任务配置
        /// </summary>
       [Label("计划任务配置")]
        TASKCONFIG = 3,

        /// <summary>
        /// 菜单配置
        /// </summary>
        [Label("菜单勾选配置")]
        MENUCONFIG = 4,

        /// <summary>
        /// 高亮配置
        /// </summary>
        [Label("详细信息高亮配置")]
        HIGHLIGHT = 5,

        /// <summary>
        /// 任务高亮
        /// </summary>
        [Label("计划信息高亮配置")]
        TASKHIGHTLIGHT = 6,
        /// <summary>
        /// 高级计划显示范围
        /// </summary>
        [Label("高级计划显示范围")]
        AP_SHOWRANG = 20,

        /// <summary>
        /// 高级计划图形设置
        /// </summary>
        [Label("高级计划图形设置")]
        AP_SHAPESETTING = 21,
        /// <summary>
        /// 高级计划车间配置
        /// </summary>
        [Label("高级计划车间可见配置")]
        AP_WORKSHOPCONFIG = 23,

        /// <summary>
        /// 菜单配置
        /// </summary>
        [Label("高级计划菜单勾选配置")]
        AP_MENUCONFIG = 24,

        /// <summary>
        /// 高级计划订单甘特图配置
        /// </summary>
        [Label("高级计划订单甘特图配置")]
        AP_ORDERGANTTCONFIG = 25,

        /// <summary>
        /// WEB高级计划上下两图高度宽度配置
        /// </summary>
        [Label("WEB高级计划图形宽高配置")]
        AP_WEBWIDTHANDHEIGHT = 26,
        ResourceGroupConfig = 27,
        WebUsing = 28,
        MenuConfig = MENUCONFIG,
        ShapeSetting = SHAPESETTING,
        ShowRange = SHOWRANGE,
    }
}
