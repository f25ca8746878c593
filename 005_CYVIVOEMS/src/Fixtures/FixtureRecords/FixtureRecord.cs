/*
 * Models one fixture issue-and-return record as a root entity. It holds strong references to the
 * fixture account, its model, the workshop, the production line and the employees at each stage,
 * plus each stage's date and a special-fixture flag. Each reference is stored as an id property
 * paired with an entity property registered over that id, so the id and the loaded entity share
 * one key. Three view properties read the fixture's name and location and the model's name through
 * those references. Searches use FixtureRecordCriteria, named by the ConditionQueryType attribute.
 */
using CYVIVO.Core;
using CYVIVO.Domain;
using CYVIVO.EMS.Equipments.Accounts;
using CYVIVO.EMS.Equipments.Models;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Employees;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Resources.WipResources;
using System;
using System.Linq.Expressions;

namespace CYVIVO.EMS.Fixtures.FixtureRecords
{
    /// <summary>
    /// 工装领退记录
    /// </summary>
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(FixtureRecordCriteria))]
    [Label("工装领退记录")]
    public class FixtureRecord : DataEntity
    {
        /// <summary>
        /// 工装编码
        /// </summary>
        [Label("工装编码")]
        public static readonly IRefIdProperty FixtureIdProperty = P<FixtureRecord>.RegisterRefId(e => e.FixtureId, ReferenceType.Strong);

        /// <summary>
        /// A record always names a fixture: this id is a non-nullable double read through GetRefId.
        /// The workshop, extractor, return-person and restore-person ids use the nullable accessors
        /// instead.
        /// </summary>
        public double FixtureId
        {
            get { return (double)GetRefId(FixtureIdProperty); }
            set { this.SetRefId(FixtureIdProperty, value); }
        }

        /// <summary>
        /// Registered over FixtureIdProperty, so the loaded EquipAccount and FixtureId stay tied to
        /// the same key. FixtureName and Location below read their values through this reference.
        /// </summary>
        public static readonly RefEntityProperty<EquipAccount> FixtureProperty = P<FixtureRecord>.RegisterRef(e => e.Fixture, FixtureIdProperty);

        public EquipAccount Fixture
        {
            get { return this.GetRefEntity(FixtureProperty); }
            set { this.SetRefEntity(FixtureProperty, value); }
        }

        /// <summary>
        /// 工装型号编码
        /// </summary>
        [Label("工装型号编码")]
        public static readonly IRefIdProperty FixtureModelIdProperty = P<FixtureRecord>.RegisterRefId(e => e.FixtureModelId, ReferenceType.Strong);

        /// <summary>
        /// Non-nullable like FixtureId. QueryFixtureRecordList compares this id directly when the
        /// criteria carry a model id.
        /// </summary>
        public double FixtureModelId
        {
            get { return (double)GetRefId(FixtureModelIdProperty); }
            set { this.SetRefId(FixtureModelIdProperty, value); }
        }

        /// <summary>
        /// Registered over FixtureModelIdProperty; FixtureModelName reads the model's Name through
        /// this reference.
        /// </summary>
        public static readonly RefEntityProperty<EquipModel> FixtureModelProperty = P<FixtureRecord>.RegisterRef(e => e.FixtureModel, FixtureModelIdProperty);

        public EquipModel FixtureModel
        {
            get { return this.GetRefEntity(FixtureModelProperty); }
            set { this.SetRefEntity(FixtureModelProperty, value); }
        }

        /// <summary>
        ///车间
        /// </summary>
        [Label("车间")]
        public static readonly IRefIdProperty WorkshopIdProperty = P<FixtureRecord>.RegisterRefId(e => e.WorkshopId, ReferenceType.Strong);

        /// <summary>
        /// Nullable, so a record may have no workshop. The getter and setter use the nullable
        /// ref-id accessors to match.
        /// </summary>
        public double? WorkshopId
        {
            get { return (double?)GetRefNullableId(WorkshopIdProperty); }
            set { this.SetRefNullableId(WorkshopIdProperty, value); }
        }

        /// <summary>
        /// Registered over WorkshopIdProperty; when WorkshopId is null, there is no workshop to
        /// load.
        /// </summary>
        public static readonly RefEntityProperty<Enterprise> WorkshopProperty = P<FixtureRecord>.RegisterRef(e => e.Workshop, WorkshopIdProperty);

        public Enterprise Workshop
        {
            get { return this.GetRefEntity(WorkshopProperty); }
            set { this.SetRefEntity(WorkshopProperty, value); }
        }

        /// <summary>
        /// 产线
        /// </summary>
        [Label("产线")]
        public static readonly IRefIdProperty ResourceIdProperty = P<FixtureRecord>.RegisterRefId(e => e.ResourceId, ReferenceType.Strong);

        /// <summary>
        /// The production line is required: a non-nullable id pointing at a WipResource.
        /// </summary>
        public double ResourceId
        {
            get { return (double)GetRefId(ResourceIdProperty); }
            set { this.SetRefId(ResourceIdProperty, value); }
        }

        public static readonly RefEntityProperty<WipResource> ResourceProperty = P<FixtureRecord>.RegisterRef(e => e.Resource, ResourceIdProperty);

        public WipResource Resource
        {
            get { return this.GetRefEntity(ResourceProperty); }
            set { this.SetRefEntity(ResourceProperty, value); }
        }

        /// <summary>
        /// 领取人
        /// </summary>
        [Label("领取人")]
        public static readonly IRefIdProperty RecevierIdProperty = P<FixtureRecord>.RegisterRefId(e => e.RecevierId, ReferenceType.Strong);

        /// <summary>
        /// The receiver is the only person reference with a non-nullable id. The extractor, return
        /// person and restore person all use nullable ids.
        /// </summary>
        public double RecevierId
        {
            get { return (double)GetRefId(RecevierIdProperty); }
            set { this.SetRefId(RecevierIdProperty, value); }
        }

        public static readonly RefEntityProperty<Employee> RecevierProperty = P<FixtureRecord>.RegisterRef(e => e.Recevier, RecevierIdProperty);

        public Employee Recevier
        {
            get { return this.GetRefEntity(RecevierProperty); }
            set { this.SetRefEntity(RecevierProperty, value); }
        }

        /// <summary>
        /// 领取日期
        /// </summary>
        [Label("领取日期")]
        public static readonly Property<DateTime> ReceiveDateProperty = P<FixtureRecord>.Register(e => e.ReceiveDate);

        /// <summary>
        /// A plain DateTime, so every record carries a receive date. The extract, return and
        /// restore dates are DateTime? instead. The controller filters this field by the criteria's
        /// ReceiveDate range.
        /// </summary>
        public DateTime ReceiveDate
        {
            get { return GetProperty(ReceiveDateProperty); }
            set { this.SetProperty(ReceiveDateProperty, value); }
        }

        /// <summary>
        /// 提取人
        /// </summary>
        [Label("提取人")]
        public static readonly IRefIdProperty ExtractorIdProperty = P<FixtureRecord>.RegisterRefId(e => e.ExtractorId, ReferenceType.Strong);

        /// <summary>
        /// Nullable, so a record can exist before anyone has extracted the fixture.
        /// </summary>
        public double? ExtractorId
        {
            get { return (double?)GetRefNullableId(ExtractorIdProperty); }
            set { this.SetRefNullableId(ExtractorIdProperty, value); }
        }

        public static readonly RefEntityProperty<Employee> ExtractorProperty = P<FixtureRecord>.RegisterRef(e => e.Extractor, ExtractorIdProperty);

        public Employee Extractor
        {
            get { return this.GetRefEntity(ExtractorProperty); }
            set { this.SetRefEntity(ExtractorProperty, value); }
        }

        /// <summary>
        /// 提取日期
        /// </summary>
        [Label("提取日期")]
        public static readonly Property<DateTime?> ExtractDateProperty = P<FixtureRecord>.Register(e => e.ExtractDate);

        /// <summary>
        /// Nullable, like ExtractorId. Nothing in this entity ties the two together, so either one
        /// can be set without the other.
        /// </summary>
        public DateTime? ExtractDate
        {
            get { return GetProperty(ExtractDateProperty); }
            set { this.SetProperty(ExtractDateProperty, value); }
        }

        /// <summary>
        /// 退区人
        /// </summary>
        [Label("退区人")]
        public static readonly IRefIdProperty ReturnManIdProperty = P<FixtureRecord>.RegisterRefId(e => e.ReturnManId, ReferenceType.Strong);

        /// <summary>
        /// Nullable id for the person who returned the fixture to the area, separate from the
        /// restore person below.
        /// </summary>
        public double? ReturnManId
        {
            get { return (double?)GetRefNullableId(ReturnManIdProperty); }
            set { this.SetRefNullableId(ReturnManIdProperty, value); }
        }

        public static readonly RefEntityProperty<Employee> ReturnManProperty = P<FixtureRecord>.RegisterRef(e => e.ReturnMan, ReturnManIdProperty);

        public Employee ReturnMan
        {
            get { return this.GetRefEntity(ReturnManProperty); }
            set { this.SetRefEntity(ReturnManProperty, value); }
        }

        /// <summary>
        /// 退区日期
        /// </summary>
        [Label("退区日期")]
        public static readonly Property<DateTime?> ReturnDateProperty = P<FixtureRecord>.Register(e => e.ReturnDate);

        /// <summary>
        /// Nullable and independent of ReturnManId; nothing in this entity requires both to be set
        /// together.
        /// </summary>
        public DateTime? ReturnDate
        {
            get { return GetProperty(ReturnDateProperty); }
            set { this.SetProperty(ReturnDateProperty, value); }
        }

        /// <summary>
        /// 归还人
        /// </summary>
        [Label("归还人")]
        public static readonly IRefIdProperty RestoreManIdProperty = P<FixtureRecord>.RegisterRefId(e => e.RestoreManId, ReferenceType.Strong);

        /// <summary>
        /// Nullable id for the person who gave the fixture back, paired by meaning with
        /// RestoreDate.
        /// </summary>
        public double? RestoreManId
        {
            get { return (double?)GetRefNullableId(RestoreManIdProperty); }
            set { this.SetRefNullableId(RestoreManIdProperty, value); }
        }

        public static readonly RefEntityProperty<Employee> RestoreManProperty = P<FixtureRecord>.RegisterRef(e => e.RestoreMan, RestoreManIdProperty);

        public Employee RestoreMan
        {
            get { return this.GetRefEntity(RestoreManProperty); }
            set { this.SetRefEntity(RestoreManProperty, value); }
        }

        /// <summary>
        /// 归还日期
        /// </summary>
        [Label("归还日期")]
        public static readonly Property<DateTime?> RestoreDateProperty = P<FixtureRecord>.Register(e => e.RestoreDate);

        /// <summary>
        /// Nullable. When the criteria carry a RestoreDate range, the controller compares this
        /// field against the range's set bounds.
        /// </summary>
        public DateTime? RestoreDate
        {
            get { return GetProperty(RestoreDateProperty); }
            set { this.SetProperty(RestoreDateProperty, value); }
        }

        /// <summary>
        /// 是否特殊工装
        /// </summary>
        [Label("是否特殊工装")]
        public static readonly Property<bool> IsSpecialProperty = P<FixtureRecord>.Register(e => e.IsSpecial);

        /// <summary>
        /// A non-nullable flag, unlike the optional references, so every record is either special
        /// or not.
        /// </summary>
        public bool IsSpecial
        {
            get { return GetProperty(IsSpecialProperty); }
            set { SetProperty(IsSpecialProperty, value); }
        }

        /// <summary>
        /// 工装名称
        /// </summary>
        [Label("工装名称")]
        public static readonly Property<string> FixtureNameProperty = P<FixtureRecord>.RegisterView(e => e.FixtureName, p => p.Fixture.Name);

        /// <summary>
        /// A view property over Fixture.Name: its value comes from the referenced EquipAccount, not
        /// from its own column. The controller's queries load it through
        /// EagerLoadOptions().LoadWithViewProperty().
        /// </summary>
        public string FixtureName
        {
            get { return GetProperty(FixtureNameProperty); }
            set { this.SetProperty(FixtureNameProperty, value); }
        }

        /// <summary>
        /// 存储位置
        /// </summary>
        [Label("存储位置")]
        public static readonly Property<string> LocationProperty = P<FixtureRecord>.RegisterView(e => e.Location, p => p.Fixture.Location);

        /// <summary>
        /// A view property over Fixture.Location, loaded the same way as FixtureName when records
        /// are queried through the controller.
        /// </summary>
        public string Location
        {
            get { return GetProperty(LocationProperty); }
            set { this.SetProperty(LocationProperty, value); }
        }


        /// <summary>
        /// 工装型号名称
        /// </summary>
        [Label("工装型号名称")]
        public static readonly Property<string> FixtureModelNameProperty = P<FixtureRecord>.RegisterView(e => e.FixtureModelName, p => p.FixtureModel.Name);

        /// <summary>
        /// A view property over FixtureModel.Name, filled through the FixtureModelId reference when
        /// view properties are eager-loaded.
        /// </summary>
        public string FixtureModelName
        {
            get { return GetProperty(FixtureModelNameProperty); }
            set { this.SetProperty(FixtureModelNameProperty, value); }
        }
    }
}
