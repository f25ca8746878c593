/*
 * Validates the rows of a PFMEA process-step import against the steps already stored under the
 * row's parent element. CreaetColumnValid attaches ValidProcessCode to the code column and
 * ValidProcessName to the name column. Both validators share one map from stored process codes to
 * names, which is built the first time either of them runs. Each validator rejects a value already
 * present in that map and returns a localized message naming it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using CYVIVO.Common.ImportHelper;
using CYVIVO.Services;

namespace CYVIVO.FMEA.ProcessFmea
{
	[Service(FallbackType=typeof(ProcessDetailHandle), ServiceLifeStyle = ServiceLifeStyle.Transient)]
	public class ProcessDetailHandle : IDisposable, IBusinessImport
	{
		/// <summary>
		/// These are the column headers, the same texts as the Label attributes of
		/// ProcessFmeaDetail's code, name, equipment and remark properties. CreaetColumnValid
		/// registers validators for only the first two.
		/// </summary>
		public List<string> ColumnNameList { get; set; } = new List<string>()
		{
			"过程编号",
			"过程名称/步骤",
			"设备/工装",
			"备注"
		};

		public Dictionary<string, ValidColumn> ColumnValidList { get; set; }

		public ProcessFmeaElementDao ProcessFmeaElementDao { get; }

		/// <summary>
		/// Stays null until the first validator call, which fills it once from the parent element
		/// of that row. Later rows, whatever their parent id, are checked against the same
		/// snapshot, and values from earlier rows of the same import are never added to it.
		/// </summary>
		private Dictionary<string, string> dicProcesCodes = null;

		public ProcessDetailHandle(ProcessFmeaElementDao processFmeaElementDao)
		{
			this.ProcessFmeaElementDao = processFmeaElementDao;
		}

		public IBusinessImport CreaetColumnValid()
		{
			this.ColumnValidList = new Dictionary<string, ValidColumn>();
			ColumnValidList.Add("过程编号", new ValidColumn(ImportDataType.String, true, this.ValidProcessCode, true));
			ColumnValidList.Add("过程名称/步骤", new ValidColumn(ImportDataType.String, true, this.ValidProcessName, true));
			return this;
		}

		public void Dispose()
		{
			GC.SuppressFinalize(this);
		}

		public void ProcessBusinessDataHandle(DataRow[] drs)
		{
			
		}

		private bool ValidProcessCode(object obj, out string messageTip, System.Data.DataRow dr)
		{
			var fid = dr[ImportDataHandle.ParentId];

			bool r = true;
			messageTip = string.Empty;
			var v = obj.ToString();

			if (this.dicProcesCodes == null)
			{

				this.dicProcesCodes = new Dictionary<string, string>();
				//加载
				var processFmeaDetailList = this.ProcessFmeaElementDao.GetById(fid).DetailList;
				if (processFmeaDetailList != null)
				{
					foreach (var processFmeaDetail in processFmeaDetailList)
					{
						// Assumes codes are unique per element, as ProcessFmeaDetailRule requires.
						// A repeated stored code would make Dictionary.Add throw.
						this.dicProcesCodes.Add(processFmeaDetail.ProcessCode, processFmeaDetail.ProcessName);
					}
				}
			}

			if (this.dicProcesCodes.ContainsKey(v))
			{
				{
					messageTip = "[{0}]已存在!".L10nFormat(v);
					r = false;
				}
			}

			return r;
		}
		private bool ValidProcessName(object obj, out string messageTip, System.Data.DataRow dr)
		{
			var fid = dr[ImportDataHandle.ParentId];

			bool r = true;
			messageTip = string.Empty;
			var v = obj.ToString();

			if (this.dicProcesCodes == null)
			{

				this.dicProcesCodes = new Dictionary<string, string>();
				//加载
				var processFmeaDetailList = this.ProcessFmeaElementDao.GetById(fid).DetailList;
				if (processFmeaDetailList != null)
				{
					foreach (var processFmeaDetail in processFmeaDetailList)
					{
						this.dicProcesCodes.Add(processFmeaDetail.ProcessCode, processFmeaDetail.ProcessName);
					}
				}
			}

			// Names are the map's values, so this is a linear scan. For example, with stored {P10:
			// Weld}, a row named Weld fails here even when its code P20 passes ValidProcessCode.
			if (this.dicProcesCodes.ContainsValue(v))
			{
				{
					messageTip = "[{0}]已存在!".L10nFormat(v);
					r = false;
				}
			}

			return r;
		}
	}
}
