/*
 * Turns one scanned label into a feed record for the work order the label belongs to. The label's
 * own work order is used first and its return work order second. The controller exposes the
 * handler through CreateWorkOrderFeedEx, which builds a new instance bound to the controller on
 * each read.
 */
using CYVIVO.Domain.Validation;
using CYVIVO.DONeed;
using CYVIVO.Packages.ItemLabels;
using System.Collections.Generic;

namespace CYVIVO.MES.ProductFeedRecords
{
    /// <summary>
    /// 投料系：把标签投到其所属工单
    /// </summary>
    public class WorkOrderFeedExHandler
    {
        /// <summary>
        /// Set once in the constructor. Handle uses it to create the feed record.
        /// </summary>
        private readonly ProductFeedRecordController _controller;

        public WorkOrderFeedExHandler(ProductFeedRecordController controller)
        {
            _controller = controller;
        }

        /// <summary>
        /// 按标签所属工单（无则退料工单）生成工单投料记录
        /// </summary>
        public void Handle(string sourceCode, ItemLabel label, DONeedWmsLPS.LPSExecutionType executionType, LPSRedoType redoType)
        {
            // The label's work order wins. The return work order is used only when the label has
            // none.
            var woId = label.WorkOrderId ?? label.ReturnWorkOrderId;
            // With neither id set the feed is refused, and the message names the label and the
            // source code.
            if (woId == null)
                throw new ValidationException("标签[{0}]没有对应的工单，处所[{1}]无法投料".L10nFormat(label.Label, sourceCode));
            // Creates the record for a list holding just this one label.
            _controller.CreateProductFeedRecord(woId.Value, new List<string> { label.Label });
        }
    }

    public partial class ProductFeedRecordController
    {
        /// <summary>
        /// 投料系处理
        /// </summary>
        protected WorkOrderFeedExHandler CreateWorkOrderFeedEx => new WorkOrderFeedExHandler(this);
    }
}
