/*
 * A label-printing view model built on PrintLabelViewModelBase that refers to one ASN detail. It
 * stores the detail's id as a reference id, and exposes the AsnDetail entity through a descriptor
 * registered over that same id property.
 */
using System;

namespace CYVIVO.WMS.Receipt.Labels.ViewModels
{
    /// <summary>
    /// [有ASN生成]
    /// <para>本类型代码由生成工具自动生成。</para>
    /// </summary>
    [CYVIVO.ObjectModel.LabelAttribute("有ASN生成")]
    [CYVIVO.RootEntityAttribute]
    [System.Serializable]
    public class IsAsnGenerationViewModel : CYVIVO.WMS.Common.PrintLabelViewModelBase
    {
        /// <summary>
        /// 构造函数。
        /// </summary>
        public IsAsnGenerationViewModel()
        {
        }

        /// <summary>
        /// AsnDetailId
        /// <para>表格视图模型中对应的属性名：AsnDetailId。</para>
        /// </summary>
        public double AsnDetailId
        {
            // GetRefId's result is cast to a non-nullable double, unlike the nullable ids in the
            // criteria class, so this id is read as always present.
            get { return (double)GetRefId(AsnDetailIdProperty); }
            set { SetRefId(AsnDetailIdProperty, value); }
        }

        /// <summary>
        /// ASN明细 依赖属性定义。
        /// </summary>
        [CYVIVO.ObjectModel.LabelAttribute("ASN明细")]
        public static readonly CYVIVO.Domain.IRefIdProperty AsnDetailIdProperty = CYVIVO.Domain.P<IsAsnGenerationViewModel>.RegisterRefId(e => e.AsnDetailId);

        /// <summary>
        /// [数据]ASN明细
        /// <para>表格视图模型中对应的属性名：AsnDetail。</para>
        /// </summary>
        public AsnDetail AsnDetail
        {
            // AsnDetailProperty is registered with RegisterRef against AsnDetailIdProperty, which
            // ties this entity to the AsnDetailId value above.
            get { return GetRefEntity(AsnDetailProperty); }
            set { SetRefEntity(AsnDetailProperty, value); }
        }

        /// <summary>
        /// ASN明细 依赖属性定义。
        /// </summary>
        public static readonly CYVIVO.Domain.RefEntityProperty<AsnDetail> AsnDetailProperty = CYVIVO.Domain.P<IsAsnGenerationViewModel>.RegisterRef(e => e.AsnDetail, AsnDetailIdProperty);
    }
}
