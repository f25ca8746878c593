/*
 * Carries the values for editing the quantities of one grass silk exception bill. BillId and No
 * identify the bill, and Qty and ScrappedQty hold the exception and scrapped amounts, each stored
 * through a registered property descriptor.
 */
using System;
using CYVIVO;
using CYVIVO.EventMessages;
using CYVIVO.Services;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.CSM;
using CYVIVO.Common;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.Resources.WipResources;
using CYVIVO.MES.WorkOrders;
using CYVIVO.QMS.Common;
namespace CYVIVO.QMS.QualityExceptions.GrassSilks.ViewModels
{
    [Serializable]
    [RootEntity]
    [Label("质量异常清单-草丝，修改数量 ViewModel")]
    public partial class EditGrassSilkQtyViewModel : ViewModel
    {
        #region 属性

        #region BillId
        /// <summary>
        /// 单据Id
        /// </summary>
        [Label("单据Id")]
        public static readonly Property<double> BillIdProperty = P<EditGrassSilkQtyViewModel>.Register(e => e.BillId);

        /// <summary>
        /// 单据Id
        /// </summary>
        public double BillId
        {
            // BillId is a non-nullable double, unlike the two quantities, so it always holds a
            // number.
            get { return this.GetProperty(BillIdProperty); }
            set { this.SetProperty(BillIdProperty, value); }
        }
        #endregion BillId

        #region 检验单号
        [Label("检验单号")]
        public static readonly Property<string> NoProperty = P<EditGrassSilkQtyViewModel>.Register(e => e.No);

        public string No
        {
            // The inspection bill number is kept as a string alongside the numeric id.
            get { return this.GetProperty(NoProperty); }
            set { this.SetProperty(NoProperty, value); }
        }
        #endregion 检验单号

        #region Qty
        /// <summary>
        /// 异常数量
        /// </summary>
        [Label("异常数量")]
        public static readonly Property<decimal?> QtyProperty = P<EditGrassSilkQtyViewModel>.Register(e => e.Qty);
        /// <summary>
        /// 异常数量
        /// </summary>
        public decimal? Qty
        {
            // Using decimal? lets an unfilled quantity stay null, which is distinct from an
            // entered 0.
            get { return this.GetProperty(QtyProperty); }
            set { this.SetProperty(QtyProperty, value); }
        }
        #endregion Qty

        #region ScrappedQty
        /// <summary>
        /// 报废数量
        /// </summary>
        [Label("报废数量")]
        public static readonly Property<decimal?> ScrappedQtyProperty = P<EditGrassSilkQtyViewModel>.Register(e => e.ScrappedQty);
        /// <summary>
        /// 报废数量
        /// </summary>
        public decimal? ScrappedQty
        {
            // The scrapped quantity is nullable in the same way and is stored independently of
            // Qty.
            get { return this.GetProperty(ScrappedQtyProperty); }
            set { this.SetProperty(ScrappedQtyProperty, value); }
        }
        #endregion ScrappedQty

        #endregion
    }
}
