#pragma warning disable 618 // IPAddress.Address, as the callers read it
using System.Net;
using Lorvolin.Bus.AdminConsole.AcCommon;
using Xunit;

namespace Lorvolin.Bus.AdminConsole.Tests
{
    public class AcCommonTests
    {
        [Fact]
        public void IpAddrHoldsTheFirstOctetInTheLowestByte()
        {
            int ip = new InfoIpAddr("127.0.0.2").IpAddr;
            Assert.Equal(0x0200007F, ip);
            Assert.Equal((int)IPAddress.Parse("127.0.0.2").Address, ip);
            Assert.Equal(ip, ConvertIp.ToInt(new byte[] { 127, 0, 0, 2 }));
            Assert.Equal("127.0.0.2", ConvertIp.ToString(ip));
            Assert.Equal("192.168.1.10", ConvertIp.ToString(ConvertIp.ToInt("192.168.1.10")));
            Assert.Equal("192.168.1.10", ConvertIp.ToString(IPAddress.Parse("192.168.1.10").GetAddressBytes()));
            // Text with only three octets is rejected with a FormatException rather than padded.
            Assert.Throws<System.FormatException>(() => ConvertIp.ToInt("192.168.1"));
        }

        [Fact]
        public void IpValidAcceptsHostsIncludingLoopbackOnly()
        {
            // A result of 0 means the parameters are valid. Loopback passes even with a zero mask
            // and a zero gateway.
            Assert.Equal(0, CheckParam.IpValid(ConvertIp.ToInt("127.0.0.1"), 0, 0, 1));
            Assert.Equal(0, CheckParam.IpValid(ConvertIp.ToInt("192.168.0.10"), ConvertIp.ToInt("255.255.255.0"), ConvertIp.ToInt("192.168.0.1"), 1));
            // Rejected cases: a first octet of 0, a multicast address, the broadcast address of a
            // /24 network, and a gateway outside the host's subnet.
            Assert.NotEqual(0, CheckParam.IpValid(ConvertIp.ToInt("0.1.2.3"), 0, 0, 1));
            Assert.NotEqual(0, CheckParam.IpValid(ConvertIp.ToInt("224.0.0.1"), 0, 0, 1));
            Assert.NotEqual(0, CheckParam.IpValid(ConvertIp.ToInt("192.168.0.255"), ConvertIp.ToInt("255.255.255.0"), 0, 1));
            Assert.NotEqual(0, CheckParam.IpValid(ConvertIp.ToInt("192.168.0.10"), ConvertIp.ToInt("255.255.255.0"), ConvertIp.ToInt("192.168.1.1"), 1));
        }

        [Fact]
        public void MacTextConvertsToSixBytesAndBack()
        {
            // Dash, colon, space and no separator are all accepted, and hex digits of either case
            // parse the same. ToString always writes upper-case hex with dashes.
            byte[] expected = { 0x02, 0x00, 0x00, 0x01, 0x0A, 0xFF };
            Assert.Equal(expected, ConvertMAC.ToByteArry("02-00-00-01-0A-FF"));
            Assert.Equal(expected, ConvertMAC.ToByteArry("02:00:00:01:0a:ff"));
            Assert.Equal(expected, ConvertMAC.ToByteArry("02 00 00 01 0A FF"));
            Assert.Equal(expected, ConvertMAC.ToByteArry("020000010AFF"));
            Assert.Equal("02-00-00-01-0A-FF", ConvertMAC.ToString(expected));
            // Empty text, five bytes or a non-hex pair all give null rather than throwing, and a
            // null array gives an empty string.
            Assert.Null(ConvertMAC.ToByteArry(""));
            Assert.Null(ConvertMAC.ToByteArry("02-00-00-01-0A"));
            Assert.Null(ConvertMAC.ToByteArry("02-00-00-01-0A-XY"));
            Assert.Equal(string.Empty, ConvertMAC.ToString(null));
        }
    }
}
