/*
 * Handles material requisition bills for equipment repair and maintenance. It reads bills into
 * flat transfer models, creates bills from submitted models, queries machine bills and their
 * detail lines by filter, and saves a machine bill together with its details. New bill numbers
 * come from GetMateriaRquisitionNo, which is called through a resolved controller instance rather
 * than directly. Every write runs inside an "EMS" transaction scope that saves the header before
 * its details. Creating and saving a machine bill report failure as a message string instead of
 * throwing.
 */
using CYVIVO.Domain;
using CYVIVO.Api;
using System;
using System.Linq;
using System.Data;
using System.Linq.Expressions;
using System.Collections;
using System.Collections.Generic;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain.Validation;
using CYVIVO.EMS.WMS.ApiModels;
using CYVIVO.EMS.WMS.MaterialBills;
using CYVIVO.EMS.WMS.MaterialBills.MachineBills;
using CYVIVO.Core.Items;
using CYVIVO.EMS.WMS.MaterialBills.MachineBills.Configs;
using CYVIVO.Common.Configs;
using CYVIVO.EMS.WMS.MaterialBills.MachineBills.ViewModels;
using CYVIVO.Common.NumberRules;

namespace CYVIVO.EMS.WMS
{
    public class MaterialBillController : DomainController
    {

        [ApiService("获取领料单信息")]
        [return: ApiReturn("领料单信息 List<MaterialInfo>")]
        public virtual List<MaterialInfo> GetMaterialRequisitionInfo([ApiParameter("设备编码")]
                                            double id,
                   int type)
        {
            List<MaterialInfo> retList = new List<MaterialInfo>();
            EntityList<MaterialBill> list = null;
            if (type == 0)
            {
                list = Query<MaterialBill>().Where(p => p.RepairId == id).ToList(new EagerLoadOptions().LoadWithViewProperty());
            }
            else
            {
                list = Query<MaterialBill>().Where(p => p.MaintainPlanId == id).ToList(new EagerLoadOptions().LoadWithViewProperty());
            }

            // Each detail line reads Item.Code and Item.Name, so every detail of a returned bill
            // needs its Item present.
            list.ForEach(item =>
            {
                MaterialInfo model = new MaterialInfo()
                {
                    MesNo = item.MesNo,
                    NeedTime = item.NeedTime.ToString("yyyy/MM/dd HH:mm:ss"),
                    SourceWarehouseName = item.SourceWarehouseName,
                    TargetWarehouseName = item.TargetWarehouseName,
                    DetailList = new List<MaterialDetailInfo>()
                };
                item.MaterialBillDetailList.ForEach(listitem =>
                {
                    model.DetailList.Add(new MaterialDetailInfo()
                    {
                        Code = listitem.Item.Code,
                        Name = listitem.Item.Name,
                        Unit = listitem.UnitName,
                        ApplyQty = listitem.ApplyNum,
                        ActualQty = listitem.RealSendNum
                    });
                }
                );
                retList.Add(model);
            });
            return retList;
        }


        [ApiService("领料单提交")]
        [return: ApiReturn("返回空")]
        public virtual void SubmitMaterialRequisitionInfo(
            [ApiParameter("领料单信息")]
            MaterialInfo info)
        {
            MaterialBill bill = new MaterialBill();
            // DateTime.Parse throws FormatException on an unparseable NeedTime. This happens
            // before a number is generated or anything is saved.
            bill.NeedTime = DateTime.Parse(info.NeedTime);
            bill.SourceWarehouseId = info.SourceWarehouseId;
            bill.TargetWarehouseId = info.TargetWarehouseId;
            bill.RepairId = info.RepairId;
            bill.MaintainPlanId = info.MaintainanceId;
            bill.MesSource = MrpSource.MachineRepair;
            bill.LineCount = 0;
            bill.MateriaRquisitionState = MaterialBillState.ENTERED;
            bill.MesNo = this.Resolve<MaterialBillController>().GetMateriaRquisitionNo();
            // The Id must exist before the loop, because each detail copies bill.Id into
            // MaterialBillId to link itself to this header.
            bill.GenerateId();
            EntityList<MaterialBillDetail> billDetailList = new EntityList<MaterialBillDetail>();
            // A null DetailList still saves the header, with no lines.
            if (info.DetailList != null)
            {
                foreach (var item in info.DetailList)
                {
                    MaterialBillDetail billDetail = new MaterialBillDetail();
                    billDetail.ApplyNum = item.ApplyQty;
                    billDetail.RealSendNum = item.ActualQty;
                    billDetail.UnitName = item.Unit;
                    billDetail.ItemId = item.ItemId;
                    billDetail.MaterialBillId = bill.Id;
                    billDetail.CanUseNum = 0;
                    billDetail.LineNum = 0;
                    billDetailList.Add(billDetail);
                }
            }
            // Complete is reached only after both the header and the details have been saved. A
            // throwing save leaves the scope uncompleted.
            using (var scope = DbAccesserFactory.TransactionScope("EMS", IsolationLevel.Unspecified))
            {
                RepositoryFactory.Save(bill);
                RepositoryFactory.Save(billDetailList);
                scope.Complete();
            }
        }

        /// <summary>
        /// Each filter is added only when its criterion is set. A RepairId or MaintainPlanId of 0
        /// counts as unset, and both CreateDate bounds are inclusive. Ordering and paging come from
        /// the criteria.
        /// </summary>
        public virtual EntityList<MachineBill> GetMachineBills(MachineBillCriteria criteria)
        {
            var function = this.Query<MachineBill>();
            if (!string.IsNullOrEmpty(criteria.MesNo))
                function.Where(w => w.MesNo.Contains(criteria.MesNo));
            if (!string.IsNullOrEmpty(criteria.ErpNo))
                function.Where(w => w.ErpNo.Contains(criteria.ErpNo));
            if (criteria.MateriaRquisitionState.HasValue)
                function.Where(w => w.MateriaRquisitionState == criteria.MateriaRquisitionState);
            if (criteria.RepairId.HasValue && criteria.RepairId != 0)
                function.Where(w => w.RepairId == criteria.RepairId);
            if (criteria.MaintainPlanId.HasValue && criteria.MaintainPlanId != 0)
                function.Where(w => w.MaintainPlanId == criteria.MaintainPlanId);
            if (criteria.CreateDate != null && criteria.CreateDate.BeginValue.HasValue)
                function.Where(w => w.CreateDate >= criteria.CreateDate.BeginValue);
            if (criteria.CreateDate != null && criteria.CreateDate.EndValue.HasValue)
                function.Where(w => w.CreateDate <= criteria.CreateDate.EndValue);
            return function.OrderBy(criteria.OrderInfoList).ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        public virtual EntityList<MaterialBillDetail> GetMaterialBillDetails(double billId, IList<OrderInfo> orderInfo = null, PagingInfo pagingInfo = null)
        {
            // A null orderInfo or pagingInfo is passed on as is to OrderBy and ToList.
            return Query<MaterialBillDetail>().Where(p => p.MaterialBillId == billId).OrderBy(orderInfo).ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        public virtual string GetMateriaRquisitionNo()
        {
            // The numbering rule is looked up through MaterialBillNoConfig keyed by the
            // MachineBill type. Plain MaterialBill numbers share this same rule.
            var id = ConfigService.GetConfig(new MaterialBillNoConfig(), typeof(MachineBill));
            if (id == null || id.CodeRule == null)
                throw new ValidationException("未找到领料单单号生成规则,请检查规则配置".L10N());
            // Asks the number rule for one segment and returns the first, or null if none comes
            // back.
            return this.Resolve<NumberRuleController>().GenerateSegment(id.CodeRule.Id, 1).FirstOrDefault();
        }

        public virtual EntityList<MaterialBillDetail> GetMateriaRquisitionDetailByMaintainPlanId(double maintainPlanId)
        {
            // Returns every detail line of every bill under the maintenance plan, sorted by ErpNo
            // and LineNum. The page size of 99999 bounds how many lines come back.
            return this.Query<MaterialBillDetail>()
                       .Where(w => w.MaterialBill.MaintainPlanId == maintainPlanId)
                          .OrderBy(p => p.ErpNo)
                          .OrderBy(p => p.LineNum)
                          .ToList(new PagingInfo() { PageSize = 99999 }, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// Prepares an unsaved machine bill for the caller to fill in. Any exception, such as a
        /// missing number rule, goes into ErrMsg and leaves Data null.
        /// </summary>
        public virtual MachineBillInfo CreateMachineBillInfo()
        {
            MachineBillInfo info = new MachineBillInfo();
            info.ErrMsg = string.Empty;
            try
            {
                // CreateDate and UpdateDate take the database clock, while NeedTime below takes
                // the application server's local clock.
                var sysTime = RepositoryFactory.Find<MachineBill>().GetDbTime();
                MachineBill machineBill = new MachineBill();
                machineBill.NeedTime = DateTime.Now;
                machineBill.LineCount = 0;
                machineBill.MesNo = this.Resolve<MaterialBillController>().GetMateriaRquisitionNo();
                machineBill.CreateDate = sysTime;
                machineBill.UpdateDate = sysTime;
                machineBill.GenerateId();
                info.Data = machineBill;
            }
            catch (Exception ex)
            {
                info.ErrMsg = ex.Message.ToString();
            }
            return info;
        }

        /// <summary>
        /// Returns an empty string on success and the exception message otherwise. Whether the
        /// header is inserted or updated depends on whether its Id is already stored.
        /// </summary>
        public virtual string SaveMachineBillInfo(AddMachineBillInfo addBillInfo)
        {
            string err = string.Empty;
            EntityList<MaterialBillDetail> deleteDetails = new EntityList<MaterialBillDetail>();
            EntityList<MaterialBillDetail> newDetails = new EntityList<MaterialBillDetail>();
            try
            {
                var machineBill = addBillInfo.MachineBill;
                var billDetails = addBillInfo.MaterialBillDetailList;
                if (RepositoryFactory.GetById<MachineBill>(machineBill.Id) == null)
                {
                    machineBill.SetAdded();
                }
                else
                {
                    machineBill.SetModified();
                }
                // The stored lines are replaced, not merged. Every old line is marked deleted and
                // each incoming line becomes a new entity.
                var oldBillDetails = GetMaterialBillDetails(machineBill.Id, null, null);
                oldBillDetails.ForEach(p => p.SetDeleted());
                deleteDetails.AddRange(oldBillDetails);
                // Validation runs after the old lines are loaded but before any save, so a rule
                // failure writes nothing.
                ValidateBillInfo(machineBill, billDetails);
                foreach (var item in billDetails)
                {
                    var detail = new MaterialBillDetail();
                    detail.ItemId = item.ItemId;
                    detail.LineNum = item.LineNum;
                    detail.ApplyNum = item.ApplyNum;
                    detail.CanUseNum = item.CanUseNum;
                    detail.Remark = item.Remark;
                    // SourceItemId is set to the same ItemId the line requests.
                    detail.SourceItemId = item.ItemId;
                    detail.MaterialBillId = machineBill.Id;
                    detail.SetAdded();
                    newDetails.Add(detail);
                }
                // The state is set back to ENTERED on every save, whatever it was before.
                machineBill.MateriaRquisitionState = MaterialBillState.ENTERED;
                using (var scope = DbAccesserFactory.TransactionScope("EMS", IsolationLevel.Unspecified))
                {
                    RepositoryFactory.Save(machineBill);
                    // The delete batch is saved only when the bill already had lines. The new
                    // lines are saved even when that batch is empty.
                    if (deleteDetails.Any()) RepositoryFactory.Save(deleteDetails);
                    RepositoryFactory.Save(newDetails);
                    scope.Complete();
                }
            }
            catch (Exception ex)
            {
                err = ex.Message.ToString();
            }
            return err;
        }

        /// <summary>
        /// Throws a ValidationException with the first broken rule. SaveMachineBillInfo catches it
        /// and turns it into its error string.
        /// </summary>
        private void ValidateBillInfo(MachineBill machineBill, List<MaterialBillDetail> billDetails)
        {
            // NeedTime is compared with today at midnight, so any time today passes. For example,
            // today at 08:00 passes, but yesterday at 23:59 fails.
            if (machineBill.NeedTime < DateTime.Now.Date)
                throw new ValidationException("需求日期不能小于当前日期！".L10N());
            // A warehouse Id that is null or 0 counts as not chosen.
            if (machineBill.SourceWarehouseId == null || machineBill.SourceWarehouseId == 0)
                throw new ValidationException("请选择来源子库存！".L10N());
            if (machineBill.TargetWarehouseId == null || machineBill.TargetWarehouseId == 0)
                throw new ValidationException("请选择目标子库存！".L10N());
            if (machineBill.SourceWarehouseId == machineBill.TargetWarehouseId)
                throw new ValidationException("来源子库存与目标子库存不能相同！".L10N());
            if (billDetails.Count <= 0)
                throw new ValidationException("请添加明细！".L10N());
            // Only an ApplyNum of exactly 0 is rejected here.
            if (billDetails.Any(p => p.ApplyNum == 0))
                throw new ValidationException("申请数量必须大于0！".L10N());
        }
    }
}
