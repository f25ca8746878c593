/*
 * Builds the MRP supply list from two sources: production orders up to the template's deadline,
 * and product advices for the project's type. Each record is mapped into a new SupplyInfo with its
 * source type, item, supply date, quantity, sales reference, priority and item properties. Orders
 * are added first, then advices.
 */
using System.Collections.Generic;

using CYVIVO.Services;
using CYVIVO.Items.ProductBoms;
using CYVIVO.APS.Kitting.ProductAdvices;
using CYVIVO.APS.Kitting.ProductAdvices.Daos;
using CYVIVO.APS.Kitting.MrpAssignReports;
using CYVIVO.APS.Kitting.AlgorithmTemplates;
using CYVIVO.APS.Kitting.AlgorithmTemplates.Supplys;
using CYVIVO.APS.Kitting.AlgorithmTemplates.Attributes;
using CYVIVO.APS.ProductionOrders.ViewModels;

namespace CYVIVO.APS.ProductionOrders.ProductOrderHandle
{
    /// <summary>
    /// 生产订单供应收集
    /// </summary>
    [ExtractionPoint(
       DataSourceName: "生产订单",
       DataDescription: "收集未生成+已生成未排的订单数据",
       MustTrigger: false,
       ExecuteLevel: 3
   )]
    public class ProductOrderSupplyExtraction : ISupplyExtraction
    {
        #region 属性

        /// <summary>
        /// 生产订单控制器
        /// </summary>
        protected ProductOrderController _productOrderController { get; set; }

        /// <summary>
        /// 生产建议DAO处理类
        /// </summary>
        protected ProductAdviceDao _productAdviceDao { get; set; }

        #endregion

        #region 构造函数

        /// <summary>
        /// 构造函数
        /// </summary>
        public ProductOrderSupplyExtraction()
        {
            _productOrderController = AppRuntime.Service.Resolve<ProductOrderController>();
            _productAdviceDao = AppRuntime.Service.Resolve<ProductAdviceDao>();
        }

        #endregion

        /// <summary>
        /// 提取供应数据
        /// </summary>
        public List<SupplyInfo> ExtractionSupplyInfos(MrpTemplate mrpTemplate)
        {
            // Orders are filtered by the deadline. Each order's promised delivery becomes the
            // supply date, and its available quantity becomes the supply amount.
            List<SupplyProductOrderInfo> productOrderViewModelList = _productOrderController.GetSupplyProductOrderInfos(mrpTemplate.DeadLine);
            List<SupplyInfo> resultList = new List<SupplyInfo>();
            foreach (var productOrderItem in productOrderViewModelList)
            {
                SupplyInfo supplyInfo = new SupplyInfo(false);
                supplyInfo.SupplyId = productOrderItem.SupplyId;
                supplyInfo.SupplyType = SupplySourceType.ProductOrder; // 生产订单供应
                supplyInfo.ItemId = productOrderItem.ItemId;
                supplyInfo.SupplyDate = productOrderItem.PromiseDelivery; // 供应时间
                supplyInfo.AvailableQty = productOrderItem.AvailableQty;

                supplyInfo.SpecialNo = productOrderItem.SpecialNo;

                supplyInfo.SourceOrder = productOrderItem.SourceOrder;
                supplyInfo.Priority = productOrderItem.Priority;
                supplyInfo.ItemExtProp = productOrderItem.ItemExtProp;
                supplyInfo.ItemExtPropName = productOrderItem.ItemExtPropName;
                // The property list is derived from ItemExtProp, so it must be set after that
                // property is copied.
                supplyInfo.PropertyInfoList = supplyInfo.ItemExtProp.ItemExtPropToList(supplyInfo.ItemId);
                resultList.Add(supplyInfo);
            }

            // Advices are selected by project type only, and no deadline is applied to them here.
            var productAdviceList = _productAdviceDao.GetProductAdviceByProjectType(mrpTemplate.MrpAssignProject.ProjectType);
            foreach (ProductAdvice productAdvice in productAdviceList)
            {
                SupplyInfo supplyInfo = new SupplyInfo(false);
                supplyInfo.SupplyId = productAdvice.Id;
                supplyInfo.SupplyType = SupplySourceType.ProductAdvice; // 生产建议供应
                supplyInfo.ItemId = productAdvice.ItemId;
                supplyInfo.SupplyDate = productAdvice.RequireDelivery; // 供应时间
                // An advice supplies its full demand quantity, dated at its required delivery.
                supplyInfo.AvailableQty = productAdvice.DemandQty;

                // The advice's sale order fills SpecialNo, and its code fills SourceOrder.
                supplyInfo.SpecialNo = productAdvice.SaleOrder;

                supplyInfo.SourceOrder = productAdvice.Code;
                // Every advice gets the fixed priority 100, whereas orders carry their own
                // priority.
                supplyInfo.Priority = 100;
                supplyInfo.ItemExtProp = productAdvice.ItemExtProp;
                supplyInfo.ItemExtPropName = productAdvice.ItemExtPropName;
                supplyInfo.PropertyInfoList = supplyInfo.ItemExtProp.ItemExtPropToList(supplyInfo.ItemId);
                // Only advice supplies set ProductBomId, and order supplies leave it at its
                // default.
                supplyInfo.ProductBomId = productAdvice.ProductBomId;
                resultList.Add(supplyInfo);
            }

            // The list is empty when neither source returns rows.
            return resultList;
        }
    }
}
