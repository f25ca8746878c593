/*
 * Defines a log record that ties a package number to an order number and keeps the current package
 * state, an optional previous state, a free-text entity type and a transaction type, all mapped to
 * the PACK_LABEL_ASSIGN_LOG table. Each value is declared once as a static property descriptor,
 * and a matching accessor reads and writes through GetProperty and SetProperty with that
 * descriptor. No accessor has a backing field, so the descriptor is the only link between an
 * accessor and its stored value. PackingLabelAssignLogConfig then maps every registered descriptor
 * to a column.
 */
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.WMS.Common
{
    /// <summary>
    /// 包装分配日志表。<br />
    /// </summary>
	[Serializable]
    [RootEntity, CriteriaQuery, Label("包装分配日志表")]
	public class PackingLabelAssignLog : DataEntity
	{
		#region 属性定义

        /// <summary>
        /// 包装号。<br />
        /// 
        /// </summary>
		[Label("包装号")]
        public static readonly Property<string> PackageNoProperty = P<PackingLabelAssignLog>.Register<string>(e => e.PackageNo);
        /// <summary>
        /// 单据号。<br />
        /// 
        /// </summary>
		[Label("单据号")]
        public static readonly Property<string> OrderNoProperty = P<PackingLabelAssignLog>.Register<string>(e => e.OrderNo);
        /// <summary>
        /// 包装状态。<br />
        /// 
        /// </summary>
		[Label("包装状态")]
        public static readonly Property<PackageState> PackageStateProperty = P<PackingLabelAssignLog>.Register<PackageState>(e => e.PackageState);
        /// <summary>
        /// 上一次包装状态。<br />
        /// 
        /// </summary>
		[Label("上一次包装状态")]
        public static readonly Property<PackageState?> LastStateProperty = P<PackingLabelAssignLog>.Register<PackageState?>(e => e.LastState);
        /// <summary>
        /// 订单类型。<br />
        /// 
        /// </summary>
		[Label("订单类型")]
        public static readonly Property<string> EntityTypeProperty = P<PackingLabelAssignLog>.Register<string>(e => e.EntityType);
        /// <summary>
        /// 事务类型。<br />
        /// 
        /// </summary>
		[Label("事务类型")]
        public static readonly Property<TransType> TransTypeProperty = P<PackingLabelAssignLog>.Register<TransType>(e => e.TransType);
        
        /// <summary>
        /// 获取或设置数据。<br />
        /// 包装号。<br />
        /// </summary>
        public string PackageNo
        {
            // The getter and setter must name the same descriptor; pointing either at another
            // descriptor would silently read or write a different column.
            get { return base.GetProperty(PackageNoProperty); }
            set { this.SetProperty(PackageNoProperty, value); }
        }

        /// <summary>
        /// 获取或设置数据。<br />
        /// 单据号。<br />
        /// </summary>
        public string OrderNo
        {
            get { return base.GetProperty(OrderNoProperty); }
            set { this.SetProperty(OrderNoProperty, value); }
        }

        /// <summary>
        /// 获取或设置数据。<br />
        /// 包装状态。<br />
        /// </summary>
        public PackageState PackageState
        {
            // PackageState is a non-nullable enum, so every log row carries some state value,
            // unlike LastState below.
            get { return base.GetProperty(PackageStateProperty); }
            set { this.SetProperty(PackageStateProperty, value); }
        }

        /// <summary>
        /// 获取或设置数据。<br />
        /// 上一次包装状态。<br />
        /// </summary>
        public PackageState? LastState
        {
            // LastState is nullable, so a row recording a package's first state can store null
            // here instead of inventing a previous value.
            get { return base.GetProperty(LastStateProperty); }
            set { this.SetProperty(LastStateProperty, value); }
        }
        
        /// <summary>
        /// 获取或设置数据。<br />
        /// 订单类型。<br />
        /// </summary>
        public string EntityType
        {
            // Although the label says order type, the value is a plain string, not an enum, so any
            // text is accepted and nothing here checks it.
            get { return base.GetProperty(EntityTypeProperty); }
            set { this.SetProperty(EntityTypeProperty, value); }
        }

        /// <summary>
        /// 获取或设置数据。<br />
        /// 事务类型。<br />
        /// </summary>
        public TransType TransType
        {
            // TransType is a non-nullable enum, so each row records exactly one transaction kind.
            get { return base.GetProperty(TransTypeProperty); }
            set { this.SetProperty(TransTypeProperty, value); }
        }

		#endregion
	}

	#region 扩展方法

      /// <summary>
      /// The generic base ties this configuration to PackingLabelAssignLog; the class is internal,
      /// so only code in the same assembly can reference it.
      /// </summary>
      internal class PackingLabelAssignLogConfig : EntityConfig<PackingLabelAssignLog>
    {
        /// <summary>
        /// MapAllProperties covers every registered descriptor, so a property added to the entity
        /// gets a column without changing this method.
        /// </summary>
        protected override void ConfigMeta()
        {
            // 映射数据表，把所有的属性映射到表的字段。
            this.Meta.MapTable("PACK_LABEL_ASSIGN_LOG").MapAllProperties();
            // These two switches are the same pair PackingLabelExConfig sets for the label table,
            // applied after the table mapping.
            this.Meta.EnablePhantoms();
            this.Meta.DisableDataSync();
        }
    }

	#endregion 扩展
}
