using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using SBProtocol;

namespace AbacusApp.Tests
{
    /// <summary>
    /// A socat pseudo-terminal pair standing in for the counter's cable: the program opens Device
    /// (a /dev/ttyUSB* link, so SerialPort.GetPortNames lists it), the fake counter the other end.
    /// </summary>
    public sealed class PtyCable : IDisposable
    {
        private readonly Process _socat;
        public readonly string Device;
        public readonly string CounterEnd;

        public PtyCable(string device)
        {
            Device = device;
            CounterEnd = Path.Combine(Path.GetTempPath(), "counter-" + Guid.NewGuid().ToString("N"));
            File.Delete(Device);
            _socat = Process.Start(new ProcessStartInfo("socat", "pty,raw,echo=0,link=" + Device + " pty,raw,echo=0,link=" + CounterEnd) { UseShellExecute = false });
            Wait(() => File.Exists(Device) && File.Exists(CounterEnd), "socat links");
        }

        public static void Wait(Func<bool> condition, string what, int timeoutMs = 10000)
        {
            var watch = Stopwatch.StartNew();
            while (!condition())
            {
                if (watch.ElapsedMilliseconds > timeoutMs)
                {
                    throw new TimeoutException(what);
                }
                Thread.Sleep(20);
            }
        }

        public void Dispose()
        {
            // SIGTERM lets socat remove its links (Process.Kill would leave them behind).
            Process.Start(new ProcessStartInfo("kill", "-TERM " + _socat.Id) { UseShellExecute = false }).WaitForExit();
            _socat.WaitForExit(5000);
            File.Delete(Device);
            File.Delete(CounterEnd);
        }
    }

    /// <summary>
    /// The counter on the far end of the cable: collects the frames it receives (F0 F1 LEN, LEN+4
    /// bytes) and answers each one with what Reply returns for it (nothing for null).
    /// </summary>
    public sealed class FakeCounter : IDisposable
    {
        private readonly SerialPort _port;
        private readonly Thread _thread;
        private volatile bool _stop;
        public readonly BlockingCollection<byte[]> Frames = new BlockingCollection<byte[]>();
        public Func<byte[], byte[]> Reply = f => null;

        public FakeCounter(string end)
        {
            _port = new SerialPort(end, 57600) { ReadTimeout = 100 };
            _port.Open();
            _thread = new Thread(Run) { IsBackground = true };
            _thread.Start();
        }

        private void Run()
        {
            var buffer = new List<byte>();
            var chunk = new byte[256];
            while (!_stop)
            {
                int n;
                try
                {
                    n = _port.Read(chunk, 0, chunk.Length);
                }
                catch (TimeoutException)
                {
                    continue;
                }
                buffer.AddRange(chunk.Take(n));
                while (buffer.Count > 0 && buffer[0] != 0xF0)
                {
                    buffer.RemoveAt(0);
                }
                while (buffer.Count >= 3 && buffer.Count >= buffer[2] + 4)
                {
                    byte[] frame = buffer.Take(buffer[2] + 4).ToArray();
                    buffer.RemoveRange(0, frame.Length);
                    Frames.Add(frame);
                    byte[] answer = Reply(frame);
                    if (answer != null)
                    {
                        Send(answer);
                    }
                }
            }
        }

        public void Send(byte[] bytes)
        {
            _port.Write(bytes, 0, bytes.Length);
        }

        public byte[] Next()
        {
            byte[] frame;
            if (!Frames.TryTake(out frame, 10000))
            {
                throw new TimeoutException("no frame from the program");
            }
            return frame;
        }

        /// <summary>
        /// A whole frame from its bytes up to the checksum (F0 F1 LEN ...): LEN is filled in and the
        /// checksum appended as the protocol reads it: the low byte of the sum of every byte from
        /// LEN on, one hex digit per byte.
        /// </summary>
        public static byte[] Frame(params byte[] body)
        {
            body[2] = (byte)(body.Length - 2);
            int sum = body.Skip(2).Sum(b => b) & 0xFF;
            return body.Concat(new[] { (byte)(sum >> 4), (byte)(sum & 0x0F) }).ToArray();
        }

        public void Dispose()
        {
            _stop = true;
            _thread.Join(2000);
            _port.Close();
        }
    }

    /// <summary>What SerComms hands on from the frames it accepts.</summary>
    public sealed class ReceivedCommands : ISBDataReceived
    {
        public readonly BlockingCollection<BaseCommand> Commands = new BlockingCollection<BaseCommand>();

        public void DataReceived(BaseCommand r)
        {
            Commands.Add(r);
        }

        public BaseCommand Next()
        {
            BaseCommand command;
            if (!Commands.TryTake(out command, 10000))
            {
                throw new TimeoutException("no command received");
            }
            return command;
        }
    }
}
