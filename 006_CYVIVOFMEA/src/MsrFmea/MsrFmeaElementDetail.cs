/*
 * Defines a named detail row owned by one MsrFmeaElement and listed in its DetailList. It is
 * mapped to FMEA_MSR_ELEMENT_DTL and, like its parent, has phantom support.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;
using System.Linq.Expressions;

namespace CYVIVO.FMEA.MsrFmea
{
	[ChildEntity]
    [Serializable]
	[DisplayMember("Name")]
	[Label("MSR-FMEA明细")]
	public class MsrFmeaElementDetail : DataEntity
	{
		#region 属性定义
		/// <summary>
		/// 名称
		/// </summary>
		[Label("名称")]
		public static readonly Property<string> NameProperty = P<MsrFmeaElementDetail>.Register(e => e.Name);
		/// <summary>
		/// 名称
		/// </summary>
		public string Name
		{
			get => GetProperty(NameProperty);
			set => SetProperty(NameProperty, value);
		}
		/// <summary>
		/// 聚焦元素
		/// </summary>
		[Label("聚焦元素")]
		public static readonly IRefIdProperty MsrFmeaElementIdProperty = P<MsrFmeaElementDetail>.RegisterRefId<double>(e => e.MsrFmeaElementId, ReferenceType.Require);
		/// <summary>
		/// 聚焦元素
		/// </summary>
		public double MsrFmeaElementId
		{
			// The id is registered with ReferenceType.Require. The MsrFmeaElement property below
			// is bound to this same id.
			get => GetRefId(MsrFmeaElementIdProperty);
			set => SetRefId(MsrFmeaElementIdProperty, value);
		}
		/// <summary>
		/// Resolves the owning element from MsrFmeaElementIdProperty. MsrFmeaElementDetailDao
		/// queries on that id.
		/// </summary>
		public static readonly RefEntityProperty<MsrFmeaElement> MsrFmeaElementProperty = P<MsrFmeaElementDetail>.RegisterRef<MsrFmeaElement>(e => e.MsrFmeaElement, MsrFmeaElementIdProperty);
		public MsrFmeaElement MsrFmeaElement
		{
			get { return GetRefEntity(MsrFmeaElementProperty); }
			set { SetRefEntity(MsrFmeaElementProperty, value); }
		}
        #endregion
    }

    internal class MsrFmeaElementDetailConfig : EntityConfig<MsrFmeaElementDetail>
    {
        protected override void ConfigMeta()
		{
			// Maps every property, the parent id included, to FMEA_MSR_ELEMENT_DTL.
			Meta.MapTable("FMEA_MSR_ELEMENT_DTL")
                    .MapAllProperties();

			Meta.EnablePhantoms();
		}
    }
}
