namespace CYVIVO.FMEA.Experiences
{
	using CYVIVO.Common.Prints;

	/// <summary>
	/// FmeaExpElement的打印
	/// </summary>
    [System.ComponentModel.DisplayName("FMEA经验库")]
    public class FmeaExpElementPrintable : BillPrintable<FmeaExpElement>
    {
    }
}
