/*
 * Defines the row entity for critical-component binding detail. Each instance pairs a component
 * serial number with a product serial number and carries the reporting outcome for that pair.
 * Every value is registered once as a static framework property, and the instance accessors read
 * and write it through GetProperty/SetProperty, SetRefId or SetRefEntity instead of through C#
 * fields. The component type is held twice: as a nullable double reference id bound to a Catalog
 * entity, and as a separate ComponentTypeName string that is never synchronised with it here.
 * IsReportSuccess is not shown as a column, but the list view uses it to colour the ReportResult
 * text.
 */
using System;
using System.Linq;
using CYVIVO;
using CYVIVO.MetaModel.View;
using CYVIVO.Common;
using CYVIVO.Domain;
using CYVIVO.Wpf;
using System.Linq.Expressions;
using CYVIVO.ObjectModel;
using CYVIVO.Items;

namespace CYVIVO.Wpf.MES.TaskManagement.Reports
{
    /// <summary>
    /// 关重件绑定报工明细
    /// </summary>
    [Serializable]
    [CYVIVO.RootEntity]
    [CYVIVO.ObjectModel.Label("关重件绑定明细")]
    public class CriticalComponentBindDetailViewModel : CYVIVO.Domain.Entity<double>
    {
        #region 属性定义

        /// <summary>
        /// 序号
        /// </summary>
        [CYVIVO.ObjectModel.Label("序号")]
        public static readonly CYVIVO.Domain.Property<int> IndexProperty = CYVIVO.Domain.P<CriticalComponentBindDetailViewModel>.Register(e => e.Index);
        /// <summary>
        /// Index is a plain int with no validation attributes. It becomes the first column of the
        /// list view, so the code that fills the rows decides the numbering; nothing in this class
        /// assigns it.
        /// </summary>
        public int Index
        {
            get { return GetProperty(IndexProperty); }
            set { SetProperty(IndexProperty, value); }
        }

        /// <summary>
        /// 产品SN
        /// </summary>
        [CYVIVO.ObjectModel.Label("产品SN")]
        [CYVIVO.Domain.MaxLength(100)]
        [CYVIVO.Domain.Required]
        public static readonly CYVIVO.Domain.Property<System.String> ProductSnProperty = CYVIVO.Domain.P<CriticalComponentBindDetailViewModel>.Register(e => e.ProductSn);
        /// <summary>
        /// ProductSn is marked Required and limited to 100 characters by attribute, so an empty or
        /// longer product SN fails those declared constraints. ComponentSn carries the same pair.
        /// </summary>
        public System.String ProductSn
        {
            get { return GetProperty(ProductSnProperty); }
            set { SetProperty(ProductSnProperty, value); }
        }

        /// <summary>
        /// 产品条码ID
        /// </summary>
        [CYVIVO.ObjectModel.Label("产品条码ID")]
        public static readonly CYVIVO.Domain.Property<System.Nullable<System.Int64>> BarcodeIdProperty = CYVIVO.Domain.P<CriticalComponentBindDetailViewModel>.Register(e => e.BarcodeId);
        /// <summary>
        /// BarcodeId is nullable, so a row may have no barcode record id. No view in this document
        /// displays it.
        /// </summary>
        public System.Nullable<System.Int64> BarcodeId
        {
            get { return GetProperty(BarcodeIdProperty); }
            set { SetProperty(BarcodeIdProperty, value); }
        }

        /// <summary>
        /// 关重件类型(明细)
        /// </summary>
        [CYVIVO.ObjectModel.Label("关重件类型")]
        public static readonly CYVIVO.Domain.IRefIdProperty ComponentTypeIdProperty = CYVIVO.Domain.P<CriticalComponentBindDetailViewModel>.RegisterRefId(e => e.ComponentTypeId, CYVIVO.Domain.ReferenceType.Id);
        /// <summary>
        /// The ref id is stored untyped and cast back to double? here, which matches the double key
        /// of Entity&lt;double&gt;. Null means no component type is set.
        /// </summary>
        public System.Nullable<System.Double> ComponentTypeId
        {
            get { return (System.Nullable<System.Double>)GetRefId(ComponentTypeIdProperty); }
            set { SetRefId(ComponentTypeIdProperty, value); }
        }
        /// <summary>
        /// This property is registered against ComponentTypeIdProperty, so the Catalog entity it
        /// returns is the target of that id rather than a second independent value.
        /// </summary>
        public static readonly CYVIVO.Domain.RefEntityProperty<CYVIVO.Common.Catalogs.Catalog> ComponentTypeProperty = CYVIVO.Domain.P<CriticalComponentBindDetailViewModel>.RegisterRef(e => e.ComponentType, ComponentTypeIdProperty);
        public CYVIVO.Common.Catalogs.Catalog ComponentType
        {
            get { return GetRefEntity(ComponentTypeProperty); }
            set { SetRefEntity(ComponentTypeProperty, value); }
        }

        /// <summary>
        /// 关重件类型名称
        /// </summary>
        [CYVIVO.ObjectModel.Label("关重件类型")]
        public static readonly CYVIVO.Domain.Property<System.String> ComponentTypeNameProperty = CYVIVO.Domain.P<CriticalComponentBindDetailViewModel>.Register(e => e.ComponentTypeName);
        /// <summary>
        /// ComponentTypeName is a separate stored string, and setting ComponentType does not update
        /// it. A caller that builds a row must therefore set the name itself, because the list view
        /// shows this name and not the Catalog entity.
        /// </summary>
        public System.String ComponentTypeName
        {
            get { return GetProperty(ComponentTypeNameProperty); }
            set { SetProperty(ComponentTypeNameProperty, value); }
        }

        /// <summary>
        /// 关重件SN
        /// </summary>
        [CYVIVO.ObjectModel.Label("关重件SN")]
        [CYVIVO.Domain.MaxLength(100)]
        [CYVIVO.Domain.Required]
        public static readonly CYVIVO.Domain.Property<System.String> ComponentSnProperty = CYVIVO.Domain.P<CriticalComponentBindDetailViewModel>.Register(e => e.ComponentSn);
        public System.String ComponentSn
        {
            get { return GetProperty(ComponentSnProperty); }
            set { SetProperty(ComponentSnProperty, value); }
        }

        /// <summary>
        /// 报工结果
        /// </summary>
        [CYVIVO.ObjectModel.Label("报工结果")]
        public static readonly CYVIVO.Domain.Property<System.String> ReportResultProperty = CYVIVO.Domain.P<CriticalComponentBindDetailViewModel>.Register(e => e.ReportResult);
        /// <summary>
        /// ReportResult is free text. Its colour in the list comes from IsReportSuccess: green when
        /// that flag is true, and red when it is false and this text is non-empty.
        /// </summary>
        public System.String ReportResult
        {
            get { return GetProperty(ReportResultProperty); }
            set { SetProperty(ReportResultProperty, value); }
        }

        /// <summary>
        /// 报工是否成功
        /// </summary>
        [CYVIVO.ObjectModel.Label("报工是否成功")]
        public static readonly CYVIVO.Domain.Property<System.Boolean> IsReportSuccessProperty = CYVIVO.Domain.P<CriticalComponentBindDetailViewModel>.Register(e => e.IsReportSuccess);
        /// <summary>
        /// A new row starts with IsReportSuccess false. It stays uncoloured while ReportResult is
        /// empty, and turns red as soon as a message is written unless the flag is also set to
        /// true.
        /// </summary>
        public System.Boolean IsReportSuccess
        {
            get { return GetProperty(IsReportSuccessProperty); }
            set { SetProperty(IsReportSuccessProperty, value); }
        }

        #endregion
    }
}
