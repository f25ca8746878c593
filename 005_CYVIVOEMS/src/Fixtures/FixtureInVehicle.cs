/*
 * Links one fixture, held as an equipment account, to one vehicle, held as a turnover box, and
 * stores a vehicle state for that pairing. Each side is kept as a double id plus a reference
 * property bound to that id, so setting either the id or the entity changes the same key. The
 * code, name, location and model fields are view properties, declared as paths through the Fixture
 * reference down to its equipment model. Rows go to the EMS_FIXTURE_IN_VEHICLE table with phantoms
 * enabled.
 */
using System;
using CYVIVO.Core.Equipments;
using CYVIVO.Domain;
using CYVIVO.EMS.Equipments.Accounts;
using CYVIVO.EMS.Equipments.Models;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Packages.Boxs;

namespace CYVIVO.EMS.Fixtures
{
    /// <summary>
    /// 工装车与工装关系
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("工装车与工装关系")]
    public class FixtureInVehicle : DataEntity
    {
        #region Properties

        /// <summary>
        /// 工装车
        /// </summary>
        [Label("工装车")]
        public static readonly IRefIdProperty VehicleIdProperty = P<FixtureInVehicle>.RegisterRefId(e => e.VehicleId, ReferenceType.None);
        /// <summary>
        /// The stored reference id is cast to double, so ids of this entity and of the boxes it
        /// points to are doubles.
        /// </summary>
        public double VehicleId { get => (double)GetRefId(VehicleIdProperty); set => SetRefId(VehicleIdProperty, value); }

        /// <summary>
        /// Bound to VehicleIdProperty, so the Vehicle entity and VehicleId read and write one key:
        /// assigning a box sets VehicleId to that box's id.
        /// </summary>
        public static readonly RefEntityProperty<TurnoverBox> VehicleProperty = P<FixtureInVehicle>.RegisterRef(e => e.Vehicle, VehicleIdProperty);
        public TurnoverBox Vehicle { get => GetRefEntity(VehicleProperty); set => SetRefEntity(VehicleProperty, value); }



        /// <summary>
        /// 工装
        /// </summary>
        [Label("工装")]
        public static readonly IRefIdProperty FixtureIdProperty = P<FixtureInVehicle>.RegisterRefId(e => e.FixtureId, ReferenceType.None);
        /// <summary>
        /// The fixture is an equipment account, so FixtureId holds an EquipAccount id.
        /// </summary>
        public double FixtureId { get => (double)GetRefId(FixtureIdProperty); set => SetRefId(FixtureIdProperty, value); }

        /// <summary>
        /// Bound to FixtureIdProperty; every view property below starts its path from this
        /// reference.
        /// </summary>
        public static readonly RefEntityProperty<EquipAccount> FixtureProperty = P<FixtureInVehicle>.RegisterRef(e => e.Fixture, FixtureIdProperty);
        public EquipAccount Fixture { get => GetRefEntity(FixtureProperty); set => SetRefEntity(FixtureProperty, value); }
        /// <summary>
        /// 工装车状态
        /// </summary>
        [Label("工装车状态")]
        public static readonly Property<VehicleState> StateProperty = P<FixtureInVehicle>.Register(e => e.State);
        /// <summary>
        /// Plain stored value, unlike the fixture fields below, which are read through the Fixture
        /// reference.
        /// </summary>
        public VehicleState State { get => GetProperty(StateProperty); set => SetProperty(StateProperty, value); }

        /// <summary>
        /// 工装编码
        /// </summary>
        [Label("工装编码")]

        public static readonly Property<string> FixtureCodeProperty = P<FixtureInVehicle>.RegisterView(e => e.FixtureCode, view => view.Fixture.Code);
        /// <summary>
        /// View path Fixture.Code: the value follows the linked account's code.
        /// </summary>
        public string FixtureCode { get => GetProperty(FixtureCodeProperty); set => SetProperty(FixtureCodeProperty, value); }

        /// <summary>
        /// 工装名称
        /// </summary>
        [Label("工装名称")]
        public static readonly Property<string> FixtureNameProperty = P<FixtureInVehicle>.RegisterView(e => e.FixtureName, view => view.Fixture.Name);
        /// <summary>
        /// View path Fixture.Name, one hop from this entity like the code and location.
        /// </summary>
        public string FixtureName { get => GetProperty(FixtureNameProperty); set => SetProperty(FixtureNameProperty, value); }

        /// <summary>
        /// 存储位置
        /// </summary>
        [Label("存储位置")]
        public static readonly Property<string> LocationProperty = P<FixtureInVehicle>.RegisterView(e => e.Location, view => view.Fixture.Location);
        /// <summary>
        /// View path Fixture.Location: the place the account records for the fixture, not a field
        /// of the vehicle.
        /// </summary>
        public string Location { get => GetProperty(LocationProperty); set => SetProperty(LocationProperty, value); }

        /// <summary>
        /// 工装型号Id
        /// </summary>
        [Label("工装型号Id")]
        public static readonly Property<double> FixtureModelIdProperty = P<FixtureInVehicle>.RegisterView(e => e.FixtureModelId, view => view.Fixture.EquipModelId);
        /// <summary>
        /// View path Fixture.EquipModelId, the account's model id, which the model code and name
        /// below reach through.
        /// </summary>
        public double FixtureModelId { get => GetProperty(FixtureModelIdProperty); set => SetProperty(FixtureModelIdProperty, value); }

        /// <summary>
        /// 工装型号编码
        /// </summary>
        [Label("工装型号编码")]
        public static readonly Property<string> FixtureModelCodeProperty = P<FixtureInVehicle>.RegisterView(e => e.FixtureModelCode, view => view.Fixture.EquipModel.Code);
        /// <summary>
        /// Two hops, Fixture then EquipModel, for the model's code.
        /// </summary>
        public string FixtureModelCode { get => GetProperty(FixtureModelCodeProperty); set => SetProperty(FixtureModelCodeProperty, value); }
        /// <summary>
        /// 工装型号名称
        /// </summary>
        [Label("工装型号名称")]
        public static readonly Property<string> FixtureModelNameProperty = P<FixtureInVehicle>.RegisterView(e => e.FixtureModelName, view => view.Fixture.EquipModel.Name);
        /// <summary>
        /// Two hops, Fixture then EquipModel, for the model's name.
        /// </summary>
        public string FixtureModelName { get => GetProperty(FixtureModelNameProperty); set => SetProperty(FixtureModelNameProperty, value); }
                #endregion

                #region Constructors

        /// <summary>
        /// Parameterless constructor; property values are set after creation through the registered
        /// properties.
        /// </summary>
        public FixtureInVehicle() { }

        #endregion

    }

    #region Configurations

    /// <summary>
    /// Holds the storage setup for FixtureInVehicle.
    /// </summary>
    internal class FixtureInVehicleConfig : EntityConfig<FixtureInVehicle>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties maps every registered property, so a property added to the entity
            // is picked up without touching this line.
            this.Meta.MapTable("EMS_FIXTURE_IN_VEHICLE").MapAllProperties();
            // Turns on phantom support for this table; the stock view in FixtureStoreView turns it
            // off for its own rows.
            this.Meta.EnablePhantoms();
        }
    }

    #endregion
}
