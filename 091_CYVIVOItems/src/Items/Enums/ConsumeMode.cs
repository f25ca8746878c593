using CYVIVO.ObjectModel;

namespace CYVIVO.Items
{
    /// <summary>
    /// 物料消耗方式
    /// </summary>
    public enum ConsumeMode
    {
        /// <summary>
        /// 按单耗用
        /// </summary>
        [Label("耗用")]
        Consume = 0,
        /// <summary>
        /// 拉动
        /// </summary>
        [Label("拉动")]
        Pull = 1,
        /// <summary>
        /// 推式
        /// </summary>
        [Label("推式")]
        Push = 2,
        /// <summary>
        /// 按BOM倒冲
        /// </summary>
        [Label("BOM")]
        Bom = 3,
        /// <summary>
        /// 电子料
        /// </summary>
        [Label("电子料")]
        ElectronicMaterial = 4,
        /// <summary>
        /// 非电子料
        /// </summary>
        [Label("非电子料")]
        NoElectronMaterial = 5,
    }
}
