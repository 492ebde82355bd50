/*
 * Runs a method on its own background thread, so a receive or scan loop does not hold up its
 * caller and does not keep the process alive.
 */
using System.Threading;

namespace Abacus.Common
{
    public delegate void RunDel();

    public static class Decoupler
    {
        public static void Run(RunDel method)
        {
            Thread t = new Thread(new ThreadStart(method));
            t.IsBackground = true;
            t.Start();
        }
    }
}
