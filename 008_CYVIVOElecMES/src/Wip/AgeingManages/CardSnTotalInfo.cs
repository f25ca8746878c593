using System;
using System.Collections.Generic;

namespace CYVIVO.Elec.MES.Wip.AgeingManages
{
    /// <summary>
    /// 用于获取设备卡(CardSn)的使用情况和运行状态的详细信息。
    /// </summary>
    [Serializable]
    public class CardSnTotalInfo
    {
        /// <summary>
        /// 老化炉编码
        /// </summary>
        public string Code { get; set; }
        /// <summary>
        /// 总的csn数
        /// </summary>
        public int TotalQty { get; set; }
        /// <summary>
        /// 已经过站的csn数
        /// </summary>
        public int UseQty { get; set; }
        /// <summary>
        /// 未使用csn
        /// </summary>
        public int UnusedQty { get; set; }
        /// <summary>
        /// 异常的总数量
        /// </summary>
        public int AbnormalQty { get; set; }
        /// <summary>
        /// 对应的csn集合
        /// </summary>
        public List<CardSnInfo> CardSns { get; set; }=new List<CardSnInfo>();
    }
}
