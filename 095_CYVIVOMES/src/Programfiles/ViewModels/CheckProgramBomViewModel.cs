/*
 * Holds one row of values tied to a work order BOM line and a station: item code, item name,
 * specification model, program file name, file path and extension, a ConfirmStatus, and the
 * IsHighlightRed and IsConfirm flags. It derives from ViewModel, not from DataEntity as
 * StationProgramRecord does. Only Bom and Station are references, and each is paired with a double
 * id property. Every other value is a plain registered property that is set directly rather than
 * derived from the references, so it keeps its assigned value even if Bom changes.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.MES.WorkOrders;
using CYVIVO.Tech.Stations;
namespace CYVIVO.MES.Programfiles.ViewModels
{
    /// <summary>
    /// ViewModel CheckProgramBomViewModel
    /// </summary>
    [Serializable]
    [RootEntity]
    public class CheckProgramBomViewModel : ViewModel
    {
        /// <summary>
        /// 工单Bom
        /// </summary>
        [Label("工单Bom")]
        public static readonly IRefIdProperty BomIdProperty = P<CheckProgramBomViewModel>.RegisterRefId(e => e.BomId, ReferenceType.Default);
        /// <summary>
        /// 工单Bom
        /// </summary>
        [Required]
        [ClearOnCopy]
        public double BomId
        {
            // Required, non-nullable double key for the WorkOrderBom; [ClearOnCopy] is declared
            // here and on StationId, which are the model's only two reference keys.
            get { return GetRefId(BomIdProperty); }
            set { SetRefId(BomIdProperty, value); }
        }

        /// <summary>
        /// Entity side of BomId, typed WorkOrderBom rather than Item, so the row points at the BOM
        /// line itself and not directly at a material.
        /// </summary>
        public static readonly RefEntityProperty<WorkOrderBom> BomProperty = P<CheckProgramBomViewModel>.RegisterRef(e=>e.Bom, BomIdProperty);
        /// <summary>
        /// 工单Bom
        /// </summary>
        public WorkOrderBom Bom
        {
            get { return GetRefEntity(BomProperty); }
            set { SetRefEntity(BomProperty, value); }
        }

        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<String> ItemCodeProperty = P<CheckProgramBomViewModel>.Register(e => e.ItemCode);
        /// <summary>
        /// 物料编码
        /// </summary>
        public String ItemCode
        {
            // ItemCode, ItemName and SpecificationModel are plain strings registered with Register
            // rather than as views over Bom, so whoever builds the row must fill them in.
            get { return GetProperty(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }

        /// <summary>
        /// 物料名称
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<String> ItemNameProperty = P<CheckProgramBomViewModel>.Register(e => e.ItemName);
        /// <summary>
        /// 物料名称
        /// </summary>
        public String ItemName
        {
            get { return GetProperty(ItemNameProperty); }
            set { SetProperty(ItemNameProperty, value); }
        }

        /// <summary>
        /// 规格型号
        /// </summary>
        [Label("规格型号")]
        public static readonly Property<String> SpecificationModelProperty = P<CheckProgramBomViewModel>.Register(e => e.SpecificationModel);
        /// <summary>
        /// 规格型号
        /// </summary>
        public String SpecificationModel
        {
            get { return GetProperty(SpecificationModelProperty); }
            set { SetProperty(SpecificationModelProperty, value); }
        }

        /// <summary>
        /// 程序文件名称
        /// </summary>
        [Label("程序文件名称")]
        public static readonly Property<String> ProgramfileNameProperty = P<CheckProgramBomViewModel>.Register(e => e.ProgramfileName);
        /// <summary>
        /// 程序文件名称
        /// </summary>
        public String ProgramfileName
        {
            // This ProgramfileName is a settable string, whereas
            // StationProgramRecord.ProgramfileName is a read-only view over its ProgramfileDetail.
            get { return GetProperty(ProgramfileNameProperty); }
            set { SetProperty(ProgramfileNameProperty, value); }
        }

        /// <summary>
        /// 状态
        /// </summary>
        [Label("状态")]
        public static readonly Property<ConfirmStatus> ConfirmStatusProperty = P<CheckProgramBomViewModel>.Register(e => e.ConfirmStatus);
        /// <summary>
        /// 状态
        /// </summary>
        public ConfirmStatus ConfirmStatus
        {
            // ConfirmStatus is a non-nullable enum, unlike StationProgramRecord.OperationType, so
            // every row holds some status value.
            get { return GetProperty(ConfirmStatusProperty); }
            set { SetProperty(ConfirmStatusProperty, value); }
        }

        /// <summary>
        /// 工位
        /// </summary>
        [Label("工位")]
        public static readonly IRefIdProperty StationIdProperty = P<CheckProgramBomViewModel>.RegisterRefId(e => e.StationId, ReferenceType.Default);
        /// <summary>
        /// 工位
        /// </summary>
        [Required]
        [ClearOnCopy]
        public double StationId
        {
            // Required double key for the Station, paired with StationProperty below in the same
            // way as BomId and Bom.
            get { return GetRefId(StationIdProperty); }
            set { SetRefId(StationIdProperty, value); }
        }

        public static readonly RefEntityProperty<Station> StationProperty = P<CheckProgramBomViewModel>.RegisterRef(e=>e.Station, StationIdProperty);
        /// <summary>
        /// 工位
        /// </summary>
        public Station Station
        {
            get { return GetRefEntity(StationProperty); }
            set { SetRefEntity(StationProperty, value); }
        }

        /// <summary>
        /// 文件路径
        /// </summary>
        [Label("文件路径")]
        public static readonly Property<String> FilePathProperty = P<CheckProgramBomViewModel>.Register(e => e.FilePath);
        /// <summary>
        /// 文件路径
        /// </summary>
        public String FilePath
        {
            // FilePath and FileExtesion are separate plain strings, and nothing in this class
            // derives one from the other.
            get { return GetProperty(FilePathProperty); }
            set { SetProperty(FilePathProperty, value); }
        }

        /// <summary>
        /// 扩展名
        /// </summary>
        [Label("扩展名")]
        public static readonly Property<String> FileExtesionProperty = P<CheckProgramBomViewModel>.Register(e => e.FileExtesion);
        /// <summary>
        /// 扩展名
        /// </summary>
        public String FileExtesion
        {
            get { return GetProperty(FileExtesionProperty); }
            set { SetProperty(FileExtesionProperty, value); }
        }

        /// <summary>
        /// 是否标红
        /// </summary>
        [Label("是否标红")]
        public static readonly Property<bool> IsHighlightRedProperty = P<CheckProgramBomViewModel>.Register(e => e.IsHighlightRed);
        /// <summary>
        /// 是否标红
        /// </summary>
        public bool IsHighlightRed
        {
            // IsHighlightRed and IsConfirm are non-nullable bools, so each row reads either true
            // or false for both and never an unset state.
            get { return GetProperty(IsHighlightRedProperty); }
            set { SetProperty(IsHighlightRedProperty, value); }
        }

        /// <summary>
        /// 是否确认
        /// </summary>
        [Label("是否确认")]
        public static readonly Property<bool> IsConfirmProperty = P<CheckProgramBomViewModel>.Register(e => e.IsConfirm);
        /// <summary>
        /// 是否确认
        /// </summary>
        public bool IsConfirm
        {
            get { return GetProperty(IsConfirmProperty); }
            set { SetProperty(IsConfirmProperty, value); }
        }


    }
}
