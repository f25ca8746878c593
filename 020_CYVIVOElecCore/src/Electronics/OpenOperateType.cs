using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.Elec.Core.Electronics
{
    /// <summary>
    /// 开封作业类型
    /// </summary>
    [Label("开封作业类型")]
    public enum OpenOperateType
        {
            /// <summary>
            /// 上线
            /// </summary>
            [Label("上线")]
            OnLine = 0,

            /// <summary>
            /// 搅拌
            /// </summary>
            [Label("搅拌")]
            Mix = 1,

            /// <summary>
            /// 粘度测试
            /// </summary>
            [Label("粘度测试")]
            ViscosityTest = 2,
        }
}
