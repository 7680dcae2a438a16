/*
 * Reads an employer income file of one of five record types, splits its detail lines into batches
 * within a record-count and size limit, posts each batch as JSON to the IRAS API and logs the
 * outcome. Main checks ten positional arguments, opens four log writers in the target directory
 * and hands the file to ProcessIRAS. ProcessIRAS gets the batches from GenerateJSONRequest, sends
 * each one through JsonPost, then reads the reply with DecodeJsonResponse and the display and
 * counting helpers. For CurIR8A, SupIR8A and A8B, ConstructIRASTrailer rebuilds a trailer line of
 * running totals for every batch. Every method logs through the shared static writers, so Main
 * must open them before any logging call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

using System.IO;
using System.IO.Compression;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace LorreRex
{
    /// <summary>
    /// All members are static and share the four writers below, so they are null until Main opens
    /// them; calling a logging method earlier throws NullReferenceException.
    /// </summary>
    public static class WelviNor
    {
        //Define input stream for writing logs files output   
        static StreamWriter logStream = null;
        /// <summary>
        /// Receives every line passed to WriteAllLog as well as the extra detail lines from
        /// WriteDebugLog, so it holds a superset of the main log.
        /// </summary>
        static StreamWriter debugStream = null;
        /// <summary>
        /// One person identifier per line, written only for batches the service answered with the
        /// OK status code.
        /// </summary>
        static StreamWriter passListStream = null;
        /// <summary>
        /// One person identifier per line for every batch that failed: a non-OK status, a reply not
        /// shaped as JSON, or an empty reply.
        /// </summary>
        static StreamWriter failListStream = null;
        private static RemoteCertificateValidationCallback _validateservercertificate;

        /// <summary>
        /// Positional arguments: directory, source file name, record type, user id, user id type,
        /// client id, client secret, then three flags for validate-only, bypass and debug mode. The
        /// return value becomes the process exit code and equals the number of persons written to
        /// the pass list.
        /// </summary>
        static Int32 Main(String[] args)
        {
            
            Int32 errlevel = 0;         

            // With fewer than ten arguments the run ends at once with 0 and no log files are
            // created.
            if ((args.Length == 0) || (args.Length < 10)) return errlevel;

            string directory = "";           
            string sourcefile = "";
            string recordtype = "";
            bool debugmode = false;
            bool validateonly = false;
            bool bypass = false;
            string userid = "";
            string useridtype = "";   
            string clientid = "";
            string secretkey = "";
            // Taken before any work, so the total time logged at the end covers the whole run.
            DateTime dtstart = DateTime.Now;

            //retreving parameters
            directory = args[0];
            sourcefile = args[1];
            recordtype = args[2];
            userid = args[3];
            useridtype = args[4];
            clientid = args[5];
            secretkey = args[6];
            // Each flag is true only for the exact text "1"; any other value, such as "true" or
            // "yes", reads as false.
            validateonly = args[7] == "1";
            bypass = args[8] == "1";
            debugmode = args[9] == "1";
          

            // When the directory does not exist nothing is logged at all and the method returns 0.
            if (Directory.Exists(directory))
            {
                string logfile=Path.Combine(directory, ConstValues.LogFileName);
                string debugfile = Path.Combine(directory, ConstValues.DebugFileName);
                string passlistfile = Path.Combine(directory, ConstValues.PassListName);
                string faillistfile = Path.Combine(directory, ConstValues.FailListName);

                // The four log files are created fresh in the directory on each run, replacing
                // earlier contents. They must be open before the first WriteAllLog. Each line is
                // flushed as it is written, so an exception does not lose what was logged before it.
                logStream = new StreamWriter(logfile) { AutoFlush = true };
                debugStream = new StreamWriter(debugfile) { AutoFlush = true };
                passListStream = new StreamWriter(passlistfile) { AutoFlush = true };
                failListStream = new StreamWriter(faillistfile) { AutoFlush = true };
                
                WriteAllLog("");
                WriteAllLog("************************************************");
                WriteAllLog("");
                if (validateonly)
                    WriteAllLog("            PROCESSING DIRECT SUBMISSION (VALIDATION ONLY)      ");
                else
                    WriteAllLog("            PROCESSING DIRECT SUBMISSION         ");
                WriteAllLog("");
                WriteAllLog("************************************************");
                WriteAllLog("");

                WriteDebugLog("************************************************");
                WriteDebugLog("Submission Details");
                WriteDebugLog("************************************************");
                WriteDebugLog("");
                WriteDebugLog("Submission Parameters");
                WriteDebugLog("-----------------------------------------------------------------");
                WriteDebugLog("File Submission Type : " + recordtype);
                WriteDebugLog("File Directory       : " + directory);
                WriteDebugLog("File Name            : " + sourcefile);
                WriteDebugLog("Validation Only      : " + (validateonly ? "true" : "false"));
                WriteDebugLog("By Pass              : " + (bypass ? "true" : "false"));
                WriteDebugLog("User ID              : " + userid);
                WriteDebugLog("User ID Type         : " + useridtype);
                // Only in debug mode, and it always prints the sandbox constant, even when the
                // IRAS_API_URL environment variable makes JsonPost use another address.
                if(debugmode)
                    WriteDebugLog("Posting URL         : " + ConstValues.APIURLSANDBOX);
                WriteDebugLog("");


                // The comparison is case-sensitive, so "ir8s" is rejected with the error below and
                // the run returns 0.
                if (recordtype == "CurIR8A" || recordtype == "SupIR8A" || recordtype == "IR8S"
                   || recordtype == "A8A" || recordtype == "A8B")
                {
                    string irasfilepath = Path.Combine(directory, sourcefile);

                    // The source file is looked up inside the given directory; when it is missing
                    // the run only logs the error and returns 0.
                    if (!File.Exists(irasfilepath))
                    {
                        WriteAllLog("Error : Original file does not exist");
                        WriteAllLog("");
                    }
                    else
                    {
                        // The count of persons passed becomes this method's return value and so
                        // the exit code.
                        errlevel=ProcessIRAS(irasfilepath, recordtype, userid, useridtype, clientid, secretkey, validateonly, bypass, debugmode);
                        
                    }
                }
                else
                {
                    WriteAllLog("Error : Invalid file submission type. It should be CurIR8A, SupIR8A, IR8S, A8A, A8B");
                    WriteAllLog("");
                }
               
                DateTime dtend = DateTime.Now;
                TimeSpan duration = dtend - dtstart;
                // The minutes part is the truncated total, while seconds and milliseconds are
                // components; for 125.5 seconds this prints "2 min 5 sec 500 msec".
                WriteAllLog("Total Time Taken                  : " + (int)duration.TotalMinutes + " min " + duration.Seconds + " sec " + duration.Milliseconds + " msec ");
                WriteAllLog("");
 
                // Closing happens only on this normal path.
                logStream.Flush();
                logStream.Close();

                debugStream.Flush();
                debugStream.Close();

                passListStream.Flush();
                passListStream.Close();

                failListStream.Flush();
                failListStream.Close();

            }
            return errlevel;
        }
        
        /// <summary>
        /// Drives the submission: each batch from GenerateJSONRequest is posted, its reply decoded,
        /// and its persons written to the pass or fail list. Record, batch, error and warning
        /// counters are summed over the batches and logged at the end. The return value counts
        /// persons in accepted batches, not errors.
        /// </summary>
        public static Int32 ProcessIRAS(String orgsourcefile, String recordtype, String userid, String useridtype, String clientid, String secretkey, bool validateonly, bool bypass, bool debugmode)
        {           
            Int32 errlevel = 0;

            //Declare variables
            Int32 totalrecordprocessed = 0;
            Int32 totalrecordfailed = 0;
            Int32 totalrecorderror = 0;
            Int32 totalrecordwarn = 0;
            Int32 totalbatchprocessed = 0;
            Int32 totalbatchfailed = 0;

            // Each key is the full JSON body for one batch and each value holds that batch's
            // person list and trailer totals.
            Dictionary<string, IRASFile> requestdata = GenerateJSONRequest(orgsourcefile, recordtype, userid, useridtype, clientid, validateonly, bypass);
            //submitting record(s) to IRAS backend
            foreach (KeyValuePair<string, IRASFile> rdata in requestdata)
            {
                // Batch numbers in the log start at 1 and follow the order in which the dictionary
                // is enumerated.
                totalbatchprocessed++;
                WriteAllLog("************************************************");
                WriteAllLog("Processing Batch " + totalbatchprocessed.ToString());
                WriteAllLog("************************************************");
                WriteAllLog("");
                DateTime dtstart = DateTime.Now;

                //declare local variable 
                Int32 totalerror = 0;
                Int32 totalwarn = 0;
                bool statusflag = false;

                //extract employee/responible person list and irasrecord count from various type of file
                string jsondata = rdata.Key;
                IRASFile irasfile = rdata.Value;        
                WriteDebugLog("Preparing Employee");
                WriteDebugLog("-----------------------------------------------------------------");
                foreach (string ssno in irasfile.PersonList)
                {
                    WriteDebugLog(ssno);
                    // Every person in each batch reached is counted as processed, whatever the
                    // batch's outcome.
                    totalrecordprocessed++;
                }
                WriteDebugLog("");

                WriteDebugLog("Submission Summary");
                WriteDebugLog("-----------------------------------------------------------------");

                //send request to IRAS
                string jsonresponse = JsonPost(jsondata, clientid, secretkey, debugmode);



                if (!string.IsNullOrEmpty(jsonresponse))
                {
                    //Check the JSON Response if is correct                                
                    if ( (jsonresponse.StartsWith("{") && jsonresponse.EndsWith("}")) || (jsonresponse.StartsWith("[") && jsonresponse.EndsWith("]")))
                    {
                        //processing output results.
                        ResponseParameter responsepara = DecodeJsonResponse(jsonresponse, recordtype);
                        DisplayOutMessage(recordtype, responsepara);
                        // Acceptance is decided for the whole batch, so every person in it goes to
                        // the same list.
                        if (responsepara.statusCode == ConstValues.STATUS_OK)
                        {
                            foreach (string personno in irasfile.PersonList)
                            {
                                passListStream.WriteLine(personno);
                                // Increments once per accepted person, so three accepted batches
                                // of 10 persons each give 30.
                                errlevel++;
                            }
                            DisplayTrailerInfo(recordtype, irasfile);
                            statusflag = true;
                        }
                        else
                        {
                            // Batch size, used below as the count of failed persons when the whole
                            // batch must be counted.
                            Int32 mustprocessrecord = irasfile.PersonList.Count;
                     
                            foreach (string personno in irasfile.PersonList)
                            {
                                failListStream.WriteLine(personno);
                            }

                            // A top-level error message fails every person in the batch and adds
                            // one warning; the per-record warning and error lists are not read in
                            // that case.
                            if (!string.IsNullOrEmpty(responsepara.msgError))
                            {
                                totalwarn++;
                                totalrecordfailed += mustprocessrecord;
                            }
                            else
                            {
                                //for individual recordtype, get warning listing and error listing.
                                List<WarnErrorOutput> warnlist = null;
                                List<WarnErrorOutput> errorlist = null;
                                // Must follow the same mapping as DecodeJsonResponse, which fills
                                // only the field for this record type and leaves the other three
                                // null.
                                switch (recordtype)
                                {
                                    case "CurIR8A":
                                    case "SupIR8A":
                                        warnlist = responsepara.ir8a.warnings;
                                        errorlist = responsepara.ir8a.errors;
                                        break;
                                    case "IR8S":
                                        warnlist = responsepara.ir8s.warnings;
                                        errorlist = responsepara.ir8s.errors;
                                        break;
                                    case "A8A":
                                        warnlist = responsepara.a8a.warnings;
                                        errorlist = responsepara.a8a.errors;
                                        break;
                                    case "A8B":
                                        warnlist = responsepara.a8b.warnings;
                                        errorlist = responsepara.a8b.errors;
                                        break;
                                }

                                //processing output result
                                Int32 countwarn = GetWarnErrorCount(warnlist, "Warning Listing");
                                totalwarn += countwarn;
                                // Warnings are also counted on a batch that failed, so one person
                                // can add to both the warning and the error totals.
                                Int32 countwarnalreadyper = GetWarnErrorPersonCount(warnlist, mustprocessrecord);
                                totalrecordwarn += countwarnalreadyper;

                                Int32 counterror = GetWarnErrorCount(errorlist, "Error Listing");
                                totalerror += counterror;
                                // Distinct persons named by error entries; an entry on a
                                // non-detail record counts the whole batch as failed.
                                Int32 counterroralreadyper = GetWarnErrorPersonCount(errorlist, mustprocessrecord);
                                totalrecordfailed += counterroralreadyper;

                                

                            }

                            // Any non-OK status counts as one failed batch, whichever branch above
                            // ran.
                            totalbatchfailed++;
                        }

                    }
                    else
                    {
                        // A reply that is not shaped as a JSON object or array fails the whole
                        // batch without being decoded.
                        WriteDebugLog("Invalid JSON Response Format ");
                        //Invalid Response failed the records
                        foreach (string personno in irasfile.PersonList)
                        {
                            failListStream.WriteLine(personno);
                        }
                        totalbatchfailed++;
                        totalrecordfailed += irasfile.PersonList.Count;
                    }

               }
               else
               {
                   //Response Invalid
                   foreach (string personno in irasfile.PersonList)
                   {
                        failListStream.WriteLine(personno);
                   }
                   totalbatchfailed++;

                   // Marks the transport failure as one error for this batch.
                   totalerror = 1;
                   totalrecordfailed += irasfile.PersonList.Count;

                   // Leaves the batch loop: later batches are not sent, their persons go to
                   // neither list, and this batch's summary lines below are skipped.
                   break;
               }

               // Per-batch summary, written only to the debug log.
               WriteDebugLog("No. of Error        : " + totalerror.ToString());
               WriteDebugLog("No. of Warning      : " + totalwarn.ToString());
               WriteDebugLog("Submission Status   : " + (statusflag ? "Pass" : "Fail"));
               WriteDebugLog("");
               DateTime dtend = DateTime.Now;
               TimeSpan duration = dtend - dtstart;
               WriteDebugLog("Time Taken          : " + (int)duration.TotalMinutes + " min " + duration.Seconds + " sec " + duration.Milliseconds + " msec ");
               WriteDebugLog("");

            }


            //accumlate total

            WriteAllLog("");
            // Records with errors include whole batches counted as failed by a status, a message
            // or a format problem, not only persons named in error listings.
            WriteAllLog("Total No. of Records processed    : " + totalrecordprocessed.ToString());
            WriteAllLog("Total No. of Records with Error   : " + totalrecordfailed.ToString());
            WriteAllLog("Total No. of Records with Warning : " + totalrecordwarn.ToString());
            WriteAllLog("");
            WriteAllLog("Total No. of Batch Processed      : " + totalbatchprocessed.ToString());
            WriteAllLog("Total No. of Batch Failed         : " + totalbatchfailed.ToString());
            WriteAllLog("");

            return errlevel;
        }


        /// <summary>
        /// Builds the batches to send. The first line is kept as a header and repeated at the top
        /// of every batch; each further line is one detail record, and its person identifier is
        /// taken from characters 3 to 14. After each record is added, the candidate JSON is checked
        /// against ConstValues.MaxRecord and ConstValues.MaxDataSize. When a check fails, the batch
        /// is closed with its last passing state and the same record starts the next batch.
        /// </summary>
        public static Dictionary<string, IRASFile> GenerateJSONRequest(String orgsourcefile, String recordtype, string userid, string useridtype, string clientid, bool validateonly, bool bypass)
        {
            // Keyed by the JSON text itself, so two batches with identical bodies would make Add
            // throw ArgumentException.
            Dictionary<string, IRASFile> returndata = new Dictionary<string, IRASFile>();

            //Declare input output variable
            List<String> outputlines = new List<String>();
            // Running state of the open batch: persons and, for the trailer types, the amount
            // totals that ConstructIRASTrailer keeps adding to.
            IRASFile irasdata = new IRASFile(recordtype);

            // Copy of irasdata as it stood after the last record that passed the limits; it is
            // what gets stored when the next record overflows.
            IRASFile irasdatatemp = new IRASFile(recordtype);
            string recorddata = "";
            string headerline = "";
            // 0 while the header is current, then the position of the current detail line within
            // the open batch, starting again at 1 for each new batch.
            Int32 noofrecord = 0;

            // jsondata holds the last body that passed the limits, while jsondatatemp holds the
            // body just built for the current record.
            string jsondata = "";
            string jsondatatemp = "";
            string tempdata = "";

            //Read Input files. 
            using StreamReader inputStream = new StreamReader(orgsourcefile);
            // For an empty file this is null, the loop never runs, and a single entry with an
            // empty key and an empty IRASFile is returned.
            recorddata = inputStream.ReadLine();

            headerline = recorddata;
            outputlines.Add(headerline);

            while (recorddata != null)
            {
                // For these types the last line of the file is its own trailer: the loop stops as
                // soon as that line is current, so it is never sent, and each batch gets a rebuilt
                // trailer instead. With a header, three details and a trailer, details 1 to 3 are
                // handled and the loop ends on the trailer.
                if (inputStream.EndOfStream && (recordtype == "CurIR8A" || recordtype == "SupIR8A" || recordtype == "A8B"))
                    break;

                if (noofrecord != 0)
                {
                    outputlines.Add(recorddata);
                    // Needs lines of at least 14 characters; a shorter line makes Substring throw
                    // ArgumentOutOfRangeException.
                    irasdata.PersonList.Add(recorddata.Substring(2, 12).Trim());
                    //ConstructIRASTrailer will update the trailer record and the calculation of number of record and income
                    if (recordtype == "CurIR8A" || recordtype == "SupIR8A" || recordtype == "A8B")
                    {
                        // Adds this line's amounts to the running totals, then appends a trailer
                        // describing every record in the batch so far, so each candidate body is
                        // complete.
                        string trailer = irasdata.ConstructIRASTrailer(recordtype, recorddata, noofrecord);
                        outputlines.Add(trailer);
                    }

                    //tempdata is for json data
                    tempdata = String.Join("\r\n", outputlines.ToArray());
                    
                    InputParameter ipara = new InputParameter();
                    ipara.validateOnly = validateonly;
                    ipara.bypass = bypass;
                    ipara.userID = userid;
                    ipara.userIDType = useridtype;
                    // Only the input field matching the record type is set; the other three stay
                    // null.
                    ipara.ir8aInput = null;
                    ipara.ir8sInput = null;
                    ipara.a8aInput = null;
                    ipara.a8bInput = null;
                    if (recordtype == "CurIR8A" || recordtype == "SupIR8A")
                        ipara.ir8aInput = tempdata;
                    else if (recordtype == "IR8S")
                        ipara.ir8sInput = tempdata;
                    else if (recordtype == "A8A")
                        ipara.a8aInput = tempdata;
                    else if (recordtype == "A8B")
                        ipara.a8bInput = tempdata;

                    // Sent as plain text input inside the JSON body.
                    ipara.inputType = "TEXT";
                    ipara.clientID = clientid;

                    jsondatatemp = ComFunction.GenerateJsonRequest(ipara);


                    //Validation of the json format is doing before request to IRAS
                    if (noofrecord <= ConstValues.MaxRecord && (ComFunction.GetJsonStrSize(jsondatatemp) <= ConstValues.MaxDataSize))
                    {
                        if (recordtype == "CurIR8A" || recordtype == "SupIR8A" || recordtype == "A8B")
                        {
                            // The trailer is taken off again so the next detail line follows the
                            // previous one; a new trailer is built for every record.
                            outputlines.RemoveAt(outputlines.Count - 1);
                        }
                        jsondata = jsondatatemp;
                        // A deep copy is needed because ConstructIRASTrailer keeps changing
                        // irasdata, which would otherwise also alter the snapshot.
                        irasdatatemp = irasdata.DeepCopy();
                    }
                    else
                    {
                        // Overflow: the last passing body and snapshot are stored as a finished
                        // batch, excluding the record that broke the limit.
                        jsondatatemp = jsondata;
                        irasdata = irasdatatemp;
                        returndata.Add(jsondatatemp, irasdata);                        
                        outputlines.Clear();
                        outputlines.Add(headerline);
                        irasdata = new IRASFile(recordtype);
                        // Set to 1 and no new line is read, so the same record is handled again at
                        // the top of the loop as the first detail of the fresh batch.
                        noofrecord = 1;
                        continue;
                    }

                }
                recorddata = inputStream.ReadLine();
                noofrecord++;

            }

            // When the loop ends, the last candidate has passed the limits, so jsondatatemp and
            // irasdata describe the final batch. The check skips the add only when that JSON text
            // is already a key.
            if (!returndata.ContainsKey(jsondatatemp))
                returndata.Add(jsondatatemp, irasdata);

            return returndata;

        }

        /**
         * This methods will decode the return json.
         */
        public static ResponseParameter DecodeJsonResponse(String jsonresponse, String recordtype)
        {
            // Turns the reply into a ResponseParameter: statusCode and msgError come from the
            // root, and the output, warnings and errors come from the section named for the record
            // type. Only the response field matching the record type is filled.
            ResponseParameter response = new ResponseParameter();

            outputParameter para = new outputParameter();

            JObject rootobj;
            JToken tokenvalue;
            
            string recordkey="";            

            //extract the root json keyword value pair
            rootobj = JObject.Parse(jsonresponse);

            // A missing key gives null rather than an exception for both values.
            response.statusCode = (string)rootobj["statusCode"];
            response.msgError = (string)rootobj["msgError"];

            //depend on the recordtype , extract the respective keyword json object
            switch (recordtype)
            {
                case "CurIR8A":
                case "SupIR8A":
                    recordkey = "ir8a";
                    break;
                case "IR8S":
                    recordkey = "ir8s";
                    break;
                case "A8A":
                    recordkey = "a8a";
                    break;
                case "A8B":
                    recordkey = "a8b";
                    break;
            }

            // The reply must contain this section with "warnings" and "errors" arrays;
            // GetResponseError reads both.
            tokenvalue = rootobj.SelectToken(recordkey);
            para.output = (String)tokenvalue.SelectToken("output");
            para.warnings = GetResponseError(tokenvalue,"warnings");
            para.errors = GetResponseError(tokenvalue,"errors");

            switch (recordtype)
            {
                case "CurIR8A":
                case "SupIR8A":
                    response.ir8a = para;
                    response.ir8s = null;
                    response.a8a = null;
                    response.a8b = null;
                    break;
                case "IR8S":
                    response.ir8a = null;
                    response.ir8s = para;
                    response.a8a = null;
                    response.a8b = null;
                    break;
                case "A8A":
                    response.ir8a = null;
                    response.ir8s = null;
                    response.a8a = para;
                    response.a8b = null;
                    break;
                case "A8B":
                    response.ir8a = null;
                    response.ir8s = null;
                    response.a8a = null;
                    response.a8b = para;
                    break;
            }
            return response;
        }

        /// <summary>
        /// Converts the array under the key into WarnErrorOutput items, taking four string
        /// properties from each object. The key must be present and hold an array, since the result
        /// is cast to JArray and iterated. Empty objects in the array are skipped, and the result
        /// is empty, never null, when the array has no usable entries.
        /// </summary>
        public static List<WarnErrorOutput> GetResponseError(JToken tokenvalue,string key)
        {
            List<WarnErrorOutput> output = new List<WarnErrorOutput>();

            JArray tokentempobject;

            tokentempobject = (JArray)tokenvalue.SelectToken(key);
            foreach (JObject tokenlevelobject in tokentempobject)
            {
                
                if (tokenlevelobject.Count != 0)
                {
                    WarnErrorOutput errorWarn = new WarnErrorOutput();

                    // A missing property gives null for that field rather than an exception.
                    errorWarn.recordType = (String)tokenlevelobject.SelectToken("recordType");
                    errorWarn.recordField = (String)tokenlevelobject.SelectToken("recordField");
                    errorWarn.recordIdentifier = (String)tokenlevelobject.SelectToken("recordIdentifier");
                    errorWarn.error = (String)tokenlevelobject.SelectToken("error");

                    output.Add(errorWarn);
                }

            }
             
            return output;
        }

        /**
         * This method will fill up the subsequenct trailer record based on sum of amounts 
         */
        public static String ConstructIRASTrailer(this IRASFile irastrailer, String recordtype, String line, Int32 noofrecord)
        {
            // Extension on IRASFile that adds one detail line's amounts to the object's running
            // totals and returns a trailer line built from them. The amounts are read from fixed
            // zero-based positions, so an IR8A line must be at least 381 characters long and an
            // A8B line at least 9115. IR8S and A8A change nothing and return an empty string.
            StringBuilder bufTrailer = new StringBuilder();

            switch (recordtype)
            {
                case "CurIR8A":
                case "SupIR8A":
                    // Stored as given, so the trailer reports how many detail lines the batch
                    // holds so far.
                    irastrailer.NoOfRecord = noofrecord;
                    irastrailer.IR8ATotalAmount = irastrailer.IR8ATotalAmount + ComFunction.DecodeAmount(line.Substring(262, 9));
                    irastrailer.IR8ASalary = irastrailer.IR8ASalary + ComFunction.DecodeAmount(line.Substring(309, 9));
                    irastrailer.IR8ABonus = irastrailer.IR8ABonus + ComFunction.DecodeAmount(line.Substring(318, 9));
                    irastrailer.IR8ADirectorFees = irastrailer.IR8ADirectorFees + ComFunction.DecodeAmount(line.Substring(327, 9));
                    irastrailer.IR8AOtherAmount = irastrailer.IR8AOtherAmount + ComFunction.DecodeAmount(line.Substring(336, 9));
                    irastrailer.IR8AExemptIncome = irastrailer.IR8AExemptIncome + ComFunction.DecodeAmount(line.Substring(354, 9));
                    irastrailer.IR8ATaxBornByER = irastrailer.IR8ATaxBornByER + ComFunction.DecodeAmount(line.Substring(363, 9));
                    irastrailer.IR8ATaxBornByEE = irastrailer.IR8ATaxBornByEE + ComFunction.DecodeAmount(line.Substring(372, 9));
                    irastrailer.IR8ADonation = irastrailer.IR8ADonation + ComFunction.DecodeAmount(line.Substring(292, 5));
                    irastrailer.IR8ACPF = irastrailer.IR8ACPF + ComFunction.DecodeAmount(line.Substring(297, 7));
                    irastrailer.IR8AInsurance = irastrailer.IR8AInsurance + ComFunction.DecodeAmount(line.Substring(304, 5));
                    irastrailer.IR8AMBF = irastrailer.IR8AMBF + ComFunction.DecodeAmount(line.Substring(287, 5));


                    // The Insert calls below add at the current end of the buffer. This depends on
                    // the prefix being one character plus the six-wide count, which gives length
                    // 7, and on each EncodeAmount result being exactly 12 wide. Then 7 + 12 × 12 =
                    // 151, and the 1049 spaces bring the line to 1200.
                    bufTrailer.Append(ConstValues.WETrailer);                                                                     //Pos   1
                    bufTrailer.Append(irastrailer.NoOfRecord.ToString().PadRight(6));                                             //Pos   2-7
                    bufTrailer.Insert(7, ComFunction.EncodeAmount(12, irastrailer.IR8ATotalAmount));                             //Pos   8-19
                    bufTrailer.Insert(19, ComFunction.EncodeAmount(12, irastrailer.IR8ASalary));                                 //Pos  20-31
                    bufTrailer.Insert(31, ComFunction.EncodeAmount(12, irastrailer.IR8ABonus));                                  //Pos  32-43
                    bufTrailer.Insert(43, ComFunction.EncodeAmount(12, irastrailer.IR8ADirectorFees));                           //Pos  44-55
                    bufTrailer.Insert(55, ComFunction.EncodeAmount(12, irastrailer.IR8AOtherAmount));                            //Pos  56-67
                    bufTrailer.Insert(67, ComFunction.EncodeAmount(12, irastrailer.IR8AExemptIncome));                           //Pos  68-79
                    bufTrailer.Insert(79, ComFunction.EncodeAmount(12, irastrailer.IR8ATaxBornByER));                            //Pos  80-91
                    bufTrailer.Insert(91, ComFunction.EncodeAmount(12, irastrailer.IR8ATaxBornByEE));                            //Pos  92-103
                    bufTrailer.Insert(103, ComFunction.EncodeAmount(12, irastrailer.IR8ADonation));                              //Pos 104-115
                    bufTrailer.Insert(115, ComFunction.EncodeAmount(12, irastrailer.IR8ACPF));                                   //Pos 116-127
                    bufTrailer.Insert(127, ComFunction.EncodeAmount(12, irastrailer.IR8AInsurance));                             //Pos 128-139
                    bufTrailer.Insert(139, ComFunction.EncodeAmount(12, irastrailer.IR8AMBF));                                   //Pos 140-151
                    bufTrailer.Append(' ', 1049);                                                                                 //Pos 152-1200
                    
                    break;
                case "IR8S":                    
                    break;
                case "A8A":                    
                    break;
                case "A8B":
                    // Same scheme as the IR8A branch, with 14-wide fields. The 26 inserts give 7 +
                    // 26 × 14 = 371, and the 8929 spaces bring the line to 9300.
                    irastrailer.NoOfRecord = noofrecord;
                    irastrailer.A8BSecANotQuaExemESOPAftAmt = irastrailer.A8BSecANotQuaExemESOPAftAmt + ComFunction.DecodeAmount(line.Substring(2191, 10));
                    irastrailer.A8BSecANotQuaExemESOPBefAmt = irastrailer.A8BSecANotQuaExemESOPBefAmt + ComFunction.DecodeAmount(line.Substring(2201, 10));
                    irastrailer.A8BSecAGainESOPAftAmt = irastrailer.A8BSecAGainESOPAftAmt + ComFunction.DecodeAmount(line.Substring(2211, 10));
                    irastrailer.A8BSecAGainESOPBefAmt = irastrailer.A8BSecAGainESOPBefAmt + ComFunction.DecodeAmount(line.Substring(2221, 10));

                    irastrailer.A8BSecBQuaExemESOPAftAmt = irastrailer.A8BSecBQuaExemESOPAftAmt + ComFunction.DecodeAmount(line.Substring(4451, 10));
                    irastrailer.A8BSecBQuaExemESOPBefAmt = irastrailer.A8BSecBQuaExemESOPBefAmt + ComFunction.DecodeAmount(line.Substring(4461, 10));
                    irastrailer.A8BSecBNotQuaExemESOPAftAmt = irastrailer.A8BSecBNotQuaExemESOPAftAmt + ComFunction.DecodeAmount(line.Substring(4471, 10));
                    irastrailer.A8BSecBNotQuaExemESOPBefAmt = irastrailer.A8BSecBNotQuaExemESOPBefAmt + ComFunction.DecodeAmount(line.Substring(4481, 10));
                    irastrailer.A8BSecBGainESOPAftAmt = irastrailer.A8BSecBGainESOPAftAmt + ComFunction.DecodeAmount(line.Substring(4491, 10));
                    irastrailer.A8BSecBGainESOPBefAmt = irastrailer.A8BSecBGainESOPBefAmt + ComFunction.DecodeAmount(line.Substring(4501, 10));

                    irastrailer.A8BSecCQuaExemESOPAftAmt = irastrailer.A8BSecCQuaExemESOPAftAmt + ComFunction.DecodeAmount(line.Substring(6731, 10));
                    irastrailer.A8BSecCQuaExemESOPBefAmt = irastrailer.A8BSecCQuaExemESOPBefAmt + ComFunction.DecodeAmount(line.Substring(6741, 10));
                    irastrailer.A8BSecCNotQuaExemESOPAftAmt = irastrailer.A8BSecCNotQuaExemESOPAftAmt + ComFunction.DecodeAmount(line.Substring(6751, 10));
                    irastrailer.A8BSecCNotQuaExemESOPBefAmt = irastrailer.A8BSecCNotQuaExemESOPBefAmt + ComFunction.DecodeAmount(line.Substring(6761, 10));
                    irastrailer.A8BSecCGainESOPAftAmt = irastrailer.A8BSecCGainESOPAftAmt + ComFunction.DecodeAmount(line.Substring(6771, 10));
                    irastrailer.A8BSecCGainESOPBefAmt = irastrailer.A8BSecCGainESOPBefAmt + ComFunction.DecodeAmount(line.Substring(6781, 10));

                    irastrailer.A8BSecDQuaExemESOPAftAmt = irastrailer.A8BSecDQuaExemESOPAftAmt + ComFunction.DecodeAmount(line.Substring(9011, 10));
                    irastrailer.A8BSecDQuaExemESOPBefAmt = irastrailer.A8BSecDQuaExemESOPBefAmt + ComFunction.DecodeAmount(line.Substring(9021, 10));
                    irastrailer.A8BSecDNotQuaExemESOPAftAmt = irastrailer.A8BSecDNotQuaExemESOPAftAmt + ComFunction.DecodeAmount(line.Substring(9031, 10));
                    irastrailer.A8BSecDNotQuaExemESOPBefAmt = irastrailer.A8BSecDNotQuaExemESOPBefAmt + ComFunction.DecodeAmount(line.Substring(9041, 10));
                    irastrailer.A8BSecDGainESOPAftAmt = irastrailer.A8BSecDGainESOPAftAmt + ComFunction.DecodeAmount(line.Substring(9051, 10));
                    irastrailer.A8BSecDGainESOPBefAmt = irastrailer.A8BSecDGainESOPBefAmt + ComFunction.DecodeAmount(line.Substring(9061, 10));

                    // The four total fields are 11 wide in the detail line and packed one after
                    // another, at 9071, 9082, 9093 and 9104.
                    irastrailer.A8BTotalNotQuaExemESOPAftAmt = irastrailer.A8BTotalNotQuaExemESOPAftAmt + ComFunction.DecodeAmount(line.Substring(9071, 11));
                    irastrailer.A8BTotalNotQuaExemESOPBefAmt = irastrailer.A8BTotalNotQuaExemESOPBefAmt + ComFunction.DecodeAmount(line.Substring(9082, 11));
                    irastrailer.A8BTotalGainESOPAftAmt = irastrailer.A8BTotalGainESOPAftAmt + ComFunction.DecodeAmount(line.Substring(9093, 11));
                    irastrailer.A8BTotalGainESOPBefAmt = irastrailer.A8BTotalGainESOPBefAmt + ComFunction.DecodeAmount(line.Substring(9104, 11));
                  

                    bufTrailer.Append(ConstValues.WETrailer);                                                                     //Pos   1
                    bufTrailer.Append(irastrailer.NoOfRecord.ToString().PadRight(6));                                             //Pos   2-7
                    bufTrailer.Insert(7, ComFunction.EncodeAmount(14, irastrailer.A8BSecANotQuaExemESOPAftAmt));                 //Pos   8-21
                    bufTrailer.Insert(21, ComFunction.EncodeAmount(14, irastrailer.A8BSecANotQuaExemESOPBefAmt));                //Pos  22-35
                    bufTrailer.Insert(35, ComFunction.EncodeAmount(14, irastrailer.A8BSecAGainESOPAftAmt));                      //Pos  36-49
                    bufTrailer.Insert(49, ComFunction.EncodeAmount(14, irastrailer.A8BSecAGainESOPBefAmt));                      //Pos  50-63
                    bufTrailer.Insert(63, ComFunction.EncodeAmount(14, irastrailer.A8BSecBQuaExemESOPAftAmt));                   //Pos  64-77
                    bufTrailer.Insert(77, ComFunction.EncodeAmount(14, irastrailer.A8BSecBQuaExemESOPBefAmt));                   //Pos  78-91
                    bufTrailer.Insert(91, ComFunction.EncodeAmount(14, irastrailer.A8BSecBNotQuaExemESOPAftAmt));                //Pos  92-105
                    bufTrailer.Insert(105, ComFunction.EncodeAmount(14, irastrailer.A8BSecBNotQuaExemESOPBefAmt));               //Pos 106-119
                    bufTrailer.Insert(119, ComFunction.EncodeAmount(14, irastrailer.A8BSecBGainESOPAftAmt));                     //Pos 120-133
                    bufTrailer.Insert(133, ComFunction.EncodeAmount(14, irastrailer.A8BSecBGainESOPBefAmt));                     //Pos 134-147
                    bufTrailer.Insert(147, ComFunction.EncodeAmount(14, irastrailer.A8BSecCQuaExemESOPAftAmt));                  //Pos 148-161
                    bufTrailer.Insert(161, ComFunction.EncodeAmount(14, irastrailer.A8BSecCQuaExemESOPBefAmt));                  //Pos 162-175
                    bufTrailer.Insert(175, ComFunction.EncodeAmount(14, irastrailer.A8BSecCNotQuaExemESOPAftAmt));               //Pos 176-189
                    bufTrailer.Insert(189, ComFunction.EncodeAmount(14, irastrailer.A8BSecCNotQuaExemESOPBefAmt));              //Pos 190-203
                    bufTrailer.Insert(203, ComFunction.EncodeAmount(14, irastrailer.A8BSecCGainESOPAftAmt));                    //Pos 204-217
                    bufTrailer.Insert(217, ComFunction.EncodeAmount(14, irastrailer.A8BSecCGainESOPBefAmt));                    //Pos 218-231
                    bufTrailer.Insert(231, ComFunction.EncodeAmount(14, irastrailer.A8BSecDQuaExemESOPAftAmt));                 //Pos 232-245
                    bufTrailer.Insert(245, ComFunction.EncodeAmount(14, irastrailer.A8BSecDQuaExemESOPBefAmt));                 //Pos 246-259
                    bufTrailer.Insert(259, ComFunction.EncodeAmount(14, irastrailer.A8BSecDNotQuaExemESOPAftAmt));              //Pos 260-273
                    bufTrailer.Insert(273, ComFunction.EncodeAmount(14, irastrailer.A8BSecDNotQuaExemESOPBefAmt));              //Pos 274-287
                    bufTrailer.Insert(287, ComFunction.EncodeAmount(14, irastrailer.A8BSecDGainESOPAftAmt));                    //Pos 288-301
                    bufTrailer.Insert(301, ComFunction.EncodeAmount(14, irastrailer.A8BSecDGainESOPBefAmt));                    //Pos 302-315
                    bufTrailer.Insert(315, ComFunction.EncodeAmount(14, irastrailer.A8BTotalNotQuaExemESOPAftAmt));             //Pos 316-329
                    bufTrailer.Insert(329, ComFunction.EncodeAmount(14, irastrailer.A8BTotalNotQuaExemESOPBefAmt));             //Pos 330-343
                    bufTrailer.Insert(343, ComFunction.EncodeAmount(14, irastrailer.A8BTotalGainESOPAftAmt));                   //Pos 344-357
                    bufTrailer.Insert(357, ComFunction.EncodeAmount(14, irastrailer.A8BTotalGainESOPBefAmt));                   //Pos 358-371
                    bufTrailer.Append(' ', 8929);                                                                               //Pos 372-9300
                    
                    break;
            }
            return bufTrailer.ToString();
        }




        /**
         * This method will submit the json request to IRAS and get the response("Respond when Error")
         */
        public static String JsonPost(string jsonData, string clientId, string clientSecret, bool debugmode)
        {

            // Posts one batch and returns the reply body as text. It returns "" when a
            // WebException is caught, which covers network failures and HTTP error statuses. Any
            // other exception is passed to the caller.
            WriteAllLog("************************************************");
            WriteAllLog("Send the Request to IRAS and Get Response");
            WriteAllLog("************************************************");
            WriteAllLog("");

            string json = "";

            string url = "";
            // Debug mode selects the sandbox endpoint; otherwise the production endpoint is used.
            if (debugmode)
            {
              url = ConstValues.APIURLSANDBOX;
            }
            else 
            {
              url = ConstValues.APIURL;
            }
            // IRAS_API_URL, when set, replaces the address picked above.
            string urlsetting = Environment.GetEnvironmentVariable("IRAS_API_URL");
            if (!string.IsNullOrEmpty(urlsetting))
            {
              url = urlsetting;
            }

             // create request and set the method, header and header     
            try
            {
                HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(url);

                httpWebRequest.ContentType = "application/json;";
                httpWebRequest.Method = "POST";
                // Client id and secret travel as request headers and are not part of the JSON
                // body.
                httpWebRequest.Headers["X-IBM-Client-Id"] = clientId;
                httpWebRequest.Headers["X-IBM-Client-Secret"] = clientSecret;

                using (StreamWriter streamWriter = new StreamWriter(httpWebRequest.GetRequestStream()))
                {
                    streamWriter.Write(jsonData);
                    streamWriter.Flush();
                    streamWriter.Close();
                }

                // For a 4xx or 5xx status, HttpWebRequest throws WebException here, so such
                // replies reach the catch block and json stays "".
                HttpWebResponse httpResponse = (HttpWebResponse)httpWebRequest.GetResponse();
                using (StreamReader streamReader = new StreamReader(httpResponse.GetResponseStream()))
                {

                    json = streamReader.ReadToEnd();
                    WriteAllLog("Response received from IRAS");
                }

            }
            catch (WebException ex)
            {
                // Both the exception message and any body the server sent with the error are
                // logged, so the reason for a rejection is kept in the logs even though the caller
                // only sees "".
                if (!string.IsNullOrEmpty(ex.Message))
                {
                    WriteAllLog("Exception : " + ex.Message);
                }
                // No response exists for failures such as DNS or connection errors; in that case
                // only the message is logged.
                if (ex.Response != null)
                {
                    System.IO.Stream responseStream = ex.Response.GetResponseStream();

                    using (ex.Response)
                    using (System.IO.StreamReader reader = new System.IO.StreamReader(responseStream, System.Text.Encoding.UTF8))
                    {
                        WriteAllLog("Response error received : " + reader.ReadToEnd());
                    }
                }

            }
            WriteAllLog("");
            return json;
        }


        /**
         * This method will write log for both All log file and Debug log file
         */
        public static void WriteAllLog(string line)
        {
            // Writes the same line to the main log and the debug log, keeping the debug log a
            // superset of the main one.
            logStream.WriteLine(line);
            debugStream.WriteLine(line);
            
        }
        /**
         * This method will write log for Debug log file
         */
        public static void WriteDebugLog(string line)
        {
            // Detail written only to the debug log.
            debugStream.WriteLine(line);
        }

        /**
         * This method will written the warning or error message to the log file.
         */
       public static Int32 GetWarnErrorCount(List<WarnErrorOutput> output, string message)
        {
            // Logs a heading and one comma-separated line per entry, then returns the entry count.
            // An empty list logs nothing and returns 0, and a null list throws.
            Int32 count = 0;

            if (output.Count != 0)
            {
                WriteAllLog(message);
                WriteAllLog("-----------------------------------------------------------------");
                WriteAllLog("RecordType,RecordField,RecordIdentifier,Error");
                foreach (WarnErrorOutput error in output)
                {
                    WriteAllLog(error.recordType + "," + error.recordField + "," + error.recordIdentifier + "," + error.error);
                    count++;
                }
                WriteAllLog("");
            }

            return count;
        }
       /**
        * This method will calculate the record listing to the respective employee/responsible person
        */
       public static Int32 GetWarnErrorPersonCount(List<WarnErrorOutput> output, Int32 totalPerCount)
       {
           // Counts the distinct records named by detail-type entries. Entries [detail A, detail
           // A, detail B] give 2, while any entry of another record type gives totalPerCount and
           // stops the scan. An empty list gives 0.
           Int32 count = 0;
           HashSet<string> records = new HashSet<string>();
           if (output.Count != 0)
           {
               foreach (WarnErrorOutput error in output)
               {
                   if (error.recordType == ConstValues.WEDetail)
                   {
                       // Several entries can name the same record; it is counted once.
                       if (records.Add(error.recordIdentifier))
                           count = count + 1;
                   }
                   else
                   {
                       count = totalPerCount;
                       break;
                   }
               }
           }

           return count;
       }

       /**
        * This method will written the validation result to log file for the response from IRAS        
        */
       public static void DisplayOutMessage(String recordtype, ResponseParameter responsepara)
       {

           // Logs the status and message, then the fields of the pipe-separated output string for
           // the record type, if there is one.
           String output = "";
           WriteDebugLog("Status Code                      : " + responsepara.statusCode);
           WriteDebugLog("Error Message                    : " + responsepara.msgError);
           WriteDebugLog("");

           switch (recordtype)
           {
               case "CurIR8A":
               case "SupIR8A":
                   output = responsepara.ir8a.output;
                   break;
               case "IR8S":
                   output = responsepara.ir8s.output;
                   break;
               case "A8A":
                   output = responsepara.a8a.output;
                   break;
               case "A8B":
                   output = responsepara.a8b.output;
                   break;
           }

           //Display a output result
           if (!string.IsNullOrEmpty(output))
           {
               // The output needs at least eight fields; field 7 is shown, field 6 is skipped, and
               // fewer fields make the indexing throw IndexOutOfRangeException.
               string[] outputlist = output.Split('|');
               WriteDebugLog("Submission Reference No.         : " + outputlist[0]);
               WriteDebugLog("Organisation Name                : " + outputlist[1]);
               WriteDebugLog("Organisation Reference Number    : " + outputlist[2]);
               // Field 4 must be an integer, and the year shown is one less than it;
               // Convert.ToInt32 throws FormatException for non-numeric text.
               WriteDebugLog("Basis Year                       : " + (Convert.ToInt32(outputlist[3]) - 1));
               WriteDebugLog("File Type                        : " + outputlist[4]);
               WriteDebugLog("Submission Date Time(ddMMyyHHmm) : " + outputlist[5]);
               WriteDebugLog("Number of Records                : " + outputlist[7]);
               WriteDebugLog("");
           }
       }
       /**
        * This method will written the validation summary to log file based on the recordtype
        */
       public static void DisplayTrailerInfo(String recordtype, IRASFile irasfile)
       {

           // Logs the trailer totals of an accepted batch: income and deduction sums for IR8A
           // types with no decimals, and two A8B totals with two decimals. IR8S and A8A log
           // nothing, since no totals are kept for them.
           switch (recordtype)
           {
               case "CurIR8A":
               case "SupIR8A":
                   WriteDebugLog("         --------------------- INCOME -------------------");
                   WriteDebugLog("          Salary         : " + ComFunction.FormatDoubleToCurrency(irasfile.IR8ASalary, 0));
                   WriteDebugLog("          Bonus          : " + ComFunction.FormatDoubleToCurrency(irasfile.IR8ABonus, 0));
                   WriteDebugLog("          Director's Fee : " + ComFunction.FormatDoubleToCurrency(irasfile.IR8ADirectorFees, 0));
                   WriteDebugLog("          Others         : " + ComFunction.FormatDoubleToCurrency(irasfile.IR8AOtherAmount, 0));
                   WriteDebugLog("");
                   WriteDebugLog("         --------------------- DEDUCTION -------------------");
                   WriteDebugLog("          CPF/Designated Pension or Provident Fund : " + ComFunction.FormatDoubleToCurrency(irasfile.IR8ACPF, 0));
                   WriteDebugLog("          Donation                                 : " + ComFunction.FormatDoubleToCurrency(irasfile.IR8ADonation, 0));
                   WriteDebugLog("          MBMF                                     : " + ComFunction.FormatDoubleToCurrency(irasfile.IR8AMBF, 0));
                   WriteDebugLog("");
                   break;
               case "IR8S":
                   break;
               case "A8A":
                   break;
               case "A8B":
                   WriteDebugLog("          Total Gross Amount Of gains - S10(1)(b)  : " + ComFunction.FormatDoubleToCurrency(irasfile.A8BTotalGainESOPAftAmt, 2));
                   WriteDebugLog("          Total Gross Amount Of gains - S10(1)(g)  : " + ComFunction.FormatDoubleToCurrency(irasfile.A8BTotalNotQuaExemESOPBefAmt, 2));
                   WriteDebugLog("");
                   break;
           }
       }
    }
}
