/*
 * After a PtAsn is inserted or updated, saves one new PtAsnSchedule if the ASN has none, so later
 * saves add no second schedule. Only Asn and AsnId are set on the new schedule.
 */
using CYVIVO.Domain;
using System.ComponentModel;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.Services;
using CYVIVO.WMS.Receipt;
using System;

namespace CYVIVO.WMS.Portal.Receipt
{
    [DisplayName("ASN保存后事件")]
    [Description("ASN保存后保存预约信息")]
    public class PtAsnSubmitted : OnSubmitted<PtAsn>
    {
        #region 方法

        protected override void Invoke(PtAsn entity, EntitySubmittedEventArgs e)
        {
            if (e.Action == SubmitAction.Update || e.Action == SubmitAction.Insert)
            {
                if (entity.AsnScheduleList.Count == 0)
                {
                    var asnSchedule = new PtAsnSchedule();
                    asnSchedule.Asn = entity;
                    asnSchedule.AsnId = entity.Id;
                    RepositoryFactory.Save(asnSchedule);
                }
            }
        }

        #endregion 方法
    }
}
