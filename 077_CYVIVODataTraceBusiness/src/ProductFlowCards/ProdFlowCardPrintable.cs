/*
 * Extends the base flow card printout with signature columns. GetPropertys appends column names
 * after the base ones, and ConverterData appends values in the same order after the base output,
 * each followed by Separator. Card rows gain the signature for ProductManagerId and the audit
 * date. Detail rows gain the operator and rechecker signatures.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.DataTrace.Business.Common;
using CYVIVO.Services;
using CYVIVO.Common.Prints;
using System.ComponentModel;
using System.Text;

/// <summary>
/// 追溯-流转卡打印
/// </summary>
namespace CYVIVO.DataTrace.Business.ProductFlowCards
{
    [DisplayName("追溯-流转卡打印")]
    public class ProdFlowCardPrintable : BillPrintable<DataTraceProdFlowCard>
    {
        /// <summary>
        /// When type is null or some other type, neither branch matches and only the base names
        /// come back.
        /// </summary>
        public override IEnumerable<string> GetPropertys(Type type = null)
        {
            var props = base.GetPropertys(type).ToList();
            if (type == typeof(DataTraceProdFlowCard))
            {
                props.Add("ProductAuditSignImg"); //得到工艺员签名 
                props.Add("ProductAuditSignDate");
            }
            if (type == typeof(DataTraceProdFlowCardDetail))
            {
                props.Add("SignImg1");   //操作员签名 
                props.Add("SignImg2");   //品管签名
            }
            return props;
        }
        public override string ConverterData(object data)
        {
            // Starts from the base output so the extra values follow the base columns.
            StringBuilder stringBuilder = new StringBuilder(base.ConverterData(data));

            var flowCard = data as DataTraceProdFlowCard;
            if (flowCard != null)
            {
                string ProductAuditSignImg = AppRuntime.Service.Resolve<DataTraceBusinessController>().GetSingPhotoByEmployeeId(flowCard.ProductManagerId);
                stringBuilder.Append(ProductAuditSignImg + Separator);
                // A null ProductAuditDate appends an empty string, but the separator still
                // follows, so the column count stays the same.
                stringBuilder.Append(flowCard.ProductAuditDate?.ToShortDateString() + Separator);
            }

            var flowCardDetail = data as DataTraceProdFlowCardDetail;
            if (flowCardDetail != null)
            {
                // Each signature is looked up by employee id through the business controller.
                // Every lookup is followed by Separator, whatever it returns.
                string ProcessOperatorSignImg = AppRuntime.Service.Resolve<DataTraceBusinessController>().GetSingPhotoByEmployeeId(flowCardDetail.ProcessOperatorId); //操作员签名 
                stringBuilder.Append(ProcessOperatorSignImg + Separator);

                string RecheckerIdSignImg = AppRuntime.Service.Resolve<DataTraceBusinessController>().GetSingPhotoByEmployeeId(flowCardDetail.RecheckerId); //品管签名
                stringBuilder.Append(RecheckerIdSignImg + Separator);
            }

            // Returns the base text, plus the extra values only when data is a card or a detail
            // row.
            return stringBuilder.ToString();
        }
    }
}
