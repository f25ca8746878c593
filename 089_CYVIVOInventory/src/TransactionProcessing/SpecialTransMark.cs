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
    }
}
