using Newtonsoft.Json;
using CYVIVO.Core.Enums;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.MQ;
using CYVIVO.WMS.CCMManager;
using CYVIVO.WMS.CSM;
using CYVIVO.WMS.CSM.Services;
using CYVIVO.WMS.Resources;
using System.Data.Common;
using System.Linq.Expressions;
using System.Security.Policy;
using CYVIVO.MQ.common;
using CYVIVO.Services;
using ICSharpCode.SharpZipLib.Zip;
using CYVIVO.WMS.BusinessRules.Shipment.Validations;

namespace CYVIVO.WMS.Shipment
{
    public partial class ShippingOrderUploadController : DomainController
    {
       
    }
}
