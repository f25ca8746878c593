/*
 * Supplies label-bag printing for ProductNoteVolume records by extending the base label printable
 * with 34 extra field names and their values. GetPropertys lists the names a template can bind,
 * ConverterData appends one value per name using the 卍 separator, and GetSimpleDatas makes sure
 * there is at least one entity to work with. Values are fetched on each conversion: the production
 * note by ProdNoteId, the production volume by ProductionVolumeId, a product type string from
 * VolumeNoSortieController, the database date and the current user's employee name.
 */
using CYVIVO.Common.Prints;
using CYVIVO.Domain;
using CYVIVO.MES.ProductionNotes.ProductNodeVolumns;
using CYVIVO.MES.ProductionVolumes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;

namespace CYVIVO.MES.LawnWorkOrders.Printables
{
    /// <summary>
    /// 标签袋打印
    /// </summary>
    [Serializable]
    [DisplayName("标签袋打印")]
    public class ProdNoteVolumePrintable : LabelPrintable<ProductNoteVolume>
    {
        /// <summary>
        /// 参数分隔符
        /// </summary>
        public override char Separator { get => '卍'; }

        /// <summary>
        /// 获取属性集合
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public override IEnumerable<string> GetPropertys(Type type = null)
        {
            // Starts from the base names so the extra ones follow them, matching ConverterData,
            // which appends its values after the base string.
            var list = base.GetPropertys(type).ToList();
            
            // Only an exact ProductNoteVolume type adds the extras; the default null type or any
            // other type gets the base list alone.
            if (type == typeof(ProductNoteVolume))
            {
                // Keep this order in step with the values in ConverterData. Some names differ from
                // their source: P_SingleTheoryCost takes TheoryCost, P_ShortBackAdhe takes
                // ShortBackAdheWay, and P_ProductType takes the joined product type string.
                list.Add("P_ProdNoteNo");
                list.Add("P_ContractNo");
                list.Add("P_CustShortName");
                list.Add("P_Prefix");
                list.Add("P_StartBoxNum");
                list.Add("P_EndBoxNum");
                list.Add("P_BoxQty");
                list.Add("P_SingleBoxQty");
                list.Add("P_BoxTotalQty");
                list.Add("P_Color");
                list.Add("P_ProductionVolumeLong");
                list.Add("P_ProductionWidth");
                list.Add("P_ProductionVolumeQty");
                list.Add("P_ProductionVolumeNo");
                list.Add("P_VolumeLong");
                list.Add("P_Width");
                list.Add("P_PreDiameter");
                list.Add("P_SingleTheoryCost");
                list.Add("P_StitchRate");
                list.Add("P_Gauge");
                list.Add("P_WeavingType");
                list.Add("P_BaseClothType");
                list.Add("P_ShortBackAdhe");
                list.Add("P_BackAdheWay");
                list.Add("P_BaseCloth");
                list.Add("P_SilkWeight");
                list.Add("P_PulloutGrade");
                list.Add("P_SilkName");
                list.Add("P_ProductType");
                list.Add("P_Model");
                list.Add("P_ColorT");
                list.Add("P_LawnModel");
                list.Add("P_PrintDate");
                list.Add("P_PrinterName");
            }
            return list;
        }

        /// <summary>
        /// 数据转字符串转换方法
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public override string ConverterData(object data)
        {
            // For data that is not a ProductNoteVolume, this base string is returned unchanged.
            var str = base.ConverterData(data);

            if (data is ProductNoteVolume)
            {
                var productNoteVolume = data as ProductNoteVolume;
                if (productNoteVolume != null)
                {
                    // The date comes from the database server's clock rather than the local
                    // machine, formatted as year-month-day.
                    var CP_PrintDate = RepositoryFactory.Find<ProductNoteVolume>().GetDbTime().ToString("yyyy-MM-dd");//当前日期
                    // Null when no Employee matches the current identity, and then it prints as an
                    // empty field.
                    var CP_PrinterName = RF.GetById<CYVIVO.Common.Employees.Employee>(AppRuntime.IdentityId)?.Name;//打印人

                    //获取计划签单打印实体
                    var CP_productNote = (productNoteVolume.ProdNoteId > 0) ? RF.GetById<CYVIVO.MES.ProductionNotes.ProductionNote>(productNoteVolume.ProdNoteId) : null;
                    //获取生产计划单打印实体
                    ProductionVolume productionVolume = null;
                    // Stays 0 when ProductionVolumeId is null, which also skips the product type
                    // lookup below.
                    double id = 0;
                    if (productNoteVolume.ProductionVolumeId.HasValue)
                    {
                        id = productNoteVolume.ProductionVolumeId.Value;
                        productionVolume = RF.GetById<ProductionVolume>(id);
                    }
                    string productTypeJoinStr = string.Empty;
                    // Skips the controller call for a missing or non-positive volume id, leaving
                    // the product type empty.
                    if (id > 0)
                    {
                        productTypeJoinStr = AppRuntime.Service.Resolve<VolumeNoSortieController>().GetProductTypeJoinStr(id);
                    }

                    // Every value is followed by a separator, even an empty one from a null note
                    // or volume, so the string always gains exactly 34 fields. For example, with
                    // no note and no volume, 32 empty fields come first, followed by the date and
                    // the printer name.
                    str = $"{str}{CP_productNote?.No}{Separator}{CP_productNote?.ContractNo}{Separator}{CP_productNote?.CustShortName}{Separator}{productionVolume?.Prefix}{Separator}{productionVolume?.StartBoxNum}{Separator}{productionVolume?.EndBoxNum}{Separator}{productionVolume?.BoxQty}{Separator}{productionVolume?.SingleBoxQty}{Separator}{productionVolume?.BoxTotalQty}{Separator}{productionVolume?.Color}{Separator}{productionVolume?.ProductionVolumeLong}{Separator}{productionVolume?.ProductionWidth}{Separator}{productionVolume?.ProductionVolumeQty}{Separator}{productionVolume?.ProductionVolumeNo}{Separator}{productionVolume?.VolumeLong}{Separator}{productionVolume?.Width}{Separator}{productionVolume?.PreDiameter}{Separator}{productionVolume?.TheoryCost}{Separator}{productionVolume?.StitchRate}{Separator}{productionVolume?.Gauge}{Separator}{productionVolume?.WeavingType}{Separator}{productionVolume?.BaseClothType}{Separator}{productionVolume?.ShortBackAdheWay}{Separator}{productionVolume?.BackAdheWay}{Separator}{productionVolume?.BaseCloth}{Separator}{productionVolume?.SilkWeight}{Separator}{productionVolume?.PulloutGrade}{Separator}{productionVolume?.SilkName}{Separator}{productTypeJoinStr}{Separator}{productionVolume?.Model}{Separator}{productionVolume?.ColorT}{Separator}{productionVolume?.LawnModel}{Separator}{CP_PrintDate}{Separator}{CP_PrinterName}{Separator}";
                }
            }
            return str;
        }

        /// <summary>
        /// 获取打印机获取原始数据方法（确保数据是实体对象，且数据不为空）
        /// </summary>
        /// <returns></returns>
        public override IEnumerable<object> GetSimpleDatas()
        {
            var datas = base.GetSimpleDatas();
            // Substitutes one blank ProductNoteVolume when the base returns null or nothing, so
            // callers always receive at least one entity. Count() enumerates the sequence to check
            // this.
            if (datas == null || datas.Count() == 0)
                datas = new EntityList<ProductNoteVolume>() { new ProductNoteVolume() };
            return datas;
        }
    }
}
