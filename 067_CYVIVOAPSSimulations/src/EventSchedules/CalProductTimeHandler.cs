/*
 * Derives a production window from a guidance window by moving the start back 30 days and the end
 * forward 30 days.
 */
using CYVIVO.Services;
using System;

namespace CYVIVO.APS.Simulations.EventSchedules
{
    public class CalProductTimeHandler
    {
        public void CalProductTime(DateTime guidanceStart, DateTime guidanceEnd,out DateTime productStart, out DateTime productEnd)
        {
            productStart = guidanceStart.AddDays(-30);
            productEnd = guidanceEnd.AddDays(30);
        }
    }
}
