/*
 * Defines a read-only view of fixture codes, each row joined with its fixture model and the
 * model's unit. The properties are registered as static Property fields and read and written
 * through GetProperty and SetProperty. The entity config builds the query that fills the view:
 * encoded fixtures joined to models and units, projected into aliased columns. MapAllProperties
 * then binds the registered properties to those columns. FixtureTypeName is computed from
 * FixtureType rather than read from a column.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using CYVIVO.Common.Attachments;
using CYVIVO.Domain;
using CYVIVO.Domain.Query;
using CYVIVO.EventMessages.EMS.Fixtures;
using CYVIVO.Elec.Core.Fixtures;
using CYVIVO.Elec.Fixture.Fixtures.Models;
using CYVIVO.Equipments;
using CYVIVO.Items;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources;
using CYVIVO.Services;
using CYVIVO.Core.FixtureAccounts;
namespace CYVIVO.Elec.MES.Routings.FixtureDemands
{
    /// <summary>
    /// The class is a root entity keyed by a double id. The ConditionQueryType attribute names
    /// FixtureDemandViewCriteria as the type used to filter queries on it.
    /// </summary>
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(FixtureDemandViewCriteria))]
    [Label("工装需求")]
    public class FixtureDemandView : Entity<double>
    {
        static FixtureDemandView()
        {
        }

        /// <summary>
        /// Each property is registered through P&lt;FixtureDemandView&gt;.Register against the CLR
        /// property of the same name, and its Label supplies the display caption.
        /// </summary>
        [Label("工装编码")]
        public static readonly Property<string> FixtureCodeProperty = P<FixtureDemandView>.Register(e => e.FixtureCode);
        [Label("型号编码")]
        public static readonly Property<string> ModelCodeProperty = P<FixtureDemandView>.Register(e => e.ModelCode);
        [Label("型号名称")]
        public static readonly Property<string> ModelNameProperty = P<FixtureDemandView>.Register(e => e.ModelName);
        /// <summary>
        /// FixtureType and ManageMode are the only properties marked Required.
        /// </summary>
        [Label("治具类型")]
        [Required]
        public static readonly Property<FixtureType> FixtureTypeProperty = P<FixtureDemandView>.Register(e => e.FixtureType);
        [Label("管理方式")]
        [Required]
        public static readonly Property<ManageMode> ManageModeProperty = P<FixtureDemandView>.Register(e => e.ManageMode);

        [Label("固定储位")]
        public static readonly Property<YesNo> FixedStorageProperty = P<FixtureDemandView>.Register(e => e.FixedStorage);
        [Label("上料管理")]
        public static readonly Property<YesNo> LoadingManageProperty = P<FixtureDemandView>.Register(e => e.LoadingManage);
        [Label("绑定产品")]
        public static readonly Property<YesNo> BindProductProperty = P<FixtureDemandView>.Register(e => e.BindProduct);
        [Label("绑定设备")]
        public static readonly Property<YesNo> BindEquipProperty = P<FixtureDemandView>.Register(e => e.BindEquip);
        [Label("单位名称")]
        public static readonly Property<string> UnitNameProperty = P<FixtureDemandView>.Register(e => e.UnitName);
        [Label("最大使用次数")]
        public static readonly Property<int> MaxUseNumProperty = P<FixtureDemandView>.Register(e => e.MaxUseNum);
        [Label("最大使用小时数")]
        public static readonly Property<decimal> MaxUseHourProperty = P<FixtureDemandView>.Register(e => e.MaxUseHour);
        /// <summary>
        /// RegisterView computes this value from FixtureType.ToLabel(), so the view has no column
        /// of its own for it.
        /// </summary>
        [Label("工装类型")]
        public static readonly Property<string> FixtureTypeNameProperty = P<FixtureDemandView>.RegisterView(e => e.FixtureTypeName, p => p.FixtureType.ToLabel());





        /// <summary>
        /// 工装编码
        /// </summary>
        public string FixtureCode
        {
            // Every getter and setter goes through the static Property field above it, so renaming
            // either side needs both changed together.
            get { return GetProperty(FixtureCodeProperty); }
            set { this.SetProperty(FixtureCodeProperty, value); }
        }
        /// <summary>
        /// 型号编码
        /// </summary>
        public string ModelCode
        {
            get { return GetProperty(ModelCodeProperty); }
            set { this.SetProperty(ModelCodeProperty, value); }
        }
        /// <summary>
        /// 型号名称
        /// </summary>
        public string ModelName
        {
            get { return GetProperty(ModelNameProperty); }
            set { this.SetProperty(ModelNameProperty, value); }
        }
        /// <summary>
        /// 治具类型
        /// </summary>
        public FixtureType FixtureType
        {
            get { return GetProperty(FixtureTypeProperty); }
            set { this.SetProperty(FixtureTypeProperty, value); }
        }
        /// <summary>
        /// 管理方式
        /// </summary>
        public ManageMode ManageMode
        {
            get { return GetProperty(ManageModeProperty); }
            set { this.SetProperty(ManageModeProperty, value); }
        }
        /// <summary>
        /// 固定储位
        /// </summary>
        public YesNo FixedStorage
        {
            get { return GetProperty(FixedStorageProperty); }
            set { this.SetProperty(FixedStorageProperty, value); }
        }
        /// <summary>
        /// 上料管理
        /// </summary>
        public YesNo LoadingManage
        {
            get { return GetProperty(LoadingManageProperty); }
            set { this.SetProperty(LoadingManageProperty, value); }
        }
        /// <summary>
        /// 绑定产品
        /// </summary>
        public YesNo BindProduct
        {
            get { return GetProperty(BindProductProperty); }
            set { this.SetProperty(BindProductProperty, value); }
        }
        /// <summary>
        /// 绑定设备
        /// </summary>
        public YesNo BindEquip
        {
            get { return GetProperty(BindEquipProperty); }
            set { this.SetProperty(BindEquipProperty, value); }
        }
        /// <summary>
        /// 单位名称
        /// </summary>
        public string UnitName
        {
            get { return GetProperty(UnitNameProperty); }
            set { this.SetProperty(UnitNameProperty, value); }
        }
        /// <summary>
        /// 最大使用次数
        /// </summary>
        public int MaxUseNum
        {
            get { return GetProperty(MaxUseNumProperty); }
            set { this.SetProperty(MaxUseNumProperty, value); }
        }
        /// <summary>
        /// 最大使用小时数
        /// </summary>
        public decimal MaxUseHour
        {
            get { return GetProperty(MaxUseHourProperty); }
            set { this.SetProperty(MaxUseHourProperty, value); }
        }
        /// <summary>
        /// 工装类型
        /// </summary>
        public string FixtureTypeName
        {
            // There is no setter, because the value always follows FixtureType.
            get { return GetProperty(FixtureTypeNameProperty); }
        }
    }


    /// <summary>
    /// Supplies the metadata that maps FixtureDemandView onto a database query.
    /// </summary>
    class FixtureDemandViewEntityConfig : EntityConfig<FixtureDemandView>
    {



        protected override void ConfigMeta()
        {
            // The query is wrapped in a Func<IQuery>, so it is built only when the delegate is
            // invoked, not while metadata is configured. Each row starts from one FixtureEncode
            // record, whose Id becomes the view's Id. It joins that record to its FixtureModel
            // through FixtureModelId and to the model's Unit through UnitId. Code comes from the
            // encode, unit name from the unit, and every other column from the model.
            var query = (Func<IQuery>)(() => DB.Query<FixtureEncode>()
             .Join<FixtureModel>((e, m) => e.FixtureModelId == m.Id)
             .Join<FixtureModel, Unit>((m, u) => m.UnitId == u.Id)
             .Select((e, m, u) => new
             {
                 e.Id,
                 Fixture_Code = e.Code,
                 Model_Code = m.Code,
                 Model_Name = m.Name,
                 Fixture_Type = m.FixtureType,
                 Manage_Mode = m.ManageMode,
                 Fixed_Storage = m.FixedStorage,
                 Loading_Manage = m.LoadingManage,
                 Bind_Product = m.BindProduct,
                 Bind_Equip = m.BindEquip,
                 Unit_Name = u.Name,
                 Max_Use_Num = m.MaxUseNum,
                 Max_Use_Hour = m.MaxUseHour
             }).ToQuery());
            // MapAllProperties binds the registered properties onto the columns exposed by the
            // select above. Renaming an alias such as Max_Use_Hour, or a property, can therefore
            // break the mapping.
            Meta.MapView(query).MapAllProperties();
        }
    }
}
