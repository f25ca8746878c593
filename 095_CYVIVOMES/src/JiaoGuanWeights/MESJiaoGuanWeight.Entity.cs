/*
 * Holds one stored weighing record per reading: a device code, the time of the reading, the weight
 * read and the difference from the previous stored weight. Each value is kept in a registered
 * managed property. The getters and setters only forward to GetProperty and SetProperty, and the
 * static Property fields are the keys the framework uses for storage and column mapping.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Security;
using CYVIVO.Services;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;

namespace CYVIVO.MES.JiaoGuanWeights
{
	[Serializable]
	[RootEntityAttribute]
	[Label("胶罐称重数据")]
	public class JiaoGuanWeight: DataEntity
	{	
		#region 属性
		/// <summary>
		/// The service fills this from the resource's WipResourceCode and filters on it to find the
		/// latest earlier reading, so it groups readings per device.
		/// </summary>
		[Label("设备编码")]
		public static readonly CYVIVO.Domain.Property<string> AssectCodeProperty = P<JiaoGuanWeight>.Register<string>(e => e.AssectCode);

		/// <summary>
		///	设备编码
		/// </summary>
		public string AssectCode
		{
			get
			{
				return GetProperty<string>(AssectCodeProperty);
			}
			set
			{
				SetProperty(AssectCodeProperty, value);
			}
		}

		/// <summary>
		/// Set from DateTime.Now (local time) when a row is created; the service orders by this to
		/// pick the newest reading.
		/// </summary>
		[Label("称重时间")]
		public static readonly CYVIVO.Domain.Property<System.DateTime> WeightTimeProperty = P<JiaoGuanWeight>.Register<System.DateTime>(e => e.WeightTime);
		
		/// <summary>
		///	称重时间
		/// </summary>
		public System.DateTime WeightTime
		{	
			get
			{
				return GetProperty<System.DateTime>(WeightTimeProperty);
			}
			set
			{
				SetProperty(WeightTimeProperty, value);
			}

		}
		
		[Label("称重重量")]
		public static readonly CYVIVO.Domain.Property<decimal> WeightProperty = P<JiaoGuanWeight>.Register<decimal>(e => e.Weight);
		
		/// <summary>
		///	称重重量
		/// </summary>
		public decimal Weight
		{	
			get
			{
				return GetProperty<decimal>(WeightProperty);
			}
			set
			{
				SetProperty(WeightProperty, value);
			}

		}
		
		/// <summary>
		/// Previous weight minus current weight. A drop from 12.5 to 10 stores 2.5, and a rise
		/// stores a negative value.
		/// </summary>
		[Label("称重差额")]
		public static readonly CYVIVO.Domain.Property<decimal> DiffWeightProperty = P<JiaoGuanWeight>.Register<decimal>(e => e.DiffWeight);
		
		/// <summary>
		///	称重差额
		/// </summary>
		public decimal DiffWeight
		{	
			get
			{
				return GetProperty<decimal>(DiffWeightProperty);
			}
			set
			{
				SetProperty(DiffWeightProperty, value);
			}

		}
		#endregion
	}

}
