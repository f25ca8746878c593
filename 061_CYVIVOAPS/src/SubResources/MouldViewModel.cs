/*
 * Models a mould and one of its mould items as a single flat record keyed by a double, with two
 * internal subtypes that preset its flags. Each field is a registered managed property, and its
 * accessor reads or writes through that field, so the two must stay paired. The two entity configs
 * give each subtype the same view, built by joining Mould_Mould to Mould_MouldItem, and then
 * exclude flag columns from mapping. The main-item subtype presets IsMainItem to true. The
 * attach-item subtype presets IsSameMode to true and IsMainItem to false. The labels on the fields
 * are the display names the framework shows for each property.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Domain.Query;
using System.Linq;
using System.Linq.Expressions;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.Services;
using CYVIVO.Items;
using CYVIVO.ObjectModel;
using CYVIVO.Domain.Validation;

namespace CYVIVO.APS.SubResources
{
    using CYVIVO;
    using CYVIVO.Data;
    using System;

    using CYVIVO.Services;

    /// <summary>
    /// Root entity whose identifier type is double, so the id fields and reference ids here are
    /// double too.
    /// </summary>
    [Serializable]
    [RootEntity]
    public class MouldViewModel : Entity<double>
    {


        /// <summary>
        /// Each Register call ties the static field to the property named in the lambda;
        /// GetProperty and SetProperty below use this field as the storage key.
        /// </summary>
        [Label("模具ID")]
        public static readonly Property<double> MouldIdProperty = P<MouldViewModel>.Register(e => e.MouldId);
        [Label("模具编码")]
        public static readonly Property<String> MouldCodeProperty = P<MouldViewModel>.Register(e => e.MouldCode);
        [Label("模具名称")]
        public static readonly Property<String> MouldNameProperty = P<MouldViewModel>.Register(e => e.MouldName);
        [Label("备注")]
        public static readonly Property<String> RemarkProperty = P<MouldViewModel>.Register(e => e.Remark);
        [Label("状态")]
        public static readonly Property<State> StateProperty = P<MouldViewModel>.Register(e => e.State);
        [Label("模具主料信息Id")]
        public static readonly Property<double> MouldMainItemIdProperty = P<MouldViewModel>.Register(e => e.MouldMainItemId);
        [Label("模具物料Id")]
        public static readonly Property<double> MouldItemIdProperty = P<MouldViewModel>.Register(e => e.MouldItemId);
        [Label("数量")]
        public static readonly Property<decimal> QtyProperty = P<MouldViewModel>.Register(e => e.Qty);
        /// <summary>
        /// Sam is a decimal standard time whose label gives its unit as seconds per unit.
        /// </summary>
        [Label("标准工时(s/单位)")]
        public static readonly Property<decimal> SamProperty = P<MouldViewModel>.Register(e => e.Sam);
        [Label("是否共模")]
        public static readonly Property<Boolean> IsSameModeProperty = P<MouldViewModel>.Register(e => e.IsSameMode);
        [Label("是否主料")]
        public static readonly Property<Boolean> IsMainItemProperty = P<MouldViewModel>.Register(e => e.IsMainItem);
        [Label("镶件属性")]
        public static readonly Property<String> InsertPropertiesProperty = P<MouldViewModel>.Register(e => e.InsertProperties);
        /// <summary>
        /// Two fields make up the item reference: ItemIdProperty holds the raw id, and ItemProperty
        /// resolves the Item entity through that id field.
        /// </summary>
        [Label("物料")]public static readonly IRefIdProperty ItemIdProperty = P<MouldViewModel>.RegisterRefId(e => e.ItemId, ReferenceType.Normal);public static readonly RefEntityProperty<CYVIVO.Items.Item> ItemProperty = P<MouldViewModel>.RegisterRef(e => e.Item, ItemIdProperty);
        [Label("物料编码")]
        public static readonly Property<String> ItemCodeProperty = P<MouldViewModel>.Register(e => e.ItemCode);
        [Label("物料名称")]
        public static readonly Property<String> ItemNameProperty = P<MouldViewModel>.Register(e => e.ItemName);

        public double MouldId
        {
            get { return GetProperty(MouldIdProperty); }
            set { SetProperty(MouldIdProperty, value); }
        }
        public String MouldCode
        {
            get { return GetProperty(MouldCodeProperty); }
            set { SetProperty(MouldCodeProperty, value); }
        }
        public String MouldName
        {
            get { return GetProperty(MouldNameProperty); }
            set { SetProperty(MouldNameProperty, value); }
        }
        public String Remark
        {
            get { return GetProperty(RemarkProperty); }
            set { SetProperty(RemarkProperty, value); }
        }
        public State State
        {
            get { return GetProperty(StateProperty); }
            set { SetProperty(StateProperty, value); }
        }
        public double MouldMainItemId
        {
            get { return GetProperty(MouldMainItemIdProperty); }
            set { SetProperty(MouldMainItemIdProperty, value); }
        }
        public double MouldItemId
        {
            get { return GetProperty(MouldItemIdProperty); }
            set { SetProperty(MouldItemIdProperty, value); }
        }
        public decimal Qty
        {
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }
        public decimal Sam
        {
            get { return GetProperty(SamProperty); }
            set { SetProperty(SamProperty, value); }
        }
        public Boolean IsSameMode
        {
            get { return GetProperty(IsSameModeProperty); }
            set { SetProperty(IsSameModeProperty, value); }
        }
        public Boolean IsMainItem
        {
            get { return GetProperty(IsMainItemProperty); }
            set { SetProperty(IsMainItemProperty, value); }
        }
        public String InsertProperties
        {
            get { return GetProperty(InsertPropertiesProperty); }
            set { SetProperty(InsertPropertiesProperty, value); }
        }
        public double ItemId
        {
            // The stored reference id is cast to double here; the setter writes only the id, and
            // Item is resolved from it by GetRefEntity.
            get { return (double)GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }}
        public CYVIVO.Items.Item Item
        {
            // Reads the referenced Item through the registration that is linked to ItemIdProperty.
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }}
        public String ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }
        public String ItemName
        {
            get { return GetProperty(ItemNameProperty); }
            set { SetProperty(ItemNameProperty, value); }
        }

    }


    [Serializable]
    [RootEntity]
    class MouldMainItemViewModel : MouldViewModel
    {
        internal MouldMainItemViewModel()
        {
            // Every instance starts with IsMainItem true, because its config excludes that column
            // from mapping.
            IsMainItem = true;
        }
    }


    class MouldMainItemViewModelEntityConfig : EntityConfig<MouldMainItemViewModel>
    {
        /// <summary>
        /// Sets up the view that instances of the main-item subtype are read from.
        /// </summary>
        protected override void ConfigMeta()
        {

            // The view joins Mould_Mould's id to Mould_MouldItem's MouldId, so each result row is
            // one mould paired with one of its items. The anonymous type lists the columns
            // projected from the joined tables.
            Meta.MapView(() => Query.Table("Mould_Mould") //当前数据源的表名：可在数据库中确认表名
            .Join(Query.Table("Mould_MouldItem"), "id", "MouldId", (Mould_MouldColumn) => new
            {
                Mould_MouldColumn.Id
                ,
                Mould_MouldColumn.ItemId,
                Mould_MouldColumn.Remark,
                Mould_MouldColumn.State,
                Mould_MouldColumn.IsMainItem,
                Mould_MouldColumn.Code,
                Mould_MouldColumn.Name,
                Mould_MouldColumn.Qty,
                Mould_MouldColumn.Sam
            })).MapAllProperties();
            // IsMainItem is excluded from column mapping, so the value preset in the constructor
            // is not paired with a column.
            Meta.DontMapColumn(Meta.Property(MouldViewModel.IsMainItemProperty));
            // Marks this as a plain list entity, not a tree.
            Meta.IsTreeEntity = false;
        }
    }


    [Serializable]
    [RootEntity]
    class MouldAttachItemViewModel : MouldViewModel
    {
        internal MouldAttachItemViewModel()
        {
            // Both flags are preset, and the config below excludes both of their columns from
            // mapping.
            IsSameMode = true;
            IsMainItem = false;
        }
    }


    class MouldAttachItemViewModelEntityConfig : EntityConfig<MouldAttachItemViewModel>
    {
        protected override void ConfigMeta()
        {

            Meta.MapView(() => Query.Table("Mould_Mould") //当前数据源的表名：可在数据库中确认表名
            .Join(Query.Table("Mould_MouldItem"), "id", "MouldId", (Mould_MouldColumn) => new
            {
                Mould_MouldColumn.Id
                ,
                Mould_MouldColumn.ItemId,
                Mould_MouldColumn.Remark,
                Mould_MouldColumn.State,
                Mould_MouldColumn.IsMainItem,
                Mould_MouldColumn.Code,
                Mould_MouldColumn.Name,
                Mould_MouldColumn.Qty,
                Mould_MouldColumn.Sam
            })).MapAllProperties();
            // Unlike the main-item config, this one excludes IsSameMode as well as IsMainItem.
            Meta.DontMapColumn(Meta.Property(MouldViewModel.IsMainItemProperty));
            Meta.DontMapColumn(Meta.Property(MouldViewModel.IsSameModeProperty));
            Meta.IsTreeEntity = false;
        }
    }
}
