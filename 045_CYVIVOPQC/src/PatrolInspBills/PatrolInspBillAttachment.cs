/*
 * Declares the attachment child of PatrolInspBill and a repository that reads and writes it
 * through PqcEntityDataProvider. It also declares a config that applies the base attachment
 * mapping first and then enables a "PatrolInspBill" discriminator.
 */
using System;
using CYVIVO.Common;
using CYVIVO.Common.Attachments;
using CYVIVO.Common.Configs;
using CYVIVO.Common.Prints;
using CYVIVO.DataAuth;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.PQC;
using CYVIVO.Resources;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Resources.Employees;
using CYVIVO.Resources.WipResources;
using CYVIVO.Core.Inspections;

namespace CYVIVO.PQC.PatrolInspBills
{
  /// <summary>
  /// 巡检附件
  /// </summary>
  [Serializable]
  [ChildEntity]
  [Label("巡检附件")]
  [DisplayMember("FileName")]
  public class PatrolInspBillAttachment : Attachment<PatrolInspBill>
  {

  }

  [DataProvider(typeof(PqcEntityDataProvider))]
  public class PatrolInspBillAttachmentRepository : AttachmentRepository<PatrolInspBillAttachment>
  {
  }

  internal class PatrolInspBillAttachmenttConfig : AttachmentEntityConfig<PatrolInspBillAttachment>
  {
    protected override void ConfigMeta()
    {
      base.ConfigMeta();
      // Runs after base.ConfigMeta, so the discriminator is added on top of the base attachment
      // mapping.
      Meta.EnableDiscriminator("PatrolInspBill");
    }
  }
}
