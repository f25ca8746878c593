namespace CYVIVO.APS.Scheduling.TargetProjects.Enums
{
    using ObjectModel;

    /// <summary>
    /// 是否连续生产
    /// </summary>
    public enum ContinueProduce
    {
        /// <summary>
        /// 0 and 1 mark whether production is continuous.
        /// </summary>
        [Label("不连续生产")]
        NotContinuous = 0,

        [Label("连续生产")]
        IsContinuous = 1,

        HasCnProduce = IsContinuous,
        NoCnProduce = NotContinuous,
    }

    /// <summary>
    /// 连续生产参数
    /// </summary>
    public enum ContinueParam
    {
        /// <summary>
        /// 副资源
        /// </summary>
        [Label("副资源")]
        SubResource = 0,

        /// <summary>
        /// 物料
        /// </summary>
        [Label("物料")]
        Item = 10,

        /// <summary>
        /// 客户
        /// </summary>
        [Label("客户")]
        Customer = 20,

        /// <summary>
        /// 机型
        /// </summary>
        [Label("机型")]
        Model = 30,

        /// <summary>
        /// 物料扩展属性
        /// </summary>
        [Label("物料扩展属性")]
        ItemExtProp = 40,
        [Label("产品族")]
        产品族 = 41,
        [Label("机台")]
        机台 = 42,
        [Label("模式")]
        模式 = 43,
        客户 = Customer,
        料号 = Item,
    }
}
