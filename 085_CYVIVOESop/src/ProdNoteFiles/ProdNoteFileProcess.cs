/*
 * Defines a root entity that records that a production note file applies to a process. The file
 * link is registered as Required and the process link as Logical. ProdNoteFileProcessConfig still
 * makes the process mandatory and rejects repeated file–process pairs. ProcessNameView exposes the
 * process name, read through the Process reference.
 */
using System;
using System.ComponentModel.DataAnnotations;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;
using CYVIVO.Common;
using CYVIVO.Tech.Processs;

namespace CYVIVO.ESop.ProdNoteFiles
{
    [Serializable]
    [RootEntity]
    //数据结构
    [Label("工序")]
	public class ProdNoteFileProcess : DataEntity
	{
	#region 属性定义

		//通知文件
		//标准引用
		[Label("通知文件")]
		public static readonly IRefIdProperty ProdNoteFileIdProperty = P<ProdNoteFileProcess>.RegisterRefId(e => e.ProdNoteFileId, ReferenceType.Required);
		/// <summary>
		/// This binds the ProdNoteFile entity property to its id property, so both accessors use
		/// one reference.
		/// </summary>
		public static readonly RefEntityProperty<ProdNoteFile> ProdNoteFileProperty = P<ProdNoteFileProcess>.RegisterRef(e => e.ProdNoteFile, ProdNoteFileIdProperty);

		public double ProdNoteFileId
		{
			get { return (double)GetRefId(ProdNoteFileIdProperty); }
			set { SetRefId(ProdNoteFileIdProperty, value); }
		}
		public ProdNoteFile ProdNoteFile
		{
			get { return GetRefEntity(ProdNoteFileProperty); }
			set { SetRefEntity(ProdNoteFileProperty, value); }
		}

		//工序
		//标准引用
		[Label("工序")]
		public static readonly IRefIdProperty ProcessIdProperty = P<ProdNoteFileProcess>.RegisterRefId(e => e.ProcessId, ReferenceType.Logical);
		/// <summary>
		/// The reference is registered as Logical, yet a RequiredRule in ProdNoteFileProcessConfig
		/// still makes it mandatory.
		/// </summary>
		public static readonly RefEntityProperty<Process> ProcessProperty = P<ProdNoteFileProcess>.RegisterRef(e => e.Process, ProcessIdProperty);

		public double ProcessId
		{
			get { return (double)GetRefId(ProcessIdProperty); }
			set { SetRefId(ProcessIdProperty, value); }
		}
		public Process Process
		{
			get { return GetRefEntity(ProcessProperty); }
			set { SetRefEntity(ProcessProperty, value); }
		}

		//工序名称
		//原生属性
		[Label("工序名称")]
		public static readonly Property<string> ProcessNameViewProperty = P<ProdNoteFileProcess>.RegisterView(e => e.ProcessNameView, p => p.Process.Name);
		public string ProcessNameView
		{
			get { return GetProperty(ProcessNameViewProperty); }
		}


	#endregion
	}
}
