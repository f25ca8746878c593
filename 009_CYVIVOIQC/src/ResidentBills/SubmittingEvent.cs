/*
 * Gives each newly saved measured value of a resident bill detail a sequence index one above the
 * highest index already in that detail's value list.
 */
using System;
using System.Linq;
using CYVIVO;
using System.Data;
using System.Data.Common;
using CYVIVO.QMS.Common;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.CSM.Suppliers;
using CYVIVO.Items;
using CYVIVO.Warehouses;
using CYVIVO.Common;
using CYVIVO.Resources.Employees;
using CYVIVO.Services;

namespace CYVIVO.IQC.ResidentBills
{
    /// <summary>
    /// 驻厂检验单值维护索引
    /// </summary>
    internal class SubmittingEvent : OnSubmitting<ResidentValue>
    {
        /// <summary>
        /// 保存时候的处理
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="e"></param>
        protected override void Invoke(ResidentValue entity, EntitySubmittingEventArgs e)
        {
            // Only new values still at index 0 are numbered; an index already set, or a value
            // already saved, is kept as it is.
            if (entity.PersistenceStatus == PersistenceStatus.New && entity.Index==0)
            {
                // Values still at index 0, this one included, are left out, so only numbered
                // siblings count.
                var list = entity.ResidentBillDetail.ValueList.Where(p => p.Index != 0).ToList();
                if (list.Count > 0)
                {
                    // With sibling indexes 1, 2 and 4 the new value gets 5; when no sibling is
                    // numbered, or the highest index is not positive, it gets 1.
                    var index = list.Max<ResidentValue>(p=>p.Index);
                    if (index > 0)
                        entity.Index = index + 1;
                    else
                        entity.Index = 1;
                }
                else
                {
                    entity.Index = 1;
                }
            }
        }
    }
}
