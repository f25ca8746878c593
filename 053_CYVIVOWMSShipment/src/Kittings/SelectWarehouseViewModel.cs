/*
 * Describes one warehouse row with code, name, category, simple code, a frozen flag, a library
 * type and a top flag. Each CLR property is a thin wrapper whose getter and setter call
 * GetProperty and SetProperty on a static managed Property registered through
 * P<SelectWarehouseViewModel>.Register. The values therefore live in the base ViewModel's property
 * storage, and the class declares no backing fields. The ConditionQueryType attribute pairs the
 * type with SelectWarehouseViewModelCriteria, whose Fetch asks KittingController.GetWarehouseData
 * for the rows.
 */
using System;
using System.Linq.Expressions;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;
using CYVIVO.Services;
using CYVIVO.Warehouses;
using CYVIVO.WMS.Shipment.Kittings;

namespace CYVIVO.WMS.Shipment.Kittings
{
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(SelectWarehouseViewModelCriteria))]
    public class SelectWarehouseViewModel : ViewModel
    {
        /// <summary>
        /// 编码
        /// &gt; 【必填】真实值类型
        /// </summary>
        [Required]
        [NotDuplicate]
        [MaxLength(80)]
        [Label("编码")]
        public static readonly Property<string> CodeProperty = P<SelectWarehouseViewModel>.Register(e => e.Code);
        /// <summary>
        /// The Required, NotDuplicate and MaxLength(80) attributes on CodeProperty govern this
        /// value. Name carries the same three. Category has Required and the length limit but not
        /// NotDuplicate, so two rows may share a category.
        /// </summary>
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }
        /// <summary>
        /// 名称
        /// &gt; 【必填】真实值类型
        /// </summary>
        [Required]
        [NotDuplicate]
        [MaxLength(80)]
        [Label("名称")]
        public static readonly Property<string> NameProperty = P<SelectWarehouseViewModel>.Register(e => e.Name);
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }
        /// <summary>
        /// 分类
        /// &gt; 【必填】真实值类型
        /// </summary>
        [Required]
        [Label("分类")]
        [MaxLength(80)]
        public static readonly Property<string> CategoryProperty = P<SelectWarehouseViewModel>.Register(e => e.Category);
        public string Category
        {
            get { return GetProperty(CategoryProperty); }
            set { SetProperty(CategoryProperty, value); }
        }
        /// <summary>
        /// 简码
        /// </summary>
        [Label("简码")]
        [MaxLength(80)]
        public static readonly Property<string> SimpleCodeProperty = P<SelectWarehouseViewModel>.Register(e => e.SimpleCode);
        /// <summary>
        /// SimpleCode and every property after it carry no Required attribute, so they may be left
        /// unset.
        /// </summary>
        public string SimpleCode
        {
            get { return GetProperty(SimpleCodeProperty); }
            set { SetProperty(SimpleCodeProperty, value); }
        }
        /// <summary>
        /// 是否冻结
        /// </summary>
        [Label("是否冻结")]
        public static readonly Property<bool> IsFrozenProperty = P<SelectWarehouseViewModel>.Register(e => e.IsFrozen);
        public bool IsFrozen
        {
            get { return GetProperty(IsFrozenProperty); }
            set { SetProperty(IsFrozenProperty, value); }
        }

        /// <summary>
        /// 类型
        /// </summary>
        [Label("类型")]
        public static readonly Property<LibraryType> LibraryTypeProperty = P<SelectWarehouseViewModel>.Register(e => e.LibraryType);
        public LibraryType LibraryType
        {
            get { return GetProperty(LibraryTypeProperty); }
            set { SetProperty(LibraryTypeProperty, value); }
        }

        /// <summary>
        /// Unlike every other property here, IsTop has neither a Label nor a summary, so no display
        /// caption is attached to it.
        /// </summary>
        public static readonly Property<bool> IsTopProperty = P<SelectWarehouseViewModel>.Register(e => e.IsTop);
        public bool IsTop
        {
            get { return GetProperty(IsTopProperty); }
            set { SetProperty(IsTopProperty, value); }
        }

        /// <summary>
        /// The body is empty because all state sits in the registered property storage, so there is
        /// nothing to initialise here.
        /// </summary>
        public SelectWarehouseViewModel() { }
    }
}
