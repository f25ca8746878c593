using CYVIVO.ZENNOTIA.BaseData.Enums;
using CYVIVO.Common;
using CYVIVO.Core.Interfases.Datas;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using System;
using System.Collections.Generic;

namespace CYVIVO.EventMessages.MES
{
    /// <summary>
    /// OA接口-MES-上传相关接口
    /// </summary>
    [Service(FallbackType = typeof(DefaultUpLoadInterfaseOA))]
    public interface IUpLoadInterfaseOA
    {
        /// <summary>
        /// 电晕检验报告/能量检验
        /// </summary>
        /// <param name="oaId"></param>
        /// <returns></returns>
        OABaseReturn UpInspectionResults(string oaId,string inspectState);

        /// <summary>
        /// 465	入库检验单	CYVIVO.PQC.Inspection.InspectionBill
        /// </summary>
        /// <param name="id">入库检验单id</param>
        /// <returns></returns>
        OABaseReturn UpIQCBill(double id);
        
        /// <summary>
        /// AB胶检验确认单
        /// </summary>
        /// <param name="id">AB胶检验确认单</param>
        /// <returns></returns>
        OABaseReturn UpMaintainRecord(double id);
        
        /// <summary>
        /// 生产通知单(发放)
        /// </summary>
        /// <param name="id">生产通知单Id</param>
        /// <returns></returns>
        OABaseReturn UpProductionNote(double id);
        
        /// <summary>
        /// 切边检验工序育剩余（辅材退库）
        /// </summary>
        /// <param name="id">胶路Id</param>
        /// <returns></returns>
        OABaseReturn UpAdhesiveBacking(string orderNo, decimal bjPass, decimal bjUnPass);
        
        /// <summary>
        /// 备件库单（入库，出库，移库）
        /// </summary>
        /// <param name="id">备件库单Id</param>
        /// <returns></returns>
        OABaseReturn UpSparePartStore(double id);

        /// <summary>
        /// 备件领料单
        /// </summary>
        /// <param name="id">备件领用单Id</param>
        /// <returns></returns>
        OABaseReturn UpSparePartApp(double id);
        
        /// <summary>
        /// 设备更状态变化
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        OABaseReturn UpEquipChange(double id);
        
        /// <summary>
        /// 手动驱散
        /// </summary>
        /// <param name="schedulingDatas"></param>
        /// <returns></returns>
        OABaseReturn UpDissipationQty(List<UpSchedulingData> schedulingDatas);
        
        /// <summary>
        /// 针对固资申请单单完成是给OA返回信息
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        OABaseReturn UpFixedAssetsApply(double id);
        
        /// <summary>
        /// 设备移机
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        OABaseReturn UpEquipMove(double id);
        
        /// <summary>
        /// 排产工单下达日期（前工序）
        /// </summary>
        /// <param name="schedulingDatas"></param>
        /// <returns></returns>
        OABaseReturn UpScheduleReleaseFactoryDate(List<UpSchedulingData> schedulingDatas);
        
        /// <summary>
        /// 排产工单下达日期（后工序）
        /// </summary>
        /// <param name="schedulingDatas"></param>
        /// <returns></returns>
        OABaseReturn UpScheduleReleaseShopDate(List<UpSchedulingData> schedulingDatas);

        /// <summary>
        /// 卷材检验转至WMS系统 入库
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        OABaseReturn CreateSampleStoreToWmSoft(List<double> id);
        /// <summary>
        /// 卷材检验转至WMS系统 出库
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        OABaseReturn CreateSampleStoreOutToWmSoft(List<double> id);
        /// <summary>
        /// 卷材检验转至WMS系统 移库
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        OABaseReturn CreateSampleAllocateToWmSoft(List<double> id);
    }

    /// <summary>
    /// This is the fallback used when no real OA uploader is registered. Every call returns a new
    /// OABaseReturn built with its default state and sends nothing, so callers must not read that
    /// result as proof that anything was uploaded.
    /// </summary>
    public class DefaultUpLoadInterfaseOA : IUpLoadInterfaseOA
    {
        /// <summary>
        /// This sends nothing to OA; the pass and fail quantities are ignored.
        /// </summary>
        public OABaseReturn UpAdhesiveBacking(string orderNo, decimal bjPass, decimal bjUnPass)
        {
            return new OABaseReturn();
        }

        /// <summary>
        /// An empty, null or populated list all give the same default result here.
        /// </summary>
        public OABaseReturn UpDissipationQty(List<UpSchedulingData> schedulingDatas)
        {
            return new OABaseReturn();
        }

        /// <summary>
        /// This returns a default result whatever id is passed, including zero.
        /// </summary>
        public OABaseReturn UpEquipChange(double id)
        {
            return new OABaseReturn();
        }

        public OABaseReturn UpEquipMove(double id)
        {
            return new OABaseReturn();
        }

        public OABaseReturn UpFixedAssetsApply(double id)
        {
            return new OABaseReturn();
        }

        /// <summary>
        /// This returns a default result and never reports whether the inspection bill exists.
        /// </summary>
        public OABaseReturn UpIQCBill(double id)
        {
            return new OABaseReturn();
        }

        /// <summary>
        /// Neither oaId nor inspectState is checked, so null values are accepted.
        /// </summary>
        public OABaseReturn UpInspectionResults(string oaId, string inspectState)
        {
            return new OABaseReturn();
        }

        public OABaseReturn UpMaintainRecord(double id)
        {
            return new OABaseReturn();
        }

        public OABaseReturn UpProductionNote(double id)
        {
            return new OABaseReturn();
        }

        /// <summary>
        /// The release dates in the list are ignored and nothing is written back.
        /// </summary>
        public OABaseReturn UpScheduleReleaseFactoryDate(List<UpSchedulingData> schedulingDatas)
        {
            return new OABaseReturn();
        }

        public OABaseReturn UpScheduleReleaseShopDate(List<UpSchedulingData> schedulingDatas)
        {
            return new OABaseReturn();
        }

        public OABaseReturn UpSparePartApp(double id)
        {
            return new OABaseReturn();
        }

        public OABaseReturn UpSparePartStore(double id)
        {
            return new OABaseReturn();
        }

        /// <summary>
        /// The id list is ignored, so an empty or null list gives the same result as a full one.
        /// </summary>
        public OABaseReturn CreateSampleAllocateToWmSoft(List<double> id)
        {
            return new OABaseReturn();
        }

        public OABaseReturn CreateSampleStoreOutToWmSoft(List<double> id)
        {
            return new OABaseReturn();
        }

        public OABaseReturn CreateSampleStoreToWmSoft(List<double> id)
        {
            return new OABaseReturn();
        }
    }

    /// <summary>
    /// This is one scheduling row sent to OA by the manual dissipation and release-date uploads.
    /// Dates are kept as strings, so the sender controls their format.
    /// </summary>
    [Serializable]
    public class UpSchedulingData
    {
        /// <summary>
        /// 排产主键
        /// </summary>
        public string ID { get; set; }

        /// <summary>
        /// 工单编号/移转单编号
        /// </summary>
        public string WorkOrderNo { get; set; }

        /// <summary>
        /// 传送带长度/可跳档数量
        /// </summary>
        public decimal CSFHSL { get; set; }

        /// <summary>
        /// 排产量
        /// </summary>
        public decimal SL { get; set; }
        
        /// <summary>
        /// 计划开始时间
        /// </summary>
        public string PlanBeginDate { get; set; }

        /// <summary>
        /// 计划结束时间
        /// </summary>
        public string PlanEndDate { get; set; }

        /// <summary>
        /// 是否暂做/已排移转单
        /// </summary>
        public bool ISBCP { get; set; }
        
        /// <summary>
        /// 计划下达日期(前工序)
        /// </summary>
        public string MOReleaseFactory { get; set; }

        /// <summary>
        /// 下达日期(后工序)
        /// </summary>
        public string MOReleaseShop { get; set; }

        /// <summary>
        /// 来源编码
        /// </summary>
        public string SourceMesDoc { get; set; }
        
        /// <summary>
        /// 生产工单(PO)/MO移转单(MOSTR)
        /// </summary>
        public string SourceType { get; set; }
    }
}
