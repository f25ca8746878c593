using CYVIVO.ObjectModel;

namespace CYVIVO.Elec.Core.Electronics
{
    /// <summary>
    /// 湿敏等级类型
    /// </summary>
    [Label("湿敏等级类型")]
    public enum HumSenGradeType
    {
        /// <summary>
        /// 1级
        /// </summary>
        [Label("1")]
        One = 1,

        /// <summary>
        /// 2级
        /// </summary>
        [Label("2")]
        Two = 2,

        /// <summary>
        /// 2a级
        /// </summary>
        [Label("2a")]
        TwoA = 3,

        /// <summary>
        /// 3级
        /// </summary>
        [Label("3")]
        Three = 4,

        /// <summary>
        /// 4级
        /// </summary>
        [Label("4")]
        Four = 5,

        /// <summary>
        /// 5级
        /// </summary>
        [Label("5")]
        Five = 6,

        /// <summary>
        /// 5a级
        /// </summary>
        [Label("5a")]
        FiveA = 7,

        /// <summary>
        /// 6级
        /// </summary>
        [Label("6")]
        Six = 8,
    }
}
