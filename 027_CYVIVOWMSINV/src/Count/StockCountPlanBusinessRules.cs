/*
 * Declares two uniqueness rules built on the framework's not-duplicate rule. Each lists the
 * property combination that must be unique and a builder for the message shown when a duplicate is
 * found.
 */
using CYVIVO.Domain.Validation;
using System.ComponentModel;

namespace CYVIVO.WMS.INV.Count
{ 			
	/// <summary>
    /// 行号非重验证规则
    /// </summary>
    [DisplayName("行号非重验证规则")]
    [Description("行号非重验证规则")]
    public class LineNoNotDuplicateRule : NotDuplicateRule<StockCountDetail>
    {
        public LineNoNotDuplicateRule()
        {
            // Uniqueness is judged per stock count, so the same line number may appear in
            // different counts but not twice within one.
            this.Properties.Add(StockCountDetail.StockCountIdProperty);
            this.Properties.Add(CYVIVO.WMS.Common.BaseBillDetail.LineNoProperty);
            this.MessageBuilder = (e) =>
            {
                var r = e as StockCountDetail;
                return "盘点明细已存在[{0}]行号".L10nFormat(r.LineNo);
            };
        }
    }

    /// <summary>
    /// 同一盘点范围下物料不可重复验证规则
    /// </summary>
    [DisplayName("盘点范围物料非重验证规则")]
    [Description("同一盘点范围下物料不能重复")]
    public class RangeItemDuplicateRule : NotDuplicateRule<StockCountRangeDetail>
    {
        public RangeItemDuplicateRule()
        {
            // The item must be unique within a range, so one item may still appear under different
            // ranges.
            this.Properties.Add(StockCountRangeDetail.StockCountRangeIdProperty);
            this.Properties.Add(StockCountRangeDetail.ItemIdProperty);
            this.MessageBuilder = (e) =>
            {
                return "同一盘点范围下物料不能重复".L10N();
            };
        }
    }
}
