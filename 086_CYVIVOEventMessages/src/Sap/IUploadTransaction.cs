/*
 * Declares SAP voucher date queries: the upload date for one voucher, and the maximum upload date
 * across a list of vouchers.
 */
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using System;
using System.Collections.Generic;

namespace CYVIVO.EventMessages.Sap
{
    [Service(FallbackType = typeof(DefalitIUploadTransaction))]
    public interface IUploadTransaction
    {
        DateTime GetUploadTranDate(string sapVoucher);
        DateTime GetMaxUploadTranDate(List<string> sapVoucher);
    }
}
