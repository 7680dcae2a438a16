// Stand-in for the IRAS AI submission service; it is not that service. It serves
// http://127.0.0.1:PORT/ so the program can run where the service can't be reached, and checks each
// request by a few plain rules written from what the program sends and reads: the client headers,
// the request fields, the record types, the IDs, the trailer's count and total, and the batch size.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace IrasStub
{
    public static class StubServer
    {
        static readonly string[] Forms = { "ir8a", "ir8s", "a8a", "a8b" };
        static int lastReference = 0;

        public static void Main(string[] args)
        {
            Start(int.Parse(args[0]));
            Console.WriteLine("IRAS stand-in serving http://127.0.0.1:" + args[0] + "/");
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>
        /// Serves the loopback port on a background thread until the returned listener is stopped.
        /// </summary>
        public static HttpListener Start(int port)
        {
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            new Thread(() =>
            {
                while (true)
                {
                    HttpListenerContext context;
                    try
                    {
                        context = listener.GetContext();
                    }
                    catch (Exception)
                    {
                        return; // the listener was stopped
                    }
                    Handle(context);
                }
            }) { IsBackground = true }.Start();
            return listener;
        }

        static void Handle(HttpListenerContext context)
        {
            int status = 200;
            string body;
            if (string.IsNullOrEmpty(context.Request.Headers["X-IBM-Client-Id"]) || string.IsNullOrEmpty(context.Request.Headers["X-IBM-Client-Secret"]))
            {
                status = 401;
                body = "Client id and client secret are required";
                Console.WriteLine("- 0 401");
            }
            else
            {
                try
                {
                    body = Check(JObject.Parse(new StreamReader(context.Request.InputStream).ReadToEnd())).ToString();
                }
                catch (Exception ex)
                {
                    status = 500;
                    body = ex.Message;
                    Console.WriteLine("- 0 500");
                }
            }
            byte[] bytes = Encoding.UTF8.GetBytes(body);
            context.Response.StatusCode = status;
            context.Response.ContentType = status == 200 ? "application/json" : "text/plain";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        static JObject Check(JObject request)
        {
            string form = Forms.FirstOrDefault(f => request[f + "Input"] != null && request[f + "Input"].Type != JTokenType.Null);
            JArray warnings = new JArray();
            JArray errors = new JArray();
            string msgError = null;
            string output = "";
            string[] lines = { "" };
            int count = 0;
            if (string.IsNullOrEmpty((string)request["userID"]))
                msgError = "userID is empty";
            else if ((string)request["inputType"] != "TEXT")
                msgError = "inputType must be TEXT";
            else if (form == null)
                msgError = "No form input";
            else
            {
                lines = ((string)request[form + "Input"]).Split("\r\n");
                bool hasTrailer = form == "ir8a" || form == "a8b";
                string[] details = lines.Skip(1).Take(lines.Length - (hasTrailer ? 2 : 1)).ToArray();
                count = details.Length;
                string basisYear = Field(lines[0], 3, 6);
                if (!lines[0].StartsWith("0") || !basisYear.All(char.IsDigit) || basisYear.Length != 4)
                    Add(errors, "0", "1", "Header must start with 0 and hold a four-digit basis year at 3-6");
                if (count > 800)
                    Add(errors, "0", "1", "More than 800 detail records");
                HashSet<string> ids = new HashSet<string>();
                long? total = 0;
                for (int i = 0; i < count; i++)
                {
                    string id = Field(details[i], 3, 14);
                    if (!details[i].StartsWith("1") || id == "")
                        Add(errors, "1", (i + 2).ToString(), "Detail must start with 1 and hold an ID at 3-14");
                    else if (!ids.Add(id))
                        Add(warnings, "1", (i + 2).ToString(), "ID " + id + " is already on an earlier record");
                    if (form == "ir8a")
                        total += Amount(Field(details[i], 263, 271));
                }
                if (hasTrailer)
                {
                    string trailer = lines.Length > 1 ? lines[lines.Length - 1] : "";
                    long? trailerTotal = Amount(Field(trailer, 8, 19));
                    if (!trailer.StartsWith("2") || Field(trailer, 2, 7) != count.ToString() || form == "ir8a" && (trailerTotal == null || trailerTotal != total))
                        Add(errors, "2", lines.Length.ToString(), "Trailer must start with 2 and hold the detail count and total amount");
                }
            }
            string statusCode = msgError == null && errors.Count == 0 && (warnings.Count == 0 || (bool?)request["bypass"] == true) ? "200" : "400";
            if (statusCode == "200")
            {
                bool validateOnly = (bool?)request["validateOnly"] == true;
                output = string.Join("|", validateOnly ? "" : Interlocked.Increment(ref lastReference).ToString(), Field(lines[0], 22, 81), Field(lines[0], 10, 21),
                    int.Parse(Field(lines[0], 3, 6)) + 1, form.ToUpper(), DateTime.Now.ToString("ddMMyyHHmm"), validateOnly ? "V" : "S", count);
            }
            Console.WriteLine((form ?? "-") + " " + count + " " + statusCode);
            JObject reply = new JObject { ["statusCode"] = statusCode, ["msgError"] = msgError };
            foreach (string key in form == null ? Forms : new[] { form })
                reply[key] = new JObject { ["output"] = output, ["warnings"] = warnings, ["errors"] = errors };
            return reply;
        }

        static void Add(JArray list, string recordType, string recordIdentifier, string error)
        {
            list.Add(new JObject { ["recordType"] = recordType, ["recordField"] = "", ["recordIdentifier"] = recordIdentifier, ["error"] = error });
        }

        /// <summary>
        /// Characters from..to of the line, counted from 1 and trimmed; what lies past the line's end is empty.
        /// </summary>
        static string Field(string line, int from, int to)
        {
            return line.Length < from ? "" : line.Substring(from - 1, Math.Min(to, line.Length) - from + 1).Trim();
        }

        /// <summary>
        /// Reads an amount whose last digit is written as a sign character: "{" and A-I for 0-9 of a
        /// positive amount, "}" and J-R of a negative one. Null when the field holds no amount.
        /// </summary>
        static long? Amount(string field)
        {
            if (field == "")
                return null;
            char last = field[field.Length - 1];
            int positive = "{ABCDEFGHI".IndexOf(last);
            int negative = "}JKLMNOPQR".IndexOf(last);
            string digits = field.Substring(0, field.Length - 1) + (positive >= 0 ? positive : negative >= 0 ? negative : last - '0');
            if (!long.TryParse(digits, out long value))
                return null;
            return negative >= 0 ? -value : value;
        }
    }
}
