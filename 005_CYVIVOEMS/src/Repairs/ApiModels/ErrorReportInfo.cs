using System;
using System.Collections.Generic;

namespace CYVIVO.EMS.Repairs.ApiModels
{
    /// <summary>
    /// 故障报告 app端故障报告实体类
    /// </summary>
    [Serializable]
    public class ErrorReportInfo
    {
        /// <summary>
        /// 维修申请单
        /// </summary>
        public double RepairId { get; set; }

        /// <summary>
        /// 计划完工时间
        /// </summary>
        public string PlanFinishTime { get; set; }

        /// <summary>
        /// 是否关键设备
        /// </summary>
        public int? IsKeyEquipment { get; set; }

        /// <summary>
        /// 大类故障Id
        /// </summary>
        public double? EquipLargeFaultId { get; set; }

        /// <summary>
        /// 大类故障
        /// </summary>
        public string EquipLargeFault { get; set; }

        /// <summary>
        /// 中类故障Id
        /// </summary>
        public double? EquipMiddleFaultId { get; set; }

        /// <summary>
        /// 中类故障
        /// </summary>
        public string EquipMiddleFault { get; set; }

        /// <summary>
        /// 小类故障Id
        /// </summary>
        public double? EquipSmallFaultId { get; set; }

        /// <summary>
        /// 小类故障
        /// </summary>
        public string EquipSmallFault { get; set; }

        /// <summary>
        /// 其他故障
        /// </summary>
        public string OtherFault { get; set; }

        /// <summary>
        /// 引起原因类型
        /// </summary>
        public int ReasonType { get; set; }

        /// <summary>
        /// 原因描述
        /// </summary>
        public string ReasonDescription { get; set; }

        /// <summary>
        /// 照片明文
        /// </summary>
        public List<string> PhotoList { get; } = new List<string>();

        /// <summary>
        /// Files sent with the report, each a name with its data URL; starts empty, not null.
        /// </summary>
        public List<RepairFileInfo> RepairFileInfos { get; set; } = new List<RepairFileInfo>();
    }

    [Serializable]
    public class RepairFileInfo
    {
        /// <summary>
        /// Name of the uploaded file.
        /// </summary>
        public string FileName { get; set; }
        /// <summary>
        /// File content as a data URL string.
        /// </summary>
        public string DataURL { get; set; }
    }
}
