/*
 * Prints a production note as a label whose extra fields are joined with the 卍 separator. When
 * asked about ProductionNote, GetPropertys advertises twelve extra variable names. ConverterData
 * appends twelve matching values to the base text in the same order, fetching product, stitch,
 * gauge and customer details through ProductionNoteController and the current time from the
 * database through ZENNOTIABaseDataController. GetSimpleDatas guarantees at least one sample note.
 */
using CYVIVO.Common.Prints;
using CYVIVO.Domain;
using CYVIVO.MES.LawnWorkOrders;
using CYVIVO.Resources.Employees;
using CYVIVO.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.ZENNOTIA.BaseData;
using CYVIVO.Core.Items;
using CYVIVO.Items;

namespace CYVIVO.MES.ProductionNotes.Printables
{
    /// <summary>
    /// 生产通知单打印
    /// </summary>
    [Serializable]
    [System.ComponentModel.DisplayName("生产通知单打印")]
    public class ProNotePrintable : LabelPrintable<ProductionNote>
    {
        /// <summary>
        /// 卍
        /// </summary>
        public override char Separator => '卍';


        /// <summary>
        /// 绑定变量
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public override IEnumerable<string> GetPropertys(Type type = null)
        {
            var myList = base.GetPropertys(type).ToList();

            // The names are added only when the type is exactly ProductionNote. Their order must
            // match the order in which ConverterData appends values.
            if (type == typeof(ProductionNote))
            {
                myList.Add("P_No");
                myList.Add("P_ContractNo");
                myList.Add("P_CustShortName");
                myList.Add("P_StitchRate");
                myList.Add("P_Gauge");
                myList.Add("P_ProductName");
                myList.Add("P_PrintDate");
                myList.Add("P_PrinterName");
                myList.Add("PP_ProductCode");
                myList.Add("PP_ProductName");
                myList.Add("PP_ColorMasterBatch");
                myList.Add("PP_PrintDateYYYYmmDD");
            }

            return myList;
        }



        /// <summary>
        /// 其他数据处理
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public override string ConverterData(object data)
        {
            var logEntity = base.ConverterData(data);

            // Any other data returns the base text unchanged.
            if (data is ProductionNote)
            {
                var noteData = data as ProductionNote;
                if (noteData != null)
                {
                    // May be null; the ?. accesses below then write empty Code and Name fields but
                    // keep their separators, so later fields keep their positions.
                    var pItem =
                          AppRuntime.Service.Resolve<ProductionNoteController>().GetProdNoteProductByNoteId(noteData.Id);
                    // Both date strings below come from database time, not the local clock.
                    var dtNow = AppRuntime.Service.Resolve<ZENNOTIABaseDataController>().GetCurrentDbTime();
                    string Date = dtNow.ToString("yyyy-MM-dd");

                    // Pads the month and day to two digits after the year, so month 3 and day 5
                    // become 03 and 05.
                    string printDate = $"{dtNow.Year}{dtNow.Month.ToString().PadLeft(2, '0')}{dtNow.Day.ToString().PadLeft(2, '0')}"; //当前系统日期YYYYmmdd
                    // Name of the current identity's employee record; if no employee is found, the
                    // field is empty.
                    string employeeName = RF.GetById<Employee>(AppRuntime.IdentityId, null)?.Name;

                    var wpnList = AppRuntime.Service.Resolve<ProductionNoteController>().GetWOProdNote(noteData.Id);
                    // Each list keeps one copy of every distinct value, so stitch rates 12, 12 and
                    // 14 join to 12,14.
                    var stirList = string.Join(",", wpnList.Select(p => p.ProductStitchRateView).Distinct().ToList());
                    var gauList = string.Join(",", wpnList.Select(p => p.ProductGaugeView).Distinct().ToList());
                    var namList = string.Join(",", wpnList.Select(p => p.ProductNameView).Distinct().ToList());
                    string customshortname = noteData.CustShortName ;//客户简称
                    
                    // Only an empty short name on the note triggers a lookup of the sales order by
                    // contract number; if no order is found, the field stays empty.
                    if (customshortname == "")
                    {
                        var so = AppRuntime.Service.Resolve<ProductionNoteController>().GetSaleOrder(noteData.ContractNo);
                        if (so != null)
                        {
                            customshortname = so.CustomerName;
                        }
                    }

                    // Every value, including the last, is followed by a separator.
                    logEntity = logEntity + $"{noteData.No}{Separator}" +           //生产基本信息
                            $"{noteData.ContractNo}{Separator}" +
                             $"{customshortname}{Separator}" +
                          $"{stirList}{Separator}" +
                           $"{gauList}{Separator}" +
                     $"{namList}{Separator}" +
                    $"{Date}{Separator}" +  // 打印日期
                    $"{employeeName}{Separator}" +    // 打印人

                    $"{pItem?.Code}{Separator}" +
                    $"{pItem?.Name}{Separator}" +
                    $"{noteData.ColorMasterBatch}{Separator}" +
                    $"{printDate}{Separator}"
                    ;
                }
            }

            return logEntity;
        }

        public override IEnumerable<object> GetSimpleDatas()
        {
            var datas = base.GetSimpleDatas();

            // A null or empty base result is replaced by one note with IsInventory false and
            // IsMesh No, so callers always get sample data.
            if (datas == null || datas.Count() == 0)
                datas = new EntityList<ProductionNote>()
                {
                    new ProductionNote(){ IsInventory = false ,IsMesh=YesNo.No}
                };

            return datas;
        }


    }
}
