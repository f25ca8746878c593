/*
 * Prints lot-attribute adjustment bills. GetPropertys extends the base list of field names for
 * LotAdjust and LotAdjustDetail. ConverterData appends the matching values to the base output,
 * each followed by Separator. The names and values for each type are written in the same order, so
 * the Nth added name lines up with the Nth appended value.
 */
using CYVIVO.Common.Prints;
using CYVIVO.Core;
using CYVIVO.Domain;
using CYVIVO.Inventory.Commom;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace CYVIVO.WMS.INV.Adjust
{
   /// <summary>
   /// 批次属性调整打印接口
   /// </summary>
    [DisplayName("批次属性修改")]
    [Serializable]
    public class LotAdjustPrintable : BillPrintable<LotAdjust>
    {
        /// <summary>
        /// 获取属性
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public override IEnumerable<string> GetPropertys(Type type = null)
        {
            // Starts from the base field names, so the names added below always come after them.
            var list = base.GetPropertys(type).ToList();
            // The type is compared exactly, so the default null type or any other type adds
            // nothing beyond the base list.
            if (type == typeof(LotAdjust))
            {
                list.Add("ItemCode");
                list.Add("ItemName");
                list.Add("ItemSpecificationModel");
                list.Add("UnitCode");
                list.Add("R_TableName");
                list.Add("R_CreateBy");
                list.Add("R_UpdateBy");
            }
            // Three detail fields are added, in the same order that ConverterData appends the
            // code, name and input type.
            if (type == typeof(LotAdjustDetail))
            {
                list.Add("LotCode");
                list.Add("LotName");
                list.Add("InputType");
            }
            return list;
        }
        /// <summary>
        /// ConverterData
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public override string ConverterData(object data)
        {
            // The base string comes first, and the fields below are appended after it.
            var str = base.ConverterData(data);
            if (data is LotAdjust)
            {
                var t = data as LotAdjust;
                // Item is read with null-conditional access, so a bill without an item still
                // writes four Separators. For example, if Item is null, each of code, name,
                // specification and unit appends only Separator, keeping later fields in position.
                if (t != null)
                {
                    //物料代码
                    str += t.Item?.Code + Separator;
                    //物料名
                    str += t.Item?.Name + Separator;
                    //物料规格
                    str += t.Item?.SpecificationModel + Separator;

                    //单位
                    str += t.Item?.Unit?.Code + Separator;
                    //单据类型
                    var meta = RepositoryFactory.Find<LotAdjust>().EntityMeta;
                    // The bill-type field is the table name from the LotAdjust repository
                    // metadata, not a value stored on the bill.
                    string tableName = meta.TableMeta.TableName;
                    str += tableName + Separator;
                    // CreateBy and UpdateBy are written with ToString, filling the R_CreateBy and
                    // R_UpdateBy slots.
                    str += t.CreateBy.ToString() + Separator;
                    str += t.UpdateBy.ToString() + Separator;
                }
            }
            //明细
            if (data is LotAdjustDetail)
            {
                var t = data as LotAdjustDetail;
                // As on the header, a missing ItemBatchProgramDetail still yields three
                // Separators, so the detail's field positions stay aligned.
                if (t != null)
                {
                    //编码
                    str += t.ItemBatchProgramDetail?.Code + Separator;
                    //名称
                    str += t.ItemBatchProgramDetail?.Name + Separator;
                    //输入控制
                    str += t.ItemBatchProgramDetail?.InputType.ToString() + Separator;
                }
            }
            // The result is the base output plus one separator-terminated field per added name, or
            // just the base output for other data types.
            return str;
        }
    }
}
