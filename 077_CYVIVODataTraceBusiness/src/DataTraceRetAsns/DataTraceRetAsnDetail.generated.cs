/*
 * Marks DataTraceRetAsnDetail as a serializable child entity and supplies its parameterless
 * constructor, which only calls the DataEntity base.
 */
using CYVIVO.ObjectModel;
using CYVIVO.Domain;

namespace CYVIVO.DataTrace.Business.DataTraceRetAsns
{
    /// <summary>
    /// DataTraceRetAsnDetail领域实体
    /// </summary>
	[ChildEntity, Label("退料单记录明细"), System.Serializable]
    public partial class DataTraceRetAsnDetail : DataEntity
    {
        #region Constructors

		public DataTraceRetAsnDetail() : base() 
        {
        }

        #endregion

    }
}
