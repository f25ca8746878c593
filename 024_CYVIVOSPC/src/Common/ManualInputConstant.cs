/*
 * Holds fixed text keys for manually entered sampling data; they are static readonly rather than
 * const, so callers read the values at run time.
 */
namespace CYVIVO.SPC.Common
{
    public static class ManualInputConstant
    {
        public static readonly string  InputTime = "抽样时间" ;
        public static readonly string  SamplVal = "样本值" ;
        public static readonly string FailQty = "不合格数";
        public static readonly string SamplQty = "样本数";
        public static readonly string DefectQty = "缺陷数";
        public static readonly string Sample = "样本";
        public static readonly string State = "状态";
    }
}
