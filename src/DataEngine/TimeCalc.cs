/*
 * Measures the milliseconds elapsed since the last Tick, using the local clock.
 */
using System;

namespace DataEngine
{
    /// <summary>
    /// Используется для измерения интервало времени, проходящего между двумя вызовами методов
    /// </summary>
    public class TimeCalc
    {
        DateTime start;//даные

        public void Tick()
        {
            start = DateTime.Now;
        }

        public int GetMs()
        {
            // Fractions are truncated, so 12.9 ms reads as 12; without a prior Tick, timing starts
            // from DateTime.MinValue.
            return (int)(DateTime.Now - start).TotalMilliseconds;
        }
    }
}
