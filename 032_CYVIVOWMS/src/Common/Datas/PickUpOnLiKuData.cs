/*
 * Declares an internal class with no members or behaviour.
 */
using CYVIVO.Domain;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Items;
using CYVIVO.ObjectModel;
using CYVIVO.Warehouses;

namespace CYVIVO.WMS.Common.Datas
{
    class PickUpOnLiKuData
    {
    }
}
