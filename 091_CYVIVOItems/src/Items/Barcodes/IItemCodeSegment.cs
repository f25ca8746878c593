namespace CYVIVO.Items.Items.Barcodes
{
    /// <summary>
    /// 提供物料编码作为编号编码段的实体
    /// </summary>
    public interface IItemCodeSegment
    {
        /// <summary>
        /// 物料编码
        /// </summary>
        string GetItemCodeSegment();
    }
}
