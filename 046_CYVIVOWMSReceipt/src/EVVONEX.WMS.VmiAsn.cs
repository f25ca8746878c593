/*
 * Declares the VMI receipt root entity on top of BaseAsn, with four child lists, two unstored
 * flags and an extension list of serial numbers. The detail, disk, schedule and delivery-detail
 * lists are each loaded lazily through GetLazyList the first time they are read. VmiAsnConfig maps
 * the entity to the Asn table, sets column lengths, and keeps HasDetail and HasDelivery out of
 * storage. VmiAsnExtentionDetailProperty attaches an AsnSn list to VmiAsn through static get and
 * set methods, and its nested config also leaves that list unmapped.
 */
using System;
using CYVIVO;
using CYVIVO.Core;
using CYVIVO.Core.Common;
using CYVIVO.Core.Items;
using CYVIVO.Domain;
using CYVIVO.Common;
using CYVIVO.Common.Resources;
using CYVIVO.EventMessages;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using CYVIVO.WMS.Common;
using CYVIVO.WMS;
using CYVIVO.WMS.Shipment;
using CYVIVO.Inventory;
using CYVIVO.ShipPlan;
using CYVIVO.Common.Resources;
using CYVIVO.Resources;
using CYVIVO.Common;
using CYVIVO.Common.Resources;
using CYVIVO.Core;
using CYVIVO.Core.Common;
using CYVIVO.MES.TaskManagement;
using CYVIVO.PO;
using CYVIVO.QMS;
using CYVIVO.Rbac;
using CYVIVO.Services;
using CYVIVO.WMS.Receipt;
using CYVIVO.WMS;
using CYVIVO.WMS.Common;
using CYVIVO.MES;
using CYVIVO.CSM;
using CYVIVO.ShipPlan;
using System.Runtime.CompilerServices;
using System.ComponentModel.DataAnnotations;
using CYVIVO.Domain.Validation;
using CYVIVO.WMS.Receipt;
using CYVIVO.WMS;
using CYVIVO.WMS.Receipt;

namespace  CYVIVO.WMS.Receipt
{
    
    ///<summary>
    ///VMI入库
    ///</summary>
    [RootEntity]
    [ConditionQueryType(typeof(VmiAsnCriteria))]
    [Label("VMI入库")]
    [DisplayMember("No")]
    [Serializable]	
    public class VmiAsn: BaseAsn
    {	


		
		/// <summary>
		/// 收货明细
		/// </summary>
        [Label("收货明细")]
		public static readonly ListProperty<EntityList<VmiAsnDetail>> AsnDetailListProperty = P<VmiAsn>.RegisterList<EntityList<VmiAsnDetail>>(e => e.AsnDetailList);

		/// <summary>
		/// 码盘明细
		/// </summary>
        [Label("码盘明细")]
		public static readonly ListProperty<EntityList<VmiAsnDisk>> AsnDiskListProperty = P<VmiAsn>.RegisterList<EntityList<VmiAsnDisk>>(e => e.AsnDiskList);

		/// <summary>
		/// Child list of schedules, registered like the detail and disk lists.
		/// </summary>
		public static readonly ListProperty<EntityList<VmiAsnSchedule>> AsnScheduleListProperty = P<VmiAsn>.RegisterList<EntityList<VmiAsnSchedule>>(e => e.AsnScheduleList);

		/// <summary>
		/// Child list of delivery details. Each VmiAsnDeliveryDetail points back to its VmiAsn
		/// through a parent reference.
		/// </summary>
		public static readonly ListProperty<EntityList<VmiAsnDeliveryDetail>> AsnDeliveryDetailListProperty = P<VmiAsn>.RegisterList<EntityList<VmiAsnDeliveryDetail>>(e => e.AsnDeliveryDetailList);

        /// <summary>获取收货明细列表</summary>
        public EntityList<VmiAsnDetail> AsnDetailList
        {
            // The list is fetched on first read and reused afterwards, rather than loaded with the
            // header.
            get { return GetLazyList<EntityList<VmiAsnDetail>>(AsnDetailListProperty); }
        }

        /// <summary>获取明码盘细列表</summary>
        public EntityList<VmiAsnDisk> AsnDiskList
        {
            get { return GetLazyList<EntityList<VmiAsnDisk>>(AsnDiskListProperty); }
        }

        public EntityList<VmiAsnSchedule> AsnScheduleList
        {
            get { return GetLazyList<EntityList<VmiAsnSchedule>>(AsnScheduleListProperty); }
        }

        public EntityList<VmiAsnDeliveryDetail> AsnDeliveryDetailList
        {
            get { return GetLazyList<EntityList<VmiAsnDeliveryDetail>>(AsnDeliveryDetailListProperty); }
        }
        
        /// <summary>
        /// HasDetail is never written to the table (see VmiAsnConfig), so its value exists only on
        /// the loaded object.
        /// </summary>
        public static readonly Property<bool> HasDetailProperty = P<VmiAsn>.Register(e => e.HasDetail);
        public bool HasDetail
        {
            get { return GetProperty(HasDetailProperty); }
            set { SetProperty(HasDetailProperty, value); }
        }
        
        /// <summary>
        /// HasDelivery is also unmapped and exists only in memory.
        /// </summary>
        public static readonly Property<bool> HasDeliveryProperty = P<VmiAsn>.Register(e => e.HasDelivery);
        public bool HasDelivery
        {
            get { return GetProperty(HasDeliveryProperty); }
            set { SetProperty(HasDeliveryProperty, value); }
        }
	}
    internal class VmiAsnConfig : EntityConfig<VmiAsn>
    {	
        protected override void ConfigMeta()
        {
            // All properties go to the Asn table, except the ones excluded by DontMapColumn.
            base.Meta.MapTable("Asn").MapAllProperties();
            // ShipperName is limited to 480 characters and Remark to 4000.
            base.Meta.Property(BaseAsn.ShipperNameProperty).ColumnMeta.HasLength(480);
            base.Meta.Property(BaseAsn.RemarkProperty).ColumnMeta.HasLength(4000);
            base.Meta.Property(VmiAsn.HasDetailProperty).DontMapColumn();
            base.Meta.Property(VmiAsn.HasDeliveryProperty).DontMapColumn();
            this.Meta.EnablePhantoms();
		}
	}
    /// <summary>
    /// Extension property holder: AsnSn is registered onto VmiAsn from outside the class, so it is
    /// read and written only through the static GetAsnSn and SetAsnSn.
    /// </summary>
    [CompiledPropertyDeclarer]
    public class VmiAsnExtentionDetailProperty
    {

	    /// <summary>
		/// 序列号列表
		/// </summary>
        public static readonly ListProperty<EntityList<AsnSn>> AsnSnProperty = P<VmiAsn>.RegisterExtensionList<EntityList<AsnSn>>("AsnSn",typeof(AsnExtentionDetailProperty));

        /// <summary>
        /// Reads the extension list through the VmiAsn instance's property store.
        /// </summary>
        public static EntityList<AsnSn> GetAsnSn(VmiAsn me)
        {
            return me.GetProperty(AsnSnProperty);
        }

        public static void SetAsnSn(VmiAsn me, EntityList<AsnSn> value)
        {
            me.SetProperty(AsnSnProperty, value);
        }

	    /// <summary>
	    /// Runs as an extra configuration for VmiAsn and keeps the AsnSn extension list out of the
	    /// Asn table.
	    /// </summary>
	    internal class AsnExtentionDetailPropertyConfig:EntityConfig<VmiAsn>
        {
            protected override void ConfigMeta()
            {
                base.Meta.Property(AsnSnProperty).DontMapColumn();
            }
        }
    }
}
