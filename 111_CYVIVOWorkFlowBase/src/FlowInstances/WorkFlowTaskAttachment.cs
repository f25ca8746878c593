/*
 * Describes an attachment on a workflow task: its file name, path, extension and size, and the Id
 * of the record that owns it. WorkFlowTaskAttachmentConfig stores it in the BD_ATTACHMENT table
 * under the FlowTask discriminator, which sets its rows apart from other rows in that table.
 */
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.WorkFlow.Base.FlowInstances {

  /// <summary>
  /// 待办任务附件
  /// </summary>
  [RootEntity]
  [Label("工作流任务附件")]
  [DisplayMember(nameof(FileName))]
  [Serializable]
  public class WorkFlowTaskAttachment : DataEntity {

    #region 属性

    /// <summary>
    /// 附件名称
    /// </summary>
    [Label("文件名称")]
    [MaxLength(80)]
    public static readonly Property<string> FileNameProperty = P<WorkFlowTaskAttachment>.Register(e => e.FileName);

    /// <summary>
    /// 附件名称
    /// </summary>
    [Label("文件名称")]
    public string FileName {
      // The MaxLength here is 80, while WorkFlowTaskAttachmentConfig sets the mapped column to
      // 240.
      get { return GetProperty(FileNameProperty); }
      set { SetProperty(FileNameProperty, value); }
    }

    /// <summary>
    /// 附件路径
    /// </summary>
    [Label("文件路径")]
    [MaxLength(500)]
    public static readonly Property<string> FilePathProperty = P<WorkFlowTaskAttachment>.Register(e => e.FilePath);

    /// <summary>
    /// 附件路径
    /// </summary>
    [Label("文件路径")]
    public string FilePath {
      // The MaxLength here is 500, while the mapped column is set to 2000.
      get { return GetProperty(FilePathProperty); }
      set { SetProperty(FilePathProperty, value); }
    }

    /// <summary>
    /// 文件扩张名
    /// </summary>
    [Label("文件扩展名")]
    public static readonly Property<string> FileExtesionProperty = P<WorkFlowTaskAttachment>.Register(e => e.FileExtesion);

    /// <summary>
    /// 文件扩张名
    /// </summary>
    [Label("文件扩展名")]
    public string FileExtesion {
      // Kept separately from FileName.
      get { return GetProperty(FileExtesionProperty); }
      set { SetProperty(FileExtesionProperty, value); }
    }

    /// <summary>
    /// 文件大小
    /// </summary>
    [Label("文件大小")]
    public static readonly Property<string> FileSizeProperty = P<WorkFlowTaskAttachment>.Register(e => e.FileSize);

    /// <summary>
    /// 文件大小
    /// </summary>
    [Label("文件大小")]
    public string FileSize {
      // Held as a string, not a number, so it is stored as given.
      get { return GetProperty(FileSizeProperty); }
      set { SetProperty(FileSizeProperty, value); }
    }

    /// <summary>
    /// 所有者Id
    /// </summary>
    [Label("所有者Id")]
    public static readonly Property<double> OwnerIdProperty = P<WorkFlowTaskAttachment>.Register(e => e.OwnerId);

    /// <summary>
    /// 所有者Id
    /// </summary>
    [Label("所有者Id")]
    public double OwnerId {
      // Points to the owning record by its numeric Id. It is a plain property, not a reference
      // property, so nothing ties it to a particular entity type.
      get { return GetProperty(OwnerIdProperty); }
      set { SetProperty(OwnerIdProperty, value); }
    }
    #endregion


    /// <summary>
    /// 构造体
    /// </summary>
    public WorkFlowTaskAttachment() {
    }
  }
}
