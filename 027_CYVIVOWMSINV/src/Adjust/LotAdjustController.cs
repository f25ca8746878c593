/*
 * Handles the adjustment bill's workflow: filtered and paged bill lists, detail lists, bill
 * numbers from the configured number rule, validation, and the audit that applies the new values.
 * AuditAdjust is the core path. Inside one WMS transaction scope it validates the bill and copies
 * detail values by position onto the Lot's LotAtt fields. It then marks the bill Finish with the
 * auditor and time, and pushes the lot's attributes onto the matching packing labels. After
 * ts.Complete() it calls the ERP upload, but only when LotAtt04 changed and the ERP upload switch
 * is on.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Labels;
using CYVIVO.EventMessages.ErpUpdaLoad;
using CYVIVO.Domain.Validation;
using CYVIVO.Common.NumberRules;
using CYVIVO.Common.Configs;
using CYVIVO.Common.Configs.CommonConfigs;
using CYVIVO.Inventory.Commom;
using CYVIVO.Data.Transaction;
using System.Data;

namespace CYVIVO.WMS.INV.Adjust
{
    /// <summary>
    /// 批次属性调整单控制器。
    /// </summary>
    public class LotAdjustController : DomainController
    {
        /// <summary>
        /// GetLotAdjust 获取批次属性调整单。
        /// </summary>
        /// <param name="criteria">查询条件。</param>
        /// <returns>EntityList<LotAdjust>。</returns>
        public virtual EntityList<LotAdjust> GetLotAdjust(LotAdjustCriteria criteria)
        {
            var queryer = this.Query<LotAdjust>();
            // Each filter is added only when its criteria field is set: a string must be non-empty
            // and an id must be above 0, so 0 means any. No and ItemId match exactly, while lot
            // code and source bill number match by substring.
            if (!criteria.No.IsNullOrEmpty()) queryer.Where(p => p.No == criteria.No);
            if (criteria.ItemId > 0) queryer.Where(p => p.ItemId == criteria.ItemId);
            if (!criteria.LotCode.IsNullOrEmpty()) queryer.Where(p => p.Lot.Code.Contains(criteria.LotCode));
            if (!criteria.SourceBillNo.IsNullOrEmpty()) queryer.Where(p=>p.SourceBillNo.Contains(criteria.SourceBillNo));
            if (criteria.CreateById > 0) queryer.Where(p => p.CreateBy == criteria.CreateById);
            if (criteria.CreateDate.BeginValue.HasValue)
                queryer.Where(p => p.CreateDate >= criteria.CreateDate.BeginValue.Value);
            // The end bound is exclusive of the next day, so an end of day D becomes CreateDate <
            // D + 1 and keeps rows from any time on D.
            if (criteria.CreateDate.EndValue.HasValue)
                queryer.Where(p => p.CreateDate < criteria.CreateDate.EndValue.Value.AddDays(1));
            if (criteria.AuditById > 0) queryer.Where(p => p.AuditById == criteria.AuditById);
            if (criteria.AuditDate.BeginValue.HasValue)
                queryer.Where(p => p.AuditDate >= criteria.AuditDate.BeginValue.Value);
            if (criteria.AuditDate.EndValue.HasValue)
                queryer.Where(p => p.AuditDate < criteria.AuditDate.EndValue.Value.AddDays(1));

            queryer.OrderBy(criteria.OrderInfoList);
            // Paging comes from criteria.PagingInfo, and view properties such as item code and ERP
            // warehouse code are loaded with the rows.
            return queryer.ToList(criteria.PagingInfo,new EagerLoadOptions().LoadWithViewProperty());
        }

        public virtual EntityList<LotAdjustDetail> GetLotAdjustDetail(double lotAdjustId)
        {
            var queryer = this.Query<LotAdjustDetail>().Where(p => p.LotAdjustId == lotAdjustId);
            // No paging is applied here; every detail row whose LotAdjustId matches is returned.
            return queryer.ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 生成批次属性修改单号
        /// </summary>
        public virtual string GetLotAdujustNo()
        {
            var numberRuleConfig = ConfigService.GetConfig(new NoConfig(), typeof(LotAdjust));
            // A missing config, or one without BacodeRule, raises a validation error instead of
            // returning null.
            if (numberRuleConfig == null || numberRuleConfig.BacodeRule == null)
                throw new ValidationException("未找到批次属性修改单号生成规则,请检查规则配置".L10N());

            // Asks the rule for one segment and returns the first; an empty result yields null.
            return AppRuntime.Service.Resolve<NumberRuleController>().GenerateSegment(numberRuleConfig.BacodeRule.Id, 1).FirstOrDefault();
        }

        /// <summary>
        /// 批次属性修改单表头校验，主要是必填项校验
        /// </summary>
        /// <param name="lotAdjust">批次属性修改单</param>
        public virtual void ValidateLotAdjust(LotAdjust lotAdjust)
        {
            var details = lotAdjust.Detail;
            bool isUnchanged = true;
            string[] dates = new string[3];//生产日期、失效日期、收获日期 对应下标是0，1，2
            foreach (LotAdjustDetail det in details)
            {
                // Each row's ItemBatchProgramDetail decides whether the row is required. The first
                // required row with an empty NewValue stops validation, and the message carries
                // the bill number.
                if (det.ItemBatchProgramDetail.InputType == InputType.Required && det.NewValue.IsNullOrEmpty())
                {
                    throw new ValidationException("[{0}]单的必填项不能为空".L10nFormat(lotAdjust.No));
                }
                // One row whose new string differs from its old one is enough to pass the
                // "unchanged" check below.
                if (det.NewValue != det.OldValue)
                {
                    isUnchanged = false;
                }
                // Dates are picked up by program-detail name, not by row position. A later row
                // with the same name overwrites an earlier one.
                if (det.ItemBatchProgramDetail.Name == "生产日期")
                {
                    dates[0] = det.NewValue;
                }
                if (det.ItemBatchProgramDetail.Name == "失效日期")
                {
                    dates[1] = det.NewValue;
                }
                if (det.ItemBatchProgramDetail.Name == "收货日期")
                {
                    dates[2] = det.NewValue;
                }
            }
            if (isUnchanged)
            {
                throw new ValidationException("[{0}]单的新批次属性和原批次属性不能完全一致".L10nFormat(lotAdjust.No));
            }
            // Dates are compared only when both are present. Convert.ToDateTime throws on text it
            // cannot parse. A production date later than the expiry date fails, while equal dates
            // pass because Compare returns 0.
            if( !dates[0].IsNullOrEmpty() && !dates[1].IsNullOrEmpty() && DateTime.Compare(Convert.ToDateTime(dates[0]), Convert.ToDateTime(dates[1])) > 0)
            {
                throw new ValidationException("[{0}]单的生产日期不能大于失效日期".L10nFormat(lotAdjust.No));
            }
            if (!dates[0].IsNullOrEmpty() && !dates[2].IsNullOrEmpty() && DateTime.Compare(Convert.ToDateTime(dates[0]), Convert.ToDateTime(dates[2])) > 0)
            {
                throw new ValidationException("[{0}]单的生产日期不能大于收货日期".L10nFormat(lotAdjust.No));
            }
        }

        /// <summary>
        /// 批次属性修改审批
        /// </summary>
        /// <param name="lotAdjustId">审批单Id</param>
        public virtual void AuditAdjust(double lotAdjustId)
        {
            using (var ts = DbAccesserFactory.TransactionScope("WMS", IsolationLevel.Unspecified))
            {
                var lotAdjust = RF.GetById<LotAdjust>(lotAdjustId);
                //校验
                ValidateLotAdjust(lotAdjust);
                // ValidateLotAdjust has already run, so a bill that fails it throws before any lot
                // value changes.
                var lot = RF.GetById<Lot>(lotAdjust.LotId);
                // Collects NewValue in Detail order, and the block below maps positions 0 to 11 to
                // lot attributes. With fewer than twelve rows, the indexer throws
                // ArgumentOutOfRangeException.
                List<string> newProgramList = new List<string>();
                foreach (LotAdjustDetail det in lotAdjust.Detail)
                {
                    newProgramList.Add(det.NewValue);
                }
                // Captured before overwriting so the ERP upload runs only when the production
                // batch actually changes.
                var oldLotAtt04 = lot.LotAtt04;
                #region 属性赋值
                //属性3:LOTATT01 生产日期(date)
                //属性4:LOTATT02 失效日期(date)
                //属性6:LOTATT03 收获日期(date)
                if (!newProgramList[0].IsNullOrEmpty())
                {
                    // Date and number attributes are overwritten only when the new value is
                    // non-empty, so a blank keeps the lot's old value. Text attributes (positions
                    // 3 and 5 to 10) are assigned even when empty.
                    lot.LotAtt01 = Convert.ToDateTime(newProgramList[0]);
                }
                if (!newProgramList[1].IsNullOrEmpty())
                {
                    lot.LotAtt02 = Convert.ToDateTime(newProgramList[1]);
                }
                if (!newProgramList[2].IsNullOrEmpty())
                {
                    lot.LotAtt03 = Convert.ToDateTime(newProgramList[2]);
                }

                //属性1:LOTATT04 生产批次(文本)
                lot.LotAtt04 = newProgramList[3];
                //属性2:LOTATT05 数量(数字)
                if (!newProgramList[4].IsNullOrEmpty())
                {
                    lot.LotAtt05 = Convert.ToDecimal(newProgramList[4]);
                }
                //属性5:LOTATT06 类型(数字)
                lot.LotAtt06 = newProgramList[5];
                //属性7:LOTATT07 组件(文本)
                lot.LotAtt07 = newProgramList[6];
                //属性8:LOTATT08 烟用接口代码(文本)
                lot.LotAtt08 = newProgramList[7];
                //属性09:LOTATT09 保质期(文本)
                lot.LotAtt09 = newProgramList[8];
                //属性10:LOTATT10CYVIVO(文本)
                lot.LotAtt10 = newProgramList[9];
                //属性11:LOTATT11 物料等级(文本)
                lot.LotAtt11 = newProgramList[10];
                //属性12:LOTATT12 物料有效期(date)
                if (!newProgramList[11].IsNullOrEmpty())
                {
                    lot.LotAtt12 = Convert.ToDateTime(newProgramList[11]);
                }
                #endregion
                RepositoryFactory.Save(lot);

                #region 标签更新
                // The bill is marked Finish, with the auditor and local time, only after the lot
                // has been saved.
                lotAdjust.State = LotAdjustState.Finish;
                lotAdjust.AuditById = AppRuntime.IdentityId;
                lotAdjust.AuditDate = DateTime.Now;
                RepositoryFactory.Save(lotAdjust);
                //更新标签
                var packingLabels = AppRuntime.Service.Resolve<PackingLabelExService>().GetPackingLabelsByItemOrLot(lotAdjust.ItemId, lot.Code);
                packingLabels.ForEach(p =>
                {
                    p.ProductionDate = lot.LotAtt01;
                    p.InvalidDate = lot.LotAtt02;
                    p.CollectTime = lot.LotAtt03;
                    p.ProductBatch = lot.LotAtt04;
                    p.LotAtt05 = lot.LotAtt05;
                    p.LotAtt06 = lot.LotAtt06;
                    p.LotAtt07 = lot.LotAtt07;
                    p.LotAtt08 = lot.LotAtt08;
                    p.LotAtt09 = lot.LotAtt09;
                    p.LotAtt10 = lot.LotAtt10;
                    p.LotAtt11 = lot.LotAtt11;
                    p.LotAtt12 = lot.LotAtt12;
                });
                RepositoryFactory.Save(packingLabels);

                ts.Complete();
                #endregion
                // The change test is a string comparison of LotAtt04 before and after. Changes to
                // other attributes alone never trigger the ERP upload from here.
                if (oldLotAtt04 != lot.LotAtt04 && AppRuntime.Service.Resolve<IErpUpload>().GetErpIsUpLoad()) //ERP配置生产批次则触发同步
                {
                    AppRuntime.Service.Resolve<LotAdjustUploadController>().LotAdjustUploadErp(lotAdjust);
                }
            }
        }

        /// <summary>
        /// 通过物料维护批次属性配置
        /// </summary>
        public virtual EntityList<ItemBatchProgramDetail> GetItemBatchProgramDetail(double itemId)
        {
            // Returns the batch-program details configured for the item, the same kind of record
            // whose InputType and Name ValidateLotAdjust checks on each detail row.
            return AppRuntime.Service.Resolve<ItemBatchProgramController>().GetItemBatchProgramDetail(itemId);
        }

    }
}
