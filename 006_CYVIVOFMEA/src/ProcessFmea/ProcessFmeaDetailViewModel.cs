/*
 * Carries a list of process steps together with a message text.
 */
using System;
using CYVIVO.Domain;

namespace CYVIVO.FMEA.ProcessFmea
{
    [Serializable]
    public class ProcessFmeaDetailViewModel
    {
        public EntityList<ProcessFmeaDetail> Details { get; set; }

        public string Msg { get; set; }
    }
}
