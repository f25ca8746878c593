using CYVIVO.ObjectModel;

namespace CYVIVO.Packages.Packings.Enums
{
    /// <summary>
    /// 自动包装方式
    /// </summary>
    public enum AutoDoPackingMode
    {
        /// <summary>
        /// 手动包装：满箱后由人工打包上一层
        /// </summary>
        [Label("手动包装")]
        Manual = 0,
        /// <summary>
        /// 物料批量自动包装：下一层满箱后自动逐层打包
        /// </summary>
        [Label("物料批量自动包装")]
        ItemAutoPackingUp = 1,
    }

    /// <summary>
    /// 包装扫描方式
    /// </summary>
    public enum ScanMode
    {
        /// <summary>
        /// 扫内层（产品或内包装）
        /// </summary>
        [Label("扫内层")]
        Inner = 0,
        /// <summary>
        /// 扫外层（外包装号）
        /// </summary>
        [Label("扫外层")]
        Outer = 1,
    }
}
