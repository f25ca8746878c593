using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Shipment.Packings
{
	/// <summary>
	/// 来源类型
	/// </summary>
	public enum SourceType
	{
        /// <summary>
		/// 移动端自建
		/// </summary>
		[Label("移动端自建")]
        APP = 0,
        /// <summary>
		/// PC端自建
		/// </summary>
		[Label("PC端自建")]
        Internal = 1
    }
}
