/*
 * Gives the current local date, with the time at midnight, as the upload transaction date whatever
 * voucher or vouchers are passed.
 */
using System;
using System.Collections.Generic;

namespace CYVIVO.EventMessages.Sap
{
    /// <summary>
    /// SAP仓库信息推送默认实现
    /// </summary>
    public class DefalitIUploadTransaction : IUploadTransaction
    {
        public DateTime GetUploadTranDate(string sapVoucher)
        {
            return DateTime.Today;
        }

        public DateTime GetMaxUploadTranDate(List<string> sapVoucher)
        {
            return DateTime.Today;
        }
    }
}
