using CYVIVO.Common;
using CYVIVO.Common.BasicData;
using CYVIVO.Core;
using CYVIVO.CSM.Criterias;
using CYVIVO.Domain;
using CYVIVO.Domain.Meta;
using CYVIVO.EventMessages;
using CYVIVO.Inventory;
using CYVIVO.Inventory.Allotment;
using CYVIVO.Inventory.Balance;
using CYVIVO.Inventory.Move;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Task;
using CYVIVO.Inventory.Task.Criterias;
using CYVIVO.Inventory.Transaction;
using CYVIVO.Items;
using CYVIVO.ObjectModel;
using CYVIVO.Warehouses;
using CYVIVO.WMS;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.INV.Move;
using CYVIVO.WMS.Properties;

namespace CYVIVO.WCS.Move
{
    /// <summary>
    /// 立库移动控制类
    /// </summary>
    public partial class InventoryMoveAutoController : DomainController
    {
    }
}
