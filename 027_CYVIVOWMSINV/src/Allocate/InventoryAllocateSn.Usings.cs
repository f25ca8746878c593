using System.Linq.Expressions;
using CYVIVO.WMS.Common;
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.INV.Allocate
{
}
