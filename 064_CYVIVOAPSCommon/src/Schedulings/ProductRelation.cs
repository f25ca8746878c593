using CYVIVO.ObjectModel;

namespace CYVIVO.APS.Common.Schedulings
{
    /// <summary>
    /// 制程工艺单关系
    /// </summary>
    public enum ProductRelation
    {
        /// <summary>
        /// Labels match the names; values 0 and 1 are explicit.
        /// </summary>
        [Label("ES")]
        ES = 0,

        [Label("SS")]
        SS = 1,

        FS = ES
    }
}
