/*
 * After an ASN is inserted or updated, makes sure it has a schedule record: when its
 * AsnScheduleList is empty, a new AsnSchedule linked to the ASN by entity and id is saved.
 */
using System;
using System.ComponentModel;
using CYVIVO.Core;
using CYVIVO.Domain;

namespace CYVIVO.WMS.Receipt
{
    /// <summary>
    /// ASN保存后事件
    /// </summary>
    [DisplayName("ASN保存后事件")]
    [Description("ASN保存后保存预约信息")]
    public class AsnSubmitted : OnSubmitted<Asn>
    {
        protected override void Invoke(Asn entity, EntitySubmittedEventArgs e)
        {
            if (e.Action == SubmitAction.Insert || e.Action == SubmitAction.Update)
            {
                if (entity.AsnScheduleList.Count == 0)
                {
                    AsnSchedule asnSchedule = new AsnSchedule();
                    asnSchedule.Asn = entity;
                    asnSchedule.AsnId = entity.Id;
                    RepositoryFactory.Save(asnSchedule);
                }
            }
        }
    }
}
