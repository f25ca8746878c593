/*
 * Holds one header field of a customs declaration draft as a name/value row: FieldName, which is
 * required, names the field, and Value holds its text. A YesNo flag marks whether the field must
 * be filled, and a bool read-only flag is kept out of XML serialization. Rows attach to a parent
 * DeclaraForm in the same way the detail lines do and are mapped to the DECLARE_FORM_INFO table.
 * The print code finds header values by exact FieldName text, so a renamed field leaves its
 * printed column empty.
 */
using System;
using System.Linq.Expressions;
using System.Xml.Serialization;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.WMS.Shipment.DeclaraForms.Enums;


namespace CYVIVO.WMS.Shipment.DeclaraForms {
	/// <summary>
	/// 报关草单固定格式
	/// </summary>
	[ChildEntity]
    [Label("报关草单表头信息")] 
	[Serializable]
	public class DeclaraFormInfo : DataEntity {

		/// <summary>
		/// Only IsReadonly is given a starting value; IsRequired keeps the default value of its
		/// type.
		/// </summary>
		public DeclaraFormInfo() {
			IsReadonly=false;
		}

		[Label("报关单")]
		public static readonly IRefIdProperty DeclaraFormIdProperty = P<DeclaraFormInfo>.RegisterRefId<double>(e => e.DeclaraFormId, ReferenceType.Parent);

		/// <summary>
		/// Cast to double on read and non-nullable, the same as the parent id on the detail lines.
		/// </summary>
		[Ignore]
		public double DeclaraFormId { get => (double)GetRefId(DeclaraFormIdProperty); set => SetRefId(DeclaraFormIdProperty, value); }

		public readonly static RefEntityProperty<DeclaraForm> DeclaraFormProperty = P<DeclaraFormInfo>.RegisterRef(e => e.DeclaraForm, DeclaraFormIdProperty);

		[Ignore]
		public DeclaraForm DeclaraForm {
			// Reads the owning form through the ref entity registered on DeclaraFormIdProperty, so
			// it follows whatever id is stored.
			get { return GetRefEntity(DeclaraFormProperty);}
			set { SetRefEntity(DeclaraFormProperty, value);}
		}

		/// <summary>
		/// 字段名称
		/// </summary>
		[Required]
		[Label("字段名称")]
		public static readonly Property<string> FieldNameProperty = P<DeclaraFormInfo>.Register(e => e.FieldName);

		/// <summary>
		/// 字段名称
		/// </summary>
		[Label("字段名称")]
		public string FieldName { get => GetProperty(FieldNameProperty); set => SetProperty(FieldNameProperty, value); }
		
		/// <summary>
		/// 内容
		/// </summary>
		[Label("内容")]
		public static readonly Property<string> ValueProperty = P<DeclaraFormInfo>.Register(e => e.Value);

		/// <summary>
		/// 内容
		/// </summary>
		[Label("内容")]
		public string Value { get => GetProperty(ValueProperty); set => SetProperty(ValueProperty, value); }
		
		/// <summary>
		/// 是否必填
		/// </summary>
		[Label("是否必填")]
		public static readonly Property<YesNo> IsRequiredProperty = P<DeclaraFormInfo>.Register(e => e.IsRequired);

		/// <summary>
		/// 是否必填
		/// </summary>
		[Label("是否必填")]
		public YesNo IsRequired { get => GetProperty(IsRequiredProperty); set => SetProperty(IsRequiredProperty, value); }
		
		/// <summary>
		/// 是否只读
		/// </summary>
		[Label("是否只读")]
		public static readonly Property<bool> IsReadonlyProperty = P<DeclaraFormInfo>.Register(e => e.IsReadonly);

		/// <summary>
		/// 是否只读
		/// </summary>
		[Label("是否只读")]
		[XmlIgnore]
		public bool IsReadonly { get => GetProperty(IsReadonlyProperty); set => SetProperty(IsReadonlyProperty, value); }
		
	}

	internal class DeclaraFormInfoConfig : EntityConfig<DeclaraFormInfo> {
		protected override void ConfigMeta() {
			// Header rows use their own table, separate from the detail lines in DECLARE_FORM_DE,
			// with phantoms enabled in the same way.
			Meta.MapTable("DECLARE_FORM_INFO").MapAllProperties();
			Meta.EnablePhantoms();
		}
	}
}
