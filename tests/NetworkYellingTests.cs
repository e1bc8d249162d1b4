/*
 * Runs one NetworkYelling instance for serial 4242 on loopback, sends it hand-made UDP
 * announcements to check which of them count as hits, and steps its yell timer by hand. The
 * instance lives in a static field, so both tests share its listener, hit list and timer state.
 */
using System.Diagnostics;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;
using Yelling = NetworkYelling.NetworkYelling;

public class NetworkYellingTests
{
    private static readonly Yelling yelling = Start();

    private static Yelling Start()
    {
        // The statics must be set before construction; the listener ends up on the base plus one,
        // 48888.
        Yelling.m_ipAddressString = "127.0.0.1";
        Yelling.m_portBase = 48887;
        return new Yelling(4242);
    }

    private static void Announce(uint serial, string machineName)
    {
        // An announcement is a fixed prefix followed by semicolon-separated key=value pairs.
        byte[] data = Encoding.ASCII.GetBytes("NetworkYelling:serial=" + serial + "; machineName=" + machineName
            + "; machineID=7; fullSerial=" + serial + "; userName=someone;");
        using (UdpClient client = new UdpClient())
        {
            client.Send(data, data.Length, "127.0.0.1", yelling.m_port);
        }
    }

    [Fact]
    public void AnAnnouncementOfTheSameSerialFromAnotherMachineIsAHit()
    {
        Assert.False(yelling.Failed);
        Assert.Equal(48888, yelling.m_port);
        Yelling.Send();
        // A different serial is ignored and the instance's own yell is not counted; only the same
        // serial from another machine is a hit.
        Announce(4343, "ThirdMachine");
        Announce(4242, "OtherMachine");
        Stopwatch waited = Stopwatch.StartNew();
        while (NetworkYelling.Receive.m_hits.Count == 0 && waited.ElapsedMilliseconds < 5000)
        {
            Thread.Sleep(20);
        }
        // The extra wait lets any unwanted hit arrive before Single checks that there is exactly
        // one.
        Thread.Sleep(200);
        NetworkYelling.Hit hit = NetworkYelling.Receive.m_hits.Single();
        Assert.Equal("OtherMachine", hit.MachineName);
        Assert.Equal("7", hit.MachineIDString);
    }

    [Fact]
    public void TheIntervalDoublesUpToOneDay()
    {
        // Each yell doubles the interval from 1,000,000 ms; 50,000,000 doubles to 100,000,000,
        // which is capped at 86,400,000 (one day) and stays there on the next yell.
        Assert.Equal(1000000.0, Yelling.m_timerYell.Interval);
        Yelling.YellEvent(null, null);
        Assert.Equal(2000000, Yelling.m_yellInterval);
        Assert.Equal(2000000.0, Yelling.m_timerYell.Interval);
        Yelling.m_yellInterval = 50000000;
        Yelling.YellEvent(null, null);
        Yelling.YellEvent(null, null);
        Assert.Equal(86400000, Yelling.m_yellInterval);
        Assert.Equal(86400000.0, Yelling.m_timerYell.Interval);
    }
}
