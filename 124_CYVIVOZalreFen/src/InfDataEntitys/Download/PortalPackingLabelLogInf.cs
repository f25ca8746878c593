/*
 * Defines PortalPackingLabelLogInf and the config that maps it to PORTAL_PACK_LABEL_LOG. The
 * entity holds ASN and line numbers, barcode and parent barcode, lot, quantities, operation type,
 * change description and print state, plus a strong reference id to a PortalPackingLabelInf. Each
 * field is declared twice: as a static descriptor built by the Register helpers during type
 * initialization, and as an instance property whose getter and setter only forward to
 * GetProperty/SetProperty (or the RefId/RefEntity pair) with that descriptor. Adding a field needs
 * both parts, plus a config entry if it needs a non-default column length.
 */
using CYVIVO.Domain;
using CYVIVO.ERPInterface.Common.InfDataEntitys.Download;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.ManagedProperty;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Receipt;
using CYVIVO.EventMessages;
using CYVIVO.WMS;
using CYVIVO.Recheck.Common;
using System;
using System.Linq.Expressions;
using CYVIVO.Resources;
using CYVIVO.Items;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.Packages;

namespace CYVIVO.ZalreFen.InfDataEntitys.Download
{
	/// <summary>
	/// The public properties below keep no backing fields and read and write only through their
	/// static descriptors. The lambda passed to Register must therefore name the same member as the
	/// property that uses the descriptor.
	/// </summary>
	[Label("门户标签查询操作日志中间表")]
	[RootEntity]
	[CriteriaQuery]
	[Serializable]
	public class PortalPackingLabelLogInf : DownloadBaseEntity
	{
		// 本实体的属性注册
		static Property<T> Register<T>(Expression<Func<PortalPackingLabelLogInf, T>> e) => P<PortalPackingLabelLogInf>.Register(e);
		/// <summary>
		/// Defaults to ReferenceType.Normal. The only call in this class passes
		/// ReferenceType.Strong for the PortalPackingLabelInf link.
		/// </summary>
		static IRefIdProperty RegisterRefId<T>(Expression<Func<PortalPackingLabelLogInf, T>> e, ReferenceType referenceType = ReferenceType.Normal) => P<PortalPackingLabelLogInf>.RegisterRefId(e, referenceType);
		/// <summary>
		/// Takes the id descriptor as an argument, so the id must be registered first. Static field
		/// initializers run in textual order, which is why PortalPackingLabelInfIdProperty is
		/// declared above PortalPackingLabelInfProperty; swapping them would pass null here.
		/// </summary>
		static RefEntityProperty<T> RegisterRef<T>(Expression<Func<PortalPackingLabelLogInf, T>> e, IRefIdProperty refIdProperty) where T : Entity => P<PortalPackingLabelLogInf>.RegisterRef(e, refIdProperty);

		/// <summary>
		/// Id外键
		/// </summary>
		[Label("门户标签查询中间表")]
		public static readonly IRefIdProperty PortalPackingLabelInfIdProperty = RegisterRefId<String>(e => e.PortalPackingLabelInfId, referenceType : ReferenceType.Strong);

		/// <summary>
		/// 门户标签查询中间表
		/// </summary>
		public static readonly RefEntityProperty<PortalPackingLabelInf> PortalPackingLabelInfProperty = RegisterRef<PortalPackingLabelInf>(e => e.PortalPackingLabelInf, PortalPackingLabelInfIdProperty); 

		/// <summary>
		/// ASN单号
		/// </summary>
		[Label("ASN单号")]
		public static readonly Property<String> AsnNoProperty = Register<String>(e => e.AsnNo);
	    /// <summary>
	    /// 明细行号
	    /// </summary>
	    [Label("明细行号")]
	    public static readonly Property<String> LineNoProperty = Register<String>(e => e.LineNo);
		/// <summary>
		/// 上级条码
		/// </summary>
		[Label("上级条码")]
		public static readonly Property<String> PackageNoProperty = Register<String>(e => e.PackageNo);
		/// <summary>
		/// 条码
		/// </summary>
		[Label("条码")]
		public static readonly Property<String> NoProperty = Register<String>(e => e.No);
		/// <summary>
		/// 物料批次号
		/// </summary>
		[Label("物料批次号")]
		public static readonly Property<String> LotCodeProperty = Register<String>(e => e.LotCode);
		/// <summary>
		/// 数量
		/// </summary>
		[Label("数量")]
		public static readonly Property<Decimal> QtyProperty = Register<Decimal>(e => e.Qty);
		/// <summary>
		/// 是否报废
		/// </summary>
		[Label("是否报废")]
		public static readonly Property<Boolean> IsScrappedProperty = Register<Boolean>(e => e.IsScrapped);
		/// <summary>
		/// 是否序列
		/// </summary>
		[Label("是否序列")]
		public static readonly Property<Boolean> IsSequenceProperty = Register<Boolean>(e => e.IsSequence);
		/// <summary>
		/// 变更描述
		/// </summary>
		[Label("变更描述")]
		public static readonly Property<String> ChangeDescProperty = Register<String>(e => e.ChangeDesc);
		/// <summary>
		/// 物料编码
		/// </summary>
		[Label("物料编码")]
		public static readonly Property<String> ItemCodeProperty = Register<String>(e => e.ItemCode);
		/// <summary>
		/// 操作类型
		/// </summary>
		[Label("操作类型")]
		public static readonly Property<OperateType> OperateTypeProperty = Register<OperateType>(e => e.OperateType);
		/// <summary>
		/// 包装单位编码
		/// </summary>
		[Label("包装单位编码")]
		public static readonly Property<String> PackingTypeCodeProperty = Register<String>(e => e.PackingTypeCode);
		/// <summary>
		/// 物料包装规则编码
		/// </summary>
		[Label("物料包装规则编码")]
		public static readonly Property<String> ItemPackageRuleCodeProperty = Register<String>(e => e.ItemPackageRuleCode);
        /// <summary>
        /// 物料扩展属性名称
        /// </summary>
        [Label("物料扩展属性")]
        public static readonly Property<String> ItemExtPropNameProperty = Register<String>(e => e.ItemExtPropName);

        /// <summary>
        /// 包装数
        /// </summary>
        [Label("包装数")]
		public static readonly Property<Decimal> PackedQtyProperty = Register<Decimal>(e => e.PackedQty);
		/// <summary>
		/// 是否混包
		/// </summary>
		[Label("是否混包")]
		public static readonly Property<Boolean> IsMixPackingProperty = Register<Boolean>(e => e.IsMixPacking);
        /// <summary>
        /// 标签状态
        /// </summary>
        [Label("标签状态")]
        public static readonly Property<LabelStatus?> LabelStatusProperty = Register<LabelStatus?>(e => e.LabelStatus);
        /// <summary>
        /// 是否打印
        /// </summary>
        [Label("是否打印")]
        public static readonly Property<Boolean> IsPrintedProperty = Register<Boolean>(e => e.IsPrinted);
        /// <summary>
        /// 打印次数
        /// </summary>
        [Label("打印次数")]
        public static readonly Property<Int32> PrintTimesProperty = Register<Int32>(e => e.PrintTimes);
        /// <summary>
        /// 生成批标志
        /// </summary>
        [Label("生成批标志")]
		public static readonly Property<String> GenerateLotFlagProperty = Register<String>(e => e.GenerateLotFlag);
		/// <summary>
		/// 初始项目号
		/// </summary>
		[Label("初始项目号")]
		public static readonly Property<String> InitProjectNoProperty = Register<String>(e => e.InitProjectNo);
		/// <summary>
		/// 初始任务号
		/// </summary>
		[Label("初始任务号")]
		public static readonly Property<String> InitTaskNoProperty = Register<String>(e => e.InitTaskNo);
        /// <summary>
        /// 相关单号
        /// </summary>
        [Label("相关单号")]
        public static readonly Property<String> OrderNoProperty = Register<String>(e => e.OrderNo);

        /// <summary>
        /// Id外键
        /// </summary>
        public string PortalPackingLabelInfId
		{
			get
			{
               // The cast matches RegisterRefId<String>. A null id passes through as null.
               return (string)GetRefId(PortalPackingLabelInfIdProperty);
			}
			set
			{
                // Stores only the id. The PortalPackingLabelInf property reads the same link
                // through its paired descriptor.
                SetRefId(PortalPackingLabelInfIdProperty, value);
			}
		}

		/// <summary>
		/// 门户标签查询中间表
		/// </summary>
		public PortalPackingLabelInf PortalPackingLabelInf
    		{
			get
			{
				// Resolves through PortalPackingLabelInfProperty, which was registered against
				// PortalPackingLabelInfIdProperty, so it follows whatever id
				// PortalPackingLabelInfId holds.
				return GetRefEntity(PortalPackingLabelInfProperty);
			}
			set
			{
				// A null value goes straight to SetRefEntity; there is no check here.
				SetRefEntity(PortalPackingLabelInfProperty, value);
			}
		}

		/// <summary>
		/// ASN单号
		/// </summary>
		public String AsnNo
		{
			get
			{
				// AsnNo and LineNo are stored as two separate strings, and nothing here checks the
				// format of either.
				return GetProperty(AsnNoProperty);
			}
			set
			{
				SetProperty(AsnNoProperty, value);
			}
		}
        /// <summary>
        /// 明细行号
        /// </summary>
        public String LineNo
        {
            get
            {
                return GetProperty(LineNoProperty);
            }
            set
            {
                // Because LineNo is a string, values compare as text wherever they are ordered, so
                // "10" sorts before "9".
                SetProperty(LineNoProperty, value);
            }
        }
        /// <summary>
        /// 上级条码
        /// </summary>
        public String PackageNo
		{
			get
			{
				// PackageNo (the parent barcode) and No (the barcode) are independent strings, and
				// nothing here stops them from being equal.
				return GetProperty(PackageNoProperty);
			}
			set
			{
				SetProperty(PackageNoProperty, value);
			}
		}
		/// <summary>
		/// 条码
		/// </summary>
		public String No
		{
			get
			{
				return GetProperty(NoProperty);
			}
			set
			{
				SetProperty(NoProperty, value);
			}
		}
		/// <summary>
		/// 物料批次号
		/// </summary>
		public String LotCode
		{
			get
			{
				return GetProperty(LotCodeProperty);
			}
			set
			{
				SetProperty(LotCodeProperty, value);
			}
		}
		/// <summary>
		/// 数量
		/// </summary>
		public Decimal Qty
		{
			get
			{
				// Decimal keeps fractional quantities exact: 0.1 + 0.2 gives exactly 0.3, which
				// double would not.
				return GetProperty(QtyProperty);
			}
			set
			{
				// There is no range check, so zero or negative quantities are stored as given.
				SetProperty(QtyProperty, value);
			}
		}
		/// <summary>
		/// 是否报废
		/// </summary>
		public Boolean IsScrapped
		{
			get
			{
				return GetProperty(IsScrappedProperty);
			}
			set
			{
				SetProperty(IsScrappedProperty, value);
			}
		}
		/// <summary>
		/// 是否序列
		/// </summary>
		public Boolean IsSequence
		{
			get
			{
				return GetProperty(IsSequenceProperty);
			}
			set
			{
				SetProperty(IsSequenceProperty, value);
			}
		}
		/// <summary>
		/// 变更描述
		/// </summary>
		public String ChangeDesc
		{
			get
			{
				return GetProperty(ChangeDescProperty);
			}
			set
			{
				// The config gives this column length 4000, the largest set in this document. The
				// setter itself does not truncate longer text.
				SetProperty(ChangeDescProperty, value);
			}
		}
		/// <summary>
		/// 物料编码
		/// </summary>
		public String ItemCode
		{
			get
			{
				return GetProperty(ItemCodeProperty);
			}
			set
			{
				// Held as a plain code string, not registered through RegisterRefId/RegisterRef
				// like the label link.
				SetProperty(ItemCodeProperty, value);
			}
		}
		/// <summary>
		/// 操作类型
		/// </summary>
		public OperateType OperateType
		{
			get
			{
				// Non-nullable, unlike LabelStatus, so the getter always returns a value of the
				// enum type.
				return GetProperty(OperateTypeProperty);
			}
			set
			{
				SetProperty(OperateTypeProperty, value);
			}
		}
		/// <summary>
		/// 包装单位编码
		/// </summary>
		public String PackingTypeCode
		{
			get
			{
				return GetProperty(PackingTypeCodeProperty);
			}
			set
			{
				SetProperty(PackingTypeCodeProperty, value);
			}
		}
		/// <summary>
		/// 物料包装规则编码
		/// </summary>
		public String ItemPackageRuleCode
		{
			get
			{
				return GetProperty(ItemPackageRuleCodeProperty);
			}
			set
			{
				SetProperty(ItemPackageRuleCodeProperty, value);
			}
		}
        /// <summary>
        /// 物料扩展属性名称
        /// </summary>
        public String ItemExtPropName
        {
	        get
	        {
		        // The config sets this column to 2000, the same length PortalPackingLabelInfConfig
		        // gives its ItemExtPropName.
		        return GetProperty(ItemExtPropNameProperty);
	        }
	        set
	        {
		        SetProperty(ItemExtPropNameProperty, value);
	        }
        }

		/// <summary>
		/// 包装数
		/// </summary>
		public Decimal PackedQty
		{
			get
			{
				// Stored independently of Qty; the class computes neither from the other, so
				// PackedQty 5 with Qty 100 is kept exactly as given.
				return GetProperty(PackedQtyProperty);
			}
			set
			{
				SetProperty(PackedQtyProperty, value);
			}
		}
		/// <summary>
		/// 是否混包
		/// </summary>
		public Boolean IsMixPacking
		{
			get
			{
				return GetProperty(IsMixPackingProperty);
			}
			set
			{
				SetProperty(IsMixPackingProperty, value);
			}
		}

        /// <summary>
        /// 标签状态
        /// </summary>
        public LabelStatus? LabelStatus
        {
	        get
	        {
		        // Nullable, so callers must handle null before reading .Value, which throws
		        // InvalidOperationException when there is no value.
		        return GetProperty(LabelStatusProperty);
	        }
	        set
	        {
		        SetProperty(LabelStatusProperty, value);
	        }
        }

        /// <summary>
        /// 是否打印
        /// </summary>
        public Boolean IsPrinted
        {
	        get
	        {
		        return GetProperty(IsPrintedProperty);
	        }
	        set
	        {
		        // Set separately from PrintTimes; nothing here keeps IsPrinted true when
		        // PrintTimes is above zero, or the reverse.
		        SetProperty(IsPrintedProperty, value);
	        }
        }

        /// <summary>
        /// 打印次数
        /// </summary>
        public Int32 PrintTimes
        {
	        get
	        {
		        return GetProperty(PrintTimesProperty);
	        }
	        set
	        {
		        // There is no range check. A caller incrementing past int.MaxValue wraps to a
		        // negative number unless the increment runs in a checked context.
		        SetProperty(PrintTimesProperty, value);
	        }
        }

        /// <summary>
        /// 生成批标志
        /// </summary>
        public String GenerateLotFlag
		{
			get
			{
				return GetProperty(GenerateLotFlagProperty);
			}
			set
			{
				// A string rather than a Boolean like the other flags, so this class does not fix
				// its allowed values.
				SetProperty(GenerateLotFlagProperty, value);
			}
		}
		/// <summary>
		/// 初始项目号
		/// </summary>
		public String InitProjectNo
		{
			get
			{
				return GetProperty(InitProjectNoProperty);
			}
			set
			{
				SetProperty(InitProjectNoProperty, value);
			}
		}
		/// <summary>
		/// 初始任务号
		/// </summary>
		public String InitTaskNo
		{
			get
			{
				return GetProperty(InitTaskNoProperty);
			}
			set
			{
				SetProperty(InitTaskNoProperty, value);
			}
		}
        /// <summary>
        /// 相关单号
        /// </summary>
        public String OrderNo
        {
	        get
	        {
		        return GetProperty(OrderNoProperty);
	        }
	        set
	        {
		        // OrderNoProperty is already assigned when this runs, because static initializers
		        // complete before any instance exists.
		        SetProperty(OrderNoProperty, value);
	        }
        }
    }

	internal class PortalPackingLabelLogInfConfig : EntityConfig<PortalPackingLabelLogInf>
	{
		protected override void ConfigMeta()
		{
			// Maps every registered property first, so the length overrides that follow apply to
			// properties already mapped.
			Meta.MapTable("PORTAL_PACK_LABEL_LOG").MapAllProperties();
            // ChangeDesc gets 4000, twice the 2000 used for ItemExtPropName below and for Remarks
            // in PortalPackingLabelInfConfig.
            Meta.Property(PortalPackingLabelLogInf.ChangeDescProperty).ColumnMeta.HasLength(4000);
            Meta.Property(PortalPackingLabelLogInf.ItemExtPropNameProperty).ColumnMeta.HasLength(2000);
            Meta.EnablePhantoms();
        }
	}
}
