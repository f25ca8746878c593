using CYVIVO.ObjectModel;

namespace CYVIVO.APS.Common.Schedulings
{
    public enum BlockStyle
    {
        /// <summary>
        /// Labels are the English names themselves.
        /// </summary>
        [Label("Normal")]
        Normal = 0,

        [Label("Flat")]
        Flat = 1,

        [Label("Fillet")]
        Fillet = 2
    }
}
