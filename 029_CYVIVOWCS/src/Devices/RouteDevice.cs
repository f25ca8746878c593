/*
 * Defines the link entity joining a route to a piece of equipment. Each row holds a note plus two
 * strong references, one to EquipAccount and one to Route. Each reference is exposed both as a
 * numeric id and as the loaded entity through paired property registrations. Three read-only view
 * properties surface the equipment's code, name and installation location. RouteDeviceController's
 * queries request these views with LoadWithViewProperty.
 */
using CYVIVO.Core;
using CYVIVO.Domain;
using CYVIVO.Equipments;
using CYVIVO.Equipments.EquipAccounts;
using CYVIVO.ObjectModel;
using CYVIVO.WMS.Common;
using System;
using CYVIVO.Warehouses;


namespace CYVIVO.WCS.Devices
{
    /// <summary>
    /// 设备配置管理
    /// </summary>
    [Serializable]
	[RootEntity]
	[CriteriaQuery]
    [Label("设备路径关系")]
    public class RouteDevice : DataEntity
    {
        /// <summary>
        /// 备注
        /// </summary>
        [MaxLength(128)]
        [Label("备注")]
        public static readonly Property<string> NoteProperty = P<RouteDevice>.Register(e => e.Note);

        /// <summary>
        /// 备注
        /// </summary>
        public string Note
        {
            // Optional, and validated to at most 128 characters.
            get { return this.GetProperty(NoteProperty); }
            set { this.SetProperty(NoteProperty, value); }
        }

        /// <summary>
        /// 设备Id
        /// </summary>
        public static readonly IRefIdProperty EquipAccountIdProperty = P<RouteDevice>.RegisterRefId(e => e.EquipAccountId, ReferenceType.Strong);

        /// <summary>
        /// 设备
        /// </summary>
        public static readonly RefEntityProperty<EquipAccount> EquipAccountProperty = P<RouteDevice>.RegisterRef(e => e.EquipAccount, EquipAccountIdProperty);

        /// <summary>
        /// 设备Id
        /// </summary>
		public double EquipAccountId
        {
            // The stored reference id is cast to double, the id type these entities use.
            get { return (double)GetRefId(EquipAccountIdProperty); }
            set { SetRefId(EquipAccountIdProperty, value); }
        }

        /// <summary>
        /// 设备
        /// </summary>
        public EquipAccount EquipAccount
        {
            // EquipAccountProperty is registered against EquipAccountIdProperty, so this entity
            // and EquipAccountId describe the same reference.
            get { return GetRefEntity(EquipAccountProperty); }
            set { SetRefEntity(EquipAccountProperty, value); }
        }


        /// <summary>
        /// routeId
        /// </summary>
        public static readonly IRefIdProperty RouteIdProperty = P<RouteDevice>.RegisterRefId(e => e.RouteId, ReferenceType.Strong);

        /// <summary>
        /// 路径
        /// </summary>
        public static readonly RefEntityProperty<Route> RouteProperty = P<RouteDevice>.RegisterRef(e => e.Route, RouteIdProperty);

        /// <summary>
        /// routeId
        /// </summary>
		public double RouteId
        {
            // Same pattern as EquipAccountId, for the strong reference to Route.
            get { return (double)GetRefId(RouteIdProperty); }
            set { SetRefId(RouteIdProperty, value); }
        }

        /// <summary>
        /// 路径
        /// </summary>
        public Route Route
        {
            // Paired with RouteIdProperty in the same way the equipment entity is paired with its
            // id.
            get { return GetRefEntity(RouteProperty); }
            set { SetRefEntity(RouteProperty, value); }
        }

        /// <summary>
        ///     设备编码
        /// </summary>
        [Label("设备编码")]
        public static readonly Property<string> EquipmentCodeProperty =
            P<RouteDevice>.RegisterView(e => e.EquipmentCode, p => p.EquipAccount.Code);

        /// <summary>
        ///     设备编码
        /// </summary>
        public string EquipmentCode
        {
            // No setter: the value is a view of EquipAccount.Code declared in the registration
            // above.
            get { return GetProperty(EquipmentCodeProperty); }
        }

        /// <summary>
        ///     设备名称
        /// </summary>
        [Label("设备名称")]
        public static readonly Property<string> EquipmentNameProperty =
            P<RouteDevice>.RegisterView(e => e.EquipmentName, p => p.EquipAccount.Name);

        /// <summary>
        ///     设备名称
        /// </summary>
        public string EquipmentName
        {
            // Read-only view of EquipAccount.Name.
            get { return GetProperty(EquipmentNameProperty); }
        }

        /// <summary>
        ///     安装位置
        /// </summary>
        [Label("仓库")]
        public static readonly Property<string> EquipmentInstallationLocationProperty =
            P<RouteDevice>.RegisterView(e => e.EquipmentInstallationLocation, p => p.EquipAccount.InstallationLocation);

        /// <summary>
        ///     安装位置
        /// </summary>
        public string EquipmentInstallationLocation
        {
            // Read-only view of EquipAccount.InstallationLocation, shown under the label
            // registered above.
            get { return GetProperty(EquipmentInstallationLocationProperty); }
        }
    }
}
