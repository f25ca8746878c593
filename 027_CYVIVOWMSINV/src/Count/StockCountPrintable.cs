/*
 * Builds print data for stock count bills. GetPropertys adds field names for StockCount and
 * StockCountDetail to the base list. ConverterData appends the matching values to the base data
 * string, each followed by Separator. The StockCount values follow the same order as the seven
 * names added for it. The detail values follow the thirteen detail names and then add two more
 * fields. Adding or reordering a field means changing both methods in step.
 */
using CYVIVO.Common.Prints;
using CYVIVO.Domain;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace CYVIVO.WMS.INV.Count
{
    /// <summary>打印盘点单</summary>
    [Serializable]
    [DisplayName("库存盘点")]
    public class StockCountPrintable : BillPrintable<StockCount>
    {
        /// <summary>
        /// 根据指定的类型,获取打印信息的属性字段
        /// </summary>
        /// <param name="type">默认为空,取StockCount.</param>
        /// <returns></returns>
        public override IEnumerable<string> GetPropertys(Type type = null)
        {
            // The extra names always come after the base names. A null type matches neither branch
            // below, so it returns only the base list.
            List<string> StockCountPrintable = base.GetPropertys(type).ToList();

            // Types are compared exactly, so a subclass of StockCount or StockCountDetail gets
            // only the base list.
            if (type == typeof(StockCount))
            {
                StockCountPrintable.Add("Reason_Code");
                StockCountPrintable.Add("Reason_Name");
                StockCountPrintable.Add("Operator_Code");
                StockCountPrintable.Add("Operator_Name");
                StockCountPrintable.Add("R_TableName");
                StockCountPrintable.Add("R_CreateBy");
                StockCountPrintable.Add("R_UpdateBy");
            }
            if (type == typeof(StockCountDetail))
            {

                StockCountPrintable.Add("Item_Code");
                StockCountPrintable.Add("Item_Name");
                StockCountPrintable.Add("Item_SpecificationModel");
                StockCountPrintable.Add("Item_Unit");
                StockCountPrintable.Add("Warehouse_Code");
                StockCountPrintable.Add("Warehouse_Name");
                StockCountPrintable.Add("StorageArea_Code");
                StockCountPrintable.Add("StorageArea_Name");
                StockCountPrintable.Add("StorageLocation_Code");
                StockCountPrintable.Add("StorageLocation_Name");
                StockCountPrintable.Add("LotCode");
                StockCountPrintable.Add("CountByCode");
                StockCountPrintable.Add("CountByName");
            }

            return StockCountPrintable;
        }

        /// <summary>
        /// 转换数据
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public override string ConverterData(object data)
        {
            // Appended values follow the base string, and each ends with Separator, so the final
            // string ends with a separator.
            string strData = base.ConverterData(data);

            // Data that is neither a StockCount nor a StockCountDetail returns just the base
            // string.
            if (data is StockCount)
            {
                var stockCount = data as StockCount;
                if (stockCount != null)
                {
                    var operatorCode = string.Empty;
                    var operatorName = string.Empty;
                    // A missing operator leaves empty strings. A missing reason gives null through
                    // ?., which concatenates as empty, so absent references print as empty fields.
                    if (stockCount.Operator != null)
                    {
                        operatorCode = stockCount.Operator.Code;
                        operatorName = stockCount.Operator.Name;
                    }

                    strData +=
                        stockCount.Reason?.Code + Separator +
                        stockCount.Reason?.Name + Separator +
                        operatorCode + Separator +
                        operatorName + Separator;

                    // The table name comes from the entity metadata of the StockCount repository,
                    // reached through a cast to RepositoryBase.
                    var tableName = ((RepositoryBase)RepositoryFactory.Find<StockCount>()).EntityMeta.TableMeta.TableName;
                    strData +=
                        tableName + Separator +
                        stockCount.CreateBy + Separator +
                        stockCount.UpdateBy + Separator;
                }

            }

            if (data is StockCountDetail)
            {
                var stockCountDetail = data as StockCountDetail;
                if (stockCountDetail != null)
                {
                    var countByCode = string.Empty;
                    var countByName = string.Empty;

                    // batch1 and batch2 are never assigned, so they append as two empty fields
                    // after countByName.
                    var batch1 = string.Empty;
                    var batch2 = string.Empty;

                    if (stockCountDetail.CountBy != null)
                    {
                        countByCode = stockCountDetail.CountBy.Code;
                        countByName = stockCountDetail.CountBy.Name;
                    }


                    // A null at any link of a chain such as Item?.Unit?.Name yields an empty
                    // field. The unit's Name fills the Item_Unit position.
                    strData +=
                        stockCountDetail.Item?.Code + Separator +
                        stockCountDetail.Item?.Name + Separator +
                        stockCountDetail.Item?.SpecificationModel + Separator +
                        stockCountDetail.Item?.Unit?.Name + Separator +
                        stockCountDetail.Warehouse?.Code + Separator +
                        stockCountDetail.Warehouse?.Name + Separator +
                        stockCountDetail.StorageArea?.Code + Separator +
                        stockCountDetail.StorageArea?.Name + Separator +
                        stockCountDetail.StorageLocation?.Code + Separator +
                        stockCountDetail.StorageLocation?.Name + Separator +
                        stockCountDetail.Lot?.Code + Separator +
                        countByCode + Separator +
                        countByName + Separator +
                        batch1 + Separator +
                        batch2 + Separator;

                }
            }

            return strData;

        }


    }
}
