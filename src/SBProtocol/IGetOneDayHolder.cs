/*
 * Contract for supplying the current OneDayClearenceHolder to callers.
 */
using Ionic.Zip;
using SP3Lib;
using System.Security.Permissions;

namespace SBProtocol
{
    public interface IGetOneDayHolder
    {
        OneDayClearenceHolder GetCurrOneDayHolder();
    }

   
}
