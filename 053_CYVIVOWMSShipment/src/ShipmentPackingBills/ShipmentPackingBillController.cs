/*
 * Backs the scanning step of international shipment packing. ScanBoxNo turns a box code into its
 * packing requirement bill, checks the bill's binding state and, if asked, that the box belongs to
 * the expected bill, then returns bill and box weights. GetShipmentPackingBillDtlItem returns one
 * page of the item rows under a single shipment packing detail.
 */
using CYVIVO.Api;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.WMS.Shipment.PackingRequireBills;
using CYVIVO.WMS.Shipment.ShipmentPackingBills.Datas;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.WMS.Shipment.ShipmentPackingBills
{
    public partial class ShipmentPackingBillController : DomainController
    {
        #region 国际出货装箱
        /// <summary>
		/// 扫描箱码
		/// </summary>
		/// <param name="boxNo">箱码号</param>
		/// <param name="billId">装箱需求单Id</param>
		/// <returns></returns>
		[ApiService("国际发货装箱：扫描箱码")]
        public virtual BoxResData ScanBoxNo(string boxNo, double? billId)
        {
            //扫描箱码
            var box = this.Query<PackingRequireBoxDetail>().Where(p => p.No == boxNo)
				.FirstOrDefault(new EagerLoadOptions().LoadWith(PackingRequireBoxDetail.ItemDetailListProperty).LoadWithViewProperty());
			if (box == null) throw new ValidationException(string.Format("箱码【{0}】不存在于系统！".L10N(), boxNo));

			//查找箱码关联的需求单
			PackingRequireBill b = this.Query<PackingRequireBill>().Where(p => p.Id == box.PackingRequireBillId).FirstOrDefault();

			// Reached when the box's PackingRequireBillId points to no stored bill.
			if (b== null) throw new ValidationException("纸箱不存在装箱需求单！".L10N());

			// Only bills in Binding or BindConfirm state can ship; a bill in any other state
			// rejects the scan.
			if (b.PackingState != PackingState.Binding && b.PackingState!= PackingState.BindConfirm) throw new ValidationException("箱单没有绑定标签，无法发货！".L10N());

			//判断箱码与装箱单是否一致
			if (billId.HasValue && billId > 0)
            {
				// A null or non-positive billId skips this check, so the first scan can pick any
				// bill; for example, billId 0 accepts any known box.
				if (b.Id != billId.Value) throw new ValidationException("扫描的纸箱不属于当前的装箱需求单！".L10N());

			}

			// A missing bill weight becomes 0, and a missing customer leaves the code and name
			// null. The box weight is the sum of its item detail weights, which are eagerly loaded
			// with the box, so a box with no items weighs 0.
			var data = new BoxResData()
			{
				BillId = b.Id,
				BillNo = b.No,
				FullWeight = b.Weight.GetValueOrDefault(),
				FullBubbleWeight = b.BubbleWeight.GetValueOrDefault(),
				CustomerCode = b.Customer?.Code,
				CustomerName = b.Customer?.Name,
				BoxData = new BoxData()
                {
					Id = box.Id,
					No = box.No,
					Weight = box.ItemDetailList.Sum(s => s.Weight),
					BubbleWeight = box.BubbleWeight.GetValueOrDefault(),
				}
			};

			return data;
		}


        /// <summary>
		/// 获取指定出货装箱明细
		/// </summary>
		/// <param name="Id">指定的出货装箱明细ID</param>
		public virtual EntityList<ShipmentPackingBillDtlItem> GetShipmentPackingBillDtlItem(string Id, IList<OrderInfo> sortInfo, PagingInfo pagingInfo)
        {

			// Throws when Id is null or is not numeric text.
			var dtlId = double.Parse(Id);
			// The caller's sort order and paging are applied, and view properties are eagerly
			// loaded for display.
			return this.Query<ShipmentPackingBillDtlItem>().Where(r => r.ShipmentPackingBillDtlId == dtlId)
				.OrderBy(sortInfo)
				.ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
		}
        #endregion
    }
}
