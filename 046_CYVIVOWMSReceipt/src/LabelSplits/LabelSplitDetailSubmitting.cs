/*
 * Runs before a label split detail is saved and acts only on create and update. It first checks
 * that the split length, the split width and the parent's ActualWidth are all present and above
 * zero, throwing a ValidationException at the first one that fails. It then sets SplitQty from the
 * two split sizes, and only after that checks the format of NewProjectNo.
 */
using CYVIVO.Core.Lib;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ObjectModel;
using System;
using System.ComponentModel;

namespace CYVIVO.WMS.Receipt.LabelSplits
{
    /// <summary>
    /// Validates a detail before saving and fills in SplitQty on create and update.
    /// </summary>
    [DisplayName("库存分卷明细保存后操作")]
    [Description("库存分卷明细保存后操作")]
    public class LabelSplitDetailSubmitting : OnSubmitting<LabelSplitDetail>
    {
        protected override void Invoke(LabelSplitDetail entity, EntitySubmittingEventArgs e)
        {
            // The size checks and the area calculation run on both create and update.
            if (e.Action == SubmitAction.Create || e.Action == SubmitAction.Update)
            {
                if (entity.SplitLong == null || entity.SplitLong <= 0)
                {
                    throw new ValidationException(StringExtension.L10N("拆分卷长必须大于0"));
                }
                if (entity.SplitWidth == null || entity.SplitWidth <= 0)
                {
                    throw new ValidationException(StringExtension.L10N("拆分幅宽必须大于0"));
                }
                if (entity.LabelSplit.ActualWidth == null || entity.LabelSplit.ActualWidth <= 0)
                {
                    throw new ValidationException(StringExtension.L10N("实际幅宽必须大于0"));
                }
                // Area is the split length times the split width, e.g. 50 by 1.2 gives 60; both
                // values are non-null here because of the checks above.
                entity.SplitQty = entity.SplitLong.Value * entity.SplitWidth.Value;
            }
            if (e.Action == SubmitAction.Create || e.Action == SubmitAction.Update)
            {
                // The value "*" skips the format check entirely.
                if (entity.NewProjectNo != "*")
                {
                    if (entity.NewProjectNo.IndexOf("/") < 0)
                        throw new ValidationException(StringExtension.L10nFormat("明细行条码【{0}】合同号【{1}】错误", entity.No, entity.NewProjectNo));
                    // Takes everything after the first slash, so SO1/000010 yields 000010 and
                    // passes, while SO1/10/2 yields 10/2 and is rejected.
                    var lineNo = entity.NewProjectNo.Substring(entity.NewProjectNo.IndexOf("/") + 1);
                    if (lineNo.Length != 6)
                        throw new ValidationException(StringExtension.L10nFormat("明细行条码【{0}】合同号【{1}】错误", entity.No, entity.NewProjectNo));
                }
            }
        }
    }
}
