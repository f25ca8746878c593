/*
 * A serial number fed into an in-warehouse process, mapped as a child entity that extends
 * ProcessBaseSn. It links through a Normal reference to the InputDetail it belongs to. It exposes
 * that detail's ProcessLot as a read-only view, so the lot shown on a serial follows whatever its
 * input detail holds.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.INV.Process
{
    /// <summary>
    /// Serializable child entity. The label is its display name.
    /// </summary>
    [Serializable]
    [CYVIVO.ChildEntityAttribute]
    [Label("投入序列号")]
    public class InputSn : ProcessBaseSn
    {
        #region ctor

        public InputSn()
        {
        }
        #endregion

        #region 属性

        #region InputDetailId

        /// <summary>
        /// 加工明细ID
        /// </summary>
        [Label("加工明细")]
        public static readonly IRefIdProperty InputDetailIdProperty =
            P<InputSn>.RegisterRefId(e => e.InputDetailId, ReferenceType.Normal);

        /// <summary>
        /// 加工明细ID
        /// </summary>
        public double InputDetailId
        {
            // The untyped id from GetRefId is cast to double, matching the id type used by
            // InputDetail.
            get { return (double)GetRefId(InputDetailIdProperty); }
            set { SetRefId(InputDetailIdProperty, value); }
        }

        #endregion

        #region InputDetail

        /// <summary>
        /// 加工明细
        /// </summary>
        public static readonly RefEntityProperty<InputDetail> InputDetailProperty =
            P<InputSn>.RegisterRef(e => e.InputDetail, InputDetailIdProperty);

        /// <summary>
        /// 加工明细
        /// </summary>
        public InputDetail InputDetail
        {
            // Resolves the owning input detail by InputDetailId. Setting it updates that id.
            get { return GetRefEntity(InputDetailProperty); }
            set { SetRefEntity(InputDetailProperty, value); }
        }

        #endregion

        #region ProcessLot

        /// <summary>
        /// 加工批次
        /// </summary>
        [Label("加工批次")]
        public static readonly Property<int?> ProcessLotProperty =
            P<InputSn>.RegisterView(e => e.ProcessLot, p => p.InputDetail.ProcessLot);

        /// <summary>
        /// 加工批次
        /// </summary>
        public int? ProcessLot
        {
            // View of InputDetail.ProcessLot, a member InputDetail inherits from
            // ProcessBaseDetail. It is nullable, and it has no setter here.
            get { return GetProperty(ProcessLotProperty); }
        }

        #endregion
        #endregion
    }
}
