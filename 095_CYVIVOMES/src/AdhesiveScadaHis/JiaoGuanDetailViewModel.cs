/*
 * Describes one detail row of the adhesive application report: roll areas, application date with
 * start and end, total adhesive weight and JiaoEff. Unlike JiaoGuanViewModel, it carries no
 * ConditionQueryType attribute. Times are strings, while areas, weights and JiaoEff are decimals,
 * so only the decimal values support arithmetic directly.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Services;

namespace CYVIVO.MES.AdhesiveScadaHis
{
	/// <summary>
	/// 查询背胶上胶量报表明细对象的视图模型
	/// </summary>
	[Serializable]
	[RootEntity]
	[Label("背胶上胶量报表明细")]
	public class JiaoGuanDetailViewModel : ViewModel
	{
		#region 属性

		/// <summary>
		/// 上料时间
		/// </summary>
		[Label("上料时间")]
		public static readonly Property<string> UpTimeProperty =
		  P<JiaoGuanDetailViewModel>.Register(e => e.UpTime);

		/// <summary>
		/// 单卷面积
		/// </summary>
		[Label("单卷面积")]
		public static readonly Property<decimal> SingleRollAreaProperty =
		  P<JiaoGuanDetailViewModel>.Register(e => e.SingleRollArea);

		/// <summary>
		/// 总面积
		/// </summary>
		[Label("总面积")]
		public static readonly Property<decimal> AllAreaProperty =
		  P<JiaoGuanDetailViewModel>.Register(e => e.AllArea);

		/// <summary>
		/// 上胶日期
		/// </summary>
		[Label("上胶日期")]
		public static readonly Property<string> UpJiaoDDProperty =
		  P<JiaoGuanDetailViewModel>.Register(e => e.UpJiaoDD);

		/// <summary>
		/// 上胶开始
		/// </summary>
		[Label("上胶开始")]
		public static readonly Property<string> UpJiaoStartProperty =
		  P<JiaoGuanDetailViewModel>.Register(e => e.UpJiaoStart);

		/// <summary>
		/// 上胶结束
		/// </summary>
		[Label("上胶结束")]
		public static readonly Property<string> UpJiaoEndProperty =
		  P<JiaoGuanDetailViewModel>.Register(e => e.UpJiaoEnd);

		/// <summary>
		/// 上胶总重量
		/// </summary>
		[Label("上胶总重量")]
		public static readonly Property<decimal> AllJiaoWeightProperty =
		  P<JiaoGuanDetailViewModel>.Register(e => e.AllJiaoWeight);

		/// <summary>
		/// 胶耗
		/// </summary>
		[Label("胶耗")]
		public static readonly Property<decimal> JiaoEffProperty =
		  P<JiaoGuanDetailViewModel>.Register(e => e.JiaoEff);
		#endregion

		#region 公共属性

		/// <summary>
		/// 上料时间
		/// </summary>
		public string UpTime
		{
			get { return GetProperty(UpTimeProperty); }
			set { SetProperty(UpTimeProperty, value); }
		}

		/// <summary>
		/// 单卷面积
		/// </summary>
		public decimal SingleRollArea
		{
			// decimal is non-nullable, so these properties cannot express a missing value; zero is
			// the closest a row can hold.
			get { return GetProperty(SingleRollAreaProperty); }
			set { SetProperty(SingleRollAreaProperty, value); }
		}

		/// <summary>
		/// 总面积
		/// </summary>
		public decimal AllArea
		{
			// AllArea has its own storage and is not derived from SingleRollArea in this class, so
			// setting one leaves the other unchanged.
			get { return GetProperty(AllAreaProperty); }
			set { SetProperty(AllAreaProperty, value); }
		}

		/// <summary>
		/// 上胶日期
		/// </summary>
		public string UpJiaoDD
		{
			// The application date, start and end are three separate strings. Nothing here
			// combines or validates them, so a start later than the end is accepted as given.
			get { return GetProperty(UpJiaoDDProperty); }
			set { SetProperty(UpJiaoDDProperty, value); }
		}

		/// <summary>
		/// 上胶开始
		/// </summary>
		public string UpJiaoStart
		{
			get { return GetProperty(UpJiaoStartProperty); }
			set { SetProperty(UpJiaoStartProperty, value); }
		}

		/// <summary>
		/// 上胶结束
		/// </summary>
		public string UpJiaoEnd
		{
			get { return GetProperty(UpJiaoEndProperty); }
			set { SetProperty(UpJiaoEndProperty, value); }
		}

		/// <summary>
		/// 上胶总重量
		/// </summary>
		public decimal AllJiaoWeight
		{
			get { return GetProperty(AllJiaoWeightProperty); }
			set { SetProperty(AllJiaoWeightProperty, value); }
		}

		/// <summary>
		/// 胶耗
		/// </summary>
		public decimal JiaoEff
		{
			// JiaoEff is stored, not calculated. The class does not derive it from AllJiaoWeight
			// or AllArea, so changing either of those leaves JiaoEff unchanged until it is set
			// again.
			get { return GetProperty(JiaoEffProperty); }
			set { SetProperty(JiaoEffProperty, value); }
		}
		#endregion
	}
}
