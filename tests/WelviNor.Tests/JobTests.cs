using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using IrasStub;
using Xunit;

// WelviNor keeps its log streams in statics, so the program runs one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LorreRex.Tests
{
    /// <summary>
    /// Each test runs the program's entry point on a file in a new folder, against the stand-in on a free loopback port.
    /// </summary>
    public class JobTests : IDisposable
    {
        readonly string folder = Directory.CreateTempSubdirectory().FullName;
        readonly HttpListener stub;

        public JobTests()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            stub = StubServer.Start(port);
            Environment.SetEnvironmentVariable("IRAS_API_URL", "http://127.0.0.1:" + port + "/");
        }

        public void Dispose()
        {
            stub.Close();
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// A record line of the given length: the record type at position 1, then each text at its position counted from 1.
        /// </summary>
        internal static string Line(string type, int length, params (int Pos, string Text)[] fields)
        {
            char[] line = (type + new string(' ', length - 1)).ToCharArray();
            foreach ((int pos, string text) in fields)
                text.CopyTo(0, line, pos - 1, text.Length);
            return new string(line);
        }

        static readonly string Header = Line("0", 81, (3, "2025"), (10, "200012345K"), (22, "EXAMPLE TRADING PTE LTD"));

        /// <summary>
        /// An IR8A detail whose salary is also its total amount; the other amounts read are zero.
        /// </summary>
        internal static string IR8A(string id, string salary)
        {
            return Line("1", 381, (3, id), (263, salary), (288, new string('0', 94)), (310, salary));
        }

        int Run(string form, string[] details, string validateonly = "0", string bypass = "0", string secret = "secret", string userid = "S1234567A")
        {
            File.WriteAllLines(Path.Combine(folder, "in.txt"), new[] { Header }.Concat(details));
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            string[] args = { folder, "in.txt", form, userid, "12", "client", secret, validateonly, bypass, "1" };
            return (int)typeof(WelviNor).Assembly.EntryPoint.Invoke(null, new object[] { args });
        }

        string Log(string name)
        {
            return File.ReadAllText(Path.Combine(folder, name));
        }

        [Fact]
        public void IR8ASubmissionPassesBothEmployees()
        {
            int passed = Run(ConstValues.CurIR8A, new[] { IR8A("S1234567D", "00000300{"), IR8A("S7654321E", "00000450{"), "2" });

            Assert.Equal(2, passed);
            Assert.Equal(new[] { "S1234567D", "S7654321E" }, File.ReadAllLines(Path.Combine(folder, ConstValues.PassListName)));
            Assert.Matches(@"Submission Reference No\. +: \d+", Log(ConstValues.DebugFileName));
        }
    }
}
