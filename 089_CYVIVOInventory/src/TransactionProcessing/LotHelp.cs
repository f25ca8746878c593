using System;

namespace CYVIVO.Inventory.TransactionProcessing
{
    /// <summary>
    /// 交易采集数据中的批次号（一至三段）
    /// </summary>
    [Serializable]
    public class LotHelp
    {
        /// <summary>批次号</summary>
        public string LotCode1 { get; set; }

        /// <summary>批次号第二段</summary>
        public string LotCode2 { get; set; }

        /// <summary>批次号第三段</summary>
        public string LotCode3 { get; set; }
    }
}
