/*
 * Sets the carton spec on packing requirement details and their box details in one transaction,
 * loads a bill with its detail lists, and builds a confirmation message listing bills whose box
 * details already carry mark numbers. The three methods share no state, and each runs its own
 * query or update.
 */
using System.Collections.Generic;
using System.Linq;
using System.Transactions;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.Services;
using CYVIVO.WMS.Shipment.InterPackingPlans;
using CYVIVO.WMS.Shipment.PackingRequireBills.ViewModels;
using CYVIVO.WMS.Shipment.TailBoxs;

namespace CYVIVO.WMS.Shipment.PackingRequireBills
{
    /// <summary>
    /// 装箱需求单
    /// </summary>
    public partial class PackingRequireBillController :DomainController
    {
        /// <summary>
		/// 批量修改装箱需求单明细纸箱类型
		/// </summary>
		/// <param name="ids">装箱需求单id</param>
		/// <param name="boxId">箱类型id</param>
		public virtual void UpdatePackingRequireDetailBox(List<double> ids, double boxId)
		{
			using (var trans = DbAccesserFactory.TransactionScope("WMS"))
            {
                // The lambda gets id as a collection, since it calls Contains on it, and 1000 is
                // passed as the batch size; each batch updates details and then the box details
                // keyed by PackingRequireDetailId.
                ids.SplitDataExecute(id =>
                {
                    //修改装箱需求单明细
                    DB.Update<PackingRequireDetail>()
                        .Set(p => p.CartonPackSpecificationId, boxId)
                        .Where(p => id.Contains(p.Id)).Execute();

                    //修改装箱需求单箱子明细
                    DB.Update<PackingRequireBoxDetail>()
                        .Set(p => p.CartonPackSpecificationId, boxId)
                        .Where(p => id.Contains(p.PackingRequireDetailId)).Execute();
                }, 1000);

                // Without Complete, disposing the scope rolls back every batch, so details and box
                // details change together or not at all.
                trans.Complete();
            }
		}

        /// <summary>
        /// 根据装箱需求单id加载明细
        /// </summary>
        /// <param name="billId"></param>
        /// <returns></returns>
        public virtual PackingRequireBill GetPackingRequireBillById(double billId)
        {
            var option = new EagerLoadOptions();
            option.LoadWith(PackingRequireBill.DetailListProperty);
            option.LoadWith(PackingRequireBill.BoxDetailListProperty);
            option.LoadWithViewProperty();

            return Query<PackingRequireBill>().Where(p => p.Id == billId).FirstOrDefault(option);
        }

        /// <summary>
		/// 获得装箱需求单唛头提示信息
		/// </summary>
		/// <param name="ids"></param>
		/// <returns></returns>
		public virtual string GetIsGenerateMarkNo(List<double> ids)
		{
			// Box details are eager-loaded so the loop reads BoxDetailList without a query per
			// bill.
			var billList = Query<PackingRequireBill>().Where(p => ids.Contains(p.Id)).ToList(null, new EagerLoadOptions().LoadWith(PackingRequireBill.BoxDetailListProperty));

            //获得已生成唛头的装箱需求单
            var entityList = new EntityList<PackingRequireBoxDetail>();
            List<string> nos = new List<string>();
            foreach (var item in billList)
            {
                // A bill counts as marked only when none of its box details has a null or empty
                // MarkNo, so a bill with no box details is listed too.
                var notmarks = item.BoxDetailList.Where(p => p.MarkNo == null||p.MarkNo=="").ToList();
                if (notmarks.Count == 0)
                {
                    nos.Add(item.No);
                }
            }

            string msg;
            if (nos.Count > 0)
            {
                string noString = string.Join(",", nos);
                msg = "单号【{0}】已生成唛头，重新生成需要重新打印唛头，确认是否重新生成唛头号？".L10nFormat(noString);
            }
            else
            {
                // Null means no confirmation is needed; with bills A (all marked) and B (one blank
                // MarkNo), only A's No appears.
                msg = null;
            }

            return msg;
		}
    }
}
