namespace CYVIVO.EMS.Fixtures.ApiModels
{
    /// <summary>
    /// 工装信息
    /// </summary>
    public class FixtureInfo
    {
        /// <summary>
        /// 工装Id（设备台账Id）
        /// </summary>
        public double FixtureId { get; set; }

        /// <summary>
        /// 工装编码
        /// </summary>
        public string FixtureCode { get; set; }

        /// <summary>
        /// 工装名称
        /// </summary>
        public string FixtureName { get; set; }

        /// <summary>
        /// 工装型号Id
        /// </summary>
        public double FixtureModelId { get; set; }

        /// <summary>
        /// 工装型号编码
        /// </summary>
        public string FixtureModelCode { get; set; }

        /// <summary>
        /// 工装型号名称
        /// </summary>
        public string FixtureModelName { get; set; }

        /// <summary>
        /// 存放位置
        /// </summary>
        public string Location { get; set; }
    }
}
