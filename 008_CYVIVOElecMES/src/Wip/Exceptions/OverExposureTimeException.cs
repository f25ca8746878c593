/*
 * Gives the exposure-time case its own catchable type over the platform exception; each
 * constructor only forwards its arguments to the base.
 */
using System;
using System.Runtime.Serialization;

namespace CYVIVO.Elec.MES.Wip.Exceptions {

	/// <summary>
	/// 超时间抛出异常接口
	/// </summary>
	/// <remarks>
	/// 用于ReelID绑定装载物物料ReelID暴露时间到期卡控
	/// </remarks>
	[Serializable]
	public class OverExposureTimeException : PlatformException {

		public OverExposureTimeException() {
		}

		public OverExposureTimeException(string message) : base(message) {
		}

		/// <summary>
		/// This constructor lets a serialized instance be rebuilt, matching the Serializable
		/// attribute.
		/// </summary>
		protected OverExposureTimeException(SerializationInfo info, StreamingContext context) : base(info, context) {
		}

		public OverExposureTimeException(string message, Exception innerException) : base(message, innerException) {
		}
	}
}
