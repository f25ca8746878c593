/*
 * Child row of a whole-pack record. Each row holds a sequence number and an optional association
 * to one security record, and exposes that record's host, handle and second-handle codes as
 * read-only view properties. The reference to the owning pack is registered as a parent reference.
 * The security link may stay empty, which is how blank and padding rows are represented.
 */
using System;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.MES.WOSecuritys;
using CYVIVO.DataTrace.Base.Common;

namespace CYVIVO.DataTrace.Business.DataTraceWholePacks
{
    /// <summary>
    /// 产品编号表明细
    /// </summary>
    [Serializable]
    [Label("产品编号表明细")]
    [ChildEntity]
    public class DataTraceWholePackDetail : DataTraceAuditBase
    {
        #region Properties

        /// <summary>
        /// 产品编号表
        /// </summary>
        [Label("产品编号表")]
        public static readonly IRefIdProperty DataTraceWholePackIdProperty = P<DataTraceWholePackDetail>.RegisterRefId<double>(e => e.DataTraceWholePackId, ReferenceType.Parent);
        /// <summary>
        /// Foreign key to the owning pack. The DataTraceWholePack navigation property resolves
        /// through it, and the table config indexes this column for per-pack lookups.
        /// </summary>
        public double DataTraceWholePackId
        {
            get { return (double)GetRefId(DataTraceWholePackIdProperty); }
            set { SetRefId(DataTraceWholePackIdProperty, value, ManagedPropertyChangedSource.PropertySetter); }
        }

        public static readonly RefEntityProperty<DataTraceWholePack> DataTraceWholePackProperty = P<DataTraceWholePackDetail>.RegisterRef<DataTraceWholePack>(e => e.DataTraceWholePack, DataTraceWholePackIdProperty);
        public DataTraceWholePack DataTraceWholePack
        {
            get { return GetRefEntity<DataTraceWholePack>(DataTraceWholePackProperty); }
            set { SetRefEntity(DataTraceWholePackProperty, value, ManagedPropertyChangedSource.PropertySetter); }
        }

        /// <summary>
        /// 序号
        /// </summary>
        [Label("序号")]
        public static readonly Property<int> IndexProperty = P<DataTraceWholePackDetail>.Register(e => e.Index);
        /// <summary>
        /// Display order within a pack. The controller numbers linked rows 1, 2, 3 and onward from
        /// the highest existing value, and leaves padding rows at 0.
        /// </summary>
        public int Index
        {
            get { return GetProperty(IndexProperty); }
            set { SetProperty(IndexProperty, value); }
        }

        /// <summary>
        /// 防伪信息
        /// </summary>
        [Label("防伪信息")]
        public static readonly IRefIdProperty WOSecurityIdProperty = P<DataTraceWholePackDetail>.RegisterRefId<double>(e => e.WOSecurityId, ReferenceType.Association);
        /// <summary>
        /// Nullable. Rows without a linked security record keep it empty, and the controller treats
        /// null or non-positive values as blank rows to refill on the next message.
        /// </summary>
        public double? WOSecurityId
        {
            get { return (double?)GetRefId(WOSecurityIdProperty); }
            set { SetRefId(WOSecurityIdProperty, value, ManagedPropertyChangedSource.PropertySetter); }
        }

        public static readonly RefEntityProperty<WOSecurity> WOSecurityProperty = P<DataTraceWholePackDetail>.RegisterRef<WOSecurity>(e => e.WOSecurity, WOSecurityIdProperty);
        public WOSecurity WOSecurity
        {
            get { return GetRefEntity<WOSecurity>(WOSecurityProperty); }
            set { SetRefEntity(WOSecurityProperty, value, ManagedPropertyChangedSource.PropertySetter); }
        }

        /// <summary>
        /// 机器编号
        /// </summary>
        [Label("机器编号")]
        public static readonly Property<string> HostCodeStrProperty = P<DataTraceWholePackDetail>.RegisterView<string>(e => e.HostCodeStr, p => p.WOSecurity.HostCodeStr);
        /// <summary>
        /// Read-only view of the linked WOSecurity.HostCodeStr. With no setter, it changes only
        /// through the security record or by relinking the row.
        /// </summary>
        public string HostCodeStr
        {
            get { return GetProperty(HostCodeStrProperty); }
        }

        /// <summary>
        /// 手柄号
        /// </summary>
        [Label("手柄号")]
        public static readonly Property<string> HandleCodeStrProperty = P<DataTraceWholePackDetail>.RegisterView<string>(e => e.HandleCodeStr, p => p.WOSecurity.HandleCodeStr);
        /// <summary>
        /// Read-only view of the linked WOSecurity.HandleCodeStr. It has no value when the row has
        /// no link.
        /// </summary>
        public string HandleCodeStr
        {
            get { return GetProperty(HandleCodeStrProperty); }
        }

        /// <summary>
        /// 双手柄号
        /// </summary>
        [Label("双手柄号")]
        public static readonly Property<string> HandleCodeStrBProperty = P<DataTraceWholePackDetail>.RegisterView<string>(e => e.HandleCodeStrB, p => p.WOSecurity.HandleCodeStrB);
        /// <summary>
        /// Read-only view of the linked WOSecurity.HandleCodeStrB. It has no value when the row has
        /// no link.
        /// </summary>
        public string HandleCodeStrB
        {
            get { return GetProperty(HandleCodeStrBProperty); }
        }

        #endregion
    }
}
