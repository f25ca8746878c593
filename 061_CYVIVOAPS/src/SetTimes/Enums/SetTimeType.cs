using CYVIVO.ObjectModel;

namespace CYVIVO.APS.SetTimes.Enums
{
	/// <summary>
	/// 设置时间类型
	/// </summary>
    public enum SetTimeType
    {
        /// <summary>
        /// 副资源
        /// </summary>
        [Label("副资源")]
        SecondaryResource = 0,

        /// <summary>
        /// 模具
        /// </summary>
        [Label("模具")]
        Mould = 10,

        /// <summary>
        /// 物料
        /// </summary>
        [Label("物料")]
        Item = 20,

        /// <summary>
        /// 工艺参数分类
        /// </summary>
        [Label("工艺参数分类")]
        TechParamCategory = 30,

        /// <summary>
        /// 扩展属性
        /// </summary>
        [Label("扩展属性")]
        ItemExtProp = 40,
        ChangeItem = 41,
        ChangeOccupation = 42,
        CompletedMachine = 43,
        MatFamily = 44,
        MultipleNo = 45,
    }
}
