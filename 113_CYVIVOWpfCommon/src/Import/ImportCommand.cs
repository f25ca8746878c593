/*
 * Lets the user import Excel data into the current view's entity type and save a blank import
 * template for it. ImportCommand picks a file, then hands the type, view name and path to
 * Importer.Import, along with three callbacks. OnRowDataRead is called per row, OnSave is called
 * with batches of rows, and OnComplete is called with the collected error text.
 * ImportTemplateCommand asks for a target path, has Importer.SaveTemplate write the template
 * there, and opens the saved file. Subclasses can change the imported type and view name, and can
 * hook into row reading, saving and completion through the virtual members.
 */
using DevExpress.Xpf.Editors;
using Microsoft.Win32;
using CYVIVO.Common.Import;
using CYVIVO.Common.Prints;
using CYVIVO.Domain.Validation;
using CYVIVO.Excel;
using CYVIVO.MetaModel.View;
using CYVIVO.Services;
using CYVIVO.Wpf.Command;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

namespace CYVIVO.Wpf.Common.Import
{
    [CommandAttribute(ImageName = "FileImport", Label = "导入", ToolTip = "从Excel模板导入数据", GroupType = 20, Hierarchy = "导入")]
    public class ImportCommand : ViewCommand
    {
        /// <summary>
        /// 导入方式是自定义类型还是默认的实体导入
        /// </summary>
        protected virtual Type ImportType { get => View.EntityType; }

        /// <summary>
        /// Nothing happens unless the user confirms the dialog. The completion lambda captures the
        /// view so OnComplete can refresh that same view after the import.
        /// </summary>
        public override void Execute(LogicalView view)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog
            {
                CheckFileExists = true,
                Filter = "xls|*xls|xlsx|*.xlsx"
            };

            if ((bool)openFileDialog.ShowDialog())
            {
                string fileName = openFileDialog.FileName;
                Importer.Import(ImportType, ImportView, fileName, OnRowDataRead, OnSave, errors => OnComplete(view, errors));
            }
        }

        /// <summary>
        /// Non-empty error text throws a ValidationException, so neither the query refresh nor the
        /// completion message runs when any row failed.
        /// </summary>
        protected virtual void OnComplete(LogicalView view, string errors)
        {
            if (errors.IsNotEmpty())
            {
                throw new ValidationException(errors);
            }

            view.QueryView?.TryExecuteQuery();

            ClientRuntime.MessageService.ShowInstantMessage("导入完成".L10N(), "提示");
        }

        /// <summary>
        /// Empty hook, run for each row read, so subclasses can adjust or check row data before it
        /// is saved.
        /// </summary>
        protected virtual void OnRowDataRead(RowData data, CacheData cache)
        {
        }

        /// <summary>
        /// Default save resolves ImportController and passes it the whole batch.
        /// </summary>
        protected virtual void OnSave(IList<RowData> batch)
        {
            AppRuntime.Service.Resolve<ImportController>().Save(batch);
        }

        /// <summary>
        /// 视图类型，导入时会尝试把值转为该类型
        /// </summary>
        protected virtual string ImportView { get; } = "ImportView";
    }

    [CommandAttribute(ImageName = "FileExcel", Label = "模板", ToolTip = "打开导入模板", GroupType = 20, Hierarchy = "导入")]
    public class ImportTemplateCommand : ViewCommand
    {
        /// <summary>
        /// 导入方式是自定义类型还是默认的实体导入
        /// </summary>
        protected virtual Type ImportType { get => View.EntityType; }

        /// <summary>
        /// 视图类型，导入时会尝试把值转为该类型
        /// </summary>
        protected virtual string ImportView { get; } = "ImportView";

        /// <summary>
        /// Falls back to Meta.Name when Meta.Label is null. For example, a label "Order" gives
        /// "Order.导入模板", and AddExtension then appends the extension of the chosen filter.
        /// </summary>
        protected virtual string FileName
        {
            get => $"{View.Meta.Label ?? View.Meta.Name}.导入模板";
        }

        public override void Execute(LogicalView view)
        {
            SaveFileDialog dialog = new SaveFileDialog
            {
                Filter = "xls|*.xls|xlsx|*.xlsx",
                FileName = FileName,
                AddExtension = true,
            };

            if ((bool)dialog.ShowDialog())
            {
                string filename = dialog.FileName;
                Importer.SaveTemplate(ImportType, ImportView, filename);
                // Passes the just-written path to Process.Start so the new template opens right
                // after it is saved.
                Process.Start(filename);
            }
        }
    }
}
