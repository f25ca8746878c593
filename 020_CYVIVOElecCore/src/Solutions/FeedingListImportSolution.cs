/*
 * Defines the root entity for a feeding list import scheme. It holds a code, a name, a start row,
 * a state, a scheme type, an optional equipment type, a remark, and three strings that name a DLL,
 * a file and a parsing class. Its DetailList holds the FeedingListSolutionDetail rows that link
 * back to it through SolutionId. FeedingListImportSolutionConfig maps every registered property to
 * table ELEC_FL_IMPORT_SOL. ImportSolutionController loads these entities by Id.
 * ImportSolutionReferenceRule puts Name into its message when a referenced scheme is deleted.
 */
using System;
using CYVIVO.ManagedProperty;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.Equipments.EquipTypes;
using CYVIVO.ObjectModel;

namespace CYVIVO.Elec.Core.Solutions
{
    ///料站表导入方案
    [RootEntity]
    [DisplayMember("Name")]
    [CriteriaQuery]
    [Label("料站表导入方案")]
    [Serializable]
    public class FeedingListImportSolution : DataEntity
    {

        public FeedingListImportSolution()
        {
        }

        /// <summary>
        /// Code carries both Required and NotDuplicate. Name carries the same pair of rules, so
        /// neither value may be empty or repeated across schemes.
        /// </summary>
        [Required, NotDuplicate, Label("方案编码")]
        public static readonly Property<string> CodeProperty = P<FeedingListImportSolution>.Register(e => e.Code);
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        [Required, NotDuplicate, Label("方案名称")]
        public static readonly Property<string> NameProperty = P<FeedingListImportSolution>.Register(e => e.Name);
        public string Name 
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        /// <summary>
        /// MinValue(1) makes 1 the lowest accepted start row, so row numbering here begins at 1,
        /// not 0.
        /// </summary>
        [Required, Label("开始行")]
        [MinValue(1)]
        public static readonly Property<int> BeginRowProperty = P<FeedingListImportSolution>.Register(e => e.BeginRow);
        public int BeginRow
        {
            get { return GetProperty(BeginRowProperty); }
            set { SetProperty(BeginRowProperty, value); }
        }

        [Label("状态")]
        public static readonly Property<State> StateProperty = P<FeedingListImportSolution>.Register(e => e.State);
        public State State 
        {
            get { return GetProperty(StateProperty); }
            set { SetProperty(StateProperty, value); }
        }

        [Label("方案类型")]
        public static readonly Property<SolutionType> SolutionTypeProperty = P<FeedingListImportSolution>.Register(e => e.SolutionType);
        public SolutionType SolutionType 
        {
            get { return GetProperty(SolutionTypeProperty); }
            set { SetProperty(SolutionTypeProperty, value); }
        }

        /// <summary>
        /// The reference is nullable (double?), so a scheme may be saved with no equipment type.
        /// </summary>
        [Label("设备类型")]
        public static readonly IRefIdProperty EquipTypeIdProperty = P<FeedingListImportSolution>.RegisterRefId(e => e.EquipTypeId);
        public double? EquipTypeId
         {
            get { return (double?)GetRefNullableId(EquipTypeIdProperty); }
            set { SetRefNullableId(EquipTypeIdProperty, value); }
        }

        /// <summary>
        /// This entity reference is paired with EquipTypeIdProperty. The Id and the EquipType
        /// object describe one reference, so setting either one updates the same link.
        /// </summary>
        public static readonly RefEntityProperty<EquipType> EquipTypeProperty = P<FeedingListImportSolution>.RegisterRef(e => e.EquipType, EquipTypeIdProperty);
        public EquipType EquipType
        {
            get { return GetRefEntity(EquipTypeProperty); }
            set { SetRefEntity(EquipTypeProperty, value); }
        }

        /// <summary>
        /// MaxLength(100) limits the remark to 100 characters. Code, Name, DllName, FileName and
        /// AnalyClass have no length attribute here.
        /// </summary>
        [Label("备注"), MaxLength(100)]
        public static readonly Property<string> RemarkProperty = P<FeedingListImportSolution>.Register(e => e.Remark);
        public string Remark 
        {
            get { return GetProperty(RemarkProperty); }
            set { SetProperty(RemarkProperty, value); }
        }

        [Label("DLL名称")]
        public static readonly Property<string> DllNameProperty = P<FeedingListImportSolution>.Register(e => e.DllName);
        public string DllName 
        {
            get { return GetProperty(DllNameProperty); }
            set { SetProperty(DllNameProperty, value); }
        }

        [Label("文件名称")]
        public static readonly Property<string> FileNameProperty = P<FeedingListImportSolution>.Register(e => e.FileName);
        public string FileName 
        {
            get { return GetProperty(FileNameProperty); }
            set { SetProperty(FileNameProperty, value); }
        }

        [Label("程序解析类")]
        public static readonly Property<string> AnalyClassProperty = P<FeedingListImportSolution>.Register(e => e.AnalyClass);
        public string AnalyClass 
        {
            get { return GetProperty(AnalyClassProperty); }
            set { SetProperty(AnalyClassProperty, value); }
        }

        /// <summary>
        /// Each FeedingListSolutionDetail in this list points back to its scheme through its strong
        /// SolutionId reference.
        /// </summary>
        public static readonly ListProperty<EntityList<FeedingListSolutionDetail>> DetailListProperty 
            = P<FeedingListImportSolution>.RegisterList(e => e.DetailList);
        public EntityList<FeedingListSolutionDetail> DetailList 
        {
            // The list is loaded lazily, so detail rows are fetched only when DetailList is first
            // read.
            get { return GetLazyList(DetailListProperty); }
        }

    }

    internal class FeedingListImportSolutionConfig : EntityConfig<FeedingListImportSolution>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties maps each registered property above to a column of
            // ELEC_FL_IMPORT_SOL, including the EquipTypeId reference.
            Meta.MapTable("ELEC_FL_IMPORT_SOL").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }

}
