/*
 * Declares CustomerCheckVal, a root data entity holding one test value: a parent reference to a
 * CustomerBillDetail, an optional sequence index and an optional decimal measurement. Each
 * property is backed by a static registered property, and its accessors read and write only
 * through GetProperty/SetProperty or the reference helpers. CustomerCheckValConfig maps the entity
 * to the OQC_CUSTOMER_CHK_VAL table and enables phantoms. Warnings are disabled across the entity
 * declaration and restored before the configuration namespace.
 */
#pragma warning disable
using System;
using System.Linq;
using System.Linq.Expressions;
using CYVIVO.ManagedProperty;
using CYVIVO.Common;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
namespace CYVIVO.OQC.CustomerBills
{
	/// <summary>
	/// CustomerCheckVal
	/// 测试值
	/// </summary>
	[Serializable,
	 RootEntity]
	[Label("测试值")]
	public class CustomerCheckVal : DataEntity
	{
		/// <summary>
		/// The id is registered as a double with ReferenceType.Parent, which makes
		/// CustomerBillDetail the parent of each value.
		/// </summary>
		[Label("检验明细")]
		public static readonly IRefIdProperty CustomerBillDetailIdProperty = P<CustomerCheckVal>.RegisterRefId<double>(e => e.CustomerBillDetailId, ReferenceType.Parent);
        /// <summary>
		/// 检验明细 Id
        /// <para>检验明细</para>
        /// </summary>
        public double CustomerBillDetailId
        {
			// The cast to double matches the type the id was registered with.
			get { return (double)GetRefId(CustomerBillDetailIdProperty); }
			set { SetRefId(CustomerBillDetailIdProperty, value); }
        }

        /// <summary>
        /// 检验明细
        /// </summary>
		public static readonly RefEntityProperty<CustomerBillDetail> CustomerBillDetailProperty = P<CustomerCheckVal>.RegisterRef(e => e.CustomerBillDetail, CustomerBillDetailIdProperty);
		/// <summary>
		/// 检验明细
		/// <para>检验明细</para>
		/// </summary>
		public CustomerBillDetail CustomerBillDetail
		{
			// CustomerBillDetailProperty is registered against CustomerBillDetailIdProperty, so
			// the entity and its id share one stored key.
			get { return GetRefEntity(CustomerBillDetailProperty); }
			set { SetRefEntity(CustomerBillDetailProperty, value); }
		}

		[Label("序号")]
		public static readonly Property<int?> IndexProperty = P<CustomerCheckVal>.Register(e => e.Index);
		/// <summary>
		/// 序号
		/// <para>序号</para>
		/// </summary>
		public int? Index
		{
			get { return GetProperty(IndexProperty); }
			set { SetProperty(IndexProperty, value); }
		}

		/// <summary>
		/// The measurement is nullable, so null means no value has been recorded.
		/// </summary>
		[Label("测量值")]
		public static readonly Property<decimal?> TestValProperty = P<CustomerCheckVal>.Register(e => e.TestVal);
		/// <summary>
		/// 测量值
		/// <para>测量值</para>
		/// </summary>
		public decimal? TestVal
		{
			get { return GetProperty(TestValProperty); }
			set { SetProperty(TestValProperty, value); }
		}

	}
}
#pragma warning restore
namespace CYVIVO.OQC.CustomerBills.Configuration
{
    using System;
    using CYVIVO.MetaModel;
    using CYVIVO.OQC.CustomerBills;
    /// <summary>
    /// CustomerCheckValConfig
    /// </summary>
    internal class CustomerCheckValConfig : EntityConfig<CustomerCheckVal>
    {
        protected override void ConfigMeta()
        {
			// MapAllProperties is chained on the table mapping, so every property registered above
			// is included.
			Meta.MapTable("OQC_CUSTOMER_CHK_VAL").MapAllProperties();
			Meta.EnablePhantoms();
        }
    }
}
