/*
 * Holds one row of the mark-collection detail list: a scanned serial number and its linked serial,
 * each stored as a registered managed property behind a plain getter and setter.
 */
using System;

namespace CYVIVO.Wpf.MES.TaskManagement.Reports
{
    /// <summary>
    /// 刻标采集明细：一行扫描的序列号与其关联序列号（MarkSnViewModel 的明细列表）
    /// </summary>
    [Serializable]
    [CYVIVO.RootEntity]
    [CYVIVO.ObjectModel.Label("刻标采集明细")]
    public class MarkSnDetailViewModel : CYVIVO.Domain.ViewModel
    {
        /// <summary>
        /// 序号
        /// </summary>
        [CYVIVO.ObjectModel.Label("序号")]
        public static readonly CYVIVO.Domain.Property<int> IndexProperty = CYVIVO.Domain.P<MarkSnDetailViewModel>.Register(e => e.Index);
        /// <summary>
        /// Position of this row in the collected list.
        /// </summary>
        public int Index
        {
            get { return GetProperty(IndexProperty); }
            set { SetProperty(IndexProperty, value); }
        }

        /// <summary>
        /// 序列号
        /// </summary>
        [CYVIVO.ObjectModel.Label("序列号")]
        public static readonly CYVIVO.Domain.Property<string> SnProperty = CYVIVO.Domain.P<MarkSnDetailViewModel>.Register(e => e.Sn);
        /// <summary>
        /// The scanned serial number for this row.
        /// </summary>
        public string Sn
        {
            get { return GetProperty(SnProperty); }
            set { SetProperty(SnProperty, value); }
        }

        /// <summary>
        /// 关联序列号
        /// </summary>
        [CYVIVO.ObjectModel.Label("关联序列号")]
        public static readonly CYVIVO.Domain.Property<string> LinkSn1Property = CYVIVO.Domain.P<MarkSnDetailViewModel>.Register(e => e.LinkSn1);
        /// <summary>
        /// Stored under LinkSn1Property. Its label is the same linked-serial caption that
        /// InspectionSnViewModel uses for LinkSn.
        /// </summary>
        public string LinkSn1
        {
            get { return GetProperty(LinkSn1Property); }
            set { SetProperty(LinkSn1Property, value); }
        }
    }
}
