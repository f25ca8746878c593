/*
 * Normalizes a LayoutRevision's file metadata just before it is inserted. The file name is cut to
 * its last path segment, and the extension is read from that name. The content length becomes a
 * readable size string, and the store mode is set to Serialized. Updates and deletes go through
 * the default branch and are left untouched.
 */
using CYVIVO.Documents;
using CYVIVO.Domain;
using System;
using System.ComponentModel;

namespace CYVIVO.ReportServerCore.Documents.Events
{
    /// <summary>
    /// 提交前事件。
    /// </summary>
    [DisplayName("提交前触发")]
    [Description("提交前触发")]
    public class LayoutRevisionOnSubmitEvent : OnSubmitting<LayoutRevision>
    {
        /// <summary>
        /// 当用户提交实体之前触发的操作
        /// </summary>
        /// <param name="entity">文档</param>
        /// <param name="e">事件参数</param>
        protected override void Invoke(LayoutRevision entity, EntitySubmittingEventArgs e)
        {
            switch (e.Action)
            {
                case SubmitAction.Insert:
                    //插入
                    InsertAction(entity);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 插入前事件处理
        /// </summary>
        /// <param name="entity">实体信息</param>
        private void InsertAction(LayoutRevision entity)
        {
            SetEntityPropertyValue(entity);
        }

        /// <summary>
        /// 实体中属性赋值
        /// </summary>
        /// <param name="entity">实体</param>
        private void SetEntityPropertyValue(LayoutRevision entity)
        {
            // GetFileName drops the directory part, so "C:\docs\a.xml" becomes "a.xml" and the
            // next line yields ".xml"; the extension is read only after this trimming.
            entity.FileName = System.IO.Path.GetFileName(entity.FileName);
            entity.FileExtesion = System.IO.Path.GetExtension(entity.FileName);
            entity.FileSize = FormatFileSize(entity.Content.Length);
            entity.LayoutStoreMode = LayoutStoreModes.Serialized;
        }

        /// <summary>
        /// Chooses the largest unit the size reaches, in binary steps of 1024. For example, 1536 is
        /// at least 1024 but below 1048576, so it prints "1.50 KB", while 500 prints "500 bytes".
        /// The L suffix makes the thresholds long values for the comparison.
        /// </summary>
        private string FormatFileSize(long fileSize)
        {
            if (fileSize >= 1024 * 1024 * 1024L)
            {
                return string.Format("{0:########0.00} GB", (double)fileSize / (1024 * 1024 * 1024));
            }
            else if (fileSize >= 1024 * 1024L)
            {
                return string.Format("{0:####0.00} MB", (double)fileSize / (1024 * 1024));
            }
            else if (fileSize >= 1024L)
            {
                return string.Format("{0:####0.00} KB", (double)fileSize / 1024);
            }
            else
            {
                return string.Format("{0} bytes", fileSize);
            }
        }
    }
}
