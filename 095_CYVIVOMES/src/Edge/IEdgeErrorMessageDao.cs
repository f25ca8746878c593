/*
 * Contract for creating an edge error message from a message id, error content, name and body.
 */
using CYVIVO.MES.Edge.Models;

namespace CYVIVO.MES.Edge
{
    public interface IEdgeErrorMessageDao
    {
        EdgeErrorMessage CreateErrorMessage(string msgId, string errorContent, string name, string body);

    }
}
