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

        /// <summary>
        /// 充电装盒入库：按序列号变更库位
        /// </summary>
        void SubmitChargeReelIdData(System.Collections.Generic.List<CYVIVO.EventMessages.WMS.Data.SparePartRIDMoveModelBase> models);

        /// <summary>
        /// 备件拆装移动：按 ReelID 移动提交
        /// </summary>
        void SubmitSparePartsReedIdData(System.Collections.Generic.List<CYVIVO.EventMessages.WMS.Data.SparePartRIDMoveModelBase> models, bool isAutoUnBind);
    }
}
