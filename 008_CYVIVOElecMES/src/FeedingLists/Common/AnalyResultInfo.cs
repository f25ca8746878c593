using CYVIVO.Elec.Core.Solutions;
using CYVIVO.Elec.MES.FeedingLists.ViewModels;
using System;
using System.Collections.Generic;

namespace CYVIVO.Elec.MES.FeedingLists.Common
{
    /// <summary>
    /// Result of one import run. ErrorMsg holds the failure text, and EquipInfos holds the
    /// per-machine data.
    /// </summary>
    [Serializable]
    public class AnalyResultBase
    {
        /// <summary>
        /// EquipInfos starts as an empty list, not null, so results can be added at once. The
        /// public setter can still replace or null it.
        /// </summary>
        public AnalyResultBase()
        {
            this.EquipInfos = new List<EquipInfo>();
        }
        public string ErrorMsg { get; set; }
        public List<EquipInfo> EquipInfos { get; set; }
    }

    /// <summary>
    /// Groups, for one machine, the planned feeding rows, the machine program rows and the feeding
    /// rows found in error. All three lists start empty, not null.
    /// </summary>
    [Serializable]
    public class EquipInfo
    {
        public EquipInfo()
        {
            this.ProductFeedingVms = new List<ProductFeedingListDetailViewModel>();
            this.ProgramVms = new List<ProgramDetailViewModel>();
            this.ErrorFeedingVms = new List<ProductFeedingListDetailViewModel>();
        }

        //设备方案Id
        public double SolutionId { get; set; }

        /// <summary>
        /// 设备线体Id，虚似值范围（1000~9999）
        /// </summary>
        public string EquipMap { get; set; }

        /// <summary>
        /// 设备Id，虚似值(1~99)
        /// </summary>
        public double EquipId { get; set; }

        /// <summary>
        /// 设备编码
        /// </summary>
        public string EquipCode { get; set; }
        /// <summary>
        /// 文件名称
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// 生产备料列表
        /// </summary>
        public List<ProductFeedingListDetailViewModel> ProductFeedingVms { get; set; }

        /// <summary>
        /// 设备进料列表
        /// </summary>
        public List<ProgramDetailViewModel> ProgramVms { get; set; }
        /// <summary>
        /// 错误备料
        /// </summary>
        public List<ProductFeedingListDetailViewModel> ErrorFeedingVms { get; set; }
    }
    /// <summary>
    /// One row read from a machine file. Fields marked for one machine kind are not set for others.
    /// Unset fields keep the type default: null for text, false for SkipMaterial and 0 for the
    /// numbers.
    /// </summary>
    [Serializable]
    public class AnalyResultInfo
    {
        /// <summary>
        ///原始设备Id，范围（1~99）
        /// </summary>
        public double OrgEquipId { get; set; }

        /// <summary>
        /// 方案ID
        /// </summary>
        public double SolutionId { get; set; }

        /// <summary>
        /// 方案类型
        /// </summary>
        public SolutionType SolutionType { get; set; }

        /// <summary>
        /// 设备编码
        /// </summary>
        public string EquipCode { get; set; }

        /// <summary>
        /// 区域
        /// 适用范围：半自动锡膏印刷机
        /// </summary>
        public string Subarea { get; set; }
        /// <summary>
        /// 大站位
        /// 适用范围：贴片机
        /// </summary>
        public string BigStance { get; set; }
        /// <summary>
        /// 站位(贴片、装连接器）
        /// 适用范围：AOI
        /// </summary>
        public string Stance { get; set; }
        /// <summary>
        /// 上料位置
        /// 适用范围：贴片机
        /// </summary>
        public string SlotPosition { get; set; }
        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCode { get; set; }
        /// <summary>
        /// 备料器Code
        /// 适用范围：贴片机
        /// </summary>
        public string FeederCode { get; set; }
        /// <summary>
        /// 位号
        /// 适用范围：贴片机
        /// </summary>
        public string TagNumber { get; set; }

        /// <summary>
        /// 角度
        /// 适用范围：贴片机
        /// </summary>
        public string Angle { get; set; }
        /// <summary>
        /// 板号
        /// 适用范围：贴片机
        /// </summary>
        public string BoardNo { get; set; }
        /// <summary>
        /// 印刷机（X坐标）
        /// 适用范围：贴片机
        /// </summary>
        public string XCoordinate { get; set; }
        /// <summary>
        /// 印刷机（Y坐标）
        /// 适用范围：贴片机
        /// </summary>
        public string YCoordinate { get; set; }
        /// <summary>
        /// 跳料否
        /// 适用范围：贴片机
        /// </summary>
        public Boolean SkipMaterial { get; set; }
        /// <summary>
        /// 拼板数量
        /// </summary>
        public int PanelNum { get; set; }
    }
}
