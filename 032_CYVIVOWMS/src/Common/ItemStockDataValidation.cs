using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.Strategy;
using CYVIVO.MetaModel;
using CYVIVO.Warehouses;

namespace CYVIVO.WMS.Common
{
}
