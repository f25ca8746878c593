/*
 * Two API operations for the roll-release scan on lawn quality-exception details. The first finds
 * a detail by main label, requires it to be pending or awaiting re-inspection and not yet
 * released, and returns a ZennotiaLawnDetailData built from the detail and its parent Lawn. The
 * second requires every submitted label to exist with an allowed status, then sets IsUnwind in one
 * bulk update.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Api;
using CYVIVO.Common;
using CYVIVO.ManagedProperty;
using CYVIVO.QMS.QualityExceptions.Lawns.Datas;
using CYVIVO.Domain.Validation;

namespace CYVIVO.QMS.QualityExceptions.Lawns
{
    public class LawnWebApiController : DomainController
    {
        [ApiService("获取质量异常清单-草坪，卷号明细")]
        public virtual ZennotiaLawnDetailData GetZennotiaLawnDetailData(string labelNo)
        {
            if (labelNo.IsNullOrEmpty())
                throw new ValidationException("标签号为空".L10N());

            #region 验证卷号明细 在系统真实性

            // Only the first detail with this main label is used; any other rows sharing the label
            // are not examined here.
            var listZennotiaDetail = Query<LawnDetail>()
          .Where(p => p.ParentLabel == labelNo)
          .FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());

            if (listZennotiaDetail == null)
                throw new ValidationException("找不到【主标签】为【{0}】的【质量异常清单-草坪】的【卷号明细】".L10nFormat(labelNo));


            // Statuses other than Pending and Reviewing are refused, and a detail already marked
            // IsUnwind is refused too, so one roll cannot be scanned twice.
            if (listZennotiaDetail.LawnDetailStatus != LawnDetailStatus.Pending && listZennotiaDetail.LawnDetailStatus != LawnDetailStatus.Reviewing)
                throw new ValidationException("【主标签】为【{0}】的【质量异常清单-草坪】的【卷号明细】的【状态】不为【待处理】或【待复判】，不能更新【放卷】".L10nFormat(labelNo));

            if (listZennotiaDetail.IsUnwind)
                throw new ValidationException("【主标签】为【{0}】的【质量异常清单-草坪】的【卷号明细】已放卷，不允许重复扫码".L10nFormat(labelNo));

            #endregion

            // The parent Lawn is found by LawnId; if it is absent, the null-conditional reads
            // below leave contract and customer null instead of throwing.
            var lawn = Query<Lawn>().Where(p => p.Id == listZennotiaDetail.LawnId).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());

            var zennotiaLawnDetailData = new ZennotiaLawnDetailData();
            zennotiaLawnDetailData.ParentLabel = listZennotiaDetail.ParentLabel;
            zennotiaLawnDetailData.ProductionNoteNo = listZennotiaDetail.NoticeNo;
            zennotiaLawnDetailData.VolumeNoSortie = listZennotiaDetail.VolumeNoSortie;
            zennotiaLawnDetailData.ContractNo = lawn?.ContractNo;
            zennotiaLawnDetailData.CustomerName = lawn?.CustomerName;
            zennotiaLawnDetailData.ContractNo = lawn?.ContractNo;
            zennotiaLawnDetailData.ProductName = listZennotiaDetail.ItemName;
            return zennotiaLawnDetailData;
        }


        [ApiService("提交质量异常清单-草坪，卷号明细。设置放卷")]
        public virtual void SumbitZennotiaLawnDetailData(List<string> labelNos)
        {
            if (labelNos == null || labelNos.Count <= 0)
                throw new ValidationException("提交数据为空".L10N());

            #region 验证至少一个卷号明细存在

            // One query loads every detail whose main label is in the list, and all later checks
            // work in memory on this result.
            var listZennotiaDetail = Query<LawnDetail>()
             .Where(p => labelNos.Contains(p.ParentLabel))
             .ToList(null, new EagerLoadOptions().LoadWithViewProperty());

            if (listZennotiaDetail.Count <= 0)
            {
                var labelNosStr = string.Join(",", labelNos);
                throw new ValidationException("以下【主标签】：【{0}】没有查到【卷号明细】".L10nFormat(labelNosStr));
            }

            // Each label must match a loaded detail; for labels A and B where only A exists, the
            // empty check above passes but this loop throws for B.
            foreach (var parentLabel in labelNos)
            {
                if (listZennotiaDetail.Where(p => p.ParentLabel == parentLabel).FirstOrDefault() == null)
                    throw new ValidationException("【主标签】：【{0}】没有查到【卷号明细】".L10nFormat(parentLabel));
            }
            #endregion

            #region 验证卷号明细 当前状态是否能施加操作 放卷标记是否设置

            // All failing labels are gathered, deduplicated and reported in one message rather
            // than stopping at the first.
            var zennotiaDetails = listZennotiaDetail.Where(p => p.LawnDetailStatus != LawnDetailStatus.Pending && p.LawnDetailStatus != LawnDetailStatus.Reviewing).ToList();
            if (zennotiaDetails.Count > 0)
            {
                var strparentLabels = zennotiaDetails.Select(p => p.ParentLabel).Distinct().ToList();
                throw new ValidationException("以下【主标签】：【{0}】的【质量异常清单-草坪】的【卷号明细】的【状态】不为【待处理】或【待复判】，不能更新【放卷】"
                    .L10nFormat(string.Join(",", strparentLabels)));
            }

            #endregion

            // The update runs in the database with the same label filter as the load above, so it
            // flags the rows just validated without loading or saving entities.
            DB.Update<LawnDetail>().Set(p => p.IsUnwind, true)
                .Where(p => labelNos.Contains(p.ParentLabel)).Execute();
        }
    }
}
