using System;
using System.ComponentModel;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Common;
using CYVIVO.ManagedProperty;

using CYVIVO.Core.Lib.Extent;

namespace CYVIVO.OQC.OutboundBills
{
	/// <summary>
	///出库检验提交前事件
	/// </summary>
	[DisplayName(@"出库检验提交前事件")]
	[Description(@"出库检验提交前事件")]
	public class OutboundBillOnSubmitting : OnSubmitting<OutboundBill>
	{
        /// <summary>
        ///单据提交前事件激活后被调用此方法
        /// </summary>
        /// <remarks>扩展方法时请保持调用 base.Invoke() 以保证多个扩展方法之间兼容</remarks>   
        /// <param name="e"><see cref="EntitySubmittingEventArgs"/>单据提交前参数</param>
        protected override void Invoke(OutboundBill entity, EntitySubmittingEventArgs e)
		{
            //保存时
            if (e.Action.Belongs(SubmitAction.Save))
            {
                // A plain save clears the verdict, so only a submit leaves a bill with an overall
                // result.
                entity.InspectionResult = null;
                entity.SolutionType = GetSolutionType(entity.OutboundBillDetailList);
            }
            //提交时
            if (e.Action.Belongs(default(SubmitAction)))
            {
	            // The verdict is rebuilt from the current detail list on every submit, so edited
	            // details always refresh it.
	            entity.InspectionResult = GetInspectionResult(entity.OutboundBillDetailList);
                entity.SolutionType = GetSolutionType(entity.OutboundBillDetailList);
            }
        }

        /// <summary>
        /// Returns null with no details. Any abnormal detail without a re-inspection makes the bill
        /// abnormal. Otherwise the bill passes when every abnormal detail passed re-inspection, or
        /// when there is no abnormal detail at all.
        /// </summary>
        private InspectionResult? GetInspectionResult(EntityList<OutboundBillDetail> outboundBillDetailList){
            //批次检验结论：判定完成后，
            //如果检验结果为“异常”且复检结论为空或者“不合格”，则“批次检验结论”更新为“不合格”
            //如果检验结果为“异常”且复检结论为“合格”，则“批次检验结论”更新为“合格”
            if(outboundBillDetailList.Count==0)//如果没有明细，则返回null
                return null;
            else if(outboundBillDetailList.Any(p => p.InspectionResult==InspectionResult.OutLine && !p.ReInspectionResult.HasValue))//如果存在检验结果为“异常”且复检结论为空的明细，则“批次检验结论”更新为“不合格”
                return InspectionResult.OutLine;
            else if(outboundBillDetailList.Where(p => p.InspectionResult==InspectionResult.OutLine).All(p => p.ReInspectionResult==InspectionResult.Found))//如果所有检验结果为“异常”的明细复检结论均为“合格”，则“批次检验结论”更新为“合格”
                return InspectionResult.Found;
            else if(!outboundBillDetailList.Any(p => p.InspectionResult==InspectionResult.OutLine))//如果不存在检验结果为“异常”的明细，则“批次检验结论”更新为“合格”
                return InspectionResult.Found;
            else
                return InspectionResult.OutLine;
        }

        private string GetSolutionType(EntityList<OutboundBillDetail> outboundBillDetailList)
        {
            // Builds a comma-joined list of each detail's solution label, e.g. "A,B,A"; duplicates
            // are kept and an empty list yields an empty string.
            string solutionType= string.Empty;
            outboundBillDetailList.ForEach(p =>
                    {
                        solutionType += p.SolutionType.ToLabel() + ",";
                    }
                );
            // Trim also removes commas left by empty labels at either end, but not those in the
            // middle.
            return solutionType.Trim(',');
        }

    }
}
