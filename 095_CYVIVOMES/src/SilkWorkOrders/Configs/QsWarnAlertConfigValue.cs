/*
 * Holds two nullable hour values for spinneret change warnings, one for high-density and one for
 * ordinary, and renders them as a single display string for other modules that read this setting.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Common.Configs;
using CYVIVO.Tech.Processs;
using System.ComponentModel.DataAnnotations;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.WipResources;
using CYVIVO.Items;

namespace CYVIVO.MES.SilkWorkOrders.Configs
{
	/// <summary>
	/// 喷丝板更换时间预警配置值配置值
	/// </summary>
	[Serializable]
    [RootEntity]
    [Label("喷丝板更换时间预警配置")]
	public class QsWarnAlertConfigValue : ConfigValue
	{
		#region 属性

		/// <summary>
		/// 高密预警时间
		/// </summary>
		[Label("高密预警时间")]
		public static readonly Property<Int32?> GaoMiHourProperty = P<QsWarnAlertConfigValue>.Register(e => e.GaoMiHour);
		/// <summary>
		/// 高密预警时间
		/// </summary>
		[Label("高密预警时间")]
		public Int32? GaoMiHour 
		{
			get { return this.GetProperty(GaoMiHourProperty); }
			set { this.SetProperty(GaoMiHourProperty, value); }
		}

		/// <summary>
		/// 普通预警时间
		/// </summary>
		[Label("普通预警时间")]
		public static readonly Property<Int32?> PuTongHourProperty = P<QsWarnAlertConfigValue>.Register(e => e.PuTongHour);
		/// <summary>
		/// 普通预警时间
		/// </summary>
		[Label("普通预警时间")]
		public Int32? PuTongHour 
		{
			get { return this.GetProperty(PuTongHourProperty); }
			set { this.SetProperty(PuTongHourProperty, value); }
		}
		#endregion
       
		/// <summary>
		/// 用于在其他业务需要使用此参数时获取对应的显示值
		/// </summary>
		/// <returns>显示值</returns>
        public override string Display()
        {
            // Each label is joined directly to its number. A null hour renders as an empty string:
            // GaoMiHour 24 with PuTongHour null gives "高密预警时间24;普通预警时间".
            return "高密预警时间" + GaoMiHour.ToString() + ";普通预警时间" + PuTongHour.ToString() ;
        }
    }
}
