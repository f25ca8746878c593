/*
 * Adds three values that tally after receipt records on an AsnDisk record: a nullable receive
 * time, a flag to send to MES by default, and the operator's staff number. Each is a managed
 * property read and written through its static registration.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Receipt
{
    /// <summary>
    /// 码盘理货（收货后）记在码盘上的：收货时间、是否默认送MES、操作员工号
    /// </summary>
    public partial class AsnDisk
    {
        [Label("收货时间")]
        public static readonly Property<DateTime?> ReceiveTimeProperty = P<AsnDisk>.Register(e => e.ReceiveTime);
        /// <summary>收货时间</summary>
        public DateTime? ReceiveTime
        {
            get { return this.GetProperty(ReceiveTimeProperty); }
            set { this.SetProperty(ReceiveTimeProperty, value); }
        }

        /// <summary>
        /// A non-nullable bool, unlike ReceiveTime, so the flag has no unset state. The operator
        /// number below is a free string with no format check in this class.
        /// </summary>
        [Label("收货默认送MES")]
        public static readonly Property<bool> AsnCollectDefaultToMesProperty = P<AsnDisk>.Register(e => e.AsnCollectDefaultToMes);
        /// <summary>收货默认送MES（合格且特采接收的明细改为送MES）</summary>
        public bool AsnCollectDefaultToMes
        {
            get { return this.GetProperty(AsnCollectDefaultToMesProperty); }
            set { this.SetProperty(AsnCollectDefaultToMesProperty, value); }
        }

        [Label("操作员")]
        public static readonly Property<string> OperatorNoProperty = P<AsnDisk>.Register(e => e.OperatorNo);
        /// <summary>码盘操作员工号</summary>
        public string OperatorNo
        {
            get { return this.GetProperty(OperatorNoProperty); }
            set { this.SetProperty(OperatorNoProperty, value); }
        }
    }
}
