namespace CYVIVO.Packages.ItemLabels
{
    /// <summary>
    /// Each member's Label text is what gets shown to users; the member names are the identifiers
    /// used in code.
    /// </summary>
    public enum TwistDirection
    {
        /// <summary>
        /// 南
        /// </summary>
        [ObjectModel.Label("南")]
        South,
        /// <summary>
        /// 北
        /// </summary>
        [ObjectModel.Label("北")]
        North,
        /// <summary>
        /// 东
        /// </summary>
        [ObjectModel.Label("东")]
        East,
        /// <summary>
        /// 西
        /// </summary>
        [ObjectModel.Label("西")]
        West
    }
}
