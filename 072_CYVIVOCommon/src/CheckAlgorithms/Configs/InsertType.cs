namespace CYVIVO.Common.CheckAlgorithms.Configs
{
    using CYVIVO.ObjectModel;

    /// <summary>
    ///   校验位的插入方式：Position 从编码末尾（Front）或开头（Back）数起。
    /// </summary>
    public enum InsertType
    {
        /// <summary>
        ///   从末尾数起。
        /// </summary>
        [Label("从后往前")] Front = 0,
        /// <summary>
        ///   从开头数起。
        /// </summary>
        [Label("从前往后")] Back = 1
    }
}
