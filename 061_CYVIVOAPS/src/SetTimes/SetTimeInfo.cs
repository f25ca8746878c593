/*
 * Plain serializable copy of one SetTime rule, filled by SetTimeController.GetAllTimeSet from
 * effective rows only, with references reduced to ids and no view properties.
 */
using System;
using CYVIVO.ObjectModel;

namespace CYVIVO.APS.SetTimes
{
    /// <summary>
    /// 设置时间规则表信息
    /// </summary>
    [Serializable]
    public class SetTimeInfo
	{
		/// <summary>
		/// Nullable because the entity's factory reference is optional, and null means no factory
		/// is linked.
		/// </summary>
		public double? FactoryId { get; set; }

        public string ResourceType { get; set; }

        public double? WipResourceId { get; set; }

        /// <summary>设置类别，Enum:SetTimeType</summary>
        public Enums.SetTimeType SetTimeType { get; set; }

        /// <summary>适应环境，Enum:SetTimeEnvironment</summary>
        public Enums.SetTimeEnvironment SetEnvironment { get; set; }

        /// <summary>前道对象</summary>
        public string FrontObject { get; set; }

        public double? FrontObjectId { get; set; }

        /// <summary>后道对象</summary>
        public string BehindObject { get; set; }

        public double? BehindObjectId { get; set; }

        /// <summary>设置时间(分钟)</summary>
        public decimal Duration { get; set; }

        /// <summary>是否有效</summary>
        public bool IsEffective { get; set; }
    }
}
