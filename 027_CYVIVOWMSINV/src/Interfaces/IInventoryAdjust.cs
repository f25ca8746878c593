using System.Collections.Generic;
using CYVIVO.Core;
using CYVIVO.EventMessages.WMS.Inv;
using CYVIVO.Inventory;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Services;
using CYVIVO.Common;
using CYVIVO.Inventory.Onhands;
using CYVIVO.WMS.INV.Adjust;
using CYVIVO.Core.Enums;
using CYVIVO.WorkFlow;
using CYVIVO.Packages;
using CYVIVO.Items;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Labels;
using CYVIVO.Domain.Validation;
using Newtonsoft.Json.Linq;

namespace CYVIVO.WMS.INV.Interfaces
{
    /// <summary>
    /// Exposes an inventory adjustment order as rows of label/value pairs, one row per detail line,
    /// for display in a process view.
    /// </summary>
    public class IInventoryAdjust : DomainController, IProcessOrderDetail
    {
        /// <summary>
        /// 根据库存调整单号返回详细信息
        /// </summary>
        public List<List<ProcessLableData>> GetOrderDetailByAdjust(string OrderNo)
        {
            List<List<ProcessLableData>> resultData = new List<List<ProcessLableData>>();

            var invAdjustController = AppRuntime.Service.Resolve<InventoryAdjustController>();
            var invAdjust = invAdjustController.GetInventoryAdjustByNo(OrderNo);
            // An unknown order number is rejected here rather than returning an empty list, so
            // callers can tell a missing order from an order without lines.
            if (invAdjust == null)
                throw new ValidationException("库存调整单不存在！".L10N());

            foreach (var detail in invAdjust.InventoryAdjustDetailList)
            {
                List<ProcessLableData> lables = new List<ProcessLableData>();
                ProcessLableData lable1 = setLabelData("库位", detail.StorageLocationCode);
                ProcessLableData lable2 = setLabelData("LPN", detail.Lpn);
                ProcessLableData lable3 = setLabelData("物料编码", detail.ItemCode);
                ProcessLableData lable4 = setLabelData("物料名称", detail.ItemName);
                // Each row always holds these five labels in this fixed order; a consumer reading
                // by position depends on that order.
                ProcessLableData lable5 = setLabelData("调整数量", detail.AdjustQty.ToString());


                lables.Add(lable1);
                lables.Add(lable2);
                lables.Add(lable3);
                lables.Add(lable4);
                lables.Add(lable5);
                resultData.Add(lables);
            }

            return resultData;
        }


        private ProcessLableData setLabelData(string key, string value)
        {
            ProcessLableData processLableData = new ProcessLableData()
            {
                Label = key,
                Value = value
            };

            return processLableData;
        }
    }
}
