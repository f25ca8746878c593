using CYVIVO.ObjectModel;
using CYVIVO.Resources;

namespace CYVIVO.Inventory.Commom
{
    /// <summary>
    /// 物流快递公司
    /// </summary>
    public enum ExpressCompany : int
    {
        /// <summary>
        /// 物流快递一
        /// </summary>
        [Label("DHL")]
        DHL = 0,
        /// <summary>
        /// 物流快递二
        /// </summary>
        [Label("FEDEX")]
        FEDEX = 1,
        /// <summary>
        /// 物流快递三
        /// </summary>
        [Label("TNT")]
        TNT = 2,
        /// <summary>
        /// 物流快递四
        /// </summary>
        [Label("顺丰")]
        SHUNFENG = 3,
        /// <summary>
        /// 物流快递五
        /// </summary>
        [Label("DHL 小包裹")]
        DHLPACKAGE = 4,
        /// <summary>
        /// 物流快递六
        /// </summary>
        [Label("EMS")]
        EMS = 5,
        /// <summary>
        /// 物流快递七
        /// </summary>
        [Label("CDEK俄罗斯专线")]
        CDEKRUSSIA = 6,
        /// <summary>
        /// 物流快递八
        /// </summary>
        [Label("FEDEX代理")]
        FEDEXAGENT = 7,
        /// <summary>
        /// 物流快递九
        /// </summary>
        [Label("UPS代理")]
        UPSAGENT = 8,
        /// <summary>
        /// 物流快递十
        /// </summary>
        [Label("DHL代理")]
        DHLAGENT = 9,
    }
}
