namespace CYVIVO.EventMessages.ProductPanelQtys
{
    /// <summary>
    /// 产品拼板数
    /// </summary>
    public interface IProductPanelQty
    {
        /// <summary>
        /// 获取产品的拼板数
        /// </summary>
        int GetPanelQty(double productId);
    }
}
