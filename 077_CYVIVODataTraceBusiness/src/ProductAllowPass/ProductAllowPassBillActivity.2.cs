using CYVIVO.Core.Enums;
using CYVIVO.Resources;
using CYVIVO.WorkFlow.Core;
using CYVIVO.WorkFlow.Core.Common;
using System.ComponentModel.DataAnnotations;

namespace CYVIVO.DataTrace.Business.ProductAllowPass
{
}
