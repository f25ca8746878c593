namespace CYVIVO.DataTrace.Business.ProductAllowPass.Models
{
    using CYVIVO.ObjectModel;

    /// <summary>
    /// 法规审核结果.
    /// RD20240304工序/物料管控-放行.
    /// </summary>
    public enum PolicyAuditResultType
    {
        /// <summary>
        /// 符合.
        /// </summary>
        [Label("符合欧盟法规要求，准许放行")]
        Pass = 0,

        /// <summary>
        /// 不符合.
        /// </summary>
        [Label("不符合欧盟法规要求，不予以放行")]
        Fail = 1,
    }
}
