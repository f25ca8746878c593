using CYVIVO.QMS.Common;
using CYVIVO.QMS.ApiInterface;

namespace CYVIVO.OQC.ShippingInspBills
{
    public partial class ShippingInspBillController : BillBaseController, IInspBillInterface
    {

    }
}
