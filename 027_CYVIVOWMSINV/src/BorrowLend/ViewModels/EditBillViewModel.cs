/*
 * Root view model that holds a document id and a required lender name as framework-registered
 * properties, with no behaviour of its own.
 */
using System;
using CYVIVO.WMS.INV.BorrowLend;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;

namespace CYVIVO.WMS.INV.BorrowLend.ViewModels
{
    [RootEntity]
    [LabelAttribute("修改单据")]
    [Serializable]
    public class EditBillViewModel : ViewModel
    {


        [LabelAttribute("单据ID")]
        public static readonly Property<Double> BillIdProperty = P<EditBillViewModel>.Register(e => e.BillId);
        /// <summary>
        /// 单据ID
        /// </summary>
        public Double BillId
        {
            get { return GetProperty(BillIdProperty); }
            set { SetProperty(BillIdProperty, value); }
        }

        /// <summary>
        /// Required marks the lender as mandatory for validation; BillId has no such attribute.
        /// </summary>
        [LabelAttribute("借出人")]
        [Required]
        public static readonly Property<String> LenderProperty = P<EditBillViewModel>.Register(e => e.Lender);
        /// <summary>
        /// 借出人
        /// </summary>
        public String Lender
        {
            get { return GetProperty(LenderProperty); }
            set { SetProperty(LenderProperty, value); }
        }
    }
}
