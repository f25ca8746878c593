using CYVIVO.ObjectModel;

namespace CYVIVO.IQC
{
    /// <summary>
    /// Where a bill came from; 0 is a bill made by hand.
    /// </summary>
    public enum SourceType
    {
        /// <summary>
        /// 手工制单
        /// </summary>
        [Label("手工制单")]
        Manual = 0,

        /// <summary>
        /// 接收
        /// </summary>
        [Label("接收")]
        Receive = 1,
    }
}
