using CYVIVO.Core.Enums;
using CYVIVO.Resources;
using CYVIVO.WorkFlow.Core;
using System.ComponentModel.DataAnnotations;

namespace CYVIVO.DataTrace.Business.ProductAllowPass
{
}
