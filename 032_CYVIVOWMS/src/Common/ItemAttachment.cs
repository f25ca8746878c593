/*
 * Declares an attachment entity bound to Item through the generic Attachment base, with no members
 * of its own.
 */
using System;

using CYVIVO;

using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Warehouses;
using CYVIVO.Common.Attachments;
using CYVIVO.Items;
using CYVIVO.Inventory.Task;
namespace CYVIVO.WMS.Common
{
    [Serializable]
    [RootEntity]
    [Label("附件")]
    public class ItemAttachment : Attachment<Item>
    {
    }
}
