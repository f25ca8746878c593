/*
 * Abstract base for every downloaded staging row. It derives from Entity<string>, so each row's
 * own identity is a string, and it adds five managed properties that every subclass inherits. Each
 * property pairs a static Property<T> descriptor with an instance accessor. The descriptor is
 * registered against DownloadBaseEntity through P<DownloadBaseEntity>.Register, using a lambda
 * that names the CLR property. The accessor has no backing field and reads and writes only through
 * GetProperty and SetProperty with that descriptor.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ERPInterface.Common.Enums;
using CYVIVO.ObjectModel;

namespace CYVIVO.ERPInterface.Common.InfDataEntitys.Download
{
    /// <summary>
    /// 下载中间表的基类：从ERP（或门户）下载的一行数据，主键为字符串，记录来源主键、删除标记、
    /// 来源的最后修改时间与本系统的处理状态。
    /// </summary>
    [Serializable]
    public abstract class DownloadBaseEntity : Entity<string>
    {
        /// <summary>
        /// ERP主键
        /// </summary>
        [Label("ERP主键")]
        public static readonly Property<string> ErpKeyProperty = P<DownloadBaseEntity>.Register(e => e.ErpKey);

        /// <summary>
        /// ERP主键
        /// </summary>
        public string ErpKey
        {
            // ErpKey is separate from the entity's own string identity, and nothing here keeps the
            // two equal.
            get { return GetProperty(ErpKeyProperty); }
            set { SetProperty(ErpKeyProperty, value); }
        }

        /// <summary>
        /// 是否删除
        /// </summary>
        [Label("是否删除")]
        public static readonly Property<bool> IsDeleteProperty = P<DownloadBaseEntity>.Register(e => e.IsDelete);

        /// <summary>
        /// 是否删除（来源中已删除）
        /// </summary>
        public bool IsDelete
        {
            // Typed as a plain bool, so a row cannot tell "unknown" apart from "not deleted".
            get { return GetProperty(IsDeleteProperty); }
            set { SetProperty(IsDeleteProperty, value); }
        }

        /// <summary>
        /// 最后修改时间
        /// </summary>
        [Label("最后修改时间")]
        public static readonly Property<DateTime?> LastUpdateDateProperty = P<DownloadBaseEntity>.Register(e => e.LastUpdateDate);

        /// <summary>
        /// 最后修改时间（来源数据的修改时间或下载时间）
        /// </summary>
        public DateTime? LastUpdateDate
        {
            // Nullable, so null means no time was recorded. Nothing in this class fills it in.
            get { return GetProperty(LastUpdateDateProperty); }
            set { SetProperty(LastUpdateDateProperty, value); }
        }

        /// <summary>
        /// 处理状态
        /// </summary>
        [Label("处理状态")]
        public static readonly Property<ProcessState> StateProperty = P<DownloadBaseEntity>.Register(e => e.State);

        /// <summary>
        /// 处理状态（下载后由本系统处理时更新）
        /// </summary>
        public ProcessState State
        {
            // Typed as the ProcessState enum, so only that enum's values can be assigned here.
            get { return GetProperty(StateProperty); }
            set { SetProperty(StateProperty, value); }
        }

        /// <summary>
        /// 是否手动下载
        /// </summary>
        [Label("是否手动下载")]
        public static readonly Property<bool> IsManualProperty = P<DownloadBaseEntity>.Register(e => e.IsManual);

        /// <summary>
        /// 是否手动下载（手动按单号下载时为 true）
        /// </summary>
        public bool IsManual
        {
            // A plain bool like IsDelete. Only the caller sets it, and it does not change how the
            // other fields are stored.
            get { return GetProperty(IsManualProperty); }
            set { SetProperty(IsManualProperty, value); }
        }
    }
}
