using CYVIVO.ObjectModel;

namespace CYVIVO.Common.NumberRules
{
    /// <summary>
    ///   编码规则类型。
    /// </summary>
    public enum RuleType
    {
        /// <summary>
        ///   条码规则。
        /// </summary>
        [Label("条码规则")] Barcode = 0,
        /// <summary>
        ///   单据编码规则。
        /// </summary>
        [Label("单据编码规则")] Form = 1,
        /// <summary>
        ///   国际编码规则。
        /// </summary>
        [Label("国际编码规则")] International = 2,
        /// <summary>
        ///   按年格式编码规则。
        /// </summary>
        [Label("按年格式编码规则")] EveryFormatYear = 3,
        /// <summary>
        ///   分布式编码规则。
        /// </summary>
        [Label("分布式编码规则")] Distributed = 4,
        /// <summary>
        ///   包装箱编码规则。
        /// </summary>
        [Label("包装箱编码规则")] PackageBox = 5
    }
}
