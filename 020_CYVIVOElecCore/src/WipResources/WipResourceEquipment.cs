/*
 * Defines the entity that maps one piece of equipment to a production resource, stored in table
 * EMS_WIP_RES_EQUIP. Each property is registered once as a static managed property and read or
 * written through GetProperty/SetProperty or the reference id and entity helpers. Queries,
 * validation rules and the table mapping all refer to these static descriptors. Each reference
 * link keeps its id and its entity on one shared id property. The view properties copy equipment
 * and model fields from the EquipAccount reference and cannot be set.
 */
namespace CYVIVO.Elec.Core.WipResources
{
    using System;
    using CYVIVO.Domain;
    using CYVIVO.MetaModel;
    using CYVIVO.ObjectModel;
    using CYVIVO.Resources.WipResources;
    using CYVIVO.Equipments.EquipAccounts;
    using CYVIVO.Elec.Core.Solutions;

    /// <summary>
    /// Root entity with one row per resource-to-equipment mapping. NotDuplicateResourceEquipment
    /// keeps WipResourceId plus EquipMap unique, and ElecWipResourceController queries the rows by
    /// resource, by equipment account and by row id.
    /// </summary>
    [RootEntity]
    [Serializable]
    [Label("生产资源设备")]
    public class WipResourceEquipment : DataEntity
    {
        #region 设备属性

        /// <summary>
        /// 联机
        /// </summary>
        [Required]
        [Label("联机")]
        public static readonly Property<bool> OnlineProperty = P<WipResourceEquipment>.Register(e => e.Online);

        /// <summary>
        /// 联机
        /// </summary>
        public bool Online
        {
            // IsIntegrationSmt filters on this flag: only rows with Online true count as an online
            // device already on a resource.
            get { return GetProperty(OnlineProperty); }
            set { SetProperty(OnlineProperty, value); }
        }

        /// <summary>
        /// 设备映射
        /// </summary>
        [Label("设备映射")]
        public static readonly Property<string> EquipMapProperty = P<WipResourceEquipment>.Register(e => e.EquipMap);

        /// <summary>
        /// 设备映射
        /// </summary>
        public string EquipMap
        {
            // EquipMap is half of the duplicate key checked by NotDuplicateResourceEquipment,
            // together with WipResourceId.
            get { return GetProperty(EquipMapProperty); }
            set { SetProperty(EquipMapProperty, value); }
        }

        /// <summary>
        /// 备注
        /// </summary>
        [Label("备注")]
        public static readonly Property<string> RemarkProperty = P<WipResourceEquipment>.Register(e => e.Remark);

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark
        {
            get { return GetProperty(RemarkProperty); }
            set { SetProperty(RemarkProperty, value); }
        }

        #endregion

        #region 引用实体属性

        /// <summary>
        /// 物料资源库-备份ID
        /// </summary>
        public static readonly IRefIdProperty ProImportSolutionIdProperty = P<WipResourceEquipment>.RegisterRefId<double>(e => e.ProImportSolutionId);

        /// <summary>
        /// 物料资源库-备份ID
        /// </summary>
        public double? ProImportSolutionId
        {
            // Nullable link, so a mapping may have no import solution. The getter casts
            // GetRefNullableId to double? and the setter accepts null.
            get { return (double?)GetRefNullableId(ProImportSolutionIdProperty); }
            set { SetRefNullableId(ProImportSolutionIdProperty, value); }
        }

        /// <summary>
        /// 设备 ID
        /// </summary>
        public static readonly IRefIdProperty EquipAccountIdProperty = P<WipResourceEquipment>.RegisterRefId<double>(e => e.EquipAccountId);

        /// <summary>
        /// 设备 ID
        /// </summary>
        public double EquipAccountId
        {
            // Unlike ProImportSolutionId, this id is read with GetRefId and cast to a non-nullable
            // double. GetWipResourceEquipments and IsIntegrationSmt match against this value.
            get { return (double)GetRefId(EquipAccountIdProperty); }
            set { SetRefId(EquipAccountIdProperty, value); }
        }

        /// <summary>
        /// 工作中心ID
        /// </summary>
        public static readonly IRefIdProperty WipResourceIdProperty = P<WipResourceEquipment>.RegisterRefId<double>(e => e.WipResourceId, ReferenceType.Strong);

        /// <summary>
        /// 工作中心ID
        /// </summary>
        public double WipResourceId
        {
            // Registered with ReferenceType.Strong, unlike the other two links. It is the filter
            // key for GetWipResourceEquipmentList(double) and part of the duplicate key.
            get { return (double)GetRefId(WipResourceIdProperty); }
            set { SetRefId(WipResourceIdProperty, value); }
        }
        #endregion

        #region 引用实体

        /// <summary>
        /// 物料资源库-备份ID
        /// </summary>
        public static readonly RefEntityProperty<FeedingListImportSolution> ProImportSolutionProperty = P<WipResourceEquipment>.RegisterRef(e => e.ProImportSolution, ProImportSolutionIdProperty);

        /// <summary>
        /// 物料资源库-备份
        /// </summary>
        public FeedingListImportSolution ProImportSolution
        {
            // ProImportSolutionProperty is registered on ProImportSolutionIdProperty, so this
            // entity and ProImportSolutionId share one stored id.
            get { return GetRefEntity(ProImportSolutionProperty); }
            set { SetRefEntity(ProImportSolutionProperty, value); }
        }

        /// <summary>
        /// 设备
        /// </summary>
        public static readonly RefEntityProperty<EquipAccount> EquipAccountProperty = P<WipResourceEquipment>.RegisterRef(e => e.EquipAccount, EquipAccountIdProperty);

        /// <summary>
        /// 设备
        /// </summary>
        public EquipAccount EquipAccount
        {
            // Backed by EquipAccountIdProperty, and the view properties below all read their
            // values through this reference.
            get { return GetRefEntity(EquipAccountProperty); }
            set { SetRefEntity(EquipAccountProperty, value); }
        }

        /// <summary>
        /// 生产资源
        /// </summary>
        public static readonly RefEntityProperty<WipResource> WipResourceProperty = P<WipResourceEquipment>.RegisterRef(e => e.WipResource, WipResourceIdProperty);

        /// <summary>
        /// 生产资源
        /// </summary>
        public WipResource WipResource
        {
            // NotDuplicateResourceEquipment reads WipResource.Name from here when it builds its
            // duplicate message.
            get { return GetRefEntity(WipResourceProperty); }
            set { SetRefEntity(WipResourceProperty, value); }
        }

        #endregion

        #region 冗余字段

        /// <summary>
        /// 设备编码
        /// </summary>
        [Label("设备编码")]
        public static readonly Property<string> EquipAccountCodeProperty = P<WipResourceEquipment>.RegisterView(e => e.EquipAccountCode, p => p.EquipAccount.Code);

        /// <summary>
        /// 设备编码
        /// </summary>
        public string EquipAccountCode
        {
            // View property with no setter, taken from EquipAccount.Code; the list queries fill it
            // by passing LoadWithViewProperty.
            get { return GetProperty(EquipAccountCodeProperty); }
        }

        /// <summary>
        /// 设备名称
        /// </summary>
        [Label("设备名称")]
        public static readonly Property<string> EquipAccountNameProperty = P<WipResourceEquipment>.RegisterView(e => e.EquipAccountName, p => p.EquipAccount.Name);

        /// <summary>
        /// 设备名称
        /// </summary>
        public string EquipAccountName
        {
            get { return GetProperty(EquipAccountNameProperty); }
        }

        /// <summary>
        /// 设备型号编码
        /// </summary>
        [Label("设备型号编码")]
        public static readonly Property<string> ModelCodeProperty = P<WipResourceEquipment>.RegisterView(e => e.ModelCode, p => p.EquipAccount.EquipModel.Code);

        /// <summary>
        /// 设备型号编码
        /// </summary>
        public string ModelCode
        {
            // Goes two references deep, through EquipAccount and then EquipModel, to reach the
            // model code.
            get { return GetProperty(ModelCodeProperty); }
        }

        /// <summary>
        /// 设备型号名称
        /// </summary>
        [Label("设备型号名称")]
        public static readonly Property<string> ModelNameProperty = P<WipResourceEquipment>.RegisterView(e => e.ModelName, p => p.EquipAccount.EquipModel.Name);

        /// <summary>
        /// 设备型号名称
        /// </summary>
        public string ModelName
        {
            get { return GetProperty(ModelNameProperty); }
        }

        #endregion

    }

    /// <summary>
    /// Mapping config that sends every registered property of WipResourceEquipment to table
    /// EMS_WIP_RES_EQUIP.
    /// </summary>
    internal class WipResourceEquipmentConfig : EntityConfig<WipResourceEquipment>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("EMS_WIP_RES_EQUIP").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
