namespace SBProtocol
{
    public enum Machine { SB, ML2V,LCMS,GRG }
}
