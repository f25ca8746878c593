/*
 * Root entity for ASN printing that declares nothing itself; all its data and behaviour come from
 * BillPrintViewModel.
 */
using System;
using System.Linq.Expressions;

using CYVIVO.Domain;
using CYVIVO.WMS.Common.ViewModels;

namespace CYVIVO.WMS.Receipt
{
    [Serializable]
    [RootEntity]
    [ObjectModel.Label("ASN单打印")]
    public class AsnPrintViewModel : BillPrintViewModel
    {
        #region 构造函数

        public AsnPrintViewModel()
        {
        }

        #endregion
    }
}
