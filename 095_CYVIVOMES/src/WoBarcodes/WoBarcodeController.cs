/*
 * Declares an empty controller for work-order barcode ranges, inheriting everything from
 * DomainController.
 */
using CYVIVO.MetaModel;
using System.Linq.Expressions;
using CYVIVO.Core;
using CYVIVO.Domain;
using CYVIVO.MES.WorkOrders;

namespace CYVIVO.MES.WoBarcodes
{
    public class WoBarcodeController : DomainController
    {
      
    }
}
