/*
 * The log sink every part of the program writes to, and its message classes. The twelve names the
 * parts use are aliases of four levels; LDX's MessageLevel uses the same numbers, so one casts to
 * the other.
 */
namespace Abacus.Common
{
    public interface ILog
    {
        void AddMessage(MessClass mc, string mess);
    }

    public enum MessClass
    {
        Info = 0,
        Message = Info,
        NOTE = Info,
        Warning = 1,
        Error = 2,
        ERROR = Error,
        Err = Error,
        EError = Error,
        MC_ERROR = Error,
        Debug = 3,
        DEBUG = Debug,
        Diagn = Debug
    }
}
