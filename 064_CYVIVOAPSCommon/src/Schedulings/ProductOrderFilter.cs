/*
 * Holds a production order with its process and planning fields as a flat record, and tags
 * selected properties with Expression metadata whose flags mark them for Where, Sort or both. The
 * three static methods all read that metadata through ExpressionAttribute.GetExpressionProperty
 * for this type. One builds an ordered combo-box list, one maps each key to a property type, and
 * one maps each key to a string. Properties with no Expression attribute, such as the Ids and task
 * identifiers, carry data only.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.APS.Common.Expressions;
using CYVIVO.APS.Common.Extend;

namespace CYVIVO.APS.Common.Schedulings
{
    /// <summary>
    /// Attribute index numbers are neither unique nor in declaration order. ProcessTechTypeCode and
    /// PlanPromiseDelivery both use 21, and ProcessTechTypeName and PlanRawMaterialDate both use
    /// 22, though in each pair one is tagged Where only and the other Sort only. Item codes use 12
    /// to 14 ahead of RouteNodeCount at 11.
    /// </summary>
    [Serializable]
    public class ProductOrderFilter
    {
        /// <summary>
        /// 生产订单ID
        /// </summary>
        public double Id { get; set; }

        // 生产任务相关字段
        /// <summary>
        /// 批次Id
        /// </summary>
        public double TopOrderId { get; set; }
        /// <summary>
        /// 生产订单编号
        /// </summary>
        [Expression("[O]生产订单编号", 1, ExpressionConfig.Where)]
        public string Code { get; set; }
        /// <summary>
        /// 订单数量
        /// </summary>
        [Expression("[O]订单数量", 2, ExpressionConfig.Where | ExpressionConfig.Sort)]
        public decimal Qty { get; set; }
        /// <summary>
        /// 客户交期
        /// </summary>
        [Expression("[O]客户交期", 3, ExpressionConfig.Where | ExpressionConfig.Sort)]
        public DateTime RequireDelivery { get; set; }
        /// <summary>
        /// 工厂交期
        /// </summary>
        [Expression("[O]工厂交期", 4, ExpressionConfig.Where | ExpressionConfig.Sort)]
        public DateTime PromiseDelivery { get; set; }
        /// <summary>
        /// 优先级，值越高越优先
        /// 真正做计划时，应按该值从大到小安排生产任务
        /// </summary>
        [Expression("[O]优先级", 5, ExpressionConfig.Where | ExpressionConfig.Sort)]
        public int Priority { get; set; }
        /// <summary>
        /// 客户编号
        /// </summary>
        [Expression("[O]客户编号", 6, ExpressionConfig.Where)]
        public string CustomerCode { get; set; }
        /// <summary>
        /// 客户名称
        /// </summary>
        [Expression("[O]客户名称", 7, ExpressionConfig.Where)]
        public string CustomerName { get; set; }
        /// <summary>
        /// 物料编号
        /// </summary>
        [Expression("[O]物料编码", 12, ExpressionConfig.Where | ExpressionConfig.Sort)]
        public string ItemCode { get; set; }
        /// <summary>
        /// 物料名称
        /// </summary>
        [Expression("[O]物料名称", 13, ExpressionConfig.Where | ExpressionConfig.Sort)]
        public string ItemName { get; set; }
        /// <summary>
        /// 规格型号
        /// </summary>
        [Expression("[O]规格型号", 14, ExpressionConfig.Where | ExpressionConfig.Sort)]
        public string SpecificationModel { get; set; }
        /// <summary>
        /// 制程路线节点数量
        /// </summary>
        [Expression("[O]制程路线节点数量", 11, ExpressionConfig.Where)]
        public int RouteNodeCount { get; set; }


        /// <summary>
        /// 制程Id
        /// </summary>
        public double ProcessTechOrderId { get; set; }
        /// <summary>
        /// 制程编号
        /// </summary>
        [Expression("[PO]制程编号", 19, ExpressionConfig.Where)]
        public string ProcessTechCode { get; set; }
        /// <summary>
        /// 制程名称
        /// </summary>
        [Expression("[PO]制程名称", 20, ExpressionConfig.Where)]
        public string ProcessTechName { get; set; }
        /// <summary>
        /// 制程类型编号
        /// </summary>
        [Expression("[PO]制程类型编号", 21, ExpressionConfig.Where)]
        public string ProcessTechTypeCode { get; set; }
        /// <summary>
        /// 制程类型名称
        /// </summary>
        [Expression("[PO]制程类型名称", 22, ExpressionConfig.Where)]
        public string ProcessTechTypeName { get; set; }

        
        /// <summary>
        /// 任务编号
        /// </summary>
        public string PlanTaskid { get; set; }
        /// <summary>
        /// 任务详细Id
        /// </summary>
        public string PlanTaskDetailid { get; set; }
        /// <summary>
        /// 计划工厂交期
        /// </summary>
        [Expression("[P]计划工厂交期", 21, ExpressionConfig.Sort)]
        public DateTime? PlanPromiseDelivery { get; set; }
        /// <summary>
        /// 计划加工时长(小时)
        /// </summary>
        [Expression("[P]计划加工时长", 8, ExpressionConfig.Sort)]
        public double MachiningDuration { get; set; }

        /// <summary>
        /// 计划齐料日期
        /// </summary>
        [Expression("[P]计划齐料日期", 22, ExpressionConfig.Sort)]
        public DateTime? PlanRawMaterialDate { get; set; }
        /// <summary>
        /// 计划合单数量
        /// </summary>
        [Expression("[P]计划合单数量", 23, ExpressionConfig.Sort)]
        public int PlanMergeCount { get; set; }

        /// <summary>
        /// 计划状态
        /// </summary>
        [Expression("[P]计划状态", 24, ExpressionConfig.Where | ExpressionConfig.Sort)]
        public string PlanStatus { get; set; }


        /// <summary>
        /// Each tuple becomes one entry, with Code taken from Item3 and Value from Item2, and
        /// entries are ordered by Item1. OrderBy is stable, so tuples sharing an Item1 keep the
        /// order GetExpressionProperty returned them in. The config defaults to Where.
        /// </summary>
        public static List<ComboBoxData> GetExpressionData(ExpressionConfig expressionConfig = ExpressionConfig.Where)
        {
            List<ComboBoxData> list = new List<ComboBoxData>();

            //自定义表达式
            ExpressionAttribute.GetExpressionProperty(typeof(ProductOrderFilter), expressionConfig)
                               .OrderBy(p => p.Item1)
                               .ForEach(p => list.Add(new ComboBoxData { Code = p.Item3, Value = p.Item2 }));

            // When no tuple is produced for the requested config, an empty list is returned rather
            // than null.
            return list;
        }

        /// <summary>
        /// Maps each distinct Item2 to the Item4 Type of its first tuple. Grouping before
        /// ToDictionary keeps duplicate keys from throwing: if two tuples share a key, the later
        /// one is dropped instead of raising an ArgumentException.
        /// </summary>
        public static Dictionary<string, Type> GetExpressionFieldType(ExpressionConfig expressionConfig = ExpressionConfig.Where)
        {
            //自定义表达式
            List<Tuple<int, string, string, Type>> list = ExpressionAttribute.GetExpressionProperty(typeof(ProductOrderFilter), expressionConfig);

            // 去重(Where里面重复条件只保留第一个)
            Dictionary<string, Type> dic = list.GroupBy(p => p.Item2)
                                               .ToDictionary(p => p.Key, p => p.First().Item4);

            return dic;
        }

        /// <summary>
        /// 获取表达式列表
        /// </summary>
        /// <returns>表达式列表</returns>
        public static Dictionary<string, string> GetExpressionDic()
        {
            // Unlike the other two methods, this one takes no parameter and always passes Where
            // and Sort combined, rather than a config chosen by the caller.
            List<Tuple<int, string, string, Type>> list = ExpressionAttribute.GetExpressionProperty(typeof(ProductOrderFilter), ExpressionConfig.Where | ExpressionConfig.Sort);

            // 去重(Where里面重复条件只保留第一个)
            Dictionary<string, string> dic = list.GroupBy(p => p.Item2)
                                                 .ToDictionary(p => p.Key,
                                                    p => p.First().Item3);

            // Each key maps to Item3 of its first tuple, the same Item2-to-Item3 pairing that
            // GetExpressionData puts into Value and Code.
            return dic;
        }
    }
}
