/*
 * Voucher response with an Id and a Number at header level, plus a detail list of the same pair.
 */
using System;
using System.Collections.Generic;

namespace CYVIVO.ERPInterface.K3.Data
{
    [Serializable]
    public class ResponseVoucher
    {
        /// <summary>
        /// 单据内码
        /// </summary>
        public string Id { get; set; }
 
        /// <summary>
        /// 单据编号
        /// </summary>
        public string Number { get; set; }

        /// <summary>
        /// A public field that starts as an empty list, so it is non-null unless replaced;
        /// System.Text.Json skips it without field support.
        /// </summary>
        public List<ResponseVoucherDetail> ResponseVoucherDetail = new List<ResponseVoucherDetail>();
    }
    public class ResponseVoucherDetail
    {
        /// <summary>
        /// 单据内码
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// 单据编号
        /// </summary>
        public string Number { get; set; }
    }
}
