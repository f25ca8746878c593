/*
 * Defines the BOM import solution entity, which describes how spreadsheet cells map to BOM detail
 * properties. Its DetailList holds one mapping per property, and BeginRow says where the repeated
 * data starts. ProductBomDataHandle reads both when it checks and imports a file.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Domain.Validation;
using CYVIVO.Elec.Core.Solutions;
using CYVIVO.Items;

namespace CYVIVO.Elec.Items.ProductBoms
{
    /// <summary>
    /// ProductBomImportSolution
    /// </summary>
    [Serializable]
    [RootEntity]
    [DisplayMember(nameof(Name))]
    [Label("BOM导入方案")]
    
    public class ProductBomImportSolution : DataEntity
    {
        /// <summary>
        /// CodeProperty
        /// </summary>
        [Required]
        [NotDuplicate]
        [Label("方案编码")]
        public static readonly Property<string> CodeProperty = P<ProductBomImportSolution>.Register(e => e.Code);

        /// <summary>
        /// NameProperty
        /// </summary>
        [Required]
        [NotDuplicate]
        [Label("方案名称")]
        public static readonly Property<string> NameProperty = P<ProductBomImportSolution>.Register(e => e.Name);

        /// <summary>
        /// BeginRowProperty
        /// </summary>
	    [Required]
        [MinValue(1)]
        [Label("开始行")]
        public static readonly Property<int> BeginRowProperty = P<ProductBomImportSolution>.Register(e => e.BeginRow);

        /// <summary>
        /// StateProperty
        /// </summary>
        [Label("状态")]
        public static readonly Property<State> StateProperty = P<ProductBomImportSolution>.Register(e => e.State);

        /// <summary>
        /// DetailListProperty
        /// </summary>
        public static readonly ListProperty<EntityList<ProductBomSolutionDetail>> DetailListProperty = P<ProductBomImportSolution>.RegisterList(e => e.DetailList);

        /// <summary>
        /// 构造器
        /// </summary>
	    public ProductBomImportSolution()
        {
        }

        /// <summary>
        /// CodeProperty
        /// </summary>
        public string Code
        {
            // Code and Name are each required, and their NotDuplicate attributes keep each value
            // unique across solutions.
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        /// <summary>
        /// NameProperty
        /// </summary>
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        /// <summary>
        /// BeginRowProperty
        /// </summary>
        public int BeginRow
        {
            // BeginRow is one-based and at least 1. The import subtracts 1 to get the first table
            // row index, and passes that same value to blank-row removal.
            get { return GetProperty(BeginRowProperty); }
            set { SetProperty(BeginRowProperty, value); }
        }

        /// <summary>
        /// StateProperty
        /// </summary>
        public State State
        {
            get { return GetProperty(StateProperty); }
            set { SetProperty(StateProperty, value); }
        }

        /// <summary>
        /// DetailListProperty
        /// </summary>
        public EntityList<ProductBomSolutionDetail> DetailList
        {
            // Loaded lazily on first access. There is no setter, so details are added to the
            // returned list rather than the list being replaced.
            get { return GetLazyList(DetailListProperty); }
        }
    }

    internal class ProductBomImportSolutionConfig : EntityConfig<ProductBomImportSolution>
    {
        /// <summary>
        /// Configures persistence for the entity, with phantoms enabled as on the detail entity.
        /// </summary>
        protected override void ConfigMeta()
        {
            Meta.MapTable("ELEC_PROD_BOM_SOL").MapAllProperties();

            // 开启预置属性功能
            Meta.EnablePhantoms();
        }
    }
}
