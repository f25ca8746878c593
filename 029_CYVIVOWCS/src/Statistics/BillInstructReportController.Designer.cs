using System.Linq.Expressions;

using CYVIVO.Core;
using CYVIVO.Core.Enums;
using CYVIVO.DataAccess;
using CYVIVO.DataAuth;
using CYVIVO.Domain;
using CYVIVO.Domain.Query;
using CYVIVO.Services;

using CYVIVO.WCS.Statistics;
using CYVIVO.WCS.Statistics.ViewModels;

namespace CYVIVO.WCS.Statistics
{
    /// <summary>
    /// BillInstructReport的Controller。
    /// </summary>
    public partial class BillInstructReportController : DomainController
    {
    }
}
