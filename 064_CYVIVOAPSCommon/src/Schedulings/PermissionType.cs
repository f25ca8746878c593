using CYVIVO.ObjectModel;

namespace CYVIVO.APS.Common.Schedulings
{
    /// <summary>
    /// 数据字段为制程工艺单显示条件
    /// </summary>
    public enum PermissionType
    {
        /// <summary>
        /// 查看
        /// 当中心岗为查看时不能操作数据
        /// </summary>
        [Label("查看")]
        View = 0,

        /// <summary>
        /// 操作
        /// 允许操作数据
        /// </summary>
        [Label("操作")]
        Edit = 10,

        /// <summary>
        /// 隐藏
        /// 不允许操作数据
        /// </summary>
        [Label("隐藏")]
        Hide = 20,

        None = Hide,
        Planning = Edit,
        HIDE = Hide,
        OPERATION = Edit,
        SELECT = View,
    }
}
