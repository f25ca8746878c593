using System;

namespace CYVIVO.EventMessages.EMS.Fixtures
{
    /// <summary>
    /// 工装（治具）信息
    /// </summary>
    [Serializable]
    public class FixtureInfo
    {
        /// <summary>
        /// 工装Id
        /// </summary>
        public double Id { get; set; }

        /// <summary>
        /// 工装编码
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// 型号编码
        /// </summary>
        public string ModelCode { get; set; }

        /// <summary>
        /// 型号名称
        /// </summary>
        public string ModelName { get; set; }

        /// <summary>
        /// 工装类别（显示名）
        /// </summary>
        public string Type { get; set; }
    }
}
