/*
 * Builds a read-only stock view of unused fixtures by grouping equipment accounts and counting
 * them. The view's query joins each account to its equipment model and the model to its equipment
 * type, keeps accounts whose use state is Unused, and gives one row per model, location and type
 * category. Qty counts the accounts in a group and Id is the smallest account id in it, so each
 * row has an id. FixtureStoreViewCriteria is the query type for the view, and its Fetch hands the
 * whole criteria object to FixtureTaskController.QueryFixtureStoreViewList.
 */
using System;
using CYVIVO.Core.Equipments;
using CYVIVO.Domain;
using CYVIVO.Domain.Query;
using CYVIVO.EMS.Equipments.Accounts;
using CYVIVO.EMS.Equipments.Models;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Core.Enums;
using CYVIVO.Equipments.EquipTypes;
using EquipModel = CYVIVO.EMS.Equipments.Models.EquipModel;

namespace CYVIVO.EMS.Fixtures
{
    /// <summary>
    /// 工装库存视图
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("工装库存视图")]
    [ConditionQueryType(typeof(FixtureStoreViewCriteria))]
    public class FixtureStoreView : Entity<double>
    {
        #region Properties

        /// <summary>
        /// 工装型号
        /// </summary>
        [Required, Label("工装型号")]
        public static readonly IRefIdProperty FixtureModelIdProperty = P<FixtureStoreView>.RegisterRefId(e => e.FixtureModelId, ReferenceType.None);
        /// <summary>
        /// Required because every view row is built from a model; a model stored at several
        /// locations gives one row for each.
        /// </summary>
        public double FixtureModelId { get => (double)GetRefId(FixtureModelIdProperty); set => SetRefId(FixtureModelIdProperty, value); }

        /// <summary>
        /// Bound to FixtureModelIdProperty, so the EquipModel entity and the id share one key.
        /// </summary>
        public static readonly RefEntityProperty<EquipModel> FixtureModelProperty = P<FixtureStoreView>.RegisterRef(e => e.FixtureModel, FixtureModelIdProperty);
        public EquipModel FixtureModel { get => GetRefEntity(FixtureModelProperty); set => SetRefEntity(FixtureModelProperty, value); }


        /// <summary>
        /// 型号编码
        /// </summary>
        [Label("工装型号")]

        public static readonly Property<string> FixtureModelCodeProperty = P<FixtureStoreView>.Register(e => e.FixtureModelCode);
        /// <summary>
        /// Filled from em.Code in the view query's select.
        /// </summary>
        public string FixtureModelCode { get => GetProperty(FixtureModelCodeProperty); set => SetProperty(FixtureModelCodeProperty, value); }

        /// <summary>
        /// 工装型号名称
        /// </summary>
        [Label("工装型号名称")]
        public static readonly Property<string> FixtureModelNameProperty = P<FixtureStoreView>.Register(e => e.FixtureModelName);
        /// <summary>
        /// Filled from em.Name in the view query's select.
        /// </summary>
        public string FixtureModelName { get => GetProperty(FixtureModelNameProperty); set => SetProperty(FixtureModelNameProperty, value); }

        /// <summary>
        /// 存储位置
        /// </summary>
        [Label("存储位置")]
        public static readonly Property<string> LocationProperty = P<FixtureStoreView>.Register(e => e.Location);
        /// <summary>
        /// Filled from the account's Location, which is a grouping key, so one model kept at two
        /// places gives two rows.
        /// </summary>
        public string Location { get => GetProperty(LocationProperty); set => SetProperty(LocationProperty, value); }

        /// <summary>
        /// 类别
        /// </summary>
        [Label("类别")]
        [Required]
        public static readonly Property<string> TypeCategoryProperty = P<FixtureStoreView>.
            Register(e => e.TypeCategory);
        /// <summary>
        /// Comes from the equipment type the model is joined to, and is one of the grouping keys.
        /// </summary>
        public string TypeCategory { get => GetProperty(TypeCategoryProperty); set => SetProperty(TypeCategoryProperty, value); }

        /// <summary>
        /// 数量
        /// </summary>
        [Label("数量")]
        public static readonly Property<int> QtyProperty = P<FixtureStoreView>.Register(e => e.Qty);
        /// <summary>
        /// Filled from COUNT over each group: three unused accounts of one model at one location
        /// give a single row with Qty 3.
        /// </summary>
        public int Qty { get => GetProperty(QtyProperty); set => SetProperty(QtyProperty, value); }

        #endregion

    }

    #region Configurations

    /// <summary>
    /// Maps FixtureStoreView onto an aggregate query instead of a table.
    /// </summary>
    internal class FixtureStoreViewViewConfig : EntityConfig<FixtureStoreView>
    {
        protected override void ConfigMeta()
        {
            // Wrapped in a Func, so the query is built each time the delegate is invoked.
            Func<IQuery> setQuery = () =>

                DB.Query<EquipAccount>()

                .Join<EquipModel>((ea, em) => ea.EquipModelId == em.Id)
                .Join<EquipModel, EquipType>((em, et) => em.EquipTypeId == et.Id)

                .Where((ea, en) => ea.UseState == AccountUseState.Unused)

                .Select((ea, em, et) =>
                         new
                         {
                             Id = ea.Id.MIN(),
                             FIXTURE_MODEL_ID = em.Id,
                             FIXTURE_MODEL_CODE = em.Code,
                             FIXTURE_MODEL_NAME = em.Name,
                             LOCATION = ea.Location,
                             TYPE_CATEGORY = et.TypeCategory,
                             Qty = em.Id.COUNT()
                         }
                         )
                        .GroupBy((ea, em, et) =>
                         new
                         {
                             Id = em.Id,
                             Code = em.Code,
                             Name = em.Name,
                             Location = ea.Location,
                             TypeCategory = et.TypeCategory
                         }
                         ).ToQuery();

            // MapAllProperties pairs the select aliases with the view's properties
            // (FIXTURE_MODEL_ID with FixtureModelId and so on), so renaming a property needs the
            // alias in the select renamed to match. Example: unused accounts with ids 10, 12 and
            // 15, all of model M at location A, give one row with Id 10 and Qty 3; if account 15
            // is at location B, the rows are Id 10, Qty 2 and Id 15, Qty 1.
            this.Meta.MapView(setQuery).MapAllProperties();
            // Phantoms are turned off here, while the FixtureInVehicle and MaintainScoreItem
            // tables turn them on.
            this.Meta.DisablePhantoms();
        }
    }
    #endregion


    #region Criteria

    /// <summary>
    /// 工装库存查询
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("工装库存查询")]
    public class FixtureStoreViewCriteria : Criteria
    {
        #region Properties
        /// <summary>
        /// 工装型号
        /// </summary>
        [Label("工装型号")]
        public static readonly IRefIdProperty FixtureModelIdProperty = P<FixtureStoreViewCriteria>.RegisterRefId(e => e.FixtureModelId, ReferenceType.None);
        /// <summary>
        /// Nullable, unlike the view's own model id, so the criterion can hold no model at all.
        /// </summary>
        public double? FixtureModelId { get => (double?)GetRefNullableId(FixtureModelIdProperty); set => SetRefNullableId(FixtureModelIdProperty, value); }

        /// <summary>
        /// Bound to the nullable id above, so choosing a model entity sets FixtureModelId.
        /// </summary>
        public static readonly RefEntityProperty<EquipModel> FixtureModelProperty = P<FixtureStoreViewCriteria>.RegisterRef(e => e.FixtureModel, FixtureModelIdProperty);
        public EquipModel FixtureModel { get => GetRefEntity(FixtureModelProperty); set => SetRefEntity(FixtureModelProperty, value); }
        /// <summary>
        /// 工装型号名称
        /// </summary>
        [Label("工装型号名称")]
        public static readonly Property<string> FixtureModelNameProperty = P<FixtureStoreViewCriteria>.Register(e => e.FixtureModelName);
        /// <summary>
        /// Plain string criterion next to the model reference; how it is applied is decided by the
        /// controller call in Fetch.
        /// </summary>
        public string FixtureModelName { get => GetProperty(FixtureModelNameProperty); set => SetProperty(FixtureModelNameProperty, value); }

        #endregion

        #region Query
        /// <summary>
        /// Runs the query by resolving FixtureTaskController from the service container and passing
        /// this criteria object, so all filtering from FixtureModelId and FixtureModelName happens
        /// in that call.
        /// </summary>
        protected override EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<FixtureTaskController>().QueryFixtureStoreViewList(this);
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Parameterless constructor; criteria values are set through the registered properties.
        /// </summary>
        public FixtureStoreViewCriteria() { }

        #endregion
    }
    #endregion
}
