/*
 * Move kinds Begin, Line and End, implicitly numbered 0 to 2.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.APS.ProcessTechRoutes
{
	public enum ProcessMoveType
	{
		Begin,
        Line,
        End,
    }
}
