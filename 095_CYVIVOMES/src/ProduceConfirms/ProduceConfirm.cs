/*
 * Declares a persisted root entity that records a confirmation against a production note, a
 * process, an optional machine, a confirming department and an optional confirming employee,
 * together with child lists of confirmation items and site photos. Each stored value goes through
 * a static registered property and the base class's GetProperty/SetProperty or reference-id
 * accessors. View properties read their values through the ProductionNote, Process, Machine,
 * ComfirmBy and WorkOrder references. GlueModel and ProductName are computed on read: a controller
 * is resolved from AppRuntime.Service and passed the production note's Id. The internal config
 * maps the entity to the PROD_CONFIRM table and adds two duplicate checks that run during
 * validation.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Packages;
using CYVIVO.Tech;
using CYVIVO.Items;
using CYVIVO.MetaModel;
using CYVIVO.Rbac;
using CYVIVO.Resources;
using CYVIVO.ObjectModel;
using System;
using CYVIVO.Diagnostics;
using CYVIVO.Common;
using System.Linq.Expressions;
using NPOI.HSSF.Util;
using NPOI.SS.Formula.Functions;
using CYVIVO.ZENNOTIA;
using CYVIVO.ZENNOTIA.BaseData.Enums;
using CYVIVO.Equipments;
using CYVIVO.SO;
using CYVIVO.WMS;
using CYVIVO.Common.Configs;
using CommonConfigs = CYVIVO.Common.Configs.CommonConfigs;
using CYVIVO.DataAuth;
using CYVIVO.CSM;
using CYVIVO.MES.ProductionNotes;
using IronPython.Modules;
using NPOI.SS.UserModel;
using NPOI.HSSF.UserModel;
using CYVIVO.Core;
using IronPython.Hosting;
using CYVIVO.MES.SilkWorkOrders;
using CYVIVO.MES.ProduceConfirms;
using CYVIVO.MES.ProduceConfirms.Enum;

namespace CYVIVO.MES.ProduceConfirms
{
    /// <summary>
    ///生产确认表
    /// </summary>
    [Serializable]
    [EntityWithConfig(typeof(CommonConfigs.NoConfig), "首件三方确认编号配置项", "首件三方确认编号生成规则")]
    [RootEntity]
    [DisplayMember(nameof(No))]
    [Label("首件三方确认")]
    [ConditionQueryType(typeof(ProduceConfirmCriteria))]
    public class ProduceConfirm : DataEntity
    {
        /// <summary>
        /// 确认单号
        /// </summary>
        [Label("确认单号")]
        [Required]
        public static readonly Domain.Property<string> NoProperty = P<ProduceConfirm>.Register(e => e.No);
        /// <summary>
        /// Confirmation number. It is required, and the config's first NotDuplicateRule makes it
        /// unique on its own. The class attribute ties the entity to a NoConfig numbering
        /// configuration.
        /// </summary>
        public string No
        {
            get { return GetProperty(NoProperty); }
            set { SetProperty(NoProperty, value); }
        }

        /// <summary>
        /// 通知单
        /// </summary>
        [Label("通知单")]
        [Required]
        public static readonly IRefIdProperty ProductionNoteIdProperty = P<ProduceConfirm>.RegisterRefId(e => e.ProductionNoteId);
        /// <summary>
        /// Id of the required production note, kept as a non-nullable double cast from GetRefId. It
        /// is one of the four fields in the config's combined duplicate check.
        /// </summary>
        public double ProductionNoteId
        {
            get { return (double)GetRefId(ProductionNoteIdProperty); }
            set { SetRefId(ProductionNoteIdProperty, value); }
        }
        /// <summary>
        /// Both this reference and ProductionNoteId are backed by ProductionNoteIdProperty.
        /// ProductionNoteNo, ContractNo, CustShortName, QtyView, ProductBatch, ColorMasterBatch,
        /// VolumeLong, Width, GlueModel and ProductName all read through this reference.
        /// </summary>
        public static readonly RefEntityProperty<ProductionNote> ProductionNoteProperty = P<ProduceConfirm>.RegisterRef(e => e.ProductionNote, ProductionNoteIdProperty);
        public ProductionNote ProductionNote
        {
            get { return GetRefEntity(ProductionNoteProperty); }
            set { SetRefEntity(ProductionNoteProperty, value); }
        }

        /// <summary>
        /// 工序
        /// </summary>
        [Label("工序")]
        public static readonly IRefIdProperty ProcessIdProperty = P<ProduceConfirm>.RegisterRefId(e => e.ProcessId);
        /// <summary>
        /// Process id, stored as a non-nullable double. It is part of the combined duplicate key.
        /// </summary>
        public double ProcessId
        {
            get { return (double)GetRefId(ProcessIdProperty); }
            set { SetRefId(ProcessIdProperty, value); }
        }
        public static readonly RefEntityProperty<CYVIVO.Tech.Processs.Process> ProcessProperty = P<ProduceConfirm>.RegisterRef(e => e.Process, ProcessIdProperty);
        public CYVIVO.Tech.Processs.Process Process
        {
            get { return GetRefEntity(ProcessProperty); }
            set { SetRefEntity(ProcessProperty, value); }
        }

        /// <summary>
        /// 机台号
        /// </summary>
        [Label("机台号")]
        public static readonly IRefIdProperty MachineIdProperty = P<ProduceConfirm>.RegisterRefId(e => e.MachineId);
        /// <summary>
        /// The machine is optional, so its id is nullable and goes through
        /// GetRefNullableId/SetRefNullableId. It is still one of the four fields in the combined
        /// duplicate key.
        /// </summary>
        public double? MachineId
        {
            get { return GetRefNullableId(MachineIdProperty); }
            set { SetRefNullableId(MachineIdProperty, value); }

        }

        [Label("机台号")]
        public static readonly RefEntityProperty<CYVIVO.Resources.WipResources.WipResource> MachineProperty = P<ProduceConfirm>.RegisterRef(e => e.Machine, MachineIdProperty);
        public CYVIVO.Resources.WipResources.WipResource Machine
        {
            get { return GetRefEntity(MachineProperty); }
            set { SetRefEntity(MachineProperty, value); }
        }

        /// <summary>
        /// 确认部门
        /// </summary>
        [Label("确认部门")]
        public static readonly Domain.Property<ConfirmEnterpriseEnum> ConfirmEnterpriseProperty = P<ProduceConfirm>.Register(e => e.ConfirmEnterprise);
        /// <summary>
        /// Confirming department. It is part of the combined duplicate key, and its ToLabel text is
        /// shown in that rule's message.
        /// </summary>
        public ConfirmEnterpriseEnum ConfirmEnterprise
        {
            get { return GetProperty(ConfirmEnterpriseProperty); }
            set { SetProperty(ConfirmEnterpriseProperty, value); }
        }

        /// <summary>
        /// 确认人
        /// </summary>
        [Label("确认人")]
        public static readonly IRefIdProperty ComfirmByIdProperty = P<ProduceConfirm>.RegisterRefId(e => e.ComfirmById);
        /// <summary>
        /// Optional confirming employee. ComfirmByName reads the employee's Name through the
        /// ComfirmBy reference.
        /// </summary>
        public double? ComfirmById
        {
            get { return GetRefNullableId(ComfirmByIdProperty); }
            set { SetRefNullableId(ComfirmByIdProperty, value); }

        }
        public static readonly RefEntityProperty<CYVIVO.Resources.Employees.Employee> ComfirmByProperty = P<ProduceConfirm>.RegisterRef(e => e.ComfirmBy, ComfirmByIdProperty);
        public CYVIVO.Resources.Employees.Employee ComfirmBy
        {
            get { return GetRefEntity(ComfirmByProperty); }
            set { SetRefEntity(ComfirmByProperty, value); }
        }

        /// <summary>
        /// 确认时间
        /// </summary>
        [Label("确认时间")]
        public static readonly Domain.Property<DateTime?> ComfirmDateProperty = P<ProduceConfirm>.Register(e => e.ComfirmDate);
        public DateTime? ComfirmDate
        {
            get { return GetProperty(ComfirmDateProperty); }
            set { SetProperty(ComfirmDateProperty, value); }
        }

        /// <summary>
        /// 确认状态
        /// </summary>
        [Label("确认状态")]
        public static readonly Domain.Property<ProConfirmState> ConfirmStateProperty = P<ProduceConfirm>.Register(e => e.ConfirmState);
        public ProConfirmState ConfirmState
        {
            get { return GetProperty(ConfirmStateProperty); }
            set { SetProperty(ConfirmStateProperty, value); }
        }

        /// <summary>
        /// 备注
        /// </summary>
        [Label("备注")]
        public static readonly Domain.Property<string> RemarkProperty = P<ProduceConfirm>.Register(e => e.Remark);
        public string Remark
        {
            get { return GetProperty(RemarkProperty); }
            set { SetProperty(RemarkProperty, value); }
        }

        [Label("确认项目")]
        public static readonly ListProperty<EntityList<ProdConfirmDetail>> ProdConfirmDetailListProperty = P<ProduceConfirm>.RegisterList(e => e.ProdConfirmDetailList);
        /// <summary>
        /// Child confirmation items, loaded lazily through GetLazyList on first access. There is no
        /// setter, so callers change the returned list rather than replacing it.
        /// </summary>
        public EntityList<ProdConfirmDetail> ProdConfirmDetailList
        {
            get { return GetLazyList(ProdConfirmDetailListProperty); }
        }

        [Label("现场照片")]
        public static readonly ListProperty<EntityList<ProduceConfirmAttachment>> ProdConfirmAttachmentListProperty = P<ProduceConfirm>.RegisterList(e => e.ProdConfirmAttachmentList);
        /// <summary>
        /// Site photos, held as a lazily loaded list of ProduceConfirmAttachment children with no
        /// setter.
        /// </summary>
        public EntityList<ProduceConfirmAttachment> ProdConfirmAttachmentList
        {
            get { return GetLazyList(ProdConfirmAttachmentListProperty); }
        }

        [Label("工单")]
        public static readonly IRefIdProperty WorkOrderIdProperty = P<ProduceConfirm>.RegisterRefId(e => e.WorkOrderId);
        public CYVIVO.MES.WorkOrders.WorkOrder WorkOrder
        {
            get { return GetRefEntity(WorkOrderProperty); }
            set { SetRefEntity(WorkOrderProperty, value); }
        }
        /// <summary>
        /// This line must stay below WorkOrderIdProperty. Static field initializers run in textual
        /// order, and this registration is passed that id property.
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.MES.WorkOrders.WorkOrder> WorkOrderProperty = P<ProduceConfirm>.RegisterRef(e => e.WorkOrder, WorkOrderIdProperty);
        /// <summary>
        /// Nullable work order id, read by casting GetRefId to double?. It shares
        /// WorkOrderIdProperty with the WorkOrder reference above.
        /// </summary>
        public double? WorkOrderId
        {
            get { return (double?)GetRefId(WorkOrderIdProperty); }
            set { SetRefId(WorkOrderIdProperty, value); }
        }

        /// <summary>
        /// 裁切类型
        /// </summary>
        [Label("裁切类型")]
        public static readonly Domain.Property<CYVIVO.ZENNOTIA.BaseData.Enums.CutTypeCategory?> CutTypeCategoryProperty = P<ProduceConfirm>.Register(e => e.CutTypeCategory);
        public CYVIVO.ZENNOTIA.BaseData.Enums.CutTypeCategory? CutTypeCategory
        {
            get { return GetProperty(CutTypeCategoryProperty); }
            set { SetProperty(CutTypeCategoryProperty, value); }
        }

        /// <summary>
        /// View property: its value follows the registered path ProductionNote.No, and this class
        /// exposes only a getter.
        /// </summary>
        [Label("通知单号")]
        public static readonly Domain.Property<string> ProductionNoteNoProperty = P<ProduceConfirm>.RegisterView(e => e.ProductionNoteNo, p => p.ProductionNote.No);
        public string ProductionNoteNo
        {
            get { return GetProperty(ProductionNoteNoProperty); }
        }

        [Label("工序")]
        public static readonly Domain.Property<string> ProcessNameProperty = P<ProduceConfirm>.RegisterView(e => e.ProcessName, p => p.Process.Name);
        public string ProcessName
        {
            get { return GetProperty(ProcessNameProperty); }
        }

        [Label("机台号编码")]
        public static readonly Domain.Property<string> MachineCodeProperty = P<ProduceConfirm>.RegisterView(e => e.MachineCode, p => p.Machine.Code);
        public string MachineCode
        {
            get { return GetProperty(MachineCodeProperty); }
        }

        [Label("机台号")]
        public static readonly Domain.Property<string> MachineNameProperty = P<ProduceConfirm>.RegisterView(e => e.MachineName, p => p.Machine.Name);
        public string MachineName
        {
            get { return GetProperty(MachineNameProperty); }
        }

        [Label("合同号")]
        public static readonly Domain.Property<string> ContractNoProperty = P<ProduceConfirm>.RegisterView(e => e.ContractNo, p => p.ProductionNote.ContractNo);
        public string ContractNo
        {
            get { return GetProperty(ContractNoProperty); }
        }

        [Label("客户")]
        public static readonly Domain.Property<string> CustShortNameProperty = P<ProduceConfirm>.RegisterView(e => e.CustShortName, p => p.ProductionNote.CustShortName);
        public string CustShortName
        {
            get { return GetProperty(CustShortNameProperty); }
        }

        [Label("数量")]
        public static readonly Domain.Property<decimal> QtyViewProperty = P<ProduceConfirm>.RegisterView(e => e.QtyView, p => p.ProductionNote.Qty);
        public decimal QtyView
        {
            get { return GetProperty(QtyViewProperty); }
        }

        [Label("确认人")]
        public static readonly Domain.Property<string> ComfirmByNameProperty = P<ProduceConfirm>.RegisterView(e => e.ComfirmByName, p => p.ComfirmBy.Name);
        public string ComfirmByName
        {
            get { return GetProperty(ComfirmByNameProperty); }
        }

        [Label("生产批次")]
        public static readonly Domain.Property<string> ProductBatchProperty = P<ProduceConfirm>.RegisterView(e => e.ProductBatch, p => p.ProductionNote.ProductBatch);
        public string ProductBatch
        {
            get { return GetProperty(ProductBatchProperty); }
            set { SetProperty(ProductBatchProperty, value); }
        }

        [Label("色母号")]
        public static readonly Domain.Property<string> ColorMasterBatchProperty = P<ProduceConfirm>.RegisterView(e => e.ColorMasterBatch, p => p.ProductionNote.ColorMasterBatch);
        public string ColorMasterBatch
        {
            get { return GetProperty(ColorMasterBatchProperty); }
            set { SetProperty(ColorMasterBatchProperty, value); }
        }

        [Label("卷长")]
        public static readonly Domain.Property<decimal> VolumeLongProperty = P<ProduceConfirm>.RegisterView(e => e.VolumeLong, p => p.ProductionNote.VolumeLong);
        public decimal VolumeLong
        {
            get { return GetProperty(VolumeLongProperty); }
        }

        [Label("幅宽")]
        public static readonly Domain.Property<decimal> WidthProperty = P<ProduceConfirm>.RegisterView(e => e.Width, p => p.ProductionNote.Width);
        public decimal Width
        {
            get { return GetProperty(WidthProperty); }
        }

        [Label("工单号")]
        public static readonly Domain.Property<string> WorkOrderNoProperty = P<ProduceConfirm>.RegisterView(e => e.WorkOrderNo, p => p.WorkOrder.No);
        public string WorkOrderNo
        {
            get { return GetProperty(WorkOrderNoProperty); }

        }

        /// <summary>
        /// Read-only property whose value comes from the GetGlueModel delegate rather than from a
        /// mapped field of its own.
        /// </summary>
        [Label("胶水型号")]
        public static readonly Domain.Property<string> GlueModelProperty = P<ProduceConfirm>.RegisterReadOnly(e => e.GlueModel, (ProduceConfirm p) => p.GetGlueModel());
        public string GlueModel
        {
            get { return GetProperty(GlueModelProperty); }
        }

        //根据通知单ID换取胶水型号
        public string GetGlueModel()
        {
            // With no production note there is no Id to look up, so an empty string is returned
            // before any controller is resolved.
            if (ProductionNote == null)
            {
                return "";
            }
            // The controller is resolved from the application service container on every call, so
            // the entity holds no reference to it. The lookup is keyed by the production note's
            // Id.
            ProductionNoteController noteController = AppRuntime.Service.Resolve<ProductionNoteController>();
            return noteController.GetGlueModelByProNote(ProductionNote.Id);
        }


        [Label("产品名称")]
        public static readonly Domain.Property<string> ProductNameProperty = P<ProduceConfirm>.RegisterReadOnly(e => e.ProductName, (ProduceConfirm p) => p.GetProductName());
        public string ProductName
        {
            get { return GetProperty(ProductNameProperty); }
        }

        //产品名称
        public string GetProductName()
        {
            // Same guard as GetGlueModel: without a production note the name is an empty string.
            if (ProductionNote == null)
            {
                return "";
            }
            // The product name comes from SilkWorkOrderController, keyed by the production note's
            // Id rather than by WorkOrder.
            SilkWorkOrderController noteController = AppRuntime.Service.Resolve<SilkWorkOrderController>();
            return noteController.GetProductName(ProductionNote.Id);
        }
    }
    /// <summary>
    /// Storage mapping and validation rules for ProduceConfirm, picked up by the framework through
    /// EntityConfig.
    /// </summary>
    internal class ProduceConfirmConfig : EntityConfig<ProduceConfirm>
    {
        protected override void ConfigMeta()
        {
            // Maps the entity's registered properties onto the PROD_CONFIRM table.
            Meta.MapTable("PROD_CONFIRM").MapAllProperties();
            Meta.EnablePhantoms();
        }

     

        protected override void AddValidations(IValidationDeclarer rules)
        {
            // Base rules are added first, so declared checks such as Required on No and
            // ProductionNoteId still apply.
            base.AddValidations(rules);
            rules.AddRule(ProduceConfirm.NoProperty, new NotDuplicateRule());
            // Rejects a record whose production note, department, process and machine all match an
            // existing record. For example, note 5, department A, process 3 and machine 7 cannot
            // be saved twice, even under a different No.
            rules.AddRule(new NotDuplicateRule()
            {
                Properties = { ProduceConfirm.ProductionNoteIdProperty, ProduceConfirm.ConfirmEnterpriseProperty, ProduceConfirm.ProcessIdProperty, ProduceConfirm.MachineIdProperty },
                MessageBuilder = e =>
                {
                    // The builder receives the failing entity untyped, so it is cast back.
                    // ProductionNote is dereferenced directly because it is required, while
                    // Machine uses ?. because MachineId may be null.
                    ProduceConfirm v = e as ProduceConfirm;
                    // The placeholders are filled as {0} note number, {1} department label and {2}
                    // machine name. The process is part of the key but does not appear in the
                    // text.
                    return "生产通知单[{0}]已经存在生产部门[{1}]、机台号[{2}]的首件三方确认单。".L10nFormat(v.ProductionNote.No, v.ConfirmEnterprise.ToLabel(), v.Machine?.Name);
                }
            });
        }

        
    }
}
