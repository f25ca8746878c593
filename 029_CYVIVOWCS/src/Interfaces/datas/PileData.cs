/*
 * Declares an empty serializable data class with no fields or properties.
 */
using System;

namespace CYVIVO.WCS.Interfaces.datas {
    [Serializable]
    public class PileData {
    }
}
