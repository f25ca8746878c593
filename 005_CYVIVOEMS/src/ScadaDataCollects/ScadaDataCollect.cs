/*
 * Defines a root data entity that ties a machine (WipResource) and an equipment account to a SCADA
 * table name, a collection point, a parameter name and an application method. It also has two
 * read-only view properties that expose the codes of the referenced machine and equipment. Each
 * reference is a pair: a nullable id property, and an entity property registered against that id,
 * so both describe the same reference. The config class maps the entity to its table with all
 * properties mapped.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Equipments.EquipAccounts;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.WipResources;

namespace CYVIVO.EMS.ScadaDataCollects
{
    /// <summary>
    /// SCADA数采点位：机台（生产资源）下设备的数采表名与采集点位
    /// </summary>
    [Serializable]
    [RootEntity]
    [DisplayMember(nameof(ScadaTableName))]
    [Label("SCADA数采点位")]
    public class ScadaDataCollect : DataEntity
    {
        [Label("机台")]
        public static readonly IRefIdProperty WipResourceIdProperty = P<ScadaDataCollect>.RegisterRefId(e => e.WipResourceId, ReferenceType.Normal);
        /// <summary>
        /// The id is double? rather than double, so a record can be saved without a machine.
        /// </summary>
        public double? WipResourceId { get => GetRefNullableId(WipResourceIdProperty); set => SetRefNullableId(WipResourceIdProperty, value); }

        /// <summary>
        /// Registered against WipResourceIdProperty, so this entity property and the id above are
        /// two views of one reference.
        /// </summary>
        public static readonly RefEntityProperty<WipResource> WipResourceProperty = P<ScadaDataCollect>.RegisterRef(e => e.WipResource, WipResourceIdProperty);
        public WipResource WipResource { get => GetRefEntity(WipResourceProperty); set => SetRefEntity(WipResourceProperty, value); }

        [Label("设备")]
        public static readonly IRefIdProperty EquipAccountIdProperty = P<ScadaDataCollect>.RegisterRefId(e => e.EquipAccountId, ReferenceType.Normal);
        /// <summary>
        /// Also nullable, so the equipment link is optional in the same way as the machine link.
        /// </summary>
        public double? EquipAccountId { get => GetRefNullableId(EquipAccountIdProperty); set => SetRefNullableId(EquipAccountIdProperty, value); }

        public static readonly RefEntityProperty<EquipAccount> EquipAccountProperty = P<ScadaDataCollect>.RegisterRef(e => e.EquipAccount, EquipAccountIdProperty);
        public EquipAccount EquipAccount { get => GetRefEntity(EquipAccountProperty); set => SetRefEntity(EquipAccountProperty, value); }

        [Label("数采表名")]
        public static readonly Property<string> ScadaTableNameProperty = P<ScadaDataCollect>.Register(e => e.ScadaTableName);
        /// <summary>
        /// ScadaTableName is the display member. Together with AppMethod, it is the key that
        /// ScadaDataCollectController filters on in its single-record lookup.
        /// </summary>
        public string ScadaTableName { get => GetProperty(ScadaTableNameProperty); set => SetProperty(ScadaTableNameProperty, value); }

        [Label("采集点位")]
        public static readonly Property<string> DataCollectPointProperty = P<ScadaDataCollect>.Register(e => e.DataCollectPoint);
        public string DataCollectPoint { get => GetProperty(DataCollectPointProperty); set => SetProperty(DataCollectPointProperty, value); }

        [Label("参数名称")]
        public static readonly Property<string> ParamNameProperty = P<ScadaDataCollect>.Register(e => e.ParamName);
        public string ParamName { get => GetProperty(ParamNameProperty); set => SetProperty(ParamNameProperty, value); }

        [Label("应用方式")]
        public static readonly Property<AppMethod> AppMethodProperty = P<ScadaDataCollect>.Register(e => e.AppMethod);
        /// <summary>
        /// Both controller queries filter on this value, so a record whose AppMethod is unset is
        /// never returned by them.
        /// </summary>
        public AppMethod AppMethod { get => GetProperty(AppMethodProperty); set => SetProperty(AppMethodProperty, value); }

        [Label("机台编码")]
        public static readonly Property<string> WipResourceCodeProperty = P<ScadaDataCollect>.RegisterView(e => e.WipResourceCode, p => p.WipResource.Code);
        public string WipResourceCode { get => GetProperty(WipResourceCodeProperty); }

        [Label("设备编码")]
        public static readonly Property<string> EquipAccountCodeProperty = P<ScadaDataCollect>.RegisterView(e => e.EquipAccountCode, p => p.EquipAccount.Code);
        public string EquipAccountCode { get => GetProperty(EquipAccountCodeProperty); }
    }

    internal class ScadaDataCollectConfig : EntityConfig<ScadaDataCollect>
    {
        protected override void ConfigMeta()
        {
            // MapTable() is called without a name here, unlike EquipModelConfig, which passes its
            // table name explicitly.
            Meta.MapTable().MapAllProperties();
        }
    }
}
