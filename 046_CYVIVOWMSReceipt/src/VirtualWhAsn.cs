/*
 * VirtualWhAsn is a root ASN entity labeled for virtual-warehouse receipt. It carries a list of
 * VirtualWhAsnDetail lines and two boolean flags. Its query criteria and printable bill types are
 * attached through attributes.
 */
using CYVIVO.Common.Prints;
using CYVIVO.Domain;
using CYVIVO.Packages;
using CYVIVO.Resources;
using CYVIVO.CSM;
using CYVIVO.Inventory;
using CYVIVO.Items;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.WMS.Common;
using System;

namespace CYVIVO.WMS.Receipt {
    [DisplayMember("No")]
    [Label("虚仓入库")]
    [RootEntity]
    [ConditionQueryType(typeof(VirtualWhAsnCriteria))]
    [BillPrintable(typeof(VirtualWhAsnPrintable))]
    [Serializable]
    public class VirtualWhAsn : BaseAsn {
        #region Property


        /// <summary>
        /// The detail list is fetched through GetLazyList when the AsnDetailList getter is
        /// accessed.
        /// </summary>
        [Label("收货明细")]
        public static readonly ListProperty<EntityList<VirtualWhAsnDetail>> AsnDetailListProperty = P<VirtualWhAsn>.RegisterList(e => e.AsnDetailList);

        public EntityList<VirtualWhAsnDetail> AsnDetailList {
            get { return GetLazyList(AsnDetailListProperty); }
        }
        #endregion

        #region VirtualProperty

        /// <summary>
        /// HasDetail and HasDelivery are plain settable flags; VirtualWhAsnConfig gives them no
        /// column, so they are not persisted.
        /// </summary>
        public static readonly Property<Boolean> HasDetailProperty = P<VirtualWhAsn>.Register(e => e.HasDetail);

        public Boolean HasDetail {
            get { return GetProperty(HasDetailProperty); }
            set { SetProperty(HasDetailProperty, value); }
        }

        public static readonly Property<Boolean> HasDeliveryProperty = P<VirtualWhAsn>.Register(e => e.HasDelivery);

        public Boolean HasDelivery {
            get { return GetProperty(HasDeliveryProperty); }
            set { SetProperty(HasDeliveryProperty, value); }
        }
        #endregion
    }
}
