namespace CYVIVO.DataTrace.Business.ProductAllowPass.Models
{
    using CYVIVO.ObjectModel;

    /// <summary>
    /// 质量审核结果.
    /// RD20240304工序/物料管控-放行.
    /// </summary>
    public enum QualityAuditResultType
    {
        /// <summary>
        /// 符合.
        /// </summary>
        [Label("符合放行要求，准许放行")]
        Pass = 0,

        /// <summary>
        /// 不符合.
        /// </summary>
        [Label("不符合放行要求，不予以放行")]
        Fail = 1,
    }
}
