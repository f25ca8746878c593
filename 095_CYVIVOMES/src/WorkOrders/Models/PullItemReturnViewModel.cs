/*
 * Defines a serializable root entity, keyed by a double, that holds one row of pull-material
 * return data. The row carries the item's ID, code, name and specification, the picking label and
 * production batch, the picked, returnable and to-return quantities, a return type and a remark.
 * Each value lives in a static descriptor registered with P<PullItemReturnViewModel>.Register, and
 * the instance accessors read and write it through GetProperty and SetProperty instead of private
 * fields. The ConditionQueryType attribute links the class to PullItemReturnCriteria for condition
 * queries.
 */
using System;
using CYVIVO.Common;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.WorkOrders.Models {
    [Serializable]
    [RootEntity]
    [Label("拉式物料退料")]
    [ConditionQueryType(typeof(PullItemReturnCriteria))]
    public class PullItemReturnViewModel : Entity<double> {
        #region 属性

        #region ItemId

        /// <summary>
        /// ItemId is an ordinary double property that identifies the material, separate from the Id
        /// the entity inherits from its Entity&lt;double&gt; base.
        /// </summary>
        [Label("物料ID")]
        public static readonly CYVIVO.Domain.Property<double> ItemIdProperty = P<PullItemReturnViewModel>.Register(e => e.ItemId);

        ///<summary>
        ///物料ID
        ///</summary>
        public double ItemId {
            // Reads go through the registered descriptor, so renaming or retyping a property means
            // changing the Register lambda, the descriptor's generic type and this accessor
            // together; a mismatch between them breaks the pairing.
            get { return GetProperty(ItemIdProperty); }
            set { SetProperty(ItemIdProperty, value); }
        }

        #endregion ItemId

        #region ItemCode

        [Label("物料编码")]
        public static readonly CYVIVO.Domain.Property<string> ItemCodeProperty = P<PullItemReturnViewModel>.Register(e => e.ItemCode);

        ///<summary>
        ///物料编码
        ///</summary>
        public string ItemCode {
            get { return GetProperty(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }

        #endregion ItemCode

        #region ItemName

        [Label("物料名称")]
        public static readonly CYVIVO.Domain.Property<string> ItemNameProperty = P<PullItemReturnViewModel>.Register(e => e.ItemName);

        ///<summary>
        ///物料名称
        ///</summary>
        public string ItemName {
            get { return GetProperty(ItemNameProperty); }
            set { SetProperty(ItemNameProperty, value); }
        }

        #endregion ItemName

        #region ItemSpecificationModel

        [Label("规格型号")]
        public static readonly CYVIVO.Domain.Property<string> ItemSpecificationModelProperty = P<PullItemReturnViewModel>.Register(e => e.ItemSpecificationModel);

        ///<summary>
        ///规格型号
        ///</summary>
        public string ItemSpecificationModel {
            get { return GetProperty(ItemSpecificationModelProperty); }
            set { SetProperty(ItemSpecificationModelProperty, value); }
        }

        #endregion ItemSpecificationModel

        #region ItemLabel

        [Label("领料标签")]
        public static readonly CYVIVO.Domain.Property<string> ItemLabelProperty = P<PullItemReturnViewModel>.Register(e => e.ItemLabel);

        ///<summary>
        ///领料标签
        ///</summary>
        public string ItemLabel {
            get { return GetProperty(ItemLabelProperty); }
            set { SetProperty(ItemLabelProperty, value); }
        }

        #endregion ItemLabel

        #region ProductBatch

        [Label("生产批次")]
        public static readonly CYVIVO.Domain.Property<string> ProductBatchProperty = P<PullItemReturnViewModel>.Register(e => e.ProductBatch);

        ///<summary>
        ///生产批次
        ///</summary>
        public string ProductBatch {
            get { return GetProperty(ProductBatchProperty); }
            set { SetProperty(ProductBatchProperty, value); }
        }

        #endregion ProductBatch

        #region Qty

        /// <summary>
        /// Qty and CanReturnQty are non-nullable decimals, so they can never be null; a caller
        /// cannot tell "not set" apart from a real number here.
        /// </summary>
        [Label("领料数量")]
        public static readonly CYVIVO.Domain.Property<decimal> QtyProperty = P<PullItemReturnViewModel>.Register(e => e.Qty);

        ///<summary>
        ///领料数量
        ///</summary>
        public decimal Qty {
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }

        #endregion Qty

        #region CanReturnQty

        [Label("可退数量")]
        public static readonly CYVIVO.Domain.Property<decimal> CanReturnQtyProperty = P<PullItemReturnViewModel>.Register(e => e.CanReturnQty);

        ///<summary>
        ///可退数量
        ///</summary>
        public decimal CanReturnQty {
            get { return GetProperty(CanReturnQtyProperty); }
            set { SetProperty(CanReturnQtyProperty, value); }
        }

        #endregion CanReturnQty

        #region ReturnQty

        /// <summary>
        /// ReturnQty is nullable, unlike Qty and CanReturnQty, so a row can exist before any return
        /// amount is entered; nothing in this class compares it with CanReturnQty or Qty.
        /// </summary>
        [Label("退料数量")]
        public static readonly CYVIVO.Domain.Property<decimal?> ReturnQtyProperty = P<PullItemReturnViewModel>.Register(e => e.ReturnQty);

        ///<summary>
        ///退料数量
        ///</summary>
        public decimal? ReturnQty {
            get { return GetProperty(ReturnQtyProperty); }
            set { SetProperty(ReturnQtyProperty, value); }
        }

        #endregion ReturnQty

        #region PullItemReturnType

        /// <summary>
        /// The return type is a nullable value type, so it may be left unset; the property has the
        /// same name as its type, which is why both the descriptor's generic argument and the
        /// property are written PullItemReturnType?.
        /// </summary>
        [Label("退料类型")]
        public static readonly CYVIVO.Domain.Property<PullItemReturnType?> PullItemReturnTypeProperty = P<PullItemReturnViewModel>.Register(e => e.PullItemReturnType);

        ///<summary>
        ///退料类型
        ///</summary>
        public PullItemReturnType? PullItemReturnType {
            get { return GetProperty(PullItemReturnTypeProperty); }
            set { SetProperty(PullItemReturnTypeProperty, value); }
        }

        #endregion PullItemReturnType

        #region Remark

        [Label("备注")]
        public static readonly CYVIVO.Domain.Property<string> RemarkProperty = P<PullItemReturnViewModel>.Register(e => e.Remark);

        ///<summary>
        ///备注
        ///</summary>
        public string Remark {
            get { return GetProperty(RemarkProperty); }
            set { SetProperty(RemarkProperty, value); }
        }

        #endregion Remark

        #endregion 属性

    }
}
