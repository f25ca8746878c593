/*
 * Declares the next-address entity and its query criteria. NextAddress is a root data entity
 * holding a device code, a next address, a target address and a remark. Each value is read and
 * written through a static registered property that carries its validation attributes, and all
 * fields except the remark are required. NextAddressCriteria mirrors the first three fields plus a
 * creation-date range. When fetched, it hands itself to DeviceController.GetNextAddress, which
 * does the actual filtering.
 */
using System;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using System.Linq.Expressions;
using CYVIVO.Equipments;
using CYVIVO.MetaModel;

namespace CYVIVO.WCS.Devices
{
    /// <summary>
    /// 下一步地址
    /// </summary>
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(NextAddressCriteria))]
    [Label("下一步地址管理")]
    public class NextAddress : DataEntity
    {

        #region 属性

        /// <summary>
        /// 设备编码
        /// </summary>
        [Required, MaxLength(40)]
        [Label("设备编码")]
        public static readonly Property<string> DeviceCodeProperty = P<NextAddress>.Register(e => e.DeviceCode);

        /// <summary>
        /// 设备编码
        /// </summary>
        public string DeviceCode
        {
            // Stored through DeviceCodeProperty, so the Required rule and the 40-character limit
            // declared on it apply to this value.
            get { return GetProperty(DeviceCodeProperty); }
            set { SetProperty(DeviceCodeProperty, value); }
        }

        /// <summary>
        /// 下一步地址
        /// </summary>
        [Required, MaxLength(50)]
        [Label("下一步地址")]
        public static readonly Property<string> NextAddrProperty = P<NextAddress>.Register(e => e.NextAddr);

        /// <summary>
        /// 下一步地址
        /// </summary>
        public string NextAddr
        {
            // Required and limited to 50 characters by the MaxLength on NextAddrProperty.
            get { return GetProperty(NextAddrProperty); }
            set { SetProperty(NextAddrProperty, value); }
        }

        /// <summary>
        /// 目标地址
        /// </summary>
        [Required, MaxLength(1000)]
        [Label("目标地址")]
        public static readonly Property<string> TargetAddrProperty = P<NextAddress>.Register(e => e.TargetAddr);

        /// <summary>
        /// 目标地址
        /// </summary>
        public string TargetAddr
        {
            // Required, and allows up to 1000 characters, far more than the other fields.
            get { return GetProperty(TargetAddrProperty); }
            set { SetProperty(TargetAddrProperty, value); }
        }

        /// <summary>
        /// 备注
        /// </summary>
        [MaxLength(250)]
        [Label("备注")]
        public static readonly Property<string> RemarkProperty = P<NextAddress>.Register(e => e.Remark);

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark
        {
            // The only optional field, capped at 250 characters.
            get { return GetProperty(RemarkProperty); }
            set { SetProperty(RemarkProperty, value); }
        }

        #endregion
    }


    /// <summary>
    /// 下一步地址 查询
    /// </summary>
    [Serializable]
    [QueryEntity]

    [Label("下一步地址管理查询")]
    public class NextAddressCriteria : Criteria
	{
		#region 属性

		/// <summary>
		/// 设备编码
		/// </summary>
        [Label("设备编码")]
        public static readonly Property<string> DeviceCodeProperty = P<NextAddressCriteria>.Register(e => e.DeviceCode);

		/// <summary>
		/// 设备编码
		/// </summary>
		public string DeviceCode
		{
            // The criteria fields carry no Required or MaxLength attributes, so any of them may be
            // left empty.
            get { return GetProperty(DeviceCodeProperty); }
            set { SetProperty(DeviceCodeProperty, value); }
		}

		/// <summary>
		/// 下一步地址
		/// </summary>
        [Label("下一步地址")]
        public static readonly Property<string> NextAddrProperty = P<NextAddressCriteria>.Register(e => e.NextAddr);

		/// <summary>
		/// 下一步地址
		/// </summary>
		public string NextAddr
		{
            get { return GetProperty(NextAddrProperty); }
            set { SetProperty(NextAddrProperty, value); }
		}

		/// <summary>
		/// 目标地址
		/// </summary>
        [Label("目标地址")]
        public static readonly Property<string> TargetAddrProperty = P<NextAddressCriteria>.Register(e => e.TargetAddr);

		/// <summary>
		/// 目标地址
		/// </summary>
		public string TargetAddr
		{
            get { return GetProperty(TargetAddrProperty); }
            set { SetProperty(TargetAddrProperty, value); }
		}

		/// <summary>
		/// 创建时间（开始-结束）
		/// </summary>
        [Label("创建时间")]
        public static readonly Property<DateRange> CreateDateProperty = P<NextAddressCriteria>.Register(e => e.CreateDate, new PropertyMetadata<DateRange>() { DateTimePart = DateTimePart.Date });

		/// <summary>
		/// 创建时间（开始-结束）
		/// </summary>
		public DateRange CreateDate
		{
            // Range registered with DateTimePart.Date metadata, so it is handled at the date part
            // of each bound.
            get { return GetProperty(CreateDateProperty); }
            set { SetProperty(CreateDateProperty, value); }
		}
		#endregion

		protected override EntityList Fetch()
		{
            // The whole criteria object is passed on, and the controller decides how each filled
            // field narrows the result.
            var list = AppRuntime.Service.Resolve<DeviceController>().GetNextAddress(this);
            return list;
        }
	}
}
