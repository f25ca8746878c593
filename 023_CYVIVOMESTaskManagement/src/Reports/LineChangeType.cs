using CYVIVO.ObjectModel;

namespace CYVIVO.MES.TaskManagement.Reports
{
    /// <summary>
    /// 换线类型
    /// </summary>
    public enum LineChangeType
    {
        /// <summary>
        /// 换单
        /// </summary>
        [Label("换单")]
        ChangeWorkOrder = 1,

        /// <summary>
        /// 换型+换单
        /// </summary>
        [Label("换型+换单")]
        ChangeModelAndWorkOrder = 2,

        // 调用方的别名：036 的换型默认为换型+换单
        LineChange = ChangeModelAndWorkOrder,
        // 030 的产线换型默认也为换型+换单
        产线换型 = ChangeModelAndWorkOrder
    }
}
