/*
 * Lists grass volume types. The first six members run from 0 to 5, aliases reuse some of those
 * values, and the remaining members are fixed from 6 to 37. Category("Normal") marks four of the
 * first six, leaving out the two sample types.
 */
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
		/// SampYC is 4 and, like SampY, has no Category.
		/// </summary>
		[Label("样品裁剪(YC)")]
		SampYC,
		/// <summary>
		/// 玩偶草
		/// </summary>
		[Category("Normal"), Label("玩偶草")]
		DollGrass,
		/// <summary>同 BigGood</summary>
		大货 = BigGood,
		/// <summary>同 SupermarketGrass</summary>
		SuperGrass = SupermarketGrass,
        // 调用方使用的值
        Abnormal = 6,
        Bulk = 7,
        BulkRoll = 8,
        Durable = 9,
        Edge = 10,
        Express = 11,
        General = 12,
        GroupCase = 13,
        LeftWound = 14,
        Market = 15,
        Mosaic = 16,
        /// <summary>
        /// NORMAL (17) and Normal (19) differ only by case, so text matching must stay
        /// case-sensitive to tell them apart.
        /// </summary>
        NORMAL = 17,
        New = 18,
        Normal = 19,
        NotRoll = 20,
        /// <summary>
        /// Equals PatternGrass (2), and no member takes 21.
        /// </summary>
        Pattern = PatternGrass,
        QB = 22,
        QuikePrototype = 23,
        ReWorkSt = 24,
        ReWorkTeeth = 25,
        Recycle = 26,
        Repair = 27,
        Return = 28,
        RightWound = 29,
        Roll = 30,
        SPR = 31,
        SampleOrder = 32,
        SingleVolume = 33,
        Standard = 34,
        /// <summary>
        /// A third name for 1 besides SupermarketGrass and SuperGrass, so converting 1 to text may
        /// return any of them.
        /// </summary>
        SuperMarket = SupermarketGrass,
        [Label("建筑垃圾再生使用")]
        建筑垃圾再生使用 = 36,
        [Label("抹灰_草地")]
        抹灰_草地 = 37,
    }
}
