using CYVIVO.Event.Remoting;
using System;

namespace CYVIVO.SPC.Common
{
    /// <summary>
    /// 线上队列数据
    /// </summary>
    [Serializable]
    [TTLMessage(1800 * 1000)]//默认TTL:30min
    public class SpcQueueData
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SpcQueueData"/> class.
        /// </summary>
        protected SpcQueueData()
        {
        }
    }

    /// <summary>
    /// 计量数据
    /// </summary>
    [Serializable]
    [TTLMessage(1800 * 1000)]//默认TTL:30min
    public class SpcQueueDataContinuous : SpcQueueData
    {
        /// <summary>
        /// Gets or sets the checked time.
        /// </summary>
        /// <value>The checked time.</value>
        public DateTime CheckedTime { get; set; }
        /// <summary>
        /// Gets or sets the no.
        /// </summary>
        /// <value>The no.</value>
        public string No { get; set; }
        /// <summary>
        /// Gets or sets the supplier code.
        /// </summary>
        /// <value>The supplier code.</value>
        public string SupplierCode { get; set; }
        /// <summary>
        /// Gets or sets the name of the item.
        /// </summary>
        /// <value>The name of the item.</value>
        public string ItemName { get; set; }
        /// <summary>
        /// Gets or sets the item code.
        /// </summary>
        /// <value>The item code.</value>
        public string ItemCode { get; set; }
        /// <summary>
        /// Gets or sets the user code.
        /// </summary>
        /// <value>The user code.</value>
        public string UserCode { get; set; }
        /// <summary>
        /// Gets or sets the value of the check.
        /// </summary>
        /// <value>The value of the check.</value>
        public double CheckValue { get; set; }
    }

    /// <summary>
    /// 计数值数据
    /// </summary>
    [Serializable]
    [TTLMessage(1800 * 1000)]//默认TTL:30min
    public class SpcQueueDataCount : SpcQueueData
    {
        /// <summary>
        /// Gets or sets the checked time.
        /// </summary>
        /// <value>The checked time.</value>
        public DateTime CheckedTime { get; set; }
        /// <summary>
        /// Gets or sets the no.
        /// </summary>
        /// <value>The no.</value>
        public string No { get; set; }
        /// <summary>
        /// Gets or sets the supplier code.
        /// </summary>
        /// <value>The supplier code.</value>
        public string SupplierCode { get; set; }
        /// <summary>
        /// Gets or sets the name of the item.
        /// </summary>
        /// <value>The name of the item.</value>
        public string ItemName { get; set; }
        /// <summary>
        /// Gets or sets the item code.
        /// </summary>
        /// <value>The item code.</value>
        public string ItemCode { get; set; }
        /// <summary>
        /// Gets or sets the user code.
        /// </summary>
        /// <value>The user code.</value>
        public string UserCode { get; set; }
        /// <summary>
        /// Gets or sets the Fault Quantity.
        /// </summary>
        /// <value>The fault Quantity.</value>
        public object FaultQty { get; set; }
        /// <summary>
        /// Gets or sets the ng qty.
        /// </summary>
        /// <value>
        /// The ng qty.
        /// </value>
        public object NgQty { get; set; }
        /// <summary>
        /// Gets or sets the sample qty.
        /// </summary>
        /// <value>
        /// The sample qty.
        /// </value>
        public object SampleQty { get; set; }
    }

    /// <summary>
    /// 规格值
    /// </summary>
    [Serializable]
    public class SpcStandardValue
    {
        /// <summary>
        /// Gets or sets the maximum.
        /// </summary>
        /// <value>The maximum.</value>
        public double? Max { get; set; }

        /// <summary>
        /// Gets or sets the minimum.
        /// </summary>
        /// <value>The minimum.</value>
        public double? Min { get; set; }

        /// <summary>
        /// Gets or sets the target.
        /// </summary>
        /// <value>The target.</value>
        public double? Target { get; set; }
    }
}
