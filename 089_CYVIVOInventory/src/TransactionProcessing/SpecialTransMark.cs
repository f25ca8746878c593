/*
 * Lists the special marks a transaction can carry, used by InvTransaction and InvTransactionData.
 * Each value is numbered explicitly, so reordering the members keeps the stored numbers. Only
 * Normal through SmallBoxReceipt carry a display label.
 */
using System;
using CYVIVO.ObjectModel;

namespace CYVIVO.Inventory.TransactionProcessing
{
    /// <summary>
    /// 交易特殊标记（上传ERP时区分处理）
    /// </summary>
    public enum SpecialTransMark
    {
        [Label("正常")]
        Normal = 0,

        [Label("FR正常")]
        FRNormal = 1,

        [Label("FR补单")]
        FRMakeUp = 2,

        [Label("不上传物料")]
        UnUploadItem = 3,

        [Label("小箱收货")]
        SmallBoxReceipt = 4,
        // 调用方使用的值
        Confirmed = 5,
        CsiBagNew = 6,
        CsiBagUpdate = 7,
        CsiTtpUpdate = 8,
        Generic = 9,
        MergeWo = 10,
        MergeWoOverAssign = 11,
        NoSpecialBusiness = 12,
        Over = 13,
        OverAssign = 14,
        OverMergeWo = 15,
        OverShipment = 16,
        WorkOrder = 17,
    }
}
