/*
 * Four machine kinds, each also reachable through alias names sharing its value.
 */
namespace SBProtocol
{
    public enum Machine { SB, ML2V,LCMS,GRG,
        CounterWithBarcode = SB, _2VL = SB,
        Counter = ML2V, _Mylan = ML2V,
        SortingCounter = LCMS, Lidix = LCMS, Slingobank = LCMS,
        ImageCounter = GRG }
}
