/*
 * Turns lawn production notes and their volume rows into flat text records for a bill print.
 * GetPropertys lists the field names that can be bound for each record type. ConverterData appends
 * the matching values, in the same order, to whatever the base class produced, writing the
 * Separator character after each one. The two lists match by position, so a name and its value
 * must be added or removed at the same index. GetSimpleDatas supplies the records and falls back
 * to one empty note. For each note, ConverterData also calls two services: one fetches the note's
 * product and the other the database's current time.
 */
namespace CYVIVO.MES.LawnWorkOrders.Printables
{
    using CYVIVO.Common.Prints;
    using CYVIVO.Core.Items;
    using CYVIVO.Domain;
    using CYVIVO.MES.ProductionNotes;
    using CYVIVO.MES.ProductionNotes.ProductNodeVolumns;
    using CYVIVO.Services;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;

    [Serializable]
    [DisplayName("计划签单-草坪")]
    public class LawnFacProdNotePrintable : BillPrintable<LawnFacProdNote>
    {
        /// <summary>
        /// Delimiter written after every field in ConverterData, including the last, so a record
        /// with n fields holds n separators. If a record is split on this character, a value that
        /// itself contains it shifts every later field of that record.
        /// </summary>
        public override char Separator
        {
            get
            {
                return '▒';
            }
        }

        /// <summary>
        /// Returns the base's records unchanged when there is at least one. Otherwise it returns a
        /// one-element list holding a freshly constructed note, so callers always get a record to
        /// lay out.
        /// </summary>
        public override IEnumerable<object> GetSimpleDatas()
        {
            var output = base.GetSimpleDatas();

            // Count() enumerates the sequence to test it, and a null result and an empty one are
            // handled the same way.
            if (output == null || output.Count() == 0)

                output = new EntityList<LawnFacProdNote> { new LawnFacProdNote() };

            return output;
        }

        /// <summary>
        /// Appends names to the base's list only when type is exactly LawnFacProdNote or
        /// ProductNoteVolume. Any other type, including the default null, gets the base list
        /// unchanged.
        /// </summary>
        public override IEnumerable<string> GetPropertys(Type type = null)
        {
            // ToList builds a new list, so the names below can be appended without touching the
            // base sequence.
            var props = base.GetPropertys(type).ToList();

            // 50 names follow, one per value in the note branch of ConverterData, in the same
            // order.
            if (type == typeof(LawnFacProdNote))
            {
                props.Add("R_No"); // 单号
                props.Add("R_NoteType"); // 签单类型
                props.Add("R_ContractNo"); // 客户合同号
                props.Add("R_MachineNo"); // 机型编码
                props.Add("R_CustShortName"); // 客户简称
                props.Add("R_SingleQty"); // 单台数
                props.Add("R_PlanBeginDate"); // 计划开始日期
                props.Add("R_PlanEndDate"); // 计划结束日期
                props.Add("R_Version"); // 款式编号
                props.Add("R_Qty"); // 计划箱数
                props.Add("R_BoxQty"); // 箱数
                props.Add("R_FactoryCode"); // 工厂编码
                props.Add("R_ProcessCode"); // 工序编码
                props.Add("R_ProcessName"); // 工序名称
                props.Add("R_UnitCode"); // 部门编码
                props.Add("R_UnitName"); // 部门名称
                props.Add("R_State"); // 状态
                props.Add("R_PreItemState"); // 上道工序报工状态
                // Filled from note.Qty in ConverterData, the same value that fills R_Qty.
                props.Add("R_PlanQty"); // 工序计划数量
                props.Add("R_FinishQty"); // 工序完成数量
                props.Add("R_FinishBoxQty"); // 工序完成箱数
                props.Add("R_PassQty"); // 良品数
                props.Add("R_NgQty"); // 不良品数
                props.Add("R_ReleaseDate"); // 发放日期
                props.Add("R_DeliveryDate"); // 交货日期
                props.Add("R_ScheduleState"); // 排期状态
                props.Add("R_OANo"); // OA通知单号
                props.Add("R_OverProductionNo"); // 超产通知单号
                props.Add("R_ResignState"); // 重签状态
                props.Add("R_SubmitState"); // 报样状态
                props.Add("R_SilkCost"); // 加色成本
                props.Add("R_LabelRequirement"); // 挂牌要求
                props.Add("R_PackageFilm"); // 套塑料袋
                props.Add("R_Pullout"); // 拔草等级
                props.Add("R_SpecialRequirement"); // 特殊要求
                props.Add("R_Salesman"); // 客户供样
                props.Add("R_RegionManager"); // 回露条
                props.Add("R_LawnTech"); // 大货营业员编码
                props.Add("R_StraightSilkBatch"); // 直丝批次编号
                props.Add("R_CurveSilkBatch"); // 弯丝批次编号
                props.Add("R_GridBatchRecord"); // 网格批次编号
                props.Add("R_BaseClothBatchRecord"); // 底布批次编号
                props.Add("R_NoRollVolumeNo"); // 无卷草标单号
                props.Add("R_Styrofoam"); // 收泡沫
                props.Add("R_AuxiliaryMaterial"); // 加套辅料
                props.Add("R_Cost"); // 内销成本
                props.Add("RR_ProductCode"); // 产品编码
                props.Add("RR_ProductName"); // 产品名称
                props.Add("RR_ColorMasterBatch"); // 色母批次
                // The print date as an eight-digit year-month-day string, built in ConverterData
                // from the database clock rather than from any note field.
                props.Add("RR_PrintDateYYYYmmDD");
            }

            // 65 names follow, matching the 65 values of the volume branch of ConverterData
            // position by position.
            if (type == typeof(ProductNoteVolume))
            {
                props.Add("Note_Type"); // 单据类型
                props.Add("Note_No"); // 单据编号
                props.Add("Production_Type"); // 生产类型
                props.Add("Volume_No"); // 草标号
                props.Add("Prefix"); // 前缀
                props.Add("Start_Box_Num"); // 始箱号
                props.Add("End_Box_Num"); // 止箱号
                props.Add("Box_Qty"); // 箱数
                props.Add("Single_Box_Qty"); // 单箱数
                props.Add("Box_Total_Qty"); // 箱合计数
                props.Add("Color"); // 颜色
                props.Add("Color_T"); // 颜色
                props.Add("Volume_Long"); // 卷卡长
                props.Add("Width"); // 门幅
                props.Add("Area"); // 平方数
                props.Add("Pre_Diameter"); // 预估外径
                props.Add("Single_Theory_Cost"); // 单板单色理论成本
                props.Add("Single_Extra_Cost"); // 单板单色加单成本
                props.Add("Cost_Area"); // 计算平方数
                props.Add("Free_Sample_Volume_Long"); // 客供样卷长
                props.Add("Free_Sample_Size_Area"); // 客供样面积
                props.Add("Lawn_Model"); // 草坪机型
                props.Add("Crass_Volume_Type"); // 卷草类型
                props.Add("Single_Roll_Area"); // 单卷面积
                props.Add("Single_Roll_Len"); // 单卷长度
                props.Add("Factory_Code_Type"); // 工厂编码类型
                props.Add("Remark"); // 描述
                props.Add("Version"); // 款式
                props.Add("Raw_Note_No"); // 母嘜签单号
                props.Add("Raw_Row_Num"); // 母嘜卷号行号
                props.Add("Raw_Volume_No"); // 母嘜卷草标号
                props.Add("Production_Volume_Long"); // 生成卷长
                props.Add("Production_Width"); // 生成门幅
                props.Add("Production_Volume_Qty"); // 生成卷数
                props.Add("Production_Volume_No"); // 生成卷草标号
                props.Add("Merge_Volume_No"); // 同卷草标号
                props.Add("Sub_Joint_Type"); // 补加草卷类型
                props.Add("Volume_State"); // 卷草状态
                props.Add("Stitch_Rate"); // 针距
                props.Add("Gauge"); // 规格
                props.Add("Walk_Needle"); // 走针方式
                props.Add("Weaving_Type"); // 编织方式
                props.Add("Base_Cloth_Type"); // 垫布类型
                props.Add("Short_Back_Adhe_Way"); // 背胶方式简写
                props.Add("Back_Adhe_Way"); // 背胶方式
                props.Add("Base_Cloth"); // 垫布
                props.Add("Silk_Weigh"); // 丝重
                props.Add("Pullout_Grade"); // 拔草等级
                props.Add("Silk_Name"); // 丝名
                props.Add("Theory_Yarn_Cost"); // 理论耗纱成本
                props.Add("Consumption"); // 耗纱
                props.Add("Product_Type"); // 产品类型
                props.Add("Model"); // 模具
                props.Add("Cut_Type"); // 剪床类型
                props.Add("Primary_Name"); // 工序名
                props.Add("Prod_Note_State"); // 签单状态
                props.Add("Old_Sup_Long"); // 量皮长
                props.Add("Old_Sup_Width"); // 量皮门幅
                props.Add("Super_To_Big"); // 超转大
                props.Add("SM_Grass_Note_No"); // 草坪超市签单号
                props.Add("State_Text"); // 状态文本
                props.Add("Machine_Code"); // 机器编码
                props.Add("Machine_Name"); // 机器名称
                props.Add("Release_Machine_Code"); // 发行机器编码
                props.Add("Release_Machine_Name"); // 发行机器名称
            }

            return props;
        }

        /// <summary>
        /// Starts from the base's text for the object and appends a fixed run of fields chosen by
        /// the object's runtime type. The two type checks are independent ifs, and an object of
        /// neither type yields only the base text.
        /// </summary>
        public override string ConverterData(object data)
        {
            var result = base.ConverterData(data);

            if (data is LawnFacProdNote)
            {
                var note = data as LawnFacProdNote;

                if (note != null)
                {
                    // Looks up the note's product by Id through a resolved controller; a null
                    // result leaves the product code and name fields empty but keeps their
                    // separators. This lookup and the time query below run once per converted
                    // note, so printing many notes means two service calls per note.
                    var prodProduct = AppRuntime.Service.Resolve<ProductionNoteController>().GetProdNoteProductByNoteId(note.Id);

                    // Takes the time from the database rather than the local machine clock, so the
                    // printed date follows the database host.
                    var dbTime = AppRuntime.Service.Resolve<CYVIVO.ZENNOTIA.BaseData.ZENNOTIABaseDataController>().GetCurrentDbTime();

                    // Pads month and day to two digits, so month 7 and day 3 become 07 and 03.
                    // With a four-digit year the result is always eight characters in year, month,
                    // day order.
                    var time = $"{dbTime.Year}{dbTime.Month.ToString().PadLeft(2, '0')}{dbTime.Day.ToString().PadLeft(2, '0')}";

                    // String concatenation turns null members into empty text, including ?.
                    // results on a missing Machine, Process or Unit. A missing value therefore
                    // still takes its slot and later fields keep their positions, and enum states
                    // go through ToLabel to print as labels.
                    result +=
                    note.No + Separator +
                    note.NoteType + Separator +
                    note.ContractNo + Separator +
                    note.Machine?.Name + Separator +
                    note.CustShortName + Separator +
                    note.SingleQty + Separator +
                    note.PlanBeginDate + Separator +
                    note.PlanEndDate + Separator +
                    note.Version + Separator +
                    note.Qty + Separator +
                    note.BoxQty + Separator +
                    note.FactoryCode + Separator +
                    note.Process?.Code + Separator +
                    note.Process?.Name + Separator +
                    note.Unit?.Code + Separator +
                    note.Unit?.Name + Separator +
                    note.State.ToLabel() + Separator +
                    note.PreItemState.ToLabel() + Separator +
                    note.Qty + Separator +
                    note.FinishQty + Separator +
                    note.FinishBoxQty + Separator +
                    note.PassQty + Separator +
                    note.NgQty + Separator +
                    note.ReleaseDate + Separator +
                    note.DeliveryDate + Separator +
                    note.ScheduleState.ToLabel() + Separator +
                    note.OANo + Separator +
                    note.OverProductionNo + Separator +
                    note.ResignState.ToLabel() + Separator +
                    note.SubmitState.ToLabel() + Separator +
                    note.SilkCost + Separator +
                    note.LabelRequirement + Separator +
                    note.PackageFilm + Separator +
                    note.Pullout + Separator +
                    note.SpecialRequirement + Separator +
                    note.Salesman + Separator +
                    note.RegionManager + Separator +
                    note.LawnTech + Separator +
                    note.StraightSilkBatch + Separator +
                    note.CurveSilkBatch + Separator +
                    note.GridBatchRecord + Separator +
                    note.BaseClothBatchRecord + Separator +
                    note.NoRollVolumeNo + Separator +
                    note.Styrofoam + Separator +
                    note.AuxiliaryMaterial + Separator +
                    note.Cost + Separator +

                    prodProduct?.Code + Separator +
                    prodProduct?.Name + Separator +
                    note.ColorMasterBatch + Separator +
                    time + Separator;
                }
            }

            // Volume rows draw from three sources: the parent ProdNote, the ProductionVolume
            // detail, and the row's own State and machines. The note's State and the row's State
            // are printed as two separate fields.
            if (data is ProductNoteVolume)
            {
                var simple = data as ProductNoteVolume;

                if (simple != null)
                {
                    // A null ProdNote or ProductionVolume makes the whole ?. chain, including any
                    // ToLabel call on it, evaluate to null. That concatenates as an empty field,
                    // so the 65 positions stay aligned.
                    result +=
                    simple.ProdNote?.NoteType.ToLabel() + Separator +
                    simple.ProdNote?.No + Separator +
                    simple.ProdNote?.ProductionType.ToLabel() + Separator +
                    simple.ProductionVolume?.VolumeNo + Separator +
                    simple.ProductionVolume?.Prefix + Separator +
                    simple.ProductionVolume?.StartBoxNum + Separator +
                    simple.ProductionVolume?.EndBoxNum + Separator +
                    simple.ProductionVolume?.BoxQty + Separator +
                    simple.ProductionVolume?.SingleBoxQty + Separator +
                    simple.ProductionVolume?.BoxTotalQty + Separator +
                    simple.ProductionVolume?.Color + Separator +
                    simple.ProductionVolume?.ColorT + Separator +
                    simple.ProductionVolume?.VolumeLong + Separator +
                    simple.ProductionVolume?.Width + Separator +
                    simple.ProductionVolume?.Area + Separator +
                    simple.ProductionVolume?.PreDiameter + Separator +
                    simple.ProductionVolume?.TheoryCost + Separator +
                    simple.ProductionVolume?.SingleCost + Separator +
                    simple.ProductionVolume?.CostArea + Separator +
                    simple.ProductionVolume?.FreeSampleVolumeLong + Separator +
                    simple.ProductionVolume?.FreeSampleSizeArea + Separator +
                    simple.ProductionVolume?.LawnModel + Separator +
                    simple.ProductionVolume?.GrassVolumeType.ToLabel() + Separator +
                    simple.ProductionVolume?.SingleRollArea + Separator +
                    simple.ProductionVolume?.SingleRollLen + Separator +
                    simple.ProductionVolume?.FactoryCodeType.ToLabel() + Separator +
                    simple.ProductionVolume?.Remark + Separator +
                    simple.ProductionVolume?.Version + Separator +
                    simple.ProductionVolume?.RawProductionNoteNo + Separator +
                    simple.ProductionVolume?.RawRowNum + Separator +
                    simple.ProductionVolume?.RawVolumeNo + Separator +
                    simple.ProductionVolume?.ProductionVolumeLong + Separator +
                    simple.ProductionVolume?.ProductionWidth + Separator +
                    simple.ProductionVolume?.ProductionVolumeQty + Separator +
                    simple.ProductionVolume?.ProductionVolumeNo + Separator +
                    simple.ProductionVolume?.MergeVolumeNo + Separator +
                    simple.ProductionVolume?.SubJointType.ToLabel()+ Separator +
                    simple.ProductionVolume?.VolumeState.ToLabel() + Separator +
                    simple.ProductionVolume?.StitchRate + Separator +
                    simple.ProductionVolume?.Gauge + Separator +
                    simple.ProductionVolume?.WalkNeedle + Separator +
                    simple.ProductionVolume?.WeavingType + Separator +
                    simple.ProductionVolume?.BaseClothType + Separator +
                    simple.ProductionVolume?.ShortBackAdheWay + Separator +
                    simple.ProductionVolume?.BackAdheWay + Separator +
                    simple.ProductionVolume?.BaseCloth + Separator +
                    simple.ProductionVolume?.SilkWeight + Separator +
                    simple.ProductionVolume?.PulloutGrade + Separator +
                    simple.ProductionVolume?.SilkName + Separator +
                    simple.ProductionVolume?.TheoryYarnCost + Separator +
                    simple.ProductionVolume?.Consumption + Separator +
                    simple.ProductionVolume?.ProductType + Separator +
                    simple.ProductionVolume?.Model + Separator +
                    simple.ProductionVolume?.CutType.ToLabel() + Separator +

                    simple.ProdNote?.Process?.PrimaryName + Separator +
                    simple.ProdNote?.State.ToLabel() + Separator +

                    simple.ProductionVolume?.OldSupLong + Separator +
                    simple.ProductionVolume?.OldSupWidth + Separator +
                    simple.ProductionVolume?.SuperToBig?.ToLabel() + Separator +
                    simple.ProductionVolume?.SupermarketGrassNote?.No + Separator +
                    simple.State.ToLabel() + Separator +

                    simple.Machine?.Code + Separator +
                    simple.Machine?.Name + Separator +

                    simple.ReleaseMachine?.Code + Separator +
                    simple.ReleaseMachine?.Name + Separator;
                }
            }

            // Base text plus the fields for a matched type; for any other object this is just the
            // base text.
            return result;
        }
    }
}
