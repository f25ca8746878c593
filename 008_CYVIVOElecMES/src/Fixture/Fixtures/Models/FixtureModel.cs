/*
 * Root data entity for a fixture model, displayed by its code. It holds a code and name, a fixture
 * type, a management mode, and four yes/no switches for fixed storage, loading management, product
 * binding and equipment binding. It also holds usage limits by count and by hours, and a required
 * unit reference. The config maps all properties to its default table.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Elec.Core.Fixtures;
using CYVIVO.Items;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.Elec.Fixture.Fixtures.Models
{
    /// <summary>
    /// 治具型号：治具类型、管理方式、单位与使用寿命
    /// </summary>
    [Serializable]
    [RootEntity]
    [DisplayMember(nameof(Code))]
    [Label("治具型号")]
    public class FixtureModel : DataEntity
    {
        [Label("治具型号编码")]
        public static readonly Property<string> CodeProperty = P<FixtureModel>.Register(e => e.Code);
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        [Label("治具型号名称")]
        public static readonly Property<string> NameProperty = P<FixtureModel>.Register(e => e.Name);
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        [Label("治具类型")]
        public static readonly Property<FixtureType> FixtureTypeProperty = P<FixtureModel>.Register(e => e.FixtureType);
        /// <summary>
        /// Registered with Register, not RegisterRef, so it is a plain stored value.
        /// </summary>
        public FixtureType FixtureType
        {
            get { return GetProperty(FixtureTypeProperty); }
            set { SetProperty(FixtureTypeProperty, value); }
        }

        [Label("治具类型Id")]
        public static readonly Property<double?> FixtureTypeIdProperty = P<FixtureModel>.Register(e => e.FixtureTypeId);
        /// <summary>
        /// A separate plain property, not a reference id tied to FixtureType. Setting one of the
        /// two therefore does not change the other.
        /// </summary>
        public double? FixtureTypeId
        {
            get { return GetProperty(FixtureTypeIdProperty); }
            set { SetProperty(FixtureTypeIdProperty, value); }
        }

        [Label("管理方式")]
        public static readonly Property<ManageMode> ManageModeProperty = P<FixtureModel>.Register(e => e.ManageMode);
        /// <summary>
        /// The management mode is stored as a value, with nothing here linking it to the other
        /// flags.
        /// </summary>
        public ManageMode ManageMode
        {
            get { return GetProperty(ManageModeProperty); }
            set { SetProperty(ManageModeProperty, value); }
        }

        [Label("固定储位")]
        public static readonly Property<YesNo> FixedStorageProperty = P<FixtureModel>.Register(e => e.FixedStorage);
        /// <summary>
        /// The YesNo switches are independent stored values. Nothing on the entity makes one depend
        /// on another, for example BindEquip on LoadingManage.
        /// </summary>
        public YesNo FixedStorage
        {
            get { return GetProperty(FixedStorageProperty); }
            set { SetProperty(FixedStorageProperty, value); }
        }

        [Label("上下料管理")]
        public static readonly Property<YesNo> LoadingManageProperty = P<FixtureModel>.Register(e => e.LoadingManage);
        public YesNo LoadingManage
        {
            get { return GetProperty(LoadingManageProperty); }
            set { SetProperty(LoadingManageProperty, value); }
        }

        [Label("绑定产品")]
        public static readonly Property<YesNo> BindProductProperty = P<FixtureModel>.Register(e => e.BindProduct);
        public YesNo BindProduct
        {
            get { return GetProperty(BindProductProperty); }
            set { SetProperty(BindProductProperty, value); }
        }

        [Label("绑定设备")]
        public static readonly Property<YesNo> BindEquipProperty = P<FixtureModel>.Register(e => e.BindEquip);
        public YesNo BindEquip
        {
            get { return GetProperty(BindEquipProperty); }
            set { SetProperty(BindEquipProperty, value); }
        }

        [Label("最大使用次数")]
        public static readonly Property<int> MaxUseNumProperty = P<FixtureModel>.Register(e => e.MaxUseNum);
        /// <summary>
        /// An int value type, so it is never null and starts at 0 on a new model. What 0 means as a
        /// limit is not decided here.
        /// </summary>
        public int MaxUseNum
        {
            get { return GetProperty(MaxUseNumProperty); }
            set { SetProperty(MaxUseNumProperty, value); }
        }

        [Label("最大使用时长")]
        public static readonly Property<decimal> MaxUseHourProperty = P<FixtureModel>.Register(e => e.MaxUseHour);
        /// <summary>
        /// Decimal, so fractional hours such as 1.5 are kept exactly.
        /// </summary>
        public decimal MaxUseHour
        {
            get { return GetProperty(MaxUseHourProperty); }
            set { SetProperty(MaxUseHourProperty, value); }
        }

        [Label("单位")]
        public static readonly IRefIdProperty UnitIdProperty = P<FixtureModel>.RegisterRefId(e => e.UnitId, ReferenceType.Normal);
        /// <summary>
        /// Non-nullable, so every fixture model needs a unit, and the id from GetRefId is cast
        /// straight to double.
        /// </summary>
        public double UnitId
        {
            get { return (double)GetRefId(UnitIdProperty); }
            set { SetRefId(UnitIdProperty, value); }
        }
        /// <summary>
        /// Registered against UnitIdProperty, so the unit entity and its id are one reference.
        /// </summary>
        public static readonly RefEntityProperty<Unit> UnitProperty = P<FixtureModel>.RegisterRef(e => e.Unit, UnitIdProperty);
        public Unit Unit
        {
            get { return GetRefEntity(UnitProperty); }
            set { SetRefEntity(UnitProperty, value); }
        }
    }

    internal class FixtureModelConfig : EntityConfig<FixtureModel>
    {
        protected override void ConfigMeta()
        {
            // Default table mapping with every property, including both FixtureType and
            // FixtureTypeId.
            Meta.MapTable().MapAllProperties();
        }
    }
}
