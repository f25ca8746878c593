using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.Core.Enums;

namespace CYVIVO.Items.Items.Enums
{
	/// <summary>
	/// 草类 类型
	/// </summary>
	public enum GrassVolumeType
	{
		/// <summary>
		/// 大货
		/// </summary>
		[Category("Normal"), Label("大货")]
		BigGood,
		/// <summary>
		/// 超市草
		/// </summary>
		[Category("Normal"), Label("超市草")]
		SupermarketGrass,
		/// <summary>
		/// 图案草
		/// </summary>
		[Category("Normal"), Label("图案草")]
		PatternGrass,
		/// <summary>
		/// 样品
		/// </summary>
		[Label("样品(Y)")]
		SampY,
		/// <summary>
		/// SampY and SampYC carry no Normal category, so any filter on category "Normal" leaves out
		/// both sample types.
		/// </summary>
		[Label("样品裁剪(YC)")]
		SampYC,
		/// <summary>
		/// 玩偶草
		/// </summary>
		[Category("Normal"), Label("玩偶草")]
		DollGrass
	}
}
