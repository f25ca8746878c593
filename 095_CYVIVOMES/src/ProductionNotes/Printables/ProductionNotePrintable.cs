/*
 * Exposes a production note to the print layer as a list of field names and one matching row of
 * values. GetPropertys adds 50 names after the base list, and ConverterData appends 50 values
 * joined by Separator after the base row. The template pairs each name with the value at the same
 * position, so both methods must change together and keep the same order. Only an object of type
 * ProductionNote gets the extra fields; any other type or data gets just the base output.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Common;
using CYVIVO.Common.Prints;
using CYVIVO.Services;
using CYVIVO.Core;
using CYVIVO.Core.Items;
using CYVIVO.Core.Warehouses;
using CYVIVO.Core.Processs;
using CYVIVO.ZENNOTIA.BaseData;
using CYVIVO.Resources.WipResources;
using CYVIVO.Rbac;
using CYVIVO.WMS;
using CYVIVO.WMS.INV;

namespace CYVIVO.MES.ProductionNotes.Printables
{
    /// <summary>
    /// 生产通知单打印
    /// </summary>
    [Serializable]
    [DisplayName("生产通知单打印")]
    public class ProductionNotePrintable : BillPrintable<ProductionNote>
    {
        /// <summary>
        /// 获取要求打印属性信息
        /// </summary>
        /// <param name="type">类型</param>
        /// <returns></returns>
        public override IEnumerable<string> GetPropertys(Type type = null)
        {
            // The base names come first, so the note's fields always follow whatever the base
            // printable reports; ConverterData keeps the same order by starting from the base row.
            List<string> propertys = base.GetPropertys(type).ToList();
            // This is an exact type match, so a call with the default null type, or with any other
            // type, returns only the base names.
            if (type == typeof(ProductionNote))
            {
                // Each name here has its value at the same position in the concatenation in
                // ConverterData; adding, removing or moving one name without the matching value
                // shifts every later column.
                propertys.Add("R_No");//生产通知单号
                propertys.Add("R_NoteType");//单据类型
                propertys.Add("R_ContractNo");
                propertys.Add("R_MachineNo");
                propertys.Add("R_CustShortName");
                propertys.Add("R_SingleQty");
                propertys.Add("R_PlanBeginDate");
                propertys.Add("R_PlanEndDate");
                propertys.Add("R_Version");
                propertys.Add("R_Qty");
                propertys.Add("R_BoxQty");
                propertys.Add("R_FactoryCode");
                propertys.Add("R_ProcessCode");
                propertys.Add("R_ProcessName");
                propertys.Add("R_UnitCode");
                propertys.Add("R_UnitName");
                propertys.Add("R_State");
                propertys.Add("R_PreItemState");
                // R_PlanQty takes prodNote.Qty in ConverterData, the same value printed under
                // R_Qty.
                propertys.Add("R_PlanQty");
                propertys.Add("R_FinishQty");
                propertys.Add("R_FinishBoxQty");
                propertys.Add("R_PassQty");
                propertys.Add("R_NgQty");
                propertys.Add("R_ReleaseDate");
                propertys.Add("R_DeliveryDate");
                propertys.Add("R_ScheduleState");
                propertys.Add("R_OANo");
                propertys.Add("R_OverProductionNo");
                propertys.Add("R_ResignState");
                propertys.Add("R_SubmitState");
                propertys.Add("R_SilkCost");
                propertys.Add("R_LabelRequirement");
                propertys.Add("R_PackageFilm");
                propertys.Add("R_Pullout");
                propertys.Add("R_SpecialRequirement");
                propertys.Add("R_Salesman");
                propertys.Add("R_RegionManager");
                propertys.Add("R_LawnTech");
                propertys.Add("R_StraightSilkBatch");
                propertys.Add("R_CurveSilkBatch");
                propertys.Add("R_GridBatchRecord");
                propertys.Add("R_BaseClothBatchRecord");
                propertys.Add("R_NoRollVolumeNo");
                propertys.Add("R_Styrofoam");
                propertys.Add("R_AuxiliaryMaterial");
                propertys.Add("R_Cost");
                // The RR_ product code and name come from the separate product lookup in
                // ConverterData, not from the note itself, and are empty when that lookup returns
                // null.
                propertys.Add("RR_ProductCode");
                propertys.Add("RR_ProductName");
                propertys.Add("RR_ColorMasterBatch");
                propertys.Add("RR_PrintDateYYYYmmDD");
            }

            return propertys;
        }
        /// <summary>
        /// 获取要求打印数据
        /// </summary>
        /// <param name="data">打印数据对象</param>
        public override string ConverterData(object data)
        {
            // The note's values are appended to the base row, which keeps them in step with the
            // base names listed first by GetPropertys.
            string result = base.ConverterData(data);
            if (data is ProductionNote)
            {
                var prodNote = data as ProductionNote;
                if (prodNote != null)
                {
                    //通知单产品
                    Item produItem = AppRuntime.Service.Resolve<ProductionNoteController>().GetProdNoteProductByNoteId(prodNote.Id);

                    // The print date comes from the database clock rather than the local machine,
                    // so every client prints the same day.
                    var dbTime = AppRuntime.Service.Resolve<ZENNOTIABaseDataController>().GetCurrentDbTime();
                    // Month and day are padded to two digits so the stamp always has eight
                    // characters; for example, month 3 gives "03" and day 7 gives "07".
                    var yyyyMMDD = "{0}{1}{2}".FormatArgs(dbTime.Year, dbTime.Month.ToString().PadLeft(2, '0'), dbTime.Day.ToString().PadLeft(2, '0'));

                    // The null-conditional members such as Machine?.Name yield null when the
                    // reference is missing, and string concatenation turns null into an empty
                    // field, so the column count stays the same. Enum states go through ToLabel to
                    // print their display text. Every value, including the last, is followed by
                    // Separator.
                    result += prodNote.No + Separator +
                              prodNote.NoteType + Separator +
                              prodNote.ContractNo + Separator +
                              prodNote.Machine?.Name + Separator +
                              prodNote.CustShortName + Separator +
                              prodNote.SingleQty + Separator +
                              prodNote.PlanBeginDate + Separator +
                              prodNote.PlanEndDate + Separator +
                              prodNote.Version + Separator +
                              prodNote.Qty + Separator +
                              prodNote.BoxQty + Separator +
                              prodNote.FactoryCode + Separator +
                              prodNote.Process?.Code + Separator +
                              prodNote.Process?.Name + Separator +
                              prodNote.Unit?.Code + Separator +
                              prodNote.Unit?.Name + Separator +
                              prodNote.State.ToLabel() + Separator +
                              prodNote.PreItemState.ToLabel() + Separator +
                              prodNote.Qty + Separator +
                              prodNote.FinishQty + Separator +
                              prodNote.FinishBoxQty + Separator +
                              prodNote.PassQty + Separator +
                              prodNote.NgQty + Separator +
                              prodNote.ReleaseDate + Separator +
                              prodNote.DeliveryDate + Separator +
                              prodNote.ScheduleState.ToLabel() + Separator +
                              prodNote.OANo + Separator +
                              prodNote.OverProductionNo + Separator +
                              prodNote.ResignState.ToLabel() + Separator +
                              prodNote.SubmitState.ToLabel() + Separator +
                              prodNote.SilkCost + Separator +
                              prodNote.LabelRequirement + Separator +
                              prodNote.PackageFilm + Separator +
                              prodNote.Pullout + Separator +
                              prodNote.SpecialRequirement + Separator +
                              prodNote.Salesman + Separator +
                              prodNote.RegionManager + Separator +
                              prodNote.LawnTech + Separator +
                              prodNote.StraightSilkBatch + Separator +
                              prodNote.CurveSilkBatch + Separator +
                              prodNote.GridBatchRecord + Separator +
                              prodNote.BaseClothBatchRecord + Separator +
                              prodNote.NoRollVolumeNo + Separator +
                              prodNote.Styrofoam + Separator +
                              prodNote.AuxiliaryMaterial + Separator +
                              prodNote.Cost + Separator +
                              produItem?.Code + Separator +
                              produItem?.Name + Separator +
                              prodNote.ColorMasterBatch + Separator +
                              yyyyMMDD + Separator;
                }
            }
            // For data that is not a ProductionNote, the base row is returned unchanged.
            return result;
        }
    }
}
