/*
 * A child entity that records one serial number counted under a stock count. It holds the confirm
 * quantity and serial state of the first count and of the recount, an abnormality note and the
 * final quantity adopted. Every value goes through a registered property and GetProperty or
 * SetProperty, with no backing field. The entity refers to both the count header and the detail
 * line by id, and shows the detail's line number as a read-only view property.
 */
using System;
using System.Linq.Expressions;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.WMS.Common;
using CYVIVO.Resources;
using CYVIVO.Rbac;

namespace CYVIVO.WMS.INV.Count
{
    /// <summary>
    /// 序列号
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("库存盘点序列号")]
    [DisplayMember(nameof(Id))]
    public class StockCountSn : BaseSn
    {
        #region PropertyDefine

        /// <summary>
        /// 确认数量
        /// </summary>
        [Label("确认数量")]
        public static readonly Property<decimal?> ConfirmQtyProperty = P<StockCountSn>.Register(e => e.ConfirmQty);
        /// <summary>
        /// 确认数量
        /// </summary>
        public decimal? ConfirmQty
        {
            // Nullable, so a quantity that was never entered stays null instead of reading as 0.
            get { return GetProperty(ConfirmQtyProperty); }
            set { SetProperty(ConfirmQtyProperty, value); }
        }

        /// <summary>
        /// 序列号状态
        /// </summary>
        [Label("序列号状态")]
        public static readonly Domain.Property<CYVIVO.WMS.Common.SNState?> SnStateProperty = P<StockCountSn>.Register(e => e.SnState);
        /// <summary>
        /// 序列号状态
        /// </summary>
        public CYVIVO.WMS.Common.SNState? SnState
        {
            // Holds the serial state from the first count; SecondCountSnState keeps the recount's
            // state separately.
            get { return GetProperty(SnStateProperty); }
            set { SetProperty(SnStateProperty, value); }
        }

        /// <summary>
        /// 复盘确认数量
        /// </summary>
        [Label("复盘确认数量")]
        public static readonly Property<decimal?> SecondCountConfirmQtyProperty = P<StockCountSn>.Register(e => e.SecondCountConfirmQty);
        /// <summary>
        /// 复盘确认数量
        /// </summary>
        public decimal? SecondCountConfirmQty
        {
            // The recount's confirm quantity, kept apart from ConfirmQty so both results remain
            // available.
            get { return GetProperty(SecondCountConfirmQtyProperty); }
            set { SetProperty(SecondCountConfirmQtyProperty, value); }
        }

        /// <summary>
        /// 复盘序列号状态
        /// </summary>
        [Label("复盘序列号状态")]
        public static readonly Domain.Property<CYVIVO.WMS.Common.SNState?> SecondCountSnStateProperty = P<StockCountSn>.Register(e => e.SecondCountSnState);
        /// <summary>
        /// 复盘序列号状态
        /// </summary>
        public CYVIVO.WMS.Common.SNState? SecondCountSnState
        {
            get { return GetProperty(SecondCountSnStateProperty); }
            set { SetProperty(SecondCountSnStateProperty, value); }
        }

        /// <summary>
        /// 异常情况
        /// </summary>
        [Label("异常情况")]
        public static readonly Property<string> AbnormalityProperty = P<StockCountSn>.Register(e => e.Abnormality);
        /// <summary>
        /// 异常情况
        /// </summary>
        public string Abnormality
        {
            // Free text describing an abnormality found for this serial.
            get { return GetProperty(AbnormalityProperty); }
            set { SetProperty(AbnormalityProperty, value); }
        }

        /// <summary>
        /// 最终采用数量
        /// </summary>
        [Label("最终采用数量")]
        public static readonly Property<decimal?> FinalQtyProperty = P<StockCountSn>.Register(e => e.FinalQty);
        /// <summary>
        /// 最终采用数量
        /// </summary>
        public decimal? FinalQty
        {
            // The quantity finally adopted for this serial; nullable like the count quantities.
            get { return GetProperty(FinalQtyProperty); }
            set { SetProperty(FinalQtyProperty, value); }
        }
        #endregion

        #region Ref

        /// <summary>
        /// The header reference is registered as ReferenceType.Strong, while the detail reference
        /// at StockCountDetailIdProperty uses the default kind.
        /// </summary>
        public static readonly IRefIdProperty StockCountIdProperty = P<StockCountSn>.RegisterRefId(e => e.StockCountId, ReferenceType.Strong);
        /// <summary>
        /// 库存盘点ID
        /// </summary>
        public double StockCountId
        {
            get { return GetRefId(StockCountIdProperty); }
            set { SetRefId(StockCountIdProperty, value); }
        }

        /// <summary>
        /// 库存盘点单头
        /// </summary>
        public static readonly RefEntityProperty<StockCount> StockCountProperty = P<StockCountSn>.RegisterRef(e => e.StockCount, StockCountIdProperty);
        /// <summary>
        /// 库存盘点单头
        /// </summary>
        public StockCount StockCount
        {
            // Resolved through StockCountProperty, which is registered on StockCountIdProperty.
            get { return GetRefEntity(StockCountProperty); }
            set { SetRefEntity(StockCountProperty, value); }
        }

        public static readonly IRefIdProperty StockCountDetailIdProperty = P<StockCountSn>.RegisterRefId(e => e.StockCountDetailId);

        /// <summary>
        /// 库存盘点明细ID
        /// </summary>
        public double StockCountDetailId
        {
            get { return GetRefId(StockCountDetailIdProperty); }
            set { SetRefId(StockCountDetailIdProperty, value); }
        }

        /// <summary>
        /// Registered on StockCountDetailIdProperty, the id from which StockCountDetail is
        /// resolved.
        /// </summary>
        public static readonly RefEntityProperty<StockCountDetail> StockCountDetailProperty = P<StockCountSn>.RegisterRef(e => e.StockCountDetail, StockCountDetailIdProperty);

        /// <summary>
        /// 库存盘点明细
        /// </summary>
        public StockCountDetail StockCountDetail
        {
            get { return GetRefEntity(StockCountDetailProperty); }
            set { SetRefEntity(StockCountDetailProperty, value); }
        }

        /// <summary>
        /// RegisterView takes this value from the referenced detail's LineNo, so it follows the
        /// detail and has no setter.
        /// </summary>
        [Label("行号")]
        public static readonly Property<string> StockCountDetailLineNoProperty = P<StockCountSn>.RegisterView(e => e.StockCountDetailLineNo, p => p.StockCountDetail.LineNo);
        /// <summary>
        /// 行号
        /// </summary>
        public string StockCountDetailLineNo
        {
            get { return GetProperty(StockCountDetailLineNoProperty); }
        }
        #endregion
    }
}
