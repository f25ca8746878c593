/*
 * Handles bulk operations on packing-requirement bills: generating shipment packing numbers,
 * clearing, deleting, auditing and un-auditing bills, and building detail models for supplementary
 * material. Each bulk method takes a list of bill ids, loads the matching entities through
 * SplitContains queries, checks their PackingState where a state change is involved, and then
 * saves or updates them. Audit moves bills from Create to Audit only when no related tail box
 * still has unpacked quantity, and cancel-audit moves them back. The delete command also resets
 * the linked inter-packing plans, sale-out orders and secondary delivery details inside one "WMS"
 * transaction scope.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Log;
using CYVIVO.Services;
using CYVIVO.WMS.Shipment.InterPackingPlans;
using CYVIVO.WMS.Shipment.PackingRequireBills;
using CYVIVO.WMS.Shipment.PackingRequireBills.ViewModels;
using CYVIVO.Common.NumberRules;
using CYVIVO.WMS.Shipment.ShipmentPackingBills.Configs;
using CYVIVO.Common.Configs;
using CYVIVO.WMS.Shipment.ShipmentPackingBills;
using CYVIVO.ShipPlan;
using CYVIVO.WMS.Shipment.TailBoxs;

namespace CYVIVO.WMS.Shipment.PackingRequireBills
{
	public partial class PackingRequireBillController : DomainController
	{
    /// <summary>
    /// 获取装箱单编号
    /// </summary>
    /// <returns></returns>
    public virtual List<string> GetShipmentPackingBillNos(int qty)
    {
      // The numbering rule is looked up from the configuration registered for ShipmentPackingBill.
      var packnoconfig = ConfigService.GetConfig<ShipmentPackingBillNoConfigValue>(new ShipmentPackingBillNoConfig(), typeof(ShipmentPackingBill));
      // A missing config or a missing rule both stop generation with a validation error, so no
      // partial number list is returned.
      if (packnoconfig == null || packnoconfig.PackingNoRule == null) throw new ValidationException("未找到国际发货装箱单号生成规则,请检查规则配置".L10N());
      // Asks the number-rule controller for qty numbers in one segment from the configured rule
      // id.
      return AppRuntime.Service.Resolve<NumberRuleController>().GenerateSegment(packnoconfig.PackingNoRuleId.Value, qty).ToList();
    }
    /// <summary>
    /// 装箱单清空
    /// </summary>
    /// <param name="ids"></param>
    public virtual void ClearPackingRequireBill(List<double> ids)
    {
      // SplitContains runs the Contains query once per part of the id list and combines the
      // results.
      var packingRequireBills = ids.SplitContains((id) =>
      {

        return this.Query<PackingRequireBill>()
                                        .Where(p => id.Contains(p.Id))
                                        .ToList();
      });

      // Clearing keeps each bill but removes all three child collections and resets the totals to
      // zero, so the bill can be packed again.
      foreach (var packingRequireBill in packingRequireBills)
      {
        packingRequireBill.BoxDetailList.Clear();
        packingRequireBill.DetailList.Clear();
        packingRequireBill.PackingDetailList.Clear();
        packingRequireBill.PackingNum = 0;
        packingRequireBill.Weight = 0;
        packingRequireBill.BubbleWeight = 0;

      }

      // All cleared bills are saved in one call, which persists the removed child rows as well.
      RepositoryFactory.Save(packingRequireBills);
    }
    /// <summary>
    /// 装箱单删除
    /// </summary>
    /// <param name="ids"></param>
    public virtual void DeletePackingRequireBill(List<double> ids)
    {
      var packingRequireBills = ids.SplitContains((id) => this.Query<PackingRequireBill>()
                                              .Where(p => id.Contains(p.Id))
                                              .ToList());

      // Runs the same reset as ClearPackingRequireBill, and also marks each bill Removed so the
      // save deletes it with its children.
      foreach (var packingRequireBill in packingRequireBills)
      {
        packingRequireBill.BoxDetailList.Clear();
        packingRequireBill.DetailList.Clear();
        packingRequireBill.PackingDetailList.Clear();
        packingRequireBill.PackingNum = 0;
        packingRequireBill.Weight = 0;
        packingRequireBill.BubbleWeight = 0;
        packingRequireBill.PersistenceStatus = PersistenceStatus.Removed;
      }

      RepositoryFactory.Save(packingRequireBills);

    }

    #region
    /// <summary>
    /// 装箱单审核
    /// </summary>
    /// <param name="ids"></param>
    public virtual void AuditPackingRequireBill(List<double> ids)
    {

      // Every requested bill has to pass both checks below before any of them is updated.
      var packingRequireBillList = GetPackingRequireBills(ids);


      // A single bill not in the Create state rejects the whole batch.
      if (packingRequireBillList.Any(p => p.PackingState != PackingState.Create))
        throw new ValidationException("单据状态不是创建，不能审核!".L10N());

      var interPackingPlanNos = packingRequireBillList.Select(p => p.InterPackingPlanNo).Distinct().ToList();
      // Counts tail boxes for the same inter-packing plan numbers that still have NotPackQty above
      // zero; any such box blocks auditing.
      var  tailCount = this.Query<TailBox>()
        .Where(p => interPackingPlanNos.Contains(p.InterPackingPlanNo)
          && p.NotPackQty>0).Count();
      if (tailCount > 0)
        throw new ValidationException("存在尾数未处理，不能审核!".L10N());


      // The state is set with a direct update per part of the id list, with 1000 passed as the
      // split size, rather than by saving the loaded entities.
      ids.SplitDataExecute(
      (id) =>
      {
        DB.Update<PackingRequireBill>()
          .Set(p => p.PackingState ,PackingState.Audit)
    .Where(p => id.Contains(p.Id))
    .Execute();
      },
      1000);

    }
    #endregion

    /// <summary>
    /// 批量取消审核
    /// </summary>
    /// <param name="ids"></param>
    public virtual void CancelAuditPackingRequireBill(List<double> ids)
    {

      var packingRequireBillList = GetPackingRequireBills(ids);


      // Only bills that are all in the Audit state can be returned to Create.
      if (packingRequireBillList.Any(p => p.PackingState != PackingState.Audit))
        throw new ValidationException("单据状态不是审核，不能取消审核!".L10N());

      // The updates for every part of the id list run inside one "WMS" transaction scope, and
      // Complete is called only after all parts have run.
      using (var tran = DbAccesserFactory.TransactionScope("WMS"))
      {
        ids.SplitDataExecute(
      (id) =>
      {
        DB.Update<PackingRequireBill>()
          .Set(p => p.PackingState, PackingState.Create)
    .Where(p => id.Contains(p.Id))
    .Execute();
      },
      1000);
        tran.Complete();
      }
    }

    /// <summary>
    /// 批量删除装箱单
    /// </summary>
    /// <param name="ids"></param>
    public virtual void DeletePackingRequireBillCommand(List<double> ids)
    {
      var packingRequireBillList = ids.SplitContains((id) => this.Query<PackingRequireBill>()
                                              .Where(p => id.Contains(p.Id))
                                              .ToList());
      // The inter-packing plans are found by plan number, so one plan shared by several bills is
      // loaded only once.
      var interPackingPlanNos = packingRequireBillList.Select(p => p.InterPackingPlanNo).Distinct().ToList();
      var interPackingPlanList = AppRuntime.Service.Resolve<InterPackingPlanController>().GetInterPackingPlanByNos(interPackingPlanNos);

      var PackingRequireBillIds = packingRequireBillList.Select(p => p.Id).ToList();
      // These are the secondary packing delivery details of the bills, and their ShippingOrderNo
      // values lead to the sale-out orders that must be reset.
      var PackingDeliveryDetailList = GetPackDeliveryDetailsByIds(PackingRequireBillIds);
      var saleOutNos = PackingDeliveryDetailList.Select(p => p.ShippingOrderNo).ToList();
      var saleOutIds = PackingDeliveryDetailList.Select(p => p.ShippingOrderId).Distinct().ToList();
      var saleOutSOList = GetSaleOutSOsByNos(saleOutNos);

      using (var tran = DbAccesserFactory.TransactionScope("WMS"))
      {
        // Collects the bill ids that inter-packing plans still reference through
        // PackingRequireBillId.
        var interPackingPlanWithPackRequireBillIds = interPackingPlanList.Where(p => p.PackingRequireBillId != null)
          .Select(p => p.PackingRequireBillId.Value).Distinct().ToList();
        // Ids still referenced by a plan are left out of the deletion. For example, ids {1,2,3}
        // with a plan pointing at 2 delete only bills 1 and 3.
        var idsExceptInterPackingPlanWithPackRequireBill = ids.Except(interPackingPlanWithPackRequireBillIds).ToList();
        DeletePackingRequireBill(idsExceptInterPackingPlanWithPackRequireBill);

        // The plans are cleared whether or not their bill was deleted.
        AppRuntime.Service.Resolve<InterPackingPlanController>().ClearInterPackingPlan(interPackingPlanList);
        //清空国际出货销售单中的装箱单,以便重新生成
        saleOutSOList.ForEach(e =>
        {
          // Blanking the bill number and resetting IsNewDetail lets these sale-out orders be
          // packed into a new bill again.
          e.PackingRequireBillNo = string.Empty;
          e.ShippingOrderDetailList.ForEach(detail => detail.IsNewDetail = false);

        });
        RepositoryFactory.Save(saleOutSOList);

        //清除二次装箱单中的信息
        PackingDeliveryDetailList.ForEach(e => e.PersistenceStatus = PersistenceStatus.Removed);
        RepositoryFactory.Save(PackingDeliveryDetailList);
        // Completing the scope here keeps the bill deletion, plan clearing and order updates
        // together as one unit of work.
        tran.Complete();
      }
    }
    

    /// <summary>
    /// Loads sale-out orders whose No is in soNos, querying one part of the list at a time through
    /// SplitContains.
    /// </summary>
    public virtual EntityList<SaleOutSO> GetSaleOutSOsByNos(List<string> soNos)
    {
      return soNos.SplitContains(tmpNos =>
      {
        return Query<SaleOutSO>().Where(p=>tmpNos.Contains(p.No)).ToList();
      });
    }

    /// <summary>
    /// 营业补料增加携带物模型
    /// </summary>
    /// <param name="criteria"></param>
    /// <returns></returns>
    public virtual EntityList<AddRequireDtlModel> GetAddRequireDtlModels(AddRequireDtlModelCriteria criteria)
    {
      // Each result row is a bill detail joined to its parent bill through PackingRequireBillId.
      var query = DB.Query<PackingRequireDetail>().Join<PackingRequireBill>((a,b)=>a.PackingRequireBillId==b.Id);

      // A condition on the bill No is built only when criteria.No is not empty.
      if (StringExtension.IsNotEmpty(criteria.No))
      {
        query.Where<PackingRequireBill>((a, b) => b.No.Contains(criteria.No));
      }
      // Reads one page according to criteria.PagingInfo, with view properties eager-loaded for the
      // mapping below.
      var datas = query.ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());

      EntityList<AddRequireDtlModel> viewModels = new EntityList<AddRequireDtlModel>();
      AddRequireDtlModel viewModel;
      foreach (var entity in datas)
      {
        // Each detail becomes one model. DetailId keeps the detail's id, and BoxSpecification is
        // taken from the carton pack specification model.
        viewModel = new AddRequireDtlModel()
        {
          DetailId=entity.Id,
          No=entity.PackingRequireBillNo,
          BoxDefinition=entity.BoxDefinition,
          BoxQty=entity.BoxQty,
          CartonPackSpecificationCode=entity.CartonPackSpecificationCode,
          CartonPackSpecificationName=entity.CartonPackSpecificationName,
          BoxSpecification=entity.CartonPackSpecificationModel
        };

        viewModels.Add(viewModel);
      }
      return viewModels;
    }
  }
}
