/*
 * Holds the query criteria for lawn debug notices: a serializable set of optional filter values
 * that Fetch passes to LawnDebugNoticeController.GetItems. The filters are production note,
 * contract number, customer name, process, document status, creation date range, machine, product
 * name and silk name. Each reference filter is stored as a nullable double id, with a companion
 * entity property registered against that id property. Every value is read and written through its
 * registered static property object rather than a backing field.
 */
using CYVIVO.ManagedProperty;
using CYVIVO.MES;
using CYVIVO.ObjectModel;
using CYVIVO.QMS.DebugNotices;
using System;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using CYVIVO.Domain;
using CYVIVO.Services;
using System.Linq.Expressions;
using CYVIVO.Core;
using CYVIVO.Tech;
using CYVIVO.Resources;
using CYVIVO.MetaModel;


namespace CYVIVO.QMS.LawnDebugNotices
{
    [EntityMeta]
    [QueryEntity]
    [Serializable]

    public class LawnDebugNoticeCriteria : Criteria
    {
        /// <summary>
        /// The production note filter id. It is nullable, so the criteria can leave this filter
        /// empty.
        /// </summary>
        public double? ProductionNoteId
        {
            get { return GetRefNullableId<double>(ProductionNoteIdProperty); }
            set { SetRefNullableId<double>(ProductionNoteIdProperty, value); }
        }

        /// <summary>
        /// Registered as an Association, so the criteria only points at a production note and does
        /// not own it.
        /// </summary>
        [CYVIVO.ObjectModel.Label("生产通知单")]
        public static readonly IRefIdProperty ProductionNoteIdProperty =
            P<LawnDebugNoticeCriteria>.RegisterRefId<double>(e => e.ProductionNoteId, ReferenceType.Association);

        /// <summary>
        /// Registered against ProductionNoteIdProperty, which ties the ProductionNote entity below
        /// to the same stored id.
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.MES.ProductionNotes.ProductionNote> ProductionNoteProperty =
            P<LawnDebugNoticeCriteria>.RegisterRef(e => e.ProductionNote, ProductionNoteIdProperty);

        public CYVIVO.MES.ProductionNotes.ProductionNote ProductionNote
        {
            get { return GetRefEntity<CYVIVO.MES.ProductionNotes.ProductionNote>(ProductionNoteProperty); }
            set { SetRefEntity(ProductionNoteProperty, value); }
        }


        /// <summary>
        /// A free-text contract number filter. How it is matched is decided by the controller.
        /// </summary>
        [CYVIVO.ObjectModel.Label("合同号")]
        public static readonly Property<string> ContractNoProperty = P<LawnDebugNoticeCriteria>.Register(e => e.ContractNo);

        public string ContractNo
        {
            get { return GetProperty(ContractNoProperty); }
            set { SetProperty(ContractNoProperty, value); }
        }

        [CYVIVO.ObjectModel.Label("客户名称")]
        public static readonly Property<string> CustomerNameProperty = P<LawnDebugNoticeCriteria>.Register(e => e.CustomerName);

        public string CustomerName
        {
            get { return GetProperty(CustomerNameProperty); }
            set { SetProperty(CustomerNameProperty, value); }
        }

        /// <summary>
        /// The process filter follows the same pattern as the production note: a nullable id, an
        /// Association registration and an entity property bound to that id.
        /// </summary>
        public double? ProcessId
        {
            get { return GetRefNullableId<double>(ProcessIdProperty); }
            set { SetRefNullableId<double>(ProcessIdProperty, value); }
        }

        [CYVIVO.ObjectModel.Label("工序")]
        public static readonly IRefIdProperty ProcessIdProperty =
            P<LawnDebugNoticeCriteria>.RegisterRefId<double>(e => e.ProcessId, ReferenceType.Association);

        public static readonly RefEntityProperty<CYVIVO.Tech.Processs.Process> ProcessProperty =
            P<LawnDebugNoticeCriteria>.RegisterRef(e => e.Process, ProcessIdProperty);

        public CYVIVO.Tech.Processs.Process Process
        {
            get { return GetRefEntity<CYVIVO.Tech.Processs.Process>(ProcessProperty); }
            set { SetRefEntity(ProcessProperty, value); }
        }



        /// <summary>
        /// Nullable, so a criteria object can carry no document status at all rather than a default
        /// enum value.
        /// </summary>
        [CYVIVO.ObjectModel.Label("单据状态")]
        public static readonly Property<InspectionStatusEnum?> InspectionStatusProperty = P<LawnDebugNoticeCriteria>.Register(e => e.InspectionStatus);

        public InspectionStatusEnum? InspectionStatus
        {
            get { return GetProperty(InspectionStatusProperty); }
            set { SetProperty(InspectionStatusProperty, value); }
        }


        /// <summary>
        /// The creation time filter is a DateRange rather than a single date, so it can hold a
        /// start and an end.
        /// </summary>
        [CYVIVO.ObjectModel.Label("创建时间")]
        public static readonly Property<DateRange> CreateDateProperty = P<LawnDebugNoticeCriteria>.Register(e => e.CreateDate);

        public DateRange CreateDate
        {
            get { return GetProperty(CreateDateProperty); }
            set { SetProperty(CreateDateProperty, value); }
        }

        /// <summary>
        /// The machine filter is a nullable id plus a WipResource entity bound to it, in the same
        /// way as the other reference filters.
        /// </summary>
        public double? WipResourceId
        {
            get { return GetRefNullableId<double>(WipResourceIdProperty); }
            set { SetRefNullableId<double>(WipResourceIdProperty, value); }
        }

        [CYVIVO.ObjectModel.Label("机台")]
        public static readonly IRefIdProperty WipResourceIdProperty =
            P<LawnDebugNoticeCriteria>.RegisterRefId<double>(e => e.WipResourceId, ReferenceType.Association);

        public static readonly RefEntityProperty<CYVIVO.Resources.WipResources.WipResource> WipResourceProperty =
            P<LawnDebugNoticeCriteria>.RegisterRef(e => e.WipResource, WipResourceIdProperty);

        public CYVIVO.Resources.WipResources.WipResource WipResource
        {
            get { return GetRefEntity<CYVIVO.Resources.WipResources.WipResource>(WipResourceProperty); }
            set { SetRefEntity(WipResourceProperty, value); }
        }


        /// <summary>
        /// The product name filter, a plain string like the contract number and customer name.
        /// </summary>
        [CYVIVO.ObjectModel.Label("产品名称")]
        public static readonly Property<string> ItemNameProperty = P<LawnDebugNoticeCriteria>.Register(e => e.ItemName);

        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
            set { SetProperty(ItemNameProperty, value); }
        }

        /// <summary>
        /// The silk name filter, also a plain string.
        /// </summary>
        [CYVIVO.ObjectModel.Label("草丝名称")]
        public static readonly Property<string> SilkNameProperty = P<LawnDebugNoticeCriteria>.Register(e => e.SilkName);

        public string SilkName
        {
            get { return GetProperty(SilkNameProperty); }
            set { SetProperty(SilkNameProperty, value); }
        }





        /// <summary>
        /// Resolves LawnDebugNoticeController and passes this whole criteria object to GetItems.
        /// The returned list is that method's result, and how each field filters is set there.
        /// </summary>
        protected override CYVIVO.Domain.EntityList Fetch()
        {
            var _controller = AppRuntime.Service.Resolve<LawnDebugNoticeController>();
            return _controller.GetItems(this);
        }

    }


}
