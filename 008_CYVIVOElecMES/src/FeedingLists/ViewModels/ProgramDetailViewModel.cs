/*
 * Describes one placement-program detail row: the import solution, equipment account and item it
 * refers to; the zone, station, feeder, board and tag position it occupies; its X and Y
 * coordinates; an optional angle; a slot; and a skip-material flag. Each reference is a pair of a
 * double id property and an entity property registered against that id. ItemCode and AccountCode
 * are view properties that read Code through the Item and EquipAccount references. The coordinate,
 * angle and skip-material names match the tolerance groups in ProgramVerifyConfigValue.
 */
using CYVIVO.Elec.Core.Solutions;
using CYVIVO.Equipments.EquipAccounts;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Items;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.Elec.MES.FeedingLists.ViewModels
{
    /// <summary>
    /// 程序明细信息
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("程序明细信息")]
    public class ProgramDetailViewModel : ViewModel
    {

        /// <summary>
        /// 导入方案Id
        /// </summary>
        [Label("导入方案")]
        public static readonly IRefIdProperty SolutionIdProperty = P<ProgramDetailViewModel>.RegisterRefId<double>(e => e.SolutionId, ReferenceType.Normal);
        /// <summary>
        /// 导入方案
        /// </summary>
        public double SolutionId
        {
            // The result of GetRefId is cast to double because the id was registered with
            // RegisterRefId<double>; the setter passes the double back through SetRefId.
            get { return (double)GetRefId(SolutionIdProperty); }
            set { SetRefId(SolutionIdProperty, value); }
        }
        /// <summary>
        /// 导入方案
        /// </summary>
        public static readonly RefEntityProperty<FeedingListImportSolution> SolutionProperty = P<ProgramDetailViewModel>.RegisterRef<FeedingListImportSolution>(e => e.Solution, SolutionIdProperty);
        /// <summary>
        /// 导入方案
        /// </summary>
        public FeedingListImportSolution Solution
        {
            // SolutionProperty was registered with SolutionIdProperty, so this entity and
            // SolutionId describe the same reference.
            get { return GetRefEntity<FeedingListImportSolution>(SolutionProperty); }
            set { SetRefEntity(SolutionProperty, value); }
        }
        /// <summary>
        /// 设备账户
        /// </summary>
        public static readonly IRefIdProperty EquipAccountIdProperty = P<ProgramDetailViewModel>.RegisterRefId<double>(e => e.EquipAccountId, ReferenceType.Normal);
        /// <summary>
        /// 设备账户
        /// </summary>
        public double EquipAccountId
        {
            // Same id-and-entity pairing as the solution: EquipAccountIdProperty is the id half,
            // and EquipAccountProperty below is registered against it, without a Label of its own.
            get { return (double)GetRefId(EquipAccountIdProperty); }
            set { SetRefId(EquipAccountIdProperty, value); }
        }
        /// <summary>
        /// 设备账户
        /// </summary>
        public static readonly RefEntityProperty<EquipAccount> EquipAccountProperty = P<ProgramDetailViewModel>.RegisterRef<EquipAccount>(e => e.EquipAccount, EquipAccountIdProperty);
        /// <summary>
        /// 设备账户
        /// </summary>
        public EquipAccount EquipAccount
        {
            // The entity half of the equipment reference; AccountCode reads its Code through this
            // property.
            get { return GetRefEntity<EquipAccount>(EquipAccountProperty); }
            set { SetRefEntity(EquipAccountProperty, value); }
        }
        /// <summary>
        /// 物料
        /// </summary>
        public static readonly IRefIdProperty ItemIdProperty = P<ProgramDetailViewModel>.RegisterRefId<double>(e => e.ItemId, ReferenceType.Normal);
        /// <summary>
        /// 物料
        /// </summary>
        public double ItemId
        {
            // Item id, cast to double like the other reference ids.
            get { return (double)GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }
        /// <summary>
        /// 物料
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty = P<ProgramDetailViewModel>.RegisterRef<Item>(e => e.Item, ItemIdProperty);
        /// <summary>
        /// 物料
        /// </summary>
        public Item Item
        {
            // The entity half of the item reference; ItemCode reads its Code through this
            // property.
            get { return GetRefEntity<Item>(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// 分区
        /// </summary>
        [Label("分区")]
        public static readonly Property<string> SubareaProperty = P<ProgramDetailViewModel>.Register(e => e.Subarea);
        /// <summary>
        /// 分区
        /// </summary>
        public string Subarea
        {
            // Subarea, BigStance, Stance, Feeder, BoardNo, TagNumber and SlotPosition are plain
            // strings kept exactly as given, so null or empty text passes through this model
            // unchanged.
            get { return GetProperty(SubareaProperty); }
            set { SetProperty(SubareaProperty, value); }
        }

        /// <summary>
        /// 大站位
        /// </summary>
        [Label("大站位")]
        public static readonly Property<string> BigStanceProperty = P<ProgramDetailViewModel>.Register(e => e.BigStance);
        /// <summary>
        /// 大站位
        /// </summary>
        public string BigStance
        {
            // BigStance is held separately from Stance; the model does not derive one from the
            // other.
            get { return GetProperty(BigStanceProperty); }
            set { SetProperty(BigStanceProperty, value); }
        }

        /// <summary>
        /// 站位
        /// </summary>
        [Label("站位")]
        public static readonly Property<string> StanceProperty = P<ProgramDetailViewModel>.Register(e => e.Stance);
        /// <summary>
        /// 站位
        /// </summary>
        public string Stance
        {
            // Stance has the same name and label as StanceViewModel.Stance.
            get { return GetProperty(StanceProperty); }
            set { SetProperty(StanceProperty, value); }
        }

        /// <summary>
        /// Feeder
        /// </summary>
        [Label("Feeder")]
        public static readonly Property<string> FeederProperty = P<ProgramDetailViewModel>.Register(e => e.Feeder);
        /// <summary>
        /// Feeder
        /// </summary>
        public string Feeder
        {
            // Feeder is stored as text, not as a reference to an equipment entity like
            // EquipAccount.
            get { return GetProperty(FeederProperty); }
            set { SetProperty(FeederProperty, value); }
        }

        /// <summary>
        /// 板号
        /// </summary>
        [Label("板号")]
        public static readonly Property<string> BoardNoProperty = P<ProgramDetailViewModel>.Register(e => e.BoardNo);
        /// <summary>
        /// 板号
        /// </summary>
        public string BoardNo
        {
            // BoardNo is text, so a value like 01 keeps its leading zero.
            get { return GetProperty(BoardNoProperty); }
            set { SetProperty(BoardNoProperty, value); }
        }

        /// <summary>
        /// 点位
        /// </summary>
        [Label("点位")]
        public static readonly Property<string> TagNumberProperty = P<ProgramDetailViewModel>.Register(e => e.TagNumber);
        /// <summary>
        /// 点位
        /// </summary>
        public string TagNumber
        {
            // TagNumber carries the label 点位, the same label used for Gssp in GsspViewModel and
            // StanceViewModel.
            get { return GetProperty(TagNumberProperty); }
            set { SetProperty(TagNumberProperty, value); }
        }

        /// <summary>
        /// X坐标
        /// </summary>
        [Label("X坐标")]
        public static readonly Property<decimal> XCoordinateProperty = P<ProgramDetailViewModel>.Register(e => e.XCoordinate);
        /// <summary>
        /// X坐标
        /// </summary>
        public decimal XCoordinate
        {
            // XCoordinate is a non-nullable decimal, unlike the nullable deviation of the same
            // name in ProgramVerifyConfigValue, so a detail row always has a number here.
            get { return GetProperty(XCoordinateProperty); }
            set { SetProperty(XCoordinateProperty, value); }
        }

        /// <summary>
        /// Y坐标
        /// </summary>
        [Label("Y坐标")]
        public static readonly Property<decimal> YCoordinateProperty = P<ProgramDetailViewModel>.Register(e => e.YCoordinate);
        /// <summary>
        /// Y坐标
        /// </summary>
        public decimal YCoordinate
        {
            // YCoordinate is non-nullable as well, so both coordinates always read as a number.
            get { return GetProperty(YCoordinateProperty); }
            set { SetProperty(YCoordinateProperty, value); }
        }

        /// <summary>
        /// 极性/角度
        /// </summary>
        [Label("极性/角度")]
        public static readonly Property<decimal?> AngleProperty = P<ProgramDetailViewModel>.Register(e => e.Angle);
        /// <summary>
        /// 角度
        /// </summary>
        public decimal? Angle
        {
            // Angle is nullable: its label covers polarity or angle, and a row can leave it empty,
            // which the coordinates cannot.
            get { return GetProperty(AngleProperty); }
            set { SetProperty(AngleProperty, value); }
        }

        /// <summary>
        /// 槽位
        /// </summary>
        [Label("槽位")]
        public static readonly Property<string> SlotPositionProperty = P<ProgramDetailViewModel>.Register(e => e.SlotPosition);
        /// <summary>
        /// 槽位
        /// </summary>
        public string SlotPosition
        {
            // SlotPosition is a string kept beside Feeder and Stance; nothing in this model ties
            // the three together.
            get { return GetProperty(SlotPositionProperty); }
            set { SetProperty(SlotPositionProperty, value); }
        }

        /// <summary>
        /// 跳料
        /// </summary>
        [Label("跳料")]
        public static readonly Property<bool> SkipMaterialProperty = P<ProgramDetailViewModel>.Register(e => e.SkipMaterial);
        /// <summary>
        /// 跳料
        /// </summary>
        public bool SkipMaterial
        {
            // SkipMaterial is a bool here, while ProgramVerifyConfigValue keeps a bool flag
            // IsSkipMaterial and a nullable decimal SkipMaterial.
            get { return GetProperty(SkipMaterialProperty); }
            set { SetProperty(SkipMaterialProperty, value); }
        }

        #region 扩展字段
        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<ProgramDetailViewModel>.RegisterView(e => e.ItemCode, p => p.Item.Code);
        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCode
        {
            // RegisterView binds ItemCode to the path Item.Code, so it reflects the referenced
            // item's code rather than a value of its own.
            get { return GetProperty(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }

        /// <summary>
        /// 设备编码
        /// </summary>
        [Label("设备编码")]
        public static readonly Property<string> AccountCodeProperty = P<ProgramDetailViewModel>.RegisterView(e => e.AccountCode, p => p.EquipAccount.Code);
        /// <summary>
        /// 设备编码
        /// </summary>
        public string AccountCode
        {
            // AccountCode is bound the same way, to EquipAccount.Code.
            get { return GetProperty(AccountCodeProperty); }
            set { SetProperty(AccountCodeProperty, value); }
        }
        #endregion
    }
}
