/*
 * Defines the attachment child entity for SaleOutSO, with its repository served by
 * ShipmentEntityDataProvider.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Util;
using CYVIVO.Core;
using CYVIVO.Core.Enums;
using CYVIVO.Services;
using CYVIVO.Common;
using CYVIVO.EventMessages;
using CYVIVO.CSM;
using CYVIVO.ZENNOTIA.BaseData;
using CYVIVO.Domain.Validation;
using CYVIVO.ShipPlan;
using CYVIVO.Common.Attachments;

namespace CYVIVO.WMS.Shipment
{
    [Serializable]
    [ChildEntity]
    [Label("附件清单")]
    public class SaleOutSOAttachment : Attachment<SaleOutSO>
        {

        }

        [DataProvider(typeof(ShipmentEntityDataProvider))]
        public class SaleOutSOAttachmentRepository : AttachmentRepository<SaleOutSOAttachment>
        {

        }
        internal class SaleOutSOAttachmentConfig : AttachmentEntityConfig<SaleOutSOAttachment>
        {
            protected override void ConfigMeta()
            {
                base.ConfigMeta();
                // Runs after the base attachment mapping and enables a discriminator with the
                // value "SaleOutSO" for this attachment type.
                Meta.EnableDiscriminator("SaleOutSO");
            }
        }
}
