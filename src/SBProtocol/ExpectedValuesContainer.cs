/*
 * Holds two integer fields, the expected cash and expected ticket counts.
 */
namespace SBProtocol
{
    public class ExpectedValuesContainer
    {
        public int ExpectedCash;
        public int ExpectedTickets;

    }
}
