/*
 * Adds printable columns for RePackingList and its RePackingListDetail rows to the base bill
 * printing. GetPropertys appends column names and ConverterData appends values followed by
 * Separator, matched by position. The two methods must therefore add the same number of entries,
 * in the same order, for each type.
 */
namespace CYVIVO.WMS.Shipment.Packings
{
    using CYVIVO.Common.Prints;
    using CYVIVO.CSM.Customers;
    using CYVIVO.Domain;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;

    /// <summary>
    /// 装箱单打印
    /// </summary>
    [Serializable]
    [DisplayName("复核装箱列表打印")]
    public class RePacingListPrintable : BillPrintable<RePackingList>
    {
        /// <summary>
        /// 获取属性
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public override IEnumerable<string> GetPropertys(Type type = null)
        {
            var properties = base.GetPropertys(type).ToList();
            // These five names match the five values appended at the two RePackingList
            // concatenations in ConverterData.
            if (type == typeof(RePackingList))
            {
                properties.Add("R_CustomerCode");
                properties.Add("R_CustomerName");
                properties.Add("R_TableName");
                properties.Add("R_CreateBy");
                properties.Add("R_UpdateBy");                
            }
            if (type == typeof(RePackingListDetail))
            {
                properties.Add("R_ItemCode");
                properties.Add("R_ItemName");
                properties.Add("R_SpecificationModel");
                properties.Add("R_UnitName");

            }

            return properties;
        }

        /// <summary>
        /// 转换数据
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public override string ConverterData(object data)
        {
            var value = base.ConverterData(data);
                       
            if (data is RePackingList rePackingList)
            {
                // Null-conditional access leaves the customer code and name columns empty when no
                // customer is loaded, while keeping both separators.
                value += rePackingList.Customer?.Code + this.Separator + rePackingList.Customer?.Name + this.Separator;
                
                //该表来自哪个表
                var storeType = ((RepositoryBase)RepositoryFactory.Find<RePackingList>()).EntityMeta;
                var tableName = storeType.TableMeta.TableName;
                value += tableName + this.Separator + rePackingList.CreateBy.ToString() + this.Separator + rePackingList.UpdateBy.ToString() + this.Separator;
            }

            if (data is RePackingListDetail rePackingListDetail)
            {
                // These four values fill R_ItemCode, R_ItemName, R_SpecificationModel and
                // R_UnitName. The R_UnitName column is filled from the unit's Code.
                value += rePackingListDetail.Item?.Code + this.Separator 
                    + rePackingListDetail.Item?.Name + this.Separator
                    + rePackingListDetail.Item?.SpecificationModel + this.Separator
                    + rePackingListDetail.Item?.Unit?.Code + this.Separator;
            }

            return value;
        }
        
    }
}
