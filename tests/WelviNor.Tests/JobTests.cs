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
        /// <summary>
        /// xUnit builds a new instance for each test, so each test writes into its own fresh
        /// temporary folder.
        /// </summary>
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

        /// <summary>
        /// An A8B detail with an amount in each of the four sections and in three of the totals.
        /// </summary>
        internal static string A8B(string id)
        {
            // The zero runs are laid down first and the amounts written over them. The totals
            // A8BSubmissionPassesAndShowsTheGains expects match two of these: 0000012345F at 9094
            // reads as 123456, and twice that shows as 2,469.12; 0000000500{ at 9083 reads as
            // 5000, and twice that shows as 100.00.
            return Line("1", 9115, (3, id), (2192, new string('0', 40)), (4452, new string('0', 60)), (6732, new string('0', 60)), (9012, new string('0', 104)),
                (2192, "000000100{"), (4462, "000000200{"), (6772, "000000300{"), (9062, "000000400{"), (9083, "0000000500{"), (9094, "0000012345F"), (9105, "0000000070{"));
        }

        static readonly string[] TwoEmployees = { IR8A("S1234567D", "00000300{"), IR8A("S7654321E", "00000450{"), "2" };

        int Run(string form, string[] details, string validateonly = "0", string bypass = "0", string secret = "secret", string userid = "S1234567A")
        {
            File.WriteAllLines(Path.Combine(folder, "in.txt"), new[] { Header }.Concat(details));
            // The arguments are the folder, file name, form, userid, "12", "client", the client
            // secret, the validate-only and bypass flags, and "1", in that order.
            return RunProgram(folder, "in.txt", form, userid, "12", "client", secret, validateonly, bypass, "1");
        }

        static int RunProgram(params string[] args)
        {
            // Invariant culture makes amounts print as "¤7,500", the form the Contains checks
            // expect, whatever the machine's culture.
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            // The entry point's int result is what these tests read as the number of persons
            // passed.
            return (int)typeof(WelviNor).Assembly.EntryPoint.Invoke(null, new object[] { args });
        }

        string Log(string name)
        {
            return File.ReadAllText(Path.Combine(folder, name));
        }

        string[] List(string name)
        {
            return File.ReadAllLines(Path.Combine(folder, name));
        }

        [Fact]
        public void IR8ASubmissionPassesBothEmployees()
        {
            int passed = Run(ConstValues.CurIR8A, TwoEmployees);

            Assert.Equal(2, passed);
            Assert.Equal(new[] { "S1234567D", "S7654321E" }, List(ConstValues.PassListName));
            string debug = Log(ConstValues.DebugFileName);
            Assert.Matches(@"Submission Reference No\. +: \d+", debug);
            Assert.Contains("--------------------- INCOME -------------------", debug);
            // 3000 + 4500 from the two salaries.
            Assert.Contains("Salary         : ¤7,500", debug);
        }

        [Theory]
        [InlineData(ConstValues.IR8S)]
        [InlineData(ConstValues.A8A)]
        public void FormsWithoutTrailerPassBothPersons(string form)
        {
            // IR8S and A8A carry no trailer, and 14 characters cover the 3-14 ID range.
            int passed = Run(form, new[] { Line("1", 14, (3, "S1234567D")), Line("1", 14, (3, "S7654321E")) });

            Assert.Equal(2, passed);
            Assert.Equal(new[] { "S1234567D", "S7654321E" }, List(ConstValues.PassListName));
        }

        [Fact]
        public void A8BSubmissionPassesAndShowsTheGains()
        {
            int passed = Run(ConstValues.A8B, new[] { A8B("S1234567D"), A8B("S7654321E"), "2" });

            Assert.Equal(2, passed);
            string debug = Log(ConstValues.DebugFileName);
            Assert.Contains("Total Gross Amount Of gains - S10(1)(b)  : ¤2,469.12", debug);
            Assert.Contains("Total Gross Amount Of gains - S10(1)(g)  : ¤100.00", debug);
        }

        [Fact]
        public void ValidationOnlyIsSentAndGetsNoReference()
        {
            int passed = Run(ConstValues.CurIR8A, TwoEmployees, validateonly: "1");

            Assert.Equal(2, passed);
            Assert.Contains("PROCESSING DIRECT SUBMISSION (VALIDATION ONLY)", Log(ConstValues.LogFileName));
            Assert.Contains("Submission Reference No.         : " + Environment.NewLine, Log(ConstValues.DebugFileName));
        }

        [Fact]
        public void WarningsFailTheBatchUnlessBypassed()
        {
            string[] repeated = { IR8A("S1234567D", "00000300{"), IR8A("S1234567D", "00000450{"), "2" };

            Assert.Equal(0, Run(ConstValues.CurIR8A, repeated));
            string log = Log(ConstValues.LogFileName);
            Assert.Contains("Warning Listing", log);
            Assert.Contains("Total No. of Records with Warning : 1", log);
            Assert.Equal(new[] { "S1234567D", "S1234567D" }, List(ConstValues.FailListName));

            // Same folder with the input rewritten; bypass lets the warning through.
            Assert.Equal(2, Run(ConstValues.CurIR8A, repeated, bypass: "1"));
        }

        [Fact]
        public void RejectedRecordFailsTheBatch()
        {
            // The empty ID on the second detail is an error at record 3, counting the header as 1,
            // which the log lists as 1,,3, with the record field empty.
            int passed = Run(ConstValues.CurIR8A, new[] { IR8A("S1234567D", "00000300{"), IR8A("", "00000450{"), "2" });

            Assert.Equal(0, passed);
            Assert.Equal(new[] { "S1234567D", "" }, List(ConstValues.FailListName));
            string log = Log(ConstValues.LogFileName);
            Assert.Contains("Error Listing", log);
            Assert.Contains(Environment.NewLine + "1,,3,", log);
            Assert.Contains("Total No. of Records with Error   : 1", log);
        }

        [Fact]
        public void MoreThan800RecordsGoOutInTwoBatches()
        {
            string[] employees = Enumerable.Range(1, 801).Select(i => IR8A("S" + i.ToString("D7") + "A", "00000100{")).Append("2").ToArray();

            Assert.Equal(801, Run(ConstValues.CurIR8A, employees));
            Assert.Contains("Total No. of Batch Processed      : 2", Log(ConstValues.LogFileName));
        }

        [Fact]
        public void RefusedRequestFailsTheBatch()
        {
            Assert.Equal(0, Run(ConstValues.CurIR8A, TwoEmployees, secret: ""));

            string log = Log(ConstValues.LogFileName);
            Assert.Contains("Exception : The remote server returned an error: (401)", log);
            Assert.Contains("Total No. of Batch Failed         : 1", log);
            Assert.Equal(new[] { "S1234567D", "S7654321E" }, List(ConstValues.FailListName));
        }

        [Fact]
        public void RequestErrorFailsEveryPerson()
        {
            Assert.Equal(0, Run(ConstValues.CurIR8A, TwoEmployees, userid: ""));

            Assert.Contains("Error Message                    : userID is empty", Log(ConstValues.DebugFileName));
            Assert.Equal(new[] { "S1234567D", "S7654321E" }, List(ConstValues.FailListName));
        }

        [Theory]
        [InlineData(null, "", "in.txt", "CurIR8A", "0", "0")]
        [InlineData(null, "missing", "in.txt", "CurIR8A", "0", "0", "1")]
        [InlineData("Error : Original file does not exist", "", "none.txt", "CurIR8A", "0", "0", "1")]
        [InlineData("Error : Invalid file submission type", "", "in.txt", "IR8B", "0", "0", "1")]
        public void WrongInputIsRefused(string error, string subfolder, string file, string form, params string[] flags)
        {
            File.WriteAllLines(Path.Combine(folder, "in.txt"), TwoEmployees);

            // The first case leaves out the last argument and the second names a folder that does
            // not exist; for both, nothing but the input file remains, so no log was written
            // there.
            Assert.Equal(0, RunProgram(new[] { Path.Combine(folder, subfolder), file, form, "S1234567A", "12", "client", "secret" }.Concat(flags).ToArray()));
            if (error == null)
                Assert.Equal(new[] { "in.txt" }, Directory.GetFileSystemEntries(folder).Select(Path.GetFileName));
            else
                Assert.Contains(error, Log(ConstValues.LogFileName));
        }
    }
}
