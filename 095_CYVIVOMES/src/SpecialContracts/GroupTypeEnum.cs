using CYVIVO.ObjectModel;

namespace CYVIVO.MES.SpecialContracts
{
    /// <summary>
    /// 特殊合同明细分类
    /// </summary>
    public enum GroupTypeEnum
    {
        /// <summary>
        /// 合同要素1
        /// </summary>
        [Label("合同要素1")]
        One = 1,

        /// <summary>
        /// 合同要素2
        /// </summary>
        [Label("合同要素2")]
        Two = 2,
    }
}
