namespace CYVIVO.EventMessages.WMS.Inv
{
    /// <summary>
    /// 库存移动服务
    /// </summary>
    public interface IInvMove
    {
        /// <summary>
        /// 移库是否同一ERP仓库
        /// </summary>
        bool GetInvMoveIsSameErp();
    }
}
