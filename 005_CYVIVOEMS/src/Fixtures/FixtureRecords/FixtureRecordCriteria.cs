/*
 * Holds the search conditions for fixture records and runs the search. Fetch passes this criteria
 * object to FixtureRecordController.QueryFixtureRecordList, which turns each condition that has a
 * value into a filter. The fixture and model references are nullable, so leaving one unset means
 * that field is not filtered. The fixture name is matched as a substring of the referenced
 * fixture's name. The two date ranges bound the receive date and the restore date. The ordering
 * and paging info inherited from Criteria are applied by the controller when it builds the list.
 */
using System;
using CYVIVO.Core;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.EMS.Equipments.Accounts;
using CYVIVO.EMS.Equipments.Models;

namespace CYVIVO.EMS.Fixtures.FixtureRecords
{
    /// <summary>
    /// 工装领退记录查询
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("工装领退记录查询")]
    public class FixtureRecordCriteria : Criteria
    {
        /// <summary>
        /// 工装编码
        /// </summary>
        [Label("工装编码")]
        public static readonly IRefIdProperty FixtureIdProperty = P<FixtureRecordCriteria>.RegisterRefId(e => e.FixtureId, ReferenceType.Strong);

        /// <summary>
        /// Nullable, unlike FixtureRecord.FixtureId, so leaving it unset searches across all
        /// fixtures.
        /// </summary>
        public double? FixtureId
        {
            get { return (double?)GetRefNullableId(FixtureIdProperty); }
            set { this.SetRefNullableId(FixtureIdProperty, value); }
        }

        /// <summary>
        /// Registered over FixtureIdProperty; the controller filters only on the id, never on the
        /// loaded EquipAccount.
        /// </summary>
        public static readonly RefEntityProperty<EquipAccount> FixtureProperty = P<FixtureRecordCriteria>.RegisterRef(e => e.Fixture, FixtureIdProperty);

        public EquipAccount Fixture
        {
            get { return this.GetRefEntity(FixtureProperty); }
            set { this.SetRefEntity(FixtureProperty, value); }
        }

        /// <summary>
        /// 工装名称
        /// </summary>
        [Label("工装名称")]
        public static readonly Property<string> FixtureNameProperty = P<FixtureRecordCriteria>.Register(e => e.FixtureName);

        /// <summary>
        /// A plain string, not a reference. A null or empty value adds no filter; otherwise the
        /// controller keeps records whose Fixture.Name contains it, so "A1" matches any name
        /// containing "A1".
        /// </summary>
        public string FixtureName
        {
            get { return GetProperty(FixtureNameProperty); }
            set { this.SetProperty(FixtureNameProperty, value); }
        }

        /// <summary>
        /// 工装型号
        /// </summary>
        [Label("工装型号")]
        public static readonly IRefIdProperty FixtureModelIdProperty = P<FixtureRecordCriteria>.RegisterRefId(e => e.FixtureModelId, ReferenceType.Strong);

        /// <summary>
        /// Nullable; when set, the controller requires an exact match on
        /// FixtureRecord.FixtureModelId.
        /// </summary>
        public double? FixtureModelId
        {
            get { return (double?)GetRefNullableId(FixtureModelIdProperty); }
            set { this.SetRefNullableId(FixtureModelIdProperty, value); }
        }

        public static readonly RefEntityProperty<EquipModel> FixtureModelProperty = P<FixtureRecordCriteria>.RegisterRef(e => e.FixtureModel, FixtureModelIdProperty);

        public EquipModel FixtureModel
        {
            get { return this.GetRefEntity(FixtureModelProperty); }
            set { this.SetRefEntity(FixtureModelProperty, value); }
        }

        /// <summary>
        /// 领取日期
        /// </summary>
        [Label("领取日期")]
        public static readonly Property<DateRange> ReceiveDateProperty = P<FixtureRecordCriteria>.Register(e => e.ReceiveDate);

        /// <summary>
        /// A null range, or a range with neither bound set, leaves receive dates unfiltered. A
        /// bound that is set is applied inclusively.
        /// </summary>
        public DateRange ReceiveDate
        {
            get { return GetProperty(ReceiveDateProperty); }
            set { this.SetProperty(ReceiveDateProperty, value); }
        }

        /// <summary>
        /// 归还日期
        /// </summary>
        [Label("归还日期")]
        public static readonly Property<DateRange> RestoreDateProperty = P<FixtureRecordCriteria>.Register(e => e.RestoreDate);

        /// <summary>
        /// Handled like ReceiveDate, but the bounds are compared against the nullable
        /// FixtureRecord.RestoreDate.
        /// </summary>
        public DateRange RestoreDate
        {
            get { return GetProperty(RestoreDateProperty); }
            set { this.SetProperty(RestoreDateProperty, value); }
        }

        /// <summary>
        /// Resolves the controller from AppRuntime.Service and returns its list, so all filtering,
        /// ordering and paging happen in QueryFixtureRecordList.
        /// </summary>
        protected override EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<FixtureRecordController>().QueryFixtureRecordList(this);
        }
    }
}
