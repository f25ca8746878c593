/*
 * Child rows that link a silk scrap document, held as a parent reference, to one scrap detail
 * line, one packing label and one serial-number label. All four keys are non-nullable doubles. The
 * remaining properties are read-only views registered with RegisterView: the line number comes
 * from the detail, and the package number, label number, item code and name, lot, colour batch
 * values and sortie come from the packing label. They have getters only, and their values come
 * from the referenced entities rather than being set on this row. SilkScrapLabelConfig maps the
 * entity to its table and enables phantoms.
 */
using System;
using System.ComponentModel.DataAnnotations;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.ManagedProperty;
using CYVIVO.WMS.Common;

namespace CYVIVO.WMS.SilkScraps
{
	/// <summary>
	/// 草丝报废标签
	/// </summary>
	[Serializable,ChildEntity,Label("草丝报废单标签明细")]
	public class SilkScrapLabel : DataEntity
	{
		/// <summary>
		/// 草丝报废外键
		/// </summary>
		[Label("草丝报废")]
		public static readonly IRefIdProperty SilkScrapIdProperty = P<SilkScrapLabel>.RegisterRefId(e => e.SilkScrapId, ReferenceType.Parent);
		/// <summary>
		/// Registering with ReferenceType.Parent makes SilkScrap the owner of this row, unlike the
		/// three Normal references below. Because the key is non-nullable, the getter casts
		/// GetRefId straight to double.
		/// </summary>
		public double SilkScrapId
		{
			get { return (double)GetRefId(SilkScrapIdProperty); }
			set { SetRefId(SilkScrapIdProperty, value); }
		}
		
		/// <summary>
		/// SilkScrapProperty is bound to SilkScrapIdProperty, so the SilkScrap entity and
		/// SilkScrapId are the same reference.
		/// </summary>
		public static readonly RefEntityProperty<SilkScrap> SilkScrapProperty = P<SilkScrapLabel>.RegisterRef(e => e.SilkScrap, SilkScrapIdProperty);
		public SilkScrap SilkScrap
		{
			get { return GetRefEntity(SilkScrapProperty); }
			set { SetRefEntity(SilkScrapProperty, value); }
		}
		
		/// <summary>
		/// 报废明细外键
		/// </summary>
		[Label("报废明细")]
		public static readonly IRefIdProperty SilkScrapDetailIdProperty = P<SilkScrapLabel>.RegisterRefId(e => e.SilkScrapDetailId, ReferenceType.Normal);
		/// <summary>
		/// The detail key is non-nullable here, unlike the nullable item key on CalronexSilkLabel.
		/// The getter therefore casts to double, not double?.
		/// </summary>
		public double SilkScrapDetailId
		{
			get { return (double)GetRefId(SilkScrapDetailIdProperty); }
			set { SetRefId(SilkScrapDetailIdProperty, value); }
		}
		
		public static readonly RefEntityProperty<SilkScrapDetail> SilkScrapDetailProperty = P<SilkScrapLabel>.RegisterRef(e => e.SilkScrapDetail, SilkScrapDetailIdProperty);
		public SilkScrapDetail SilkScrapDetail
		{
			get { return GetRefEntity(SilkScrapDetailProperty); }
			set { SetRefEntity(SilkScrapDetailProperty, value); }
		}
		
		/// <summary>
		/// 标签Id
		/// </summary>
		[Label("标签")]
		public static readonly IRefIdProperty PackingLabelIdProperty = P<SilkScrapLabel>.RegisterRefId(e => e.PackingLabelId, ReferenceType.Normal);
		/// <summary>
		/// This reference points at PackingLabelEx, and every view below except LineNo reads
		/// through it. Changing its type means checking each of those view paths.
		/// </summary>
		public double PackingLabelId
		{
			get { return (double)GetRefId(PackingLabelIdProperty); }
			set { SetRefId(PackingLabelIdProperty, value); }
		}
		
		public static readonly RefEntityProperty<PackingLabelEx> PackingLabelProperty = P<SilkScrapLabel>.RegisterRef(e => e.PackingLabel, PackingLabelIdProperty);
		public PackingLabelEx PackingLabel
		{
			get { return GetRefEntity(PackingLabelProperty); }
			set { SetRefEntity(PackingLabelProperty, value); }
		}
		
		/// <summary>
		/// 序列号标签
		/// </summary>
		[Label("序列号标签")]
		public static readonly IRefIdProperty PackingLabelSnIdProperty = P<SilkScrapLabel>.RegisterRefId(e => e.PackingLabelSnId, ReferenceType.Normal);
		/// <summary>
		/// The serial-number label is a reference separate from the packing label. None of the view
		/// properties in this class read through it.
		/// </summary>
		public double PackingLabelSnId
		{
			get { return (double)GetRefId(PackingLabelSnIdProperty); }
			set { SetRefId(PackingLabelSnIdProperty, value); }
		}
		
		public static readonly RefEntityProperty<PackingLabelSn> PackingLabelSnProperty = P<SilkScrapLabel>.RegisterRef(e => e.PackingLabelSn, PackingLabelSnIdProperty);
		public PackingLabelSn PackingLabelSn
		{
			get { return GetRefEntity(PackingLabelSnProperty); }
			set { SetRefEntity(PackingLabelSnProperty, value); }
		}
		
		/// <summary>
		/// 行号
		/// </summary>
		public static readonly Property<string> LineNoProperty = P<SilkScrapLabel>.RegisterView(e => e.LineNo, p => p.SilkScrapDetail.LineNo);
		/// <summary>
		/// LineNo follows the path p.SilkScrapDetail.LineNo. It has no setter, so the line number
		/// can only change on the detail itself.
		/// </summary>
		public string LineNo
		{
			get { return GetProperty(LineNoProperty); }
		}
		
		/// <summary>
		/// 上级标签
		/// </summary>
		[Label("上级标签")]
		public static readonly Property<string> PackageNoProperty = P<SilkScrapLabel>.RegisterView(e => e.PackageNo, p => p.PackingLabel.PackageNo);
		/// <summary>
		/// PackageNo reads the packing label's PackageNo, whereas LabelNo below reads that label's
		/// own No.
		/// </summary>
		public string PackageNo
		{
			get { return GetProperty(PackageNoProperty); }
		}
		
		/// <summary>
		/// 标签
		/// </summary>
		[Label("标签")]
		public static readonly Property<string> LabelNoProperty = P<SilkScrapLabel>.RegisterView(e => e.LabelNo, p => p.PackingLabel.No);
		public string LabelNo
		{
			get { return GetProperty(LabelNoProperty); }
		}
		
		/// <summary>
		/// 物料编码
		/// </summary>
		[Label("物料编码")]
		public static readonly Property<string> ItemCodeProperty = P<SilkScrapLabel>.RegisterView(e => e.ItemCode, p => p.PackingLabel.Item.Code);
		/// <summary>
		/// ItemCode and ItemName follow a two-step path, PackingLabel, then Item, then the field.
		/// They depend on both the packing label and its item reference.
		/// </summary>
		public string ItemCode
		{
			get { return GetProperty(ItemCodeProperty); }
		}
		
		/// <summary>
		/// 物料名称
		/// </summary>
		[Label("物料名称")]
		public static readonly Property<string> ItemNameProperty = P<SilkScrapLabel>.RegisterView(e => e.ItemName, p => p.PackingLabel.Item.Name);
		public string ItemName
		{
			get { return GetProperty(ItemNameProperty); }
		}
		
		/// <summary>
		/// 物料批次号
		/// </summary>
		[Label("物料批次号")]
		public static readonly Property<string> LotProperty = P<SilkScrapLabel>.RegisterView(e => e.Lot, p => p.PackingLabel.Lot);
		public string Lot
		{
			get { return GetProperty(LotProperty); }
		}
		
		/// <summary>
		/// 色母号
		/// </summary>
		[Label("色母号")]
		public static readonly Property<string> ColorMasterBatchProperty = P<SilkScrapLabel>.RegisterView(e => e.ColorMasterBatch, p => p.PackingLabel.ColorMasterBatch);
		public string ColorMasterBatch
		{
			get { return GetProperty(ColorMasterBatchProperty); }
		}
		
		/// <summary>
		/// 色母附加值
		/// </summary>
		[Label("色母附加值")]
		public static readonly Property<string> ColorMasterBatchAddedValueProperty = P<SilkScrapLabel>.RegisterView(e => e.ColorMasterBatchAddedValue, p => p.PackingLabel.ColorAddedValue);
		/// <summary>
		/// The property name differs from its source: ColorMasterBatchAddedValue reads
		/// PackingLabel.ColorAddedValue. Renaming either side means updating this lambda path.
		/// </summary>
		public string ColorMasterBatchAddedValue
		{
			get { return GetProperty(ColorMasterBatchAddedValueProperty); }
		}
		
		/// <summary>
		/// 架次
		/// </summary>
		[Label("架次")]
		public static readonly Property<string> VolumeNoSortieProperty = P<SilkScrapLabel>.RegisterView(e => e.VolumeNoSortie, p => p.PackingLabel.VolumeNoSortie);
		/// <summary>
		/// VolumeNoSortie reads the packing label's field of the same name.
		/// </summary>
		public string VolumeNoSortie
		{
			get { return GetProperty(VolumeNoSortieProperty); }
		}		
	}
	
	internal class SilkScrapLabelConfig : EntityConfig<SilkScrapLabel>
	{
		/// <summary>
		/// The table is mapped first and MapAllProperties is chained onto it, so the registered
		/// properties are mapped to that table before phantoms are enabled on the next line.
		/// </summary>
		protected override void ConfigMeta()
		{
			Meta.MapTable("SilkScrap_Label").MapAllProperties();
			Meta.EnablePhantoms();
		}
	}
}
