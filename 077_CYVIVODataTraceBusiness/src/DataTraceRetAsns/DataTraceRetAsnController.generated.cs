/*
 * Supplies the parameterless constructor for the partial DataTraceRetAsnController, which only
 * calls the DomainController base constructor.
 */
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;

namespace CYVIVO.DataTrace.Business.DataTraceRetAsns
{
    /// <summary>
    /// DataTraceRetAsn领域控制器
    /// </summary>
    public partial class DataTraceRetAsnController : DomainController
    {
        #region Constructors
		public DataTraceRetAsnController() : base()
        {
        }
        #endregion

    }
}
