using CYVIVO.ObjectModel;

namespace CYVIVO.Items
{
    /// <summary>
    /// 物料类型（同义的名称取相同的值）
    /// </summary>
    public enum ItemType
    {
        /// <summary>
        /// 成品
        /// </summary>
        [Label("成品")]
        Product = 0,
        /// <summary>
        /// 半成品
        /// </summary>
        [Label("半成品")]
        Semi = 1,
        SemiProduct = 1,
        /// <summary>
        /// 原材料
        /// </summary>
        [Label("原材料")]
        RawMaterial = 2,
        Material = 2,
        Material_RawMaterial = 2,
        /// <summary>
        /// 成品及半成品
        /// </summary>
        [Label("成品及半成品")]
        ProductAndSemi = 3,
        /// <summary>
        /// PCB板
        /// </summary>
        [Label("PCB")]
        PCB = 4,
        /// <summary>
        /// 虚拟件
        /// </summary>
        [Label("虚拟件")]
        Virtual = 5,
        /// <summary>
        /// 按订单装配件
        /// </summary>
        [Label("ATO")]
        Ato = 6,
        /// <summary>
        /// 实物
        /// </summary>
        [Label("实物")]
        Physical = 7,
        /// <summary>
        /// 产品组件
        /// </summary>
        [Label("产品组件")]
        ProductAssemblyAlias = 8,
        /// <summary>
        /// 商品（外购直接销售）
        /// </summary>
        [Label("商品")]
        商品 = 9,
        // 调用方使用的值
        Code = 10,
    }
}
