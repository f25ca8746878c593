/*
 * Defines a finished-product inspection sample as a child data entity and sets up how it is
 * stored. Each value is registered once as a static property descriptor, and the instance
 * accessors read and write through GetProperty/SetProperty with that descriptor rather than
 * through backing fields. The sample points up to its inspection bill through a parent reference
 * id paired with a reference-entity property. It points down to its detail rows through a lazily
 * loaded list. FinInspSampleConfig maps every registered property to the PQC_FIN_SAMP table.
 */
using System;
using System.Linq.Expressions;
using CYVIVO.Common;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.PQC.FinInspBills {
    /// <summary>
    ///     成品检验样本
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("成品检验样本")]
    public class FinInspSample : DataEntity {
        #region 关系属性

        /// <summary>
        ///     成品检验样本检验详细
        /// </summary>
        public EntityList<FinInspSampleDetail> DetailList => GetLazyList(DetailListProperty);

        #endregion 关系属性
        #region 扩展属性

        /// <summary>
        ///     样本编号/条码
        /// </summary>
        [Label("样本编号/条码")]
        public static readonly Property<string> CodeProperty = P<FinInspSample>.Register(e => e.Code);
        /// <summary>
        /// Sample number or barcode kept as free text; nothing here constrains its format or
        /// uniqueness.
        /// </summary>
        public string Code {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        /// <summary>
        ///     成品检验样本检验详细
        /// </summary>
        public static readonly ListProperty<EntityList<FinInspSampleDetail>> DetailListProperty = P<FinInspSample>.RegisterList(e => e.DetailList);

        /// <summary>
        ///     检验结果
        /// </summary>
        [Label("检验结果")]
        public static readonly Property<InspectionResult?> InspectionResultProperty = P<FinInspSample>.Register(e => e.InspectionResult);
        /// <summary>
        /// Nullable, so a sample can hold no result at all, which stays distinct from every
        /// InspectionResult value.
        /// </summary>
        public InspectionResult? InspectionResult {
            get { return GetProperty(InspectionResultProperty); }
            set { SetProperty(InspectionResultProperty, value); }
        }

        /// <summary>
        ///     合格数
        /// </summary>
        [Label("合格数")]
        public static readonly Property<decimal> PassQtyProperty = P<FinInspSample>.Register(e => e.PassQty);
        /// <summary>
        /// PassQty, FailQty and TestQty are independent decimals, and no code in this class ties
        /// them together, for example by keeping PassQty plus FailQty equal to TestQty.
        /// </summary>
        public decimal PassQty {
            get { return GetProperty(PassQtyProperty); }
            set { SetProperty(PassQtyProperty, value); }
        }

        /// <summary>
        ///     不合格数
        /// </summary>
        [Label("不合格数")]
        public static readonly Property<decimal> FailQtyProperty = P<FinInspSample>.Register(e => e.FailQty);
        public decimal FailQty {
            get { return GetProperty(FailQtyProperty); }
            set { SetProperty(FailQtyProperty, value); }
        }

        /// <summary>
        ///     检验样本数
        /// </summary>
        [Label("检验样本数")]
        public static readonly Property<decimal> TestQtyProperty = P<FinInspSample>.Register(e => e.TestQty);
        public decimal TestQty {
            get { return GetProperty(TestQtyProperty); }
            set { SetProperty(TestQtyProperty, value); }
        }

        /// <summary>
        ///     是否自动填充
        /// </summary>
        [Label("是否自动填充")]
        public static readonly Property<bool> IsFillProperty = P<FinInspSample>.Register(e => e.IsFill);
        public bool IsFill {
            get { return GetProperty(IsFillProperty); }
            set { SetProperty(IsFillProperty, value); }
        }

        #endregion 扩展属性
        #region 引用属性

        /// <summary>
        ///     引用成品检验单的主键
        /// </summary>
        [Label("成品检验单")]
        public static readonly IRefIdProperty FinInspBillIdProperty = P<FinInspSample>.RegisterRefId(e => e.FinInspBillId, ReferenceType.Parent);
        /// <summary>
        /// Non-nullable double id for the parent reference. FinInspBillProperty below is registered
        /// against this id property, so the id and the object describe the same reference.
        /// </summary>
        public double FinInspBillId {
            get { return GetRefId(FinInspBillIdProperty); }
            set { SetRefId(FinInspBillIdProperty, value); }
        }

        /// <summary>
        ///     引用成品检验单的对象
        /// </summary>
        public static readonly RefEntityProperty<FinInspBill> FinInspBillProperty = P<FinInspSample>.RegisterRef(e => e.FinInspBill, FinInspBillIdProperty);
        /// <summary>
        /// Resolves the bill object through GetRefEntity for the paired id property. This is the
        /// opposite direction to DetailList, which goes from the sample down to its details.
        /// </summary>
        public FinInspBill FinInspBill {
            get { return GetRefEntity(FinInspBillProperty); }
            set { SetRefEntity(FinInspBillProperty, value); }
        }

        #endregion 引用属性
    }
    #region 元数据定义
    internal class FinInspSampleConfig : EntityConfig<FinInspSample> {
        protected override void ConfigMeta() {
            // MapAllProperties sends every registered sample property, including the parent id, to
            // PQC_FIN_SAMP; the lazy DetailList is registered as a list property, not a plain
            // value.
            this.Meta.MapTable("PQC_FIN_SAMP").MapAllProperties();
            // Phantoms are enabled for samples, whereas FinInspSampleDetailConfig disables them
            // for the detail rows.
            this.Meta.EnablePhantoms();
        }
    }

    #endregion 元数据定义
}
