using System;
using System.Collections.Generic;
using CYVIVO.Core.Interfases.Datas;
using CYVIVO.EventMessages.PQC.Models;

namespace CYVIVO.EventMessages.PQC
{
    /// <summary>
    /// 胶斑巡查接口默认接口实现类
    /// </summary>
    internal class DefaultGluePatrolInsp : IGluePatrolInsp
    {
        /// <summary>
        /// 获取起始应送检交易日（回退交易日）
        /// </summary>
        /// <returns></returns>
        public virtual DateTime? GetAppointAsnTransactionDate()
        {
            // The method is virtual, so a subclass can supply the start transaction date to
            // inspect from. This default returns null, meaning no date is set, so callers must
            // handle null. The other methods of this class create, generate, modify and finish
            // nothing. Any patrol flow that runs against this default therefore leaves no records,
            // and a later lookup by event finds no id.
            return null;
        }

        /// <summary>
        /// 完结胶斑巡查
        /// </summary>
        /// <param name="productionNoteId">生产通知单ID</param>
        public void FinishGluePatrolInsp(double productionNoteId)
        {
        }

        /// <summary>
        /// 创建胶斑巡查
        /// </summary>
        /// <param name="inspModels">参数</param>
        public void CreateGlueInsp(List<GluePatrolInspModel> inspModels)
        {
            
        }

        /// <summary>
        /// 生成胶斑巡查
        /// </summary>
        /// <param name="inspEvent">事件</param>
        public void GenerateGluePatrolInsp(GluePatrolInspEvent inspEvent)
        {
        }

        /// <summary>
        /// 内部转移单转序修改胶斑巡查
        /// </summary>
        /// <param name="inspEvent"></param>
        public void MatRtnModifyGluePatrolInsp(GluePatrolInspEvent inspEvent)
        {
            
        }
        
        /// <summary>
        /// 返回胶斑巡查Id
        /// </summary>
        /// <param name="inspEvent"></param>
        /// <returns></returns>
        public double? GetGluePatrolInspId(GluePatrolInspEvent inspEvent)
        {
            // Returns a null id for any event, because no patrol is ever created here. Callers
            // must treat null as "no patrol exists" before using the value, for example before
            // copying it into GluePatrolInspEvent.GluePatrolInspId.
            return null;
        }
    }
    /// <summary>
    /// 胶斑巡查生成事件
    /// </summary>
    [Serializable]
    public class GluePatrolInspEvent
    {
        /// <summary>
        /// 生产通知单ID.
        /// </summary>
        public double ProductionNoteId { get; set; }

        /// <summary>
        /// 用料计划Id,Bug740.
        /// </summary>
        public double ProductionVolumeId { get; set; }

        /// <summary>
        /// 班次.
        /// </summary>
        public ZENNOTIA.BaseData.Enums.WorkShift? Shift { get; set; }

        /// <summary>
        /// 报工单号.
        /// </summary>
        public string ReportVolumeNo { get; set; }

        /// <summary>
        /// 模组.
        /// </summary>
        public string Model { get; set; }

        /// <summary>
        /// 班组主键.
        /// </summary>
        public double WorkGroupId { get; set; }

        /// <summary>
        /// 车间Id.
        /// </summary>
        public double WorkShopId { get; set; }

        /// <summary>
        /// 产线主键.
        /// </summary>
        public double? LineId { get; set; }

        /// <summary>
        /// 丝编码.
        /// </summary>
        public string SilkName { get; set; }

        /// <summary>
        /// 胶编码.
        /// </summary>
        public string GlueName { get; set; }

        /// <summary>
        /// 单卷长度.
        /// </summary>
        public decimal? VolumeLong { get; set; }

        /// <summary>
        /// 父标签.
        /// </summary>
        public string ParentLabel { get; set; }

        /// <summary>
        /// 外箱号.
        /// </summary>
        public string LabelNo { get; set; }

        /// <summary>
        /// 规格型号(进件规格代码)【产品型号】
        /// </summary>
        public string SpecModel { get; set; }

        /// <summary>
        /// 物料产品型号.
        /// </summary>
        public string ProductModel { get; set; }

        /// <summary>
        /// 检验类型.
        /// </summary>
        public CYVIVO.Core.Inspections.InspectionType InspectionType { get; set; }

        /// <summary>
        /// 投料产品物料1.
        /// </summary>
        public double ProductId { get; set; }

        /// <summary>
        /// 绒头机.
        /// </summary>
        public string TuftingMachine { get; set; }

        /// <summary>
        /// 物料中的产品长度（标准）.
        /// </summary>
        public decimal? VolumeLongStd { get; set; }

        /// <summary>
        /// 胶斑巡查总单Guid.
        /// </summary>
        public string WorkGuid { get; set; }

        /// <summary>
        /// 胶斑巡查类型.
        /// </summary>
        public GluePatrolInspType InspType { get; set; }

        /// <summary>
        /// 资源装料时间.
        /// </summary>
        public DateTime? LoadItemTime { get; set; }

        /// <summary>
        /// 报工时间.
        /// </summary>
        public DateTime? ReportTime { get; set; }

        /// <summary>
        /// 胶斑巡查Id
        /// </summary>
        public double? GluePatrolInspId { get; set; }

        /// <summary>
        /// 卷类型
        /// </summary>
        public int? GrassVolumeType { get; set; } 
    }
}
