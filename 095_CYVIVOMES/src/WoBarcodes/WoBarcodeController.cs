using CYVIVO.MetaModel;
using System.Linq.Expressions;
using CYVIVO.Barcodes;
using CYVIVO.Core;
using CYVIVO.Domain;
using CYVIVO.MES.WorkOrders;
using CYVIVO.MES.WorkOrders.Services;

namespace CYVIVO.MES.WoBarcodes
{
    /// <summary>
    /// Declares no members of its own; all behaviour comes from DomainController.
    /// </summary>
    public class WoBarcodeController : DomainController
    {
      
    }
}
