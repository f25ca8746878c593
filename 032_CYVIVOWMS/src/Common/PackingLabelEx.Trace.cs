/*
 * Adds two registered properties to the packing label: a trace state and a lot LPN onhand id. It
 * also defines the trace state enum, which has two values.
 */
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Common
{
    /// <summary>
    /// 包装标签的追踪状态与所在库存：物料代码转换出库时旧标签标为不再追踪
    /// </summary>
    public partial class PackingLabelEx
    {
        /// <summary>
        /// The property is nullable, so a label with no stored state reads as null rather than as
        /// TRACE, even though TRACE is 0.
        /// </summary>
        [Label("追踪状态")]
        public static readonly Property<PacingLabelTS?> TraceStateProperty = P<PackingLabelEx>.Register(e => e.TraceState);
        /// <summary>追踪状态</summary>
        public PacingLabelTS? TraceState
        {
            get { return GetProperty(TraceStateProperty); }
            set { SetProperty(TraceStateProperty, value); }
        }

        [Label("批次LPN库存Id")]
        public static readonly Property<double?> LotLpnOnhandIdProperty = P<PackingLabelEx>.Register(e => e.LotLpnOnhandId);
        /// <summary>标签记下的批次LPN库存Id</summary>
        public double? LotLpnOnhandId
        {
            get { return GetProperty(LotLpnOnhandIdProperty); }
            set { SetProperty(LotLpnOnhandIdProperty, value); }
        }
    }

    /// <summary>
    /// 包装标签的追踪状态
    /// </summary>
    public enum PacingLabelTS
    {
        [Label("追踪")]
        TRACE = 0,
        [Label("不追踪")]
        UNTRACE = 1,
    }
}
