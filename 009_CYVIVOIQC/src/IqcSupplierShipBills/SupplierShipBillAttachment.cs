/*
 * Declares the attachment child entity for SupplierShipBill, its repository bound to
 * IqcEntityDataProvider, and a config that keeps the base attachment mapping and then adds a
 * discriminator.
 */
using CYVIVO.Common.Attachments;
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.IQC.IqcSupplierShipBills
{
    /// <summary>
    /// 附件
    /// </summary>
    [Serializable]
    [ChildEntity]
    [DisplayMember("FileName")]
    [Label("供应商出货检验单附件")]
    public class SupplierShipBillAttachment : Attachment<SupplierShipBill>
    {
        public SupplierShipBillAttachment() { }
    }

    [DataProvider(typeof(IqcEntityDataProvider))]
    public class SupplierShipBillAttachmentRepository : AttachmentRepository<SupplierShipBillAttachment>
    { }
    #region 配置

    internal class SupplierShipBillAttachmentConfig : AttachmentEntityConfig<SupplierShipBillAttachment>
    {
        protected override void ConfigMeta()
        {
            base.ConfigMeta();
            // The base mapping runs first, then rows for this attachment type are tagged with the
            // "SupplierShipBill" discriminator.
            Meta.EnableDiscriminator("SupplierShipBill");
        }

    }
    #endregion
}
