namespace SBProtocol
{
    public interface ISBDataReceived
    {
        void DataReceived(BaseCommand r);
    }
}
