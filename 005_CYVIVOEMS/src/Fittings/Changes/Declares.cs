using CYVIVO.EMS.Equipments.Units;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.EMS.Fittings.Changes
{
    /// <summary>
    /// 【自定义】来源单据类型
    /// </summary>
    public enum ChangeFrom
    {
        /// <summary>
        /// [自定义]点检作业
        /// </summary>
        [Label("点检")]
        Check = 1,
        /// <summary>
        /// [自定义]保养作业
        /// </summary>
        [Label("保养")]
        Maintain = 2,
        /// <summary>
        /// [自定义]维修作业
        /// </summary>
        [Label("维修")]
        Repair = 3,
        /// <summary>
        /// [自定义]配件更换
        /// </summary>
        [Label("配件更换")]
        Change = 4,
        /// <summary>
        /// [自定义]配件拆卸
        /// </summary>
        [Label("配件拆卸")]
        Disassemble = 5,
    }

    /// <summary>
    /// [自定义]受控类别
    /// </summary>
    public enum ControlType
    {
        /// <summary>
        /// [自定义]控制
        /// </summary>
        [Label("控制")]
        Control = 1,
        /// <summary>
        /// [自定义]不控制
        /// </summary>
        [Label("不控制")]
        NoControl = 2,
    }

    /// <summary>
    /// [自定义]配件拆卸单状态
    /// </summary>
    public enum FittingChangeBillState
    {
        /// <summary>
        /// [自定义]未提交
        /// </summary> 
        [Label("未提交")]
        NotSubmitted = 0,
        /// <summary>
        /// [自定义]已提交
        /// </summary>
        [Label("已提交")]
        Submitted = 1,
    }
}
