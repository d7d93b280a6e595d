/*
 * These xUnit tests drive a real Balance over a pseudo-serial link that a Python script creates at
 * a given path and baud. Scale starts one script per test, feeds it readings on standard input and
 * pauses or resumes it with POSIX signals. Disposing a Scale terminates the script and waits for
 * it. The tests cover weighing, port detection, a missing port, a baud mismatch and a scale that
 * goes quiet during retries.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Threading;
using System.Threading.Tasks;
using IDD_DISTRIB;
using Xunit;

// Runs against stubs/scale.py, with stubs/ptyserial.so preloaded (see the README's test command).
public class SerialScaleTests
{
    class Scale : IDisposable
    {
        public readonly string Port;
        readonly Process process;

        public Scale(string port, int baud)
        {
            Port = port;
            // The path climbs four levels from the build output directory to reach the stubs
            // folder.
            string script = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../stubs/scale.py");
            process = Process.Start(new ProcessStartInfo("python3", script + " " + port + " " + baud) { UseShellExecute = false, RedirectStandardInput = true });
            // The constructor waits up to 100 × 50 ms = 5 s for the link to appear; it does not
            // fail if the link never appears, and a later Connect does instead.
            for (int i = 0; i < 100 && !File.Exists(port); i++) Thread.Sleep(50);
        }

        public void Put(string grams)
        {
            process.StandardInput.WriteLine(grams);
            // The pause lets the script take the new reading before the balance queries it.
            Thread.Sleep(300);
        }

        public void Signal(string name)
        {
            // WaitForExit makes sure the kill command has run before the caller goes on.
            Process.Start("kill", "-" + name + " " + process.Id).WaitForExit();
        }

        public void Dispose()
        {
            // SIGTERM, so that the stand-in removes its own link.
            Signal("TERM");
            process.WaitForExit();
        }
    }

    static Balance At9600(string port)
    {
        return new Balance(port) { Baud = 9600, Databit = 8, Stopbit = StopBits.One, EndLine = "\r\n" };
    }

    [Fact]
    public void WeighsOnASerialScale()
    {
        using (Scale scale = new Scale("/tmp/scale-test-weigh", 9600))
        {
            Balance balance = At9600(scale.Port);
            Assert.True(balance.Connect());
            Assert.True(balance.Connected());
            scale.Put("20");
            Assert.Equal("20.0", balance.Tare());
            scale.Put("35");
            // The test expects the reading after taring at 20 to be 35 − 20 = 15.0.
            Assert.Equal("15.0", balance.Mesure());
            Assert.True(balance.Disconnect());
            // Unlike simulation, a real port reports not connected after Disconnect.
            Assert.False(balance.Connected());
        }
    }

    [Fact]
    public void DetectsThePortAndBaudRateTheScaleAnswersOn()
    {
        // The machine's own serial ports must be hidden (bound to /dev/null) before they are probed.
        string mounts = File.ReadAllText("/proc/self/mountinfo");
        // The spaces around the port match a whole mountinfo field, so /dev/ttyS1 is not found
        // through /dev/ttyS10.
        foreach (string port in Directory.GetFiles("/dev", "ttyS*"))
            Assert.Contains(" " + port + " ", mounts);
        using (new Scale("/dev/ttyUSB7", 9600))
        {
            Balance balance = new Balance();
            Assert.True(balance.DetectConfig());
            Assert.Equal("/dev/ttyUSB7", balance.COMPort);
            Assert.Equal(9600, balance.Baud);
        }
    }

    [Fact]
    public void MissingPortOrSilentScaleGivesNoResult()
    {
        Assert.False(At9600("/tmp/scale-test-missing").Connect());
        // The script talks at 4800 while the balance opens at 9600, so no usable reply arrives and
        // both reads give "".
        using (Scale scale = new Scale("/tmp/scale-test-silent", 4800))
        {
            Balance balance = At9600(scale.Port);
            Assert.True(balance.Connect());
            Assert.Equal("", balance.Mesure());
            Assert.Equal("", balance.Tare());
            balance.Disconnect();
        }
        // A scale that falls silent while its pan is unsteady ends the retries with "".
        using (Scale scale = new Scale("/tmp/scale-test-unsteady", 9600))
        {
            Balance balance = At9600(scale.Port);
            Assert.True(balance.Connect());
            scale.Put("35 D");
            foreach (Func<string> read in new Func<string>[] { balance.Tare, balance.Mesure })
            {
                // The read runs on a task so the script can be frozen mid-retry and the wait can
                // be bounded to 3 s.
                Task<string> reply = Task.Run(read);
                Thread.Sleep(300);
                scale.Signal("STOP");
                bool returned = reply.Wait(3000);
                // The script is resumed before asserting, so a failing assert does not leave it
                // stopped and unable to act on Dispose's SIGTERM.
                scale.Signal("CONT");
                Assert.True(returned);
                Assert.Equal("", reply.Result);
            }
            balance.Disconnect();
        }
    }
}
