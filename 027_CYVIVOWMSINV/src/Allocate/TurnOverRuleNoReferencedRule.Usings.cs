using CYVIVO.Inventory.Strategy;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.INV.Allocate
{
}
