/*
 * Declares the serializable attachment list, a child entity of PurAsn, adding no members beyond
 * those of Attachment<PurAsn>.
 */
using System;
using CYVIVO.Common.Attachments;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.ManagedProperty;
using CYVIVO.Services;

namespace CYVIVO.WMS.Receipt.PurReceipt
{
    [Serializable]
    [ChildEntity]
    [Label("附件清单")]
    public class PurAsnAttachment : Attachment<PurAsn>
    {
    }
}
