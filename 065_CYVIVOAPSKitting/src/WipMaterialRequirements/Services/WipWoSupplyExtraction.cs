/*
 * Turns work orders planned to start before the template deadline into WipOrder supplies of their
 * product. Each order becomes one SupplyInfo dated at its planned end, with the order number as
 * its source.
 */
using CYVIVO.APS.Common.MrpDatas;
using CYVIVO.APS.Kitting.AlgorithmTemplates.Attributes;
using CYVIVO.APS.Kitting.AlgorithmTemplates.Supplys;
using CYVIVO.APS.Kitting.MrpAssignReports;
using CYVIVO.APS.Kitting.WipMaterialRequirements.Daos;
using CYVIVO.APS.Kitting.WipMaterialRequirements.Services;
using CYVIVO.Items.ProductBoms;
using CYVIVO.Items.ProductBoms.Models;
using System.Collections.Generic;
using CYVIVO.APS.Kitting.AlgorithmTemplates;

namespace CYVIVO.APS.Kitting.WipMaterialRequirements.Services
{
    /// <summary>
    /// 在制工单供应数据
    /// </summary>
    [ExtractionPoint("在制工单", "收集在制工单的订单数据", false, 5)]
    public class WipWoSupplyExtraction : ISupplyExtraction
    {

        /// <summary>
        /// Resolved from AppRuntime's container in the constructor, as in the demand extraction.
        /// </summary>
        protected WipWoDao _wipWoDao { get; set; }

        public WipWoSupplyExtraction()
		{
			_wipWoDao = AppRuntime.Service.Resolve<WipWoDao>();
		}

        /// <summary>
        /// 获取在制工单供应数据
        /// </summary>
        /// <param name="mrpTemplate"></param>
        /// <returns></returns>
        public List<SupplyInfo> ExtractionSupplyInfos(MrpTemplate mrpTemplate)
        {
            var supplyWipWos = _wipWoDao.GetSupplyWipWos(mrpTemplate.DeadLine);
            var supplyInfos = new List<SupplyInfo>();

            foreach (var wipWo in supplyWipWos)
            {
                SupplyInfo supply = new SupplyInfo(false);
                supply.SupplyId = wipWo.Id;
                // The supply is the order's finished product, not its materials.
                supply.ItemId = wipWo.ProductId;
                supply.SupplyType = SupplySourceType.WipOrder;
                supply.SupplyDate = wipWo.PlanEnd;
                //可用数 = 计划数 - 完工数
                supply.AvailableQty = wipWo.Quantity - wipWo.CompletedQty.GetValueOrDefault();
                supply.SpecialNo = wipWo.SpecialNo;
                supply.SourceOrder = wipWo.WoNo;
                supply.ItemExtProp = wipWo.ItemExtProp;
                supply.ItemExtPropName = wipWo.ItemExtPropName;
                supply.PropertyInfoList = ItemPropertyExtension.ItemExtPropToList(supply.ItemExtProp, supply.ItemId);
                // Orders are not filtered by remaining quantity here, so a fully completed order
                // still appears, with zero available.
                supplyInfos.Add(supply);
            }

            return supplyInfos;
        }

    }
}
