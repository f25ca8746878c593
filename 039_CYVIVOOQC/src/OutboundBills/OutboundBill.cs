/*
 * Defines the persisted root record for an outbound inspection using the framework's static
 * property registration. Each value is declared once as a static Property, IRefIdProperty,
 * RefEntityProperty or ListProperty. It is then read and written through the matching base-class
 * calls: GetProperty/SetProperty, GetRefNullableId/SetRefNullableId, GetRefEntity/SetRefEntity or
 * GetLazyList. Links to other records are nullable double ids, each paired with an entity accessor
 * registered against that id property. The detail and attachment collections are fetched through
 * GetLazyList. The one computed value, the defect description, is built on read from the detail
 * list by merging and de-duplicating each detail's comma-joined defect codes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IronPython.Runtime.Operations;
using CYVIVO.Common;
using CYVIVO.ZENNOTIA.BaseData.Enums;
using CYVIVO.Common.Configs;
using CYVIVO.CSM.Customers;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.ObjectModel;
using CYVIVO.OQC.Reports;
using CYVIVO.QMS.Common;
using CYVIVO.Resources.Employees;
using CYVIVO.WMS.INV.Inspection;
using CYVIVO.Domain;
using CYVIVO.Resources.WipResources;
using CYVIVO.Tech.Processs;
using CYVIVO.EventMessages;
using CYVIVO.Core.Enums;

namespace CYVIVO.OQC.OutboundBills
{
    /// <summary>
    /// Marked serializable and as a root entity. Conditional queries for it are typed by
    /// OutboundBillCriteria, and EntityWithConfig ties it to OutboundBillNumberConfig.
    /// </summary>
    [Serializable]
    [RootEntity]
    [CYVIVO.MetaModel.ConditionQueryType(typeof(OutboundBillCriteria))]
    [EntityWithConfig(typeof(OutboundBillNumberConfig))]
    [Label("出库检验")]
    public class OutboundBill : DataEntity
    {
        #region 检验单号
        /// <summary>
        /// 检验单号
        /// </summary>
        [Required]
        [Label("检验单号")]
        public static readonly Property<string> OutboundNoProperty = P<OutboundBill>.Register(e => e.OutboundNo);
        /// <summary>
        /// The Required attribute sits on the registration, so framework validation rejects a bill
        /// whose inspection number is missing.
        /// </summary>
        public string OutboundNo
        {
            get { return GetProperty(OutboundNoProperty); }
            set { SetProperty(OutboundNoProperty, value); }
        }
        #endregion

        #region 库存报检单号
        /// <summary>
        /// 库存报检单号
        /// </summary>
        [Label("库存报检单号")]
        public static readonly IRefIdProperty InventoryInspectionIdProperty = P<OutboundBill>.RegisterRefId(e => e.InventoryInspectionId);
        /// <summary>
        /// The id is nullable, so a bill may exist with no linked inventory inspection. Null here
        /// means no link.
        /// </summary>
        public double? InventoryInspectionId
        {
            get { return GetRefNullableId(InventoryInspectionIdProperty); }
            set { SetRefNullableId(InventoryInspectionIdProperty, value); }
        }


        /// <summary>
        /// Registered against InventoryInspectionIdProperty, so this accessor and the id above
        /// describe the same link. The entity is resolved from that stored id.
        /// </summary>
        public static readonly RefEntityProperty<InventoryInspection> InventoryInspectionProperty = P<OutboundBill>.RegisterRef(e => e.InventoryInspection, InventoryInspectionIdProperty);
        public InventoryInspection InventoryInspection
        {
            get { return GetRefEntity(InventoryInspectionProperty); }
            set { SetRefEntity(InventoryInspectionProperty, value); }
        }
        #endregion

        #region 客户
        /// <summary>
        /// 客户
        /// </summary>
        [Label("客户")]
        public static readonly IRefIdProperty CustomerIdProperty = P<OutboundBill>.RegisterRefId(e => e.CustomerId);
        /// <summary>
        /// The customer link is optional. The customer name is kept as its own stored field below
        /// rather than read through this reference.
        /// </summary>
        public double? CustomerId
        {
            get { return GetRefNullableId(CustomerIdProperty); }
            set { SetRefNullableId(CustomerIdProperty, value); }
        }


        /// <summary>
        /// Paired with CustomerIdProperty in the same way as the other reference properties.
        /// </summary>
        public static readonly RefEntityProperty<Customer> CustomerProperty = P<OutboundBill>.RegisterRef(e => e.Customer, CustomerIdProperty);
        public Customer Customer
        {
            get { return GetRefEntity(CustomerProperty); }
            set { SetRefEntity(CustomerProperty, value); }
        }
        #endregion

        #region 客户名称
        /// <summary>
        /// 客户名称
        /// </summary>
        [Label("客户名称")]
        public static readonly Property<string> CustomerNameProperty = P<OutboundBill>.Register(e => e.CustomerName);
        /// <summary>
        /// A stored string, independent of the Customer reference. This class does not copy or sync
        /// it from the linked customer.
        /// </summary>
        public string CustomerName
        {
            get { return GetProperty(CustomerNameProperty); }
            set { SetProperty(CustomerNameProperty, value); }
        }
        #endregion

        #region 生产通知单
        /// <summary>
        /// 生产通知单
        /// </summary>
        [Label("生产通知单")]
        public static readonly IRefIdProperty ProductionNoteIdProperty = P<OutboundBill>.RegisterRefId(e => e.ProductionNoteId);
        /// <summary>
        /// The production note link is optional, like the other reference ids.
        /// </summary>
        public double? ProductionNoteId
        {
            get { return GetRefNullableId(ProductionNoteIdProperty); }
            set { SetRefNullableId(ProductionNoteIdProperty, value); }
        }


        public static readonly RefEntityProperty<ProductionNote> ProductionNoteProperty = P<OutboundBill>.RegisterRef(e => e.ProductionNote, ProductionNoteIdProperty);
        public ProductionNote ProductionNote
        {
            get { return GetRefEntity(ProductionNoteProperty); }
            set { SetRefEntity(ProductionNoteProperty, value); }
        }
        #endregion

        #region 生产通知单号
        /// <summary>
        /// 生产通知单号
        /// </summary>
        [Label("生产通知单号")]
        public static readonly Property<string> ProductionNoteNoProperty = P<OutboundBill>.Register(e => e.ProductionNoteNo);
        /// <summary>
        /// The note number is stored separately from the ProductionNote reference, and nothing in
        /// this class derives one from the other.
        /// </summary>
        public string ProductionNoteNo
        {
            get { return GetProperty(ProductionNoteNoProperty); }
            set { SetProperty(ProductionNoteNoProperty, value); }
        }
        #endregion

        #region 综合判定
        /// <summary>
        /// 综合判定
        /// </summary>
        [Label("综合判定")]
        public static readonly Property<InspectionResult?> InspectionResultProperty = P<OutboundBill>.Register(e => e.InspectionResult);
        /// <summary>
        /// Nullable, so a bill can hold no overall judgement.
        /// </summary>
        public InspectionResult? InspectionResult
        {
            get { return GetProperty(InspectionResultProperty); }
            set { SetProperty(InspectionResultProperty, value); }
        }
        #endregion

        #region 处理方案
        /// <summary>
        /// 处理方案
        /// </summary>
        [Label("处理方案")]
        public static readonly Property<string> SolutionTypeProperty = P<OutboundBill>.Register(e => e.SolutionType);
        /// <summary>
        /// A free-text string rather than an enum. This class places no limit on its values.
        /// </summary>
        public string SolutionType
        {
            get { return GetProperty(SolutionTypeProperty); }
            set { SetProperty(SolutionTypeProperty, value); }
        }
        #endregion

        #region 检验类型
        /// <summary>
        /// 检验类型
        /// </summary>
        [Label("检验类型")]
        public static readonly Property<OutboundBillInspectionType> OutboundBillInspectionTypeProperty = P<OutboundBill>.Register(e => e.OutboundBillInspectionType);
        /// <summary>
        /// Not nullable, unlike InspectionResult and Shift, so a bill always carries some
        /// inspection type value.
        /// </summary>
        public OutboundBillInspectionType OutboundBillInspectionType
        {
            get { return GetProperty(OutboundBillInspectionTypeProperty); }
            set { SetProperty(OutboundBillInspectionTypeProperty, value); }
        }
        #endregion

        #region 单据类型
        /// <summary>
        /// 单据类型
        /// </summary>
        [Label("单据类型")]
        public static readonly Property<OutboundBillType> OutboundBillTypeProperty = P<OutboundBill>.Register(e => e.OutboundBillType);
        /// <summary>
        /// Also a non-nullable enum, so the bill type always has a value.
        /// </summary>
        public OutboundBillType OutboundBillType
        {
            get { return GetProperty(OutboundBillTypeProperty); }
            set { SetProperty(OutboundBillTypeProperty, value); }
        }
        #endregion

        #region 提交人
        /// <summary>
        /// 提交人
        /// </summary>
        [Label("提交人")]
        public static readonly IRefIdProperty SubmitterIdProperty = P<OutboundBill>.RegisterRefId(e => e.SubmitterId);
        /// <summary>
        /// The submitter link is optional, matching the nullable SubmitterDate below.
        /// </summary>
        public double? SubmitterId
        {
            get { return GetRefNullableId(SubmitterIdProperty); }
            set { SetRefNullableId(SubmitterIdProperty, value); }
        }


        public static readonly RefEntityProperty<Employee> SubmitterProperty = P<OutboundBill>.RegisterRef(e => e.Submitter, SubmitterIdProperty);
        public Employee Submitter
        {
            get { return GetRefEntity(SubmitterProperty); }
            set { SetRefEntity(SubmitterProperty, value); }
        }
        #endregion

        #region 提交时间
        /// <summary>
        /// 提交时间
        /// </summary>
        [Label("提交时间")]
        public static readonly Property<DateTime?> SubmitterDateProperty = P<OutboundBill>.Register(e => e.SubmitterDate);
        /// <summary>
        /// Nullable, so an unsubmitted bill can leave the submission time empty.
        /// </summary>
        public DateTime? SubmitterDate
        {
            get { return GetProperty(SubmitterDateProperty); }
            set { SetProperty(SubmitterDateProperty, value); }
        }
        #endregion

        #region 状态
        /// <summary>
        /// 状态
        /// </summary>
        [Label("状态")]
        public static readonly Property<InspectionStatus> InspectionStatusProperty = P<OutboundBill>.Register(e => e.InspectionStatus);
        /// <summary>
        /// A non-nullable enum, so every bill has some status value.
        /// </summary>
        public InspectionStatus InspectionStatus
        {
            get { return GetProperty(InspectionStatusProperty); }
            set { SetProperty(InspectionStatusProperty, value); }
        }
        #endregion

        #region 检验明细
        /// <summary>
        /// 检验明细
        /// </summary>
        [Label("检验明细")]
        public static readonly ListProperty<EntityList<OutboundBillDetail>> OutboundBillDetailListProperty = P<OutboundBill>.RegisterList(e => e.OutboundBillDetailList);
        /// <summary>
        /// Read-only accessor. The list comes from GetLazyList, so callers change its items rather
        /// than replacing the collection. GetDefectDescription reads it.
        /// </summary>
        public EntityList<OutboundBillDetail> OutboundBillDetailList
        {
            get { return GetLazyList(OutboundBillDetailListProperty); }
        }

        #endregion

        #region 缺陷代码描述
        /// <summary>
        /// Registered with RegisterReadOnly and GetDefectDescription as its value source. It has no
        /// setter, and its value is computed from the detail lines rather than assigned.
        /// </summary>
        [Label("缺陷代码描述")]
        public static readonly Property<string> DefectDescriptionProperty = P<OutboundBill>.RegisterReadOnly
            (e => e.DefectDescription, e => e.GetDefectDescription());
        public string DefectDescription
        {
            get { return GetProperty(DefectDescriptionProperty); }
        }

        /// <summary>
        /// Merges the defect codes of all detail lines into one comma-separated string, keeping
        /// first-seen order and dropping repeats across lines. For example, details with "A,B" and
        /// "B,C" build "A, B, C, ", which is returned as "A, B, C". With no detail lines the result
        /// is an empty string.
        /// </summary>
        private string GetDefectDescription()
        {
            // Remembers codes already written, so a code shared by several details appears once.
            var DefectDescriptionList = new List<string>();
            var result = string.Empty;
            // Reading OutboundBillDetailList here goes through GetLazyList, the same source as the
            // public property.
            OutboundBillDetailList.ForEach(p =>
            {
                // Uses IronPython's StringOps.split on a comma. The pieces are handled as objects,
                // which is why each is compared and stored through ToString.
                StringOps.split(p.JoinDefectCodes, ",").ForEach(q =>
                {
                    // The check spans all detail lines, not just the current one, so later
                    // duplicates are skipped wherever they occur.
                    if (!DefectDescriptionList.Contains(q.ToString()))
                    {
                        // Every code gets a trailing ", " separator; the final trim removes the
                        // last one.
                        result = result + q + ", ";
                        DefectDescriptionList.Add(q.ToString());
                    }
                });
            });
            // Trim strips commas and spaces from both ends only, so separators between codes stay.
            // "A, B, " becomes "A, B".
            return result.Trim(',', ' ');
        }
        #endregion

        #region 库存报检单原始单号
        /// <summary>
        /// 库存报检单原始单号
        /// </summary>
        [Label("库存报检单原始单号")]
        public static readonly Property<string> InventoryInspectionNoOriginalProperty = P<OutboundBill>.Register(e => e.InventoryInspectionNoOriginal);
        /// <summary>
        /// A plain stored string. It is not derived from the InventoryInspection reference in this
        /// class.
        /// </summary>
        public string InventoryInspectionNoOriginal
        {
            get { return GetProperty(InventoryInspectionNoOriginalProperty); }
            set { SetProperty(InventoryInspectionNoOriginalProperty, value); }
        }
        #endregion

        #region OA单号
        /// <summary>
        /// OA单号
        /// </summary>
        [Label("OA单号")]
        public static readonly Property<string> OaNoProperty = P<OutboundBill>.Register(e => e.OaNo);
        /// <summary>
        /// A stored reference number with no validation attributes on it.
        /// </summary>
        public string OaNo
        {
            get { return GetProperty(OaNoProperty); }
            set { SetProperty(OaNoProperty, value); }
        }
        #endregion

        #region 机台

        /// <summary>
        /// The machine link is an optional id, with the entity accessor registered against it
        /// below.
        /// </summary>
        [Label("机台")]
        public static readonly IRefIdProperty WipResourceIdProperty = P<OutboundBill>.RegisterRefId(e => e.WipResourceId);
        public double? WipResourceId
        {
            get { return GetRefNullableId(WipResourceIdProperty); }
            set { SetRefNullableId(WipResourceIdProperty, value); }
        }


        /// <summary>
        /// Resolved through WipResourceIdProperty, like the other reference pairs.
        /// </summary>
        public static readonly RefEntityProperty<WipResource> WipResourceProperty = P<OutboundBill>.RegisterRef(e => e.WipResource, WipResourceIdProperty);
        public WipResource WipResource
        {
            get { return GetRefEntity(WipResourceProperty); }
            set { SetRefEntity(WipResourceProperty, value); }
        }
        #endregion

        #region   工序
        [Label("工序")]
        public static readonly IRefIdProperty ProcessIdProperty = P<OutboundBill>.RegisterRefId(e => e.ProcessId);
        /// <summary>
        /// The process link is optional.
        /// </summary>
        public double? ProcessId
        {
            get { return GetRefNullableId(ProcessIdProperty); }
            set { SetRefNullableId(ProcessIdProperty, value); }
        }


        /// <summary>
        /// Paired with ProcessIdProperty.
        /// </summary>
        public static readonly RefEntityProperty<Process> ProcessProperty = P<OutboundBill>.RegisterRef(e => e.Process, ProcessIdProperty);
        public Process Process
        {
            get { return GetRefEntity(ProcessProperty); }
            set { SetRefEntity(ProcessProperty, value); }
        }
        #endregion

        #region   班组
        [Label("班组")]
        public static readonly IRefIdProperty WorkGroupIdProperty = P<OutboundBill>.RegisterRefId(e => e.WorkGroupId);
        /// <summary>
        /// The work group link is optional.
        /// </summary>
        public double? WorkGroupId
        {
            get { return GetRefNullableId(WorkGroupIdProperty); }
            set { SetRefNullableId(WorkGroupIdProperty, value); }
        }


        /// <summary>
        /// Paired with WorkGroupIdProperty.
        /// </summary>
        public static readonly RefEntityProperty<WorkGroup> WorkGroupProperty = P<OutboundBill>.RegisterRef(e => e.WorkGroup, WorkGroupIdProperty);
        public WorkGroup WorkGroup
        {
            get { return GetRefEntity(WorkGroupProperty); }
            set { SetRefEntity(WorkGroupProperty, value); }
        }
        #endregion

        #region 班次
        /// <summary>
        /// 班次
        /// </summary>
        [Label("班次")]
        public static readonly Property<WorkShift?> ShiftProperty = P<OutboundBill>.Register(e => e.Shift);
        /// <summary>
        /// A nullable enum, so a bill may have no shift recorded.
        /// </summary>
        public WorkShift? Shift
        {
            get { return GetProperty(ShiftProperty); }
            set { SetProperty(ShiftProperty, value); }
        }
        #endregion

        #region Asn单号
        /// <summary>
        /// Asn单号
        /// </summary>
        [Label("Asn单号")]
        public static readonly Property<string> AsnNoProperty = P<OutboundBill>.Register(e => e.AsnNo);
        /// <summary>
        /// A stored string with no format rule in this class.
        /// </summary>
        public string AsnNo
        {
            get { return GetProperty(AsnNoProperty); }
            set { SetProperty(AsnNoProperty, value); }
        }
        #endregion

        #region Asn明细行Ids
        /// <summary>
        /// Asn明细行Ids
        /// </summary>
        [Label("Asn明细行Ids")]
        public static readonly Property<string> AsnDtlIdsProperty = P<OutboundBill>.Register(e => e.AsnDtlIds);
        /// <summary>
        /// Several detail ids are kept in one string. This class neither parses nor checks its
        /// format.
        /// </summary>
        public string AsnDtlIds
        {
            get { return GetProperty(AsnDtlIdsProperty); }
            set { SetProperty(AsnDtlIdsProperty, value); }
        }
        #endregion

        #region 合同号
        /// <summary>
        /// 合同号
        /// </summary>
        [Label("合同号")]
        public static readonly Property<string> ContractNoProperty = P<OutboundBill>.Register(e => e.ContractNo);
        /// <summary>
        /// A stored string with no validation attributes.
        /// </summary>
        public string ContractNo
        {
            get { return GetProperty(ContractNoProperty); }
            set { SetProperty(ContractNoProperty, value); }
        }
        #endregion

        #region 来源单号
        /// <summary>
        /// 来源单号
        /// </summary>
        [Label("来源单号")]
        public static readonly Property<string> SourceNoProperty = P<OutboundBill>.Register(e => e.SourceNo);
        /// <summary>
        /// A stored string. This class does not link it to any entity.
        /// </summary>
        public string SourceNo
        {
            get { return GetProperty(SourceNoProperty); }
            set { SetProperty(SourceNoProperty, value); }
        }
        #endregion

        #region 附件
        /// <summary>
        /// 附件
        /// </summary>
        public static readonly ListProperty<EntityList<OutboundBillAttachment>> AttachmentListProperty = P<OutboundBill>.RegisterList(e => e.AttachmentList);
        /// <summary>
        /// The attachment collection has no Label attribute, unlike most properties here. It is
        /// read-only and comes from GetLazyList, like the detail list.
        /// </summary>
        public EntityList<OutboundBillAttachment> AttachmentList
        {
            get { return GetLazyList(AttachmentListProperty); }
        }
        #endregion

        #region 已滞库卷号
        /// <summary>
        /// 已滞库卷号
        /// </summary>
        [MaxLength(3000)]
        [Label("已滞库卷号")]
        public static readonly Property<string> ComfirmVolumeNoProperty = P<OutboundBill>.Register(e => e.ComfirmVolumeNo);
        /// <summary>
        /// MaxLength caps the stored text at 3000 characters, so validation rejects longer values.
        /// </summary>
        public string ComfirmVolumeNo
        {
            get { return GetProperty(ComfirmVolumeNoProperty); }
            set { SetProperty(ComfirmVolumeNoProperty, value); }
        }
        #endregion

        #region 加抽卷号
        /// <summary>
        /// 加抽卷号
        /// </summary>
        [MaxLength(3000)]
        [Label("加抽卷号")]
        public static readonly Property<string> DrawoutVolumeNoProperty = P<OutboundBill>.Register(e => e.DrawoutVolumeNo);
        /// <summary>
        /// The same 3000-character cap applies to this volume number string.
        /// </summary>
        public string DrawoutVolumeNo
        {
            get { return GetProperty(DrawoutVolumeNoProperty); }
            set { SetProperty(DrawoutVolumeNoProperty, value); }
        }
        #endregion

        #region 提仓返检卷号
        /// <summary>
        /// 提仓返检卷号
        /// </summary>
        [MaxLength(3000)]
        [Label("提仓返检卷号")]
        public static readonly Property<string> BackVolumeNoProperty = P<OutboundBill>.Register(e => e.BackVolumeNo);
        /// <summary>
        /// Also capped at 3000 characters by MaxLength.
        /// </summary>
        public string BackVolumeNo
        {
            get { return GetProperty(BackVolumeNoProperty); }
            set { SetProperty(BackVolumeNoProperty, value); }
        }
        #endregion

        #region 织距
        [Label("织距")]
        public static readonly Property<string> StitchRateAllProperty = P<OutboundBill>.Register(e => e.StitchRateAll);
        /// <summary>
        /// A plain stored string. Nothing in this class computes it from the detail lines.
        /// </summary>
        public string StitchRateAll
        {
            get { return GetProperty(StitchRateAllProperty); }
            set { SetProperty(StitchRateAllProperty, value); }
        }
        #endregion

        #region 行距
        [Label("行距")]
        public static readonly Property<string> GaugeAllProperty = P<OutboundBill>.Register(e => e.GaugeAll);
        /// <summary>
        /// A stored string, set by callers, with no derivation here.
        /// </summary>
        public string GaugeAll
        {
            get { return GetProperty(GaugeAllProperty); }
            set { SetProperty(GaugeAllProperty, value); }
        }
        #endregion

        #region 草丝颜色
        [Label("草丝颜色")]
        public static readonly Property<string> ColorAllProperty = P<OutboundBill>.Register(e => e.ColorAll);
        /// <summary>
        /// A stored string with no length or format rule.
        /// </summary>
        public string ColorAll
        {
            get { return GetProperty(ColorAllProperty); }
            set { SetProperty(ColorAllProperty, value); }
        }
        #endregion

        #region 产品名称
        [Label("产品名称")]
        public static readonly Property<string> ItemNameAllProperty = P<OutboundBill>.Register(e => e.ItemNameAll);
        /// <summary>
        /// A stored string, independent of any product reference in this class.
        /// </summary>
        public string ItemNameAll
        {
            get { return GetProperty(ItemNameAllProperty); }
            set { SetProperty(ItemNameAllProperty, value); }
        }
        #endregion
    }
}
