/*
 * Defines the data shapes used around a submission. ComFunction.GenerateJsonRequest serializes
 * InputParameter into the request JSON. IRASFile keeps a record count, a list of people and
 * running amount totals for the IR8A and A8B forms, while outputParameter and ResponseParameter
 * hold a decoded reply with one output block per form. IRASFile.DeepCopy lets a caller snapshot
 * these totals without the copy sharing the person list.
 */
using System.Collections.Generic;

namespace LorreRex
{
    /// <summary>
    /// Newtonsoft writes these property names unchanged as JSON keys, so renaming one changes the
    /// generated JSON; properties left null are still written, with a null value.
    /// </summary>
    public class InputParameter
    {
        public bool validateOnly { get; set; }
        public bool bypass { get; set; }
        public string userID { get; set; }
        public string userIDType { get; set; }
        public string ir8aInput { get; set; }
        public string ir8sInput { get; set; }
        public string a8aInput { get; set; }
        public string a8bInput { get; set; }
        public string inputType { get; set; }
        public string clientID { get; set; }
    }
    public class IRASFile
    {
        public int NoOfRecord { get; set; }
        /// <summary>
        /// This list is non-null after construction, and DeepCopy relies on that because building a
        /// list from a null collection throws.
        /// </summary>
        public List<string> PersonList { get; set; }

        #region IR8A
        public double IR8ATotalAmount { get; set; }
        public double IR8ASalary { get; set; }
        public double IR8ABonus { get; set; }
        public double IR8ADirectorFees { get; set; }
        public double IR8AOtherAmount { get; set; }
        public double IR8AExemptIncome { get; set; }
        public double IR8ATaxBornByER { get; set; }
        public double IR8ATaxBornByEE { get; set; }
        public double IR8ADonation { get; set; }
        public double IR8ACPF { get; set; }       
        public double IR8AInsurance { get; set; }
        public double IR8AMBF { get; set; }
        #endregion

        #region A8B
        //A
        public double A8BSecANotQuaExemESOPAftAmt { get; set; }
        public double A8BSecANotQuaExemESOPBefAmt { get; set; }
        public double A8BSecAGainESOPAftAmt { get; set; }
        public double A8BSecAGainESOPBefAmt { get; set; }

        //B
        public double A8BSecBQuaExemESOPAftAmt { get; set; }
        public double A8BSecBQuaExemESOPBefAmt { get; set; }
        public double A8BSecBNotQuaExemESOPAftAmt { get; set; }
        public double A8BSecBNotQuaExemESOPBefAmt { get; set; }
        public double A8BSecBGainESOPAftAmt { get; set; }
        public double A8BSecBGainESOPBefAmt { get; set; }

        //C
        public double A8BSecCQuaExemESOPAftAmt { get; set; }
        public double A8BSecCQuaExemESOPBefAmt { get; set; }
        public double A8BSecCNotQuaExemESOPAftAmt { get; set; }
        public double A8BSecCNotQuaExemESOPBefAmt { get; set; }
        public double A8BSecCGainESOPAftAmt { get; set; }
        public double A8BSecCGainESOPBefAmt { get; set; }

        //D
        public double A8BSecDQuaExemESOPAftAmt { get; set; }
        public double A8BSecDQuaExemESOPBefAmt { get; set; }
        public double A8BSecDNotQuaExemESOPAftAmt { get; set; }
        public double A8BSecDNotQuaExemESOPBefAmt { get; set; }
        public double A8BSecDGainESOPAftAmt { get; set; }
        public double A8BSecDGainESOPBefAmt { get; set; }

        //Total
        public double A8BTotalNotQuaExemESOPAftAmt { get; set; }
        public double A8BTotalNotQuaExemESOPBefAmt { get; set; }
        public double A8BTotalGainESOPAftAmt { get; set; }
        public double A8BTotalGainESOPBefAmt { get; set; }

        #endregion
        /// <summary>
        /// Sets every count and total to 0 and creates an empty person list, so a new instance
        /// starts with nothing accumulated. The zero assignments repeat the numeric defaults and
        /// could be removed without effect, but the list creation is required.
        /// </summary>
        public IRASFile(string recordType)
        {

            PersonList = new List<string>();
            NoOfRecord = 0;

            //IR8A
            IR8ATotalAmount = 0;
            IR8ASalary = 0;
            IR8ABonus = 0;
            IR8ADirectorFees = 0;
            IR8AOtherAmount = 0;
            IR8AExemptIncome = 0;
            IR8ATaxBornByER = 0;
            IR8ATaxBornByEE = 0;
            IR8ADonation = 0;
            IR8ACPF = 0;
            IR8AInsurance = 0;
            IR8AMBF = 0;

            //A8B Section A
            A8BSecANotQuaExemESOPAftAmt = 0;
            A8BSecANotQuaExemESOPBefAmt = 0;
            A8BSecAGainESOPAftAmt = 0;
            A8BSecAGainESOPBefAmt = 0;

            //A8B Section B
            A8BSecBQuaExemESOPAftAmt = 0;
            A8BSecBQuaExemESOPBefAmt = 0;
            A8BSecBNotQuaExemESOPAftAmt = 0;
            A8BSecBNotQuaExemESOPBefAmt = 0;
            A8BSecBGainESOPAftAmt = 0;
            A8BSecBGainESOPBefAmt = 0;

            //A8B Section C
            A8BSecCQuaExemESOPAftAmt = 0;
            A8BSecCQuaExemESOPBefAmt = 0;
            A8BSecCNotQuaExemESOPAftAmt = 0;
            A8BSecCNotQuaExemESOPBefAmt = 0;
            A8BSecCGainESOPAftAmt = 0;
            A8BSecCGainESOPBefAmt = 0;


            //A8B Section D
            A8BSecDQuaExemESOPAftAmt = 0;
            A8BSecDQuaExemESOPBefAmt = 0;
            A8BSecDNotQuaExemESOPAftAmt = 0;
            A8BSecDNotQuaExemESOPBefAmt = 0;
            A8BSecDGainESOPAftAmt = 0;
            A8BSecDGainESOPBefAmt = 0;

            //Total
            A8BTotalNotQuaExemESOPAftAmt = 0;
            A8BTotalNotQuaExemESOPBefAmt = 0;
            A8BTotalGainESOPAftAmt = 0;
            A8BTotalGainESOPBefAmt = 0;


        }

        /// <summary>
        /// MemberwiseClone copies the int and every double by value, leaving PersonList as the only
        /// shared member. It is replaced with a new list holding the same strings, so adding or
        /// removing names on the copy leaves the original list unchanged. Strings are immutable, so
        /// sharing the string objects does not carry changes between the two lists.
        /// </summary>
        public IRASFile DeepCopy()
        {
            IRASFile other = (IRASFile)this.MemberwiseClone();
            other.PersonList = new List<string>(PersonList);
            return other;
        }
    }

    /// <summary>
    /// Holds one form's part of a reply: an output string plus error and warning lists.
    /// </summary>
    public class outputParameter
    {
        public string output { get; set; }
        public List<WarnErrorOutput> errors { get; set; }
        public List<WarnErrorOutput> warnings { get; set; }
    }
    /// <summary>
    /// Property names follow the JSON response fields that DecodeJsonResponse reads.
    /// </summary>
    public class ResponseParameter
    {
        /// <summary>
        /// Kept as a string so it compares directly with the STATUS_ string constants in
        /// ConstValues.
        /// </summary>
        public string statusCode { get; set; }
        public string msgError { get; set; }
        /// <summary>
        /// There is one block per form, named like the JSON key constants JSONIR8A to JSONA8B in
        /// ConstValues.
        /// </summary>
        public outputParameter ir8a { get; set; }
        public outputParameter ir8s { get; set; }
        public outputParameter a8a { get; set; }
        public outputParameter a8b { get; set; }

    }
}
