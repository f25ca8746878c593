using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Shipment.DeclaraForms.Enums
{
    /// <summary>
    /// 品牌名称
    /// 0=公司品牌，1=境外品牌
    /// </summary>
    public enum BrandType
    {
        /// <summary>
        /// 0=公司品牌
        /// </summary>
        [Label("公司品牌")]
        Companybrand,

        /// <summary>
        /// 1=境外品牌
        /// </summary>
        [Label("境外品牌")]
        Foreignbrand,
    }
}
