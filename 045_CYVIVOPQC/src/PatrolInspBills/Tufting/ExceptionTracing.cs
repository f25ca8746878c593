/*
 * Defines the exception-tracing record raised from a patrol inspection bill, one row per roll
 * number, stored in table PQC_EXC_TRACING. It extends MultiDefectBill, so the defect code and
 * description fields that the controller fills come from that base type. The record links to its
 * PatrolInspBill through an id property and an entity property registered against that id, and
 * BillNo is read through that link. IsSubmited is the flag the controller uses to separate saved
 * rows from rows already turned into lawn exception details.
 */
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MES.LawnWorkOrders;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.MES.ProductionVolumes;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.QMS.Common;
using CYVIVO.QMS.Interface;
using CYVIVO.QMS.QualityExceptions;
using System;

namespace CYVIVO.PQC.PatrolInspBills.Tufting
{
    /// <summary>
    /// 卷面异常追溯
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("异常追溯")]
    public class ExceptionTracing : MultiDefectBill
    {
        /// <summary>
        /// The id is registered as a double reference, and PatrolInspBillProperty below is
        /// registered against this same id property, so both accessors work on one stored link.
        /// </summary>
        [Label("巡检单")]
        public static readonly IRefIdProperty PatrolInspBillIdProperty = P<ExceptionTracing>.RegisterRefId<double>(e => e.PatrolInspBillId, ReferenceType.Default);
        public static readonly RefEntityProperty<PatrolInspBill> PatrolInspBillProperty = P<ExceptionTracing>.RegisterRef<PatrolInspBill>(e => e.PatrolInspBill, PatrolInspBillIdProperty);
        /// <summary>
        /// 巡检单主表Id
        /// </summary>
        public  Double PatrolInspBillId
        {
            get { return (Double)GetRefId(PatrolInspBillIdProperty); }
            set { SetRefId(PatrolInspBillIdProperty, value); }
        }
        public  PatrolInspBill PatrolInspBill
        {
            get { return GetRefEntity(PatrolInspBillProperty); }
            set { SetRefEntity(PatrolInspBillProperty, value); }
        }
        [Label("卷号")]
        public static readonly Property<String> VolumeNoSortieProperty = P<ExceptionTracing>.Register(e => e.VolumeNoSortie);
        /// <summary>
        /// 卷号
        /// </summary>
        public  String VolumeNoSortie
        {
            get { return GetProperty(VolumeNoSortieProperty); }
            set { SetProperty(VolumeNoSortieProperty, value); }
        }
        [Label("产品型号")]
        public static readonly Property<String> ProductModelProperty = P<ExceptionTracing>.Register(e => e.ProductModel);
        /// <summary>
        /// 产品型号
        /// </summary>
        public  String ProductModel
        {
            get { return GetProperty(ProductModelProperty); }
            set { SetProperty(ProductModelProperty, value); }
        }
        /// <summary>
        /// The controller sets this to false on save and to true on submit, and it refuses to
        /// submit any row where it is already true.
        /// </summary>
        [Label("是否已提交")]
        public static readonly Property<Boolean> IsSubmitedProperty = P<ExceptionTracing>.Register(e => e.IsSubmited);
        /// <summary>
        /// 是否已提交;明细提交了，才能生成【异常卷号处理单】
        /// </summary>
        public  Boolean IsSubmited
        {
            get { return GetProperty(IsSubmitedProperty); }
            set { SetProperty(IsSubmitedProperty, value); }
        }

        /// <summary>
        /// A read-only view value taken from PatrolInspBill.No; it is filled only when a query
        /// loads view properties, as GetList and SubmitDetail do.
        /// </summary>
        [Label("巡检单号")]
        public static readonly Property<String> BillNoProperty = P<ExceptionTracing>.RegisterView(e => e.BillNo, p => p.PatrolInspBill.No);
        public  string BillNo
        {
            get { return GetProperty(BillNoProperty); }
        }
    }

    /// <summary>
    /// The table mapping and EnablePhantoms run before the base class's InitConfigMeta.
    /// </summary>
    internal class ExceptionTracingConfig : MultiDefectBillEntityConfig<ExceptionTracing>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("PQC_EXC_TRACING").MapAllProperties();
            Meta.EnablePhantoms();
            InitConfigMeta();
        }
    }
}
