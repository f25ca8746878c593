/*
 * Carries the inputs labelled for label merging: an on-hand stock id and two label numbers,
 * labelled original and new. The id is a plain non-nullable double rather than a reference. Both
 * labels are independent strings read and written through the ViewModel base class's property
 * helpers.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.ViewModels
{
    [Serializable]
    [Label("标签合并")]
    [RootEntity]
    public class LabelMergeViewModel : ViewModel
    {
        public LabelMergeViewModel() { }

        /// <summary>
        /// 库存ID
        /// </summary>
        [Label("库存Id")]
        public static readonly Property<double> LotLpnOnhandIdProperty = P<LabelMergeViewModel>.Register(e => e.LotLpnOnhandId);
        public double LotLpnOnhandId
        {
            get { return GetProperty<double>(LotLpnOnhandIdProperty); }
            set { SetProperty(LotLpnOnhandIdProperty, value); }
        }

        /// <summary>
        /// 原标签
        /// </summary>
        [Label("原标签")]
        public static readonly Property<string> OldLabelNoProperty = P<LabelMergeViewModel>.Register(e => e.OldLabelNo);
        public string OldLabelNo
        {
            get { return GetProperty<string>(OldLabelNoProperty); }
            set { SetProperty(OldLabelNoProperty, value); }
        }

        /// <summary>
        /// 新标签
        /// </summary>
        [Label("新标签")]
        public static readonly Property<string> NewLabelNoProperty = P<LabelMergeViewModel>.Register(e => e.NewLabelNo);
        /// <summary>
        /// Nothing here compares it with OldLabelNo, so this class accepts equal or empty values.
        /// </summary>
        public string NewLabelNo
        {
            get { return GetProperty<string>(NewLabelNoProperty); }
            set { SetProperty(NewLabelNoProperty, value); }
        }
    }
}
