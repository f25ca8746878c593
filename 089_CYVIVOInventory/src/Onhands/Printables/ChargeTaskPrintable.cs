/*
 * Extends bill printing for charge tasks with extra print fields. GetPropertys appends field names
 * to the base list according to the entity type being printed. ConverterData appends the matching
 * values to the base output string, each followed by Separator, for either a ChargeTask header or
 * a ChargeTaskDetail line. ChargeTaskPrintableViewModel carries the chosen print template as an id
 * with an entity reference registered over it.
 */
using CYVIVO.Common.Prints;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace CYVIVO.Inventory.Onhands.Printables
{
    /// <summary>
    /// 充电任务单打印实体
    /// </summary>
    [Serializable]
    [DisplayName("充电任务单打印实体")]
    public class ChargeTaskPrintable : BillPrintable<ChargeTask>
    {
        /// <summary>
        /// 获取属性集合
        /// </summary>
        /// <param name="type">实体类型</param>
        /// <returns>获取属性集合</returns>
        public override IEnumerable<string> GetPropertys(Type type = null)
        {
            var pss = base.GetPropertys(type).ToList();
            // This is an exact type comparison: a null type (the default), any other type, and
            // subclasses all get only the base properties.
            if (type == typeof(ChargeTask))
            {
                pss.Add("R_WipResourceName");
                pss.Add("R_IssuerName");
            }
            if (type == typeof(ChargeTaskDetail))
            {
                pss.Add("R_WipResourceName");
                pss.Add("R_ItemCode");
                pss.Add("R_ItemName");
                pss.Add("R_SpecificationModel");
                pss.Add("R_IssuerName");
                pss.Add("R_StorageLocationCode");
                pss.Add("R_StorageLocationName");
                pss.Add("R_ItemManagerName");
            }
            return pss;
        }
        /// <summary>
        /// 数据转换
        /// </summary>
        /// <param name="data">对象实体</param>
        /// <returns>数据</returns>
        public override string ConverterData(object data)
        {
            var datas = base.ConverterData(data);
            // Values are appended in the same order as the names GetPropertys adds for the same
            // type, so changing one list means changing the other to keep them aligned.
            if (data is ChargeTask)
            {
                var entity = data as ChargeTask;
                if (entity != null)
                {
                    // Null-conditional access plus string concatenation turn a missing WipResource
                    // or Issuer into an empty value, while its Separator is still written. For
                    // example, no WipResource and an Issuer named A appends an empty field,
                    // Separator, A, Separator.
                    datas += entity.WipResource?.Name + Separator + entity.Issuer?.Name + Separator;
                }
            }
            if (data is ChargeTaskDetail)
            {
                var entity = data as ChargeTaskDetail;
                if (entity != null)
                {
                    // Appends eight values, each followed by Separator, matching the eight detail
                    // names added in GetPropertys. A detail without a ChargeTask gets empty
                    // resource and issuer fields.
                    datas += entity.ChargeTask?.WipResource?.Name + Separator + entity.ItemCode + Separator + entity.ItemName + Separator + entity.SpecificationModel+
                        Separator + entity.ChargeTask?.Issuer?.Name + Separator + entity.StorageLocationCode + Separator + entity.StorageLocationName + Separator + entity.ItemManagerName + Separator;
                }
            }
            return datas;
        }
    }
    /// <summary>
    /// 充电任务单打印视图实体
    /// </summary>
    [Serializable]
    [RootEntity]
    public class ChargeTaskPrintableViewModel : CYVIVO.Domain.ViewModel
    {
        /// <summary>
        /// 打印模板Id
        /// </summary>
        [Label("模板")]
        public static readonly IRefIdProperty PrintTemplateIdProperty = P<ChargeTaskPrintableViewModel>.RegisterRefId<double>(e => e.PrintTemplateId, CYVIVO.Domain.ReferenceType.Index);
        /// <summary>
        /// 打印模板Id
        /// </summary>

        public double PrintTemplateId
        {
            // Like the config ids, this is cast directly to double, so a template id must be
            // stored before it is read.
            get { return (double)GetRefId(PrintTemplateIdProperty); }
            set { SetRefId(PrintTemplateIdProperty, value); }
        }
        /// <summary>
        /// 打印模板
        /// </summary>
        public static readonly RefEntityProperty<PrintTemplate> PrintTemplateProperty = P<ChargeTaskPrintableViewModel>.RegisterRef(e => e.PrintTemplate, PrintTemplateIdProperty);
        /// <summary>
        /// 打印模板
        /// </summary>
        public PrintTemplate PrintTemplate
        {
            get { return GetRefEntity(PrintTemplateProperty); }
            set { SetRefEntity(PrintTemplateProperty, value); }
        }
    }
}
