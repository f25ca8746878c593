using CYVIVO.ZENNOTIA.BaseData.Enums;
using CYVIVO.Core.Interfases.Datas;
using CYVIVO.EventMessages.APS.ProductOrders.Datas;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using System;
using System.Collections.Generic;

namespace CYVIVO.EventMessages.APS.ProductOrders
{
	/// <summary>
	/// The SAP order calls fall back to DefaultInterfaseProductOrder, which returns default
	/// results.
	/// </summary>
	[Service(FallbackType = typeof(DefaultInterfaseProductOrder))]
	public interface IInterfaseProductOrder
	{/// <summary>
     /// 批量删除工单
     /// </summary>
     /// <param name="schedulingDatas"></param>
     /// <returns></returns>
		SapBaseReturn DelProduceOrder(List<String> no);

        /// <summary>
        /// 修改工单量
        /// </summary>
        /// <param name="no"></param>
        /// <param name="orderQty"></param>
        /// <param name="planBeginDate"></param>
        /// <param name="planEndDate"></param>
        /// <returns></returns>
        SapBaseReturn UpdateOrderQty(String no, decimal orderQty, String planBeginDate, String planEndDate);
        /// <summary>
        /// 批量关闭工单（排程删除）
        /// </summary>
        /// <param name="no"></param>
        /// <returns></returns>
        SapBaseReturn CloseOrder(List<String> nos);

		/// <summary>
		/// 创建工单
		/// </summary>
		/// <param name="data"></param>
		/// <returns></returns>
		SapBaseReturn CreateOrder(CreateOrderData data);

        /// <summary>
        /// 销工单
        /// </summary>
        /// <param name="no"></param>
        /// <param name="quantity"></param>
        /// <returns></returns>
        SapBaseReturn CancelOrderReport(List<WriteOffData> nos);

        /// <summary>
        /// 回传工单报工量
        /// </summary>
        /// <param name="datas "></param>
        /// <returns></returns>
        SapBaseReturn UploadWorkOrderReport(List<WorkOrderReportData> datas);
        /// <summary>
        /// 回传工单bom
        /// </summary>
        /// <param name="datas "></param>
        /// <returns></returns>
        SapBaseReturn UploadWorkOrderBom(double id);
        /// <summary>
        /// 物料补充申请回传工单bom
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        SapBaseReturn UploadAddWorkOrderBom(double id);

        /// <summary>
        /// 批量打开工单
        /// </summary>
        /// <param name="no"></param>
        /// <param name="quantity"></param>
        /// <returns></returns>
        SapBaseReturn OpenOrder(List<String> nos);

        /// <summary>
        /// 取消工单关系
        /// </summary>
        /// <param name="no"></param>
        /// <param name="quantity"></param>
        /// <returns></returns>
        SapBaseReturn CancelOrderRelation(CreateOrderData data);
    }

    /// <summary>
    /// Every method returns a new default SapBaseReturn and sends nothing to SAP.
    /// </summary>
    public class DefaultInterfaseProductOrder : IInterfaseProductOrder
    {
        #region 制单

        public SapBaseReturn CancelOrderReport(List<WriteOffData> nos)
        {
            return new SapBaseReturn();
        }
        public SapBaseReturn CancelOrderRelation(CreateOrderData data)
        {
            return new SapBaseReturn();
        }

        /// <summary>
        /// The parameter is named no here but nos in the interface.
        /// </summary>
        public SapBaseReturn CloseOrder(List<string> no)
        {
            return new SapBaseReturn();
        }

        public SapBaseReturn CreateOrder(CreateOrderData data)
        {
            return new SapBaseReturn();
        }

        public SapBaseReturn DelProduceOrder(List<string> nos)
        {
            return new SapBaseReturn();
        }

        public SapBaseReturn OpenOrder(List<string> nos)
        {
            return new SapBaseReturn();
        }

        public SapBaseReturn UpdateOrderQty(string no, decimal orderQty, string planBeginDate, string planEndDate)
        {
            return new SapBaseReturn();
        }

        public SapBaseReturn UploadAddWorkOrderBom(double id)
        {
            return new SapBaseReturn();
        }

        public SapBaseReturn UploadWorkOrderBom(double id)
        {
           return new SapBaseReturn();
        }

        public SapBaseReturn UploadWorkOrderReport(List<WorkOrderReportData> datas)
        {
            return new SapBaseReturn();
        }
        #endregion
    }

}
