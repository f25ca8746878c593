namespace CYVIVO.EMS.Fixtures.ApiModels
{
    using System.Collections.Generic;

    /// <summary>
    /// 工装领用归还
    /// </summary>
    public class FixtureBill
    {
        /// <summary>
        /// 操作人Id
        /// </summary>
        public double OperatorId { get; set; }
        /// <summary>
        /// 设备Id
        /// </summary>
        public double? ResourceId { get; set; }
        /// <summary>
        /// 提交类型
        /// </summary>
        public int SubmitType { get; set; }
        /// <summary>
        /// 操作类型
        /// </summary>
        public int? ActionType { get; set; }
        /// <summary>
        /// 操作人（刷卡人）
        /// </summary>
        public double PeopleId { get; set; }
        /// <summary>
        /// 车辆条码（VehicleBarcode）
        /// </summary>
        public string VehicleCode { get; set; }
        /// <summary>
        /// 工装列表
        /// </summary>
        public List<FixtureInfo> FixtureList { get; set; }
    }
}
