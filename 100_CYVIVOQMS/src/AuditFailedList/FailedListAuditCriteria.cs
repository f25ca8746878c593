/*
 * Holds the search fields for review records and runs the search. Each field is a registered
 * property. Each id field is paired with a reference property, so the same value can be held
 * either as an id or as an Item or Employee. Fetch resolves FailedListAuditController and passes
 * this object to GetFailedListAudits, which applies only the fields that hold a value.
 */
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Employees;
using System;
using System.Linq.Expressions;
using CYVIVO.QMS.Common;
using CYVIVO.EventMessages;
using CYVIVO.Core.Inspections;

namespace CYVIVO.QMS.AuditFailedList
{
    [Serializable]
    [QueryEntity]
    [Label("不合格审核查询")]
    public class FailedListAuditCriteria : Criteria
    {
        /// <summary>
        /// Matched as a substring of the record's inspection number. If left empty, it is not used
        /// in the search.
        /// </summary>
        [Label("检验单号")]
        public static readonly Property<string> InspNoProperty = P<FailedListAuditCriteria>.Register(e => e.InspNo);
        public string InspNo
        {
            get { return GetProperty(InspNoProperty); }
            set { this.SetProperty(InspNoProperty, value); }
        }

        /// <summary>
        /// Matched as a substring of the record's batch number, in the same way as InspNo.
        /// </summary>
        [Label("批次号")]
        public static readonly Property<string> BatchNoProperty = P<FailedListAuditCriteria>.Register(e => e.BatchNo);
        public string BatchNo
        {
            get { return GetProperty(BatchNoProperty); }
            set { this.SetProperty(BatchNoProperty, value); }
        }

        /// <summary>
        /// Nullable, so leaving it unset searches every state. A value set here must match exactly.
        /// </summary>
        [Label("审核状态")]
        public static readonly Property<AudittingState?> AudittingStateProperty = P<FailedListAuditCriteria>.Register(e => e.AudittingState);
        public AudittingState? AudittingState
        {
            get { return GetProperty(AudittingStateProperty); }
            set { this.SetProperty(AudittingStateProperty, value); }
        }

        /// <summary>
        /// ItemProperty is registered on this id, so Item is the entity form of the same value.
        /// Only the id is used when filtering.
        /// </summary>
        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<FailedListAuditCriteria>.RegisterRefId<double>(e => e.ItemId);
        public double? ItemId
        {
            get
            {
                return (double?)GetRefNullableId(ItemIdProperty);
            }
            set
            {
                SetRefNullableId(ItemIdProperty, value);
            }
        }
        public static readonly RefEntityProperty<Item> ItemProperty = P<FailedListAuditCriteria>
            .RegisterRef(e => e.Item, ItemIdProperty);
        public Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// Nullable like AudittingState. When set, only records of that inspection type are
        /// returned.
        /// </summary>
        [Label("检验类型")]
        public static readonly Property<InspectionType?> InspectionTypeProperty = P<FailedListAuditCriteria>.Register(e => e.InspectionType);
        public InspectionType? InspectionType
        {
            get { return GetProperty(InspectionTypeProperty); }
            set { this.SetProperty(InspectionTypeProperty, value); }
        }

        [Label("处理方式")]
        public static readonly Property<ProcessMode?> ProcessModeProperty = P<FailedListAuditCriteria>.Register(e => e.ProcessMode);
        public ProcessMode? ProcessMode
        {
            get { return GetProperty(ProcessModeProperty); }
            set { this.SetProperty(ProcessModeProperty, value); }
        }

        /// <summary>
        /// Searched against the record's DecisionPensonId, not against the auditor rows assigned to
        /// the record.
        /// </summary>
        [Label("审核人")]
        public static readonly IRefIdProperty AuditorIdProperty = P<FailedListAuditCriteria>.RegisterRefId<double>(e => e.AuditorId);
        public double? AuditorId
        {
            get
            {
                return (double?)GetRefNullableId(AuditorIdProperty);
            }
            set
            {
                SetRefNullableId(AuditorIdProperty, value);
            }
        }
        public static readonly RefEntityProperty<Employee> AuditorProperty = P<FailedListAuditCriteria>
            .RegisterRef(e => e.Auditor, AuditorIdProperty);
        public Employee Auditor
        {
            get { return GetRefEntity(AuditorProperty); }
            set { SetRefEntity(AuditorProperty, value); }
        }

        /// <summary>
        /// Either end of the range may be left empty. Each end that is given is applied inclusively
        /// to the record's CreateDate.
        /// </summary>
        [Label("创建时间")]
        public static readonly Property<DateRange> CreateDateProperty = P<FailedListAuditCriteria>.Register(e => e.CreateDate);
        public DateRange CreateDate
        {
            get { return GetProperty(CreateDateProperty); }
            set { SetProperty(CreateDateProperty, value); }
        }

        /// <summary>
        /// Compared with the record's CreateBy field.
        /// </summary>
        [Label("创建人")]
        public static readonly IRefIdProperty CreatorIdProperty = P<FailedListAuditCriteria>.RegisterRefId<double>(e => e.CreatorId);
        public double? CreatorId
        {
            get
            {
                return (double?)GetRefNullableId(CreatorIdProperty);
            }
            set
            {
                SetRefNullableId(CreatorIdProperty, value);
            }
        }
        public static readonly RefEntityProperty<Employee> CreatorProperty = P<FailedListAuditCriteria>
            .RegisterRef(e => e.Creator, CreatorIdProperty);
        public Employee Creator
        {
            get { return GetRefEntity(CreatorProperty); }
            set { SetRefEntity(CreatorProperty, value); }
        }

        /// <summary>
        /// Loads the results through a controller resolved at call time. Paging and ordering come
        /// from the inherited PagingInfo and OrderInfoList.
        /// </summary>
        protected override EntityList Fetch()
        {
            var c = AppRuntime.Service.Resolve<FailedListAuditController>();
            return c.GetFailedListAudits(this);
        }

    }
}
