/*
 * Holds the filter values for querying grass silk quality exceptions and runs that query. Each
 * filter is a static property descriptor registered with P<GrassSilkCriteria>, plus an instance
 * accessor that reads and writes through GetProperty and SetProperty. The references to a process,
 * production note, handling plan and machine each pair a nullable double id descriptor with an
 * entity descriptor registered against it. Fetch passes the filled criteria object to
 * GrassSilkController.QueryData, resolved from AppRuntime.Service, and returns its list.
 * SumbitLabelData, declared alongside, holds a label with its inspection result, plan solution
 * type and plan id.
 */
using System;
using CYVIVO;
using CYVIVO.EventMessages;
using CYVIVO.Services;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.CSM;
using CYVIVO.Common;
using CYVIVO.QMS.Common;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.Resources.WipResources;
using CYVIVO.MES.WorkOrders;
using CYVIVO.Packages.Packings;
using CYVIVO.QMS.Processes;
using CYVIVO.MetaModel;
using Newtonsoft.Json;
using System.Data.SqlClient;

namespace CYVIVO.QMS.QualityExceptions.GrassSilks
{
    [Serializable]
    [QueryEntity]
    [Label("质量异常清单-草丝查询实体")]
    public partial class GrassSilkCriteria : Criteria
    {
        #region 属性

        #region 检验单号
        /// <summary>
        /// Free-text inspection bill number. The static descriptor is the key the value is stored
        /// under, and the Label attribute supplies its caption.
        /// </summary>
        [Label("检验单号")]
        public static readonly Property<string> NoProperty = P<GrassSilkCriteria>.Register(e => e.No);

        /// <summary>
        /// Public accessor over NoProperty; every simple property in this class uses the same
        /// getter and setter pattern.
        /// </summary>
        public string No
        {
            get { return this.GetProperty(NoProperty); }
            set { this.SetProperty(NoProperty, value); }
        }
        #endregion 检验单号

        #region 标签
        /// <summary>
        /// Label number filter, stored the same way as No.
        /// </summary>
        [Label("标签")]
        public static readonly Property<string> LabelNoProperty = P<GrassSilkCriteria>.Register(e => e.LabelNo);

        public string LabelNo
        {
            get { return this.GetProperty(LabelNoProperty); }
            set { this.SetProperty(LabelNoProperty, value); }
        }
        #endregion 标签

        #region 检验时间 InspectionDate
        /// <summary>
        /// 检验时间 
        /// </summary>
        [Label("检验时间")]
        public static readonly Property<DateRange> InspectionDateProperty =
            P<GrassSilkCriteria>.Register(p => p.InspectionDate);

        /// <summary>
        /// 检验时间 
        /// </summary>
        public DateRange InspectionDate
        {
            // A single DateRange value carries the whole inspection time range, so start and end
            // are kept together in one property.
            get { return GetProperty(InspectionDateProperty); }
            set { SetProperty(InspectionDateProperty, value); }
        }

        #endregion

        #region 工序引用属性
        /// <summary>
        /// 工序引用标识属性
        /// </summary>
        [Label("异常工序")]
        public static readonly IRefIdProperty ProcessIdProperty =
            P<GrassSilkCriteria>.RegisterRefId<double>(e => e.ProcessId);

        /// <summary>
        /// 工序标识as类型
        ///？号表示表示是否允许为空
        /// （创建关联关系）
        /// </summary>
        public double? ProcessId
        {
            get
            {
                // The key is registered as double but exposed as double?, so the accessor can
                // report an unset process as null.
                return GetRefNullableId(GrassSilkCriteria.ProcessIdProperty);
            }
            set
            {
                // The Process entity property below is registered with ProcessIdProperty, so the
                // id set here and the entity read there describe the same reference.
                SetRefNullableId(GrassSilkCriteria.ProcessIdProperty, value);
            }
        }

        /// <summary>
        /// 工序属性
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.QMS.Processes.Process> ProcessProperty =
            P<GrassSilkCriteria>.RegisterRef(e => e.Process, ProcessIdProperty);

        /// <summary>
        /// 工序实体
        /// （创建实体关联属性）
        /// </summary>
        public CYVIVO.QMS.Processes.Process Process
        {
            get
            {
                return GetRefEntity(GrassSilkCriteria.ProcessProperty);
            }
            set
            {
                // Assigning an entity goes through SetRefEntity on ProcessProperty. Because that
                // descriptor is tied to ProcessIdProperty, ProcessId and Process are two sides of
                // one stored reference.
                SetRefEntity(GrassSilkCriteria.ProcessProperty, value);
            }
        }
        #endregion

        #region 生产通知单
        /// <summary>
        /// 生产通知单引用标识属性
        /// </summary>
        [Label("生产通知单")]
        public static readonly IRefIdProperty ProductionNoteIdProperty =
            P<GrassSilkCriteria>.RegisterRefId<double>(e => e.ProductionNoteId);

        /// <summary>
        /// 生产通知单标识as类型
        ///？号表示表示是否允许为空
        /// （创建关联关系）
        /// </summary>
        public double? ProductionNoteId
        {
            get
            {
                // The production note reference is built the same way as the process reference: a
                // double? key plus a ProductionNote entity registered against
                // ProductionNoteIdProperty.
                return GetRefNullableId(GrassSilkCriteria.ProductionNoteIdProperty);
            }
            set
            {
                SetRefNullableId(GrassSilkCriteria.ProductionNoteIdProperty, value);
            }
        }

        /// <summary>
        /// 生产通知单属性
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.MES.ProductionNotes.ProductionNote> ProductionNoteProperty =
            P<GrassSilkCriteria>.RegisterRef(e => e.ProductionNote, ProductionNoteIdProperty);

        /// <summary>
        /// 生产通知单实体
        /// （创建实体关联属性）
        /// </summary>
        public CYVIVO.MES.ProductionNotes.ProductionNote ProductionNote
        {
            get
            {
                // Entity side of the production note reference, keyed by ProductionNoteIdProperty.
                return GetRefEntity(GrassSilkCriteria.ProductionNoteProperty);
            }
            set
            {
                SetRefEntity(GrassSilkCriteria.ProductionNoteProperty, value);
            }
        }
        #endregion


        #region 缺陷代码描述
        /// <summary>
        /// Defect code descriptions are filtered as one plain string. The Label attribute appears
        /// on both the descriptor and the accessor.
        /// </summary>
        [Label("缺陷代码描述")]
        public static readonly Property<string> JoinDefectCodeDescriptionsProperty = P<GrassSilkCriteria>.Register(e => e.JoinDefectCodeDescriptions);
        [Label("缺陷代码描述")]
        public string JoinDefectCodeDescriptions
        {
            get { return this.GetProperty(JoinDefectCodeDescriptionsProperty); }
            set { this.SetProperty(JoinDefectCodeDescriptionsProperty, value); }
        }
        #endregion 缺陷代码描述

        #region 计划方案
        /// <summary>
        /// 处理方案引用标识属性
        /// </summary>
        [Label("处理方案")]
        public static readonly IRefIdProperty ProductionUsagePlanIdProperty =
            P<GrassSilkCriteria>.RegisterRefId<double>(e => e.ProductionUsagePlanId);

        /// <summary>
        /// 处理方案标识as类型
        ///？号表示表示是否允许为空
        /// （创建关联关系）
        /// </summary>
        public double? ProductionUsagePlanId
        {
            get
            {
                // Handling plan reference. This region uses the descriptors without the
                // GrassSilkCriteria prefix, which resolves to the same static fields.
                return GetRefNullableId(ProductionUsagePlanIdProperty);
            }
            set
            {
                SetRefNullableId(ProductionUsagePlanIdProperty, value);
            }
        }

        /// <summary>
        /// 处理方案属性
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.Packages.Packings.ProductionUsagePlan> ProductionUsagePlanProperty =
            P<GrassSilkCriteria>.RegisterRef(e => e.ProductionUsagePlan, ProductionUsagePlanIdProperty);

        /// <summary>
        /// 处理方案实体
        /// （创建实体关联属性）
        /// </summary>
        public CYVIVO.Packages.Packings.ProductionUsagePlan ProductionUsagePlan
        {
            get
            {
                // ProductionUsagePlanProperty is registered against ProductionUsagePlanIdProperty,
                // so this entity and ProductionUsagePlanId share one reference.
                return GetRefEntity(ProductionUsagePlanProperty);
            }
            set
            {
                SetRefEntity(ProductionUsagePlanProperty, value);
            }
        }
        #endregion 处理方案

        #region 草丝查询状态属性
        /// <summary>
        /// 草丝查询状态属性
        /// </summary>
        [Label("状态")]
        public static readonly Property<GrassSilkStatus?> GrassSilkStatusProperty =
            P<CYVIVO.QMS.QualityExceptions.GrassSilks.GrassSilkCriteria>
            .Register(e => e.GrassSilkStatus);

        /// <summary>
        /// 草丝查询状态属性
        /// </summary>
        /// <value>数据库表：StatusCode,字段名：GrassSilkStatus</value>
        public GrassSilkStatus? GrassSilkStatus
        {
            // A nullable enum, so the criteria can hold no status choice as well as any
            // GrassSilkStatus value.
            get { return GetProperty(GrassSilkStatusProperty); }
            set { SetProperty(GrassSilkStatusProperty, value); }
        }
        #endregion

        #region 产品名称
        /// <summary>
        /// 产品名称
        /// </summary>
        /// <value>数据库表：ITEM_PRODUCT,字段名：Name</value>
        [Label("产品名称")]
        public static readonly Property<string> ProductNameProperty =
            P<CYVIVO.QMS.QualityExceptions.GrassSilks.GrassSilkCriteria>
            .Register(e => e.ProductName);

        /// <summary>
        /// 产品名称
        /// </summary>
        /// <value>数据库表：ITEM_PRODUCT,字段名：Name</value>
        public string ProductName
        {
            // Product name, customer name, silk colour and colour master number are plain strings,
            // not references, so they hold names or codes as entered rather than entity keys.
            get { return GetProperty(ProductNameProperty); }
            set { SetProperty(ProductNameProperty, value); }
        }
        #endregion

        #region 客户名称
        /// <summary>
        /// 客户名称
        /// </summary>
        /// <value>数据库表：BD_CUSTOMER,字段名：Name</value>
        [Label("客户名称")]
        public static readonly Property<string> CustomerNameProperty =
            P<CYVIVO.QMS.QualityExceptions.GrassSilks.GrassSilkCriteria>
            .Register(e => e.CustomerName);

        /// <summary>
        /// 客户名称
        /// </summary>
        /// <value>数据库表：BD_CUSTOMER,字段名：Name</value>
        public string CustomerName
        {
            get { return GetProperty(CustomerNameProperty); }
            set { SetProperty(CustomerNameProperty, value); }
        }
        #endregion

        #region 草丝颜色
        /// <summary>
        /// 草丝颜色
        /// </summary>
        /// <value>数据库表：RES_WIP_RESOURCE_PRODUCT_RULE,字段名：SilkColor</value>
        [Label("草丝颜色")]
        public static readonly Property<string> SilkColorProperty =
            P<CYVIVO.QMS.QualityExceptions.GrassSilks.GrassSilkCriteria>
            .Register(e => e.SilkColor);

        /// <summary>
        /// 草丝颜色
        /// </summary>
        /// <value>数据库表：RES_WIP_RESOURCE_PRODUCT_RULE,字段名：SilkColor</value>
        public string SilkColor
        {
            // Silk colour and colour master number are separate string filters, and this class
            // does not link them to each other.
            get { return GetProperty(SilkColorProperty); }
            set { SetProperty(SilkColorProperty, value); }
        }
        #endregion

        #region 色母号
        /// <summary>
        /// 色母号
        /// </summary>
        /// <value>数据库表：RES_WIP_RESOURCE_RULE_DT,字段名：ColorMasterNo</value>
        [Label("色母号")]
        public static readonly Property<string> ColorMasterNoProperty =
            P<CYVIVO.QMS.QualityExceptions.GrassSilks.GrassSilkCriteria>
            .Register(e => e.ColorMasterNo);

        /// <summary>
        /// 色母号
        /// </summary>
        /// <value>数据库表：RES_WIP_RESOURCE_RULE_DT,字段名：ColorMasterNo</value>
        public string ColorMasterNo
        {
            get { return GetProperty(ColorMasterNoProperty); }
            set { SetProperty(ColorMasterNoProperty, value); }
        }
        #endregion

        #region 复判
        /// <summary>
        /// 复判
        /// </summary>
        /// <value>数据库表：QMS_BIZ_GRASS_SILK_QUERY,字段名：ReInspectionResult</value>
        [Label("复判")]
        public static readonly Property<CYVIVO.QMS.Common.ZENNOTIAInspectionResult?> ReInspectionResultProperty =
            P<CYVIVO.QMS.QualityExceptions.GrassSilks.GrassSilkCriteria>
            .Register(e => e.ReInspectionResult);

        /// <summary>
        /// 复判
        /// </summary>
        /// <value>数据库表：QMS_BIZ_GRASS_SILK_QUERY,字段名：ReInspectionResult</value>
        public CYVIVO.QMS.Common.ZENNOTIAInspectionResult? ReInspectionResult
        {
            // Re-inspection result uses the ZENNOTIAInspectionResult enum from CYVIVO.QMS.Common
            // and is nullable, so it can be left unset.
            get { return GetProperty(ReInspectionResultProperty); }
            set { SetProperty(ReInspectionResultProperty, value); }
        }
        #endregion
        #region 机台标识属性
        /// <summary>
        /// 草丝查询机台标识属性
        /// </summary>
        [Label("机台")]
        public static readonly IRefIdProperty ResourceIdProperty = P<GrassSilkCriteria>.RegisterRefId<double>(e => e.ResourceId);


        /// <summary>
        /// 草丝查询 机台属性
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.Resources.WipResources.WipResource> ResourceProperty = P<GrassSilkCriteria>.RegisterRef(e => e.Resource, ResourceIdProperty);

        /// <summary>
        /// 草丝查询 机台属性
        /// </summary>
        public CYVIVO.Resources.WipResources.WipResource Resource
        {
            get
            {
                // Machine reference: ResourceProperty is registered on ResourceIdProperty, so
                // Resource and the ResourceId accessor declared after it are two views of one
                // reference. The order in which the accessors are declared has no effect.
                return GetRefEntity(ResourceProperty);
            }
            set
            {
                SetRefEntity(ResourceProperty, value);
            }
        }
        /// <summary>
        /// 草丝查询机台标识属性
        /// </summary>
        public double? ResourceId
        {
            get
            {
                // As with the other ids, the double key is exposed as double?, so the accessor can
                // represent an unset machine.
                return GetRefNullableId(ResourceIdProperty);
            }
            set
            {
                // SetRefNullableId writes through ResourceIdProperty, the same descriptor the
                // Resource entity property is keyed on.
                SetRefNullableId(ResourceIdProperty, value);
            }
        }

        #endregion 

        #region 草丝来源 GrassSilkSource

        /// <summary>
        /// 草丝来源
        /// </summary> 
        [Label("来源")] 
        public static readonly Property<GrassSilkSource?> GrassSilkSourceProperty =
            P<CYVIVO.QMS.QualityExceptions.GrassSilks.GrassSilkCriteria>
            .Register(e => e.GrassSilkSource);
   
        /// <summary>
        /// 草丝来源
        /// </summary> 
        public GrassSilkSource? GrassSilkSource
        {
            // Nullable source enum, so no source needs to be chosen.
            get { return GetProperty(GrassSilkSourceProperty); }
            set { SetProperty(GrassSilkSourceProperty, value); }
        }

        #endregion
        #endregion 属性
        #region Fetch
        /// <summary>
        /// Fetch为方法
        /// </summary>
        protected override EntityList Fetch()
        {
            // The controller is resolved from AppRuntime.Service on each call, and the criteria
            // object itself is passed, so QueryData receives every property above in one object.
            return AppRuntime.Service.Resolve<GrassSilkController>().QueryData(this);
        }
        #endregion
    }


    #region 体外判B类
    /// <summary>
    /// Internal holder, visible only within this assembly; it has no behaviour beyond its four
    /// auto-properties.
    /// </summary>
    internal class SumbitLabelData
    {
        public String Label { get; set; }
        /// <summary>
        /// Qualified with CYVIVO.Common to fix which InspectionResult type is meant. It is
        /// non-nullable, so an unset instance holds the enum's default value, while
        /// PlanSolutionType and ProductionUsagePlanId can be null.
        /// </summary>
        public CYVIVO.Common.InspectionResult InspectionResult { get; set; }
        public CYVIVO.EventMessages.ZENNOTIAProcessMode? PlanSolutionType { get; set; }
        public double? ProductionUsagePlanId { get; set; }
    }

    #endregion


}
