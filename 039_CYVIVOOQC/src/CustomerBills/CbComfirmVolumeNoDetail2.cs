/*
 * Holds a second kind of barcode row, used as the element of CbComfirmVolumeNo.DetailList2, with
 * an item code, a barcode, a line number and one name text. Each value is stored under a
 * definition registered with P<CbComfirmVolumeNoDetail2>. It is marked as a root entity and has no
 * parent reference or quantity, unlike CbComfirmVolumeNoDetail.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Items;
using CYVIVO.ManagedProperty;
namespace CYVIVO.OQC.CustomerBills
{
    /// <summary>
    /// 客户验货确认卷号明细
    /// </summary>
    [Serializable, RootEntity]
    [Label("客户验货确认卷号明细")]
    public class CbComfirmVolumeNoDetail2 : ViewModel
    {
        #region Properties

        /// <summary>
        /// <see cref="ItemCode"/> 属性定义。
        /// </summary>
        [Label("物料编码")]
        public static readonly CYVIVO.Domain.Property<string> ItemCodeProperty = P<CbComfirmVolumeNoDetail2>.Register(e => e.ItemCode);
        /// <summary>
        /// 获取或设置 物料编码。
        /// </summary>
        public string ItemCode
        {
            // ItemCode and Sn are plain strings with no Item reference, so a row carries only the
            // text it is given.
            get { return GetProperty(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }

        /// <summary>
        /// <see cref="Sn"/> 属性定义。
        /// </summary>
        [Label("条码")]
        public static readonly CYVIVO.Domain.Property<string> SnProperty = P<CbComfirmVolumeNoDetail2>.Register(e => e.Sn);
        /// <summary>
        /// 获取或设置 条码。
        /// </summary>
        public string Sn
        {
            get { return GetProperty(SnProperty); }
            set { SetProperty(SnProperty, value); }
        }

        /// <summary>
        /// <see cref="LineNo"/> 属性定义。
        /// </summary>
        [Label("行号")]
        public static readonly CYVIVO.Domain.Property<int> LineNoProperty = P<CbComfirmVolumeNoDetail2>.Register(e => e.LineNo);
        /// <summary>
        /// 获取或设置 行号。
        /// </summary>
        public int LineNo
        {
            get { return GetProperty(LineNoProperty); }
            set { SetProperty(LineNoProperty, value); }
        }

        /// <summary>
        /// <see cref="ItemSpecificationModel"/> 属性定义。
        /// </summary>
        [Label("产品名称")]
        public static readonly CYVIVO.Domain.Property<string> ItemSpecificationModelProperty = P<CbComfirmVolumeNoDetail2>.Register(e => e.ItemSpecificationModel);
        /// <summary>
        /// 获取或设置 产品名称。
        /// </summary>
        public string ItemSpecificationModel
        {
            // Here the label reads product name, while CbComfirmVolumeNoDetail labels its property
            // of the same name as specification and model, so captions differ between the two row
            // types.
            get { return GetProperty(ItemSpecificationModelProperty); }
            set { SetProperty(ItemSpecificationModelProperty, value); }
        }

        #endregion

    }
}
