namespace CYVIVO.EMS.Fixtures.ApiModels
{
    /// <summary>
    /// 工装条码
    /// </summary>
    public class FixtureResult
    {
        /// <summary>
        /// 结果类型
        /// </summary>
        public int CodeType { get; set; }
        /// <summary>
        /// 工装信息模型
        /// </summary>
        public FixtureInfo FixtureInfo { get; set; }
    }
}
