/*
 * Converts amounts between doubles and fixed-width text whose last character carries both the
 * final digit and the sign, using the three lookup tables in ConstValues. It also serializes
 * request parameters to JSON and does size, padding and currency formatting. For whole numbers,
 * DecodeAmount reverses EncodeAmount: EncodeAmount(7, -125) gives "000012N", and DecodeAmount of
 * that gives -125. Both use the ReplaceAt extension to swap the last character.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace LorreRex
{
    public static class ComFunction
    {
        public static string GenerateJsonRequest(InputParameter InputPara)
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(InputPara, Newtonsoft.Json.Formatting.Indented);
        }
        public static string FormatData(int Length, double Amount)
        {
            return Amount.ToString().PadRight(Length);
        }
        /// <summary>
        /// Finds the last character's index in the digit, positive or negative table, writes that
        /// index back as a plain digit and parses the result. For example, "0012E" gives 125 and
        /// "00123" gives 123.
        /// </summary>
        public static double DecodeAmount(string StrAmount)
        {

            double result = 0;
            int intdecode = 0;
            string Strcode = StrAmount.Trim();
            bool Negative = false;
            string LastDigit = Strcode.Substring(Strcode.Length - 1, 1);
            if (ConstValues.PositiveAmtInt.Contains(LastDigit))
                intdecode = Array.IndexOf(ConstValues.PositiveAmtInt, LastDigit);
            else if (ConstValues.PositiveAmtChar.Contains(LastDigit))
                intdecode = Array.IndexOf(ConstValues.PositiveAmtChar, LastDigit);
            else if (ConstValues.NegativeAmtChar.Contains(LastDigit))
            {
                intdecode = Array.IndexOf(ConstValues.NegativeAmtChar, LastDigit);
                Negative = true;
            }

            result = Convert.ToDouble(Strcode.ReplaceAt(Strcode.Length - 1, 1, intdecode.ToString()));
            if (Negative == true)
                result = result * (-1);

            return result;
        }
        /// <summary>
        /// Expects an amount whose ToString ends in a digit, such as a whole number. For example,
        /// 125 becomes "12E" and then "000012E" at length 7, while zero is left as "0" and padded.
        /// </summary>
        public static string EncodeAmount(int Length, double Amount)
        {
            string result = Amount.ToString();
            int Encode = 0;
            string LastValue = "";
            if (Amount < 0)
                result = (Amount * (-1)).ToString();

            Encode = Convert.ToInt32(result.Substring(result.Length - 1, 1));

            if (Amount > 0)
            {
                LastValue = ConstValues.PositiveAmtChar[Encode];

            }
            else
            {
                LastValue = ConstValues.NegativeAmtChar[Encode];    // -0 and 0 shows the same 
            }
            if (Amount != 0)
            {
                result = result.ReplaceAt(result.Length - 1, 1, LastValue);
            }

            result = result.PadLeft(Length, '0');

            return result;
        }
        /// <summary>
        /// sizeof(Char) is 2, so each UTF-16 code unit counts as two bytes, and a 100-character
        /// string gives 200.
        /// </summary>
        public static int GetJsonStrSize(string jsonStr)
        {
            // Get the amount of bytes used by the string
            return jsonStr.Length * sizeof(Char);
        }

        /// <summary>
        /// Removes up to length characters, stopping at the end of the string, then inserts replace
        /// padded right with spaces to length; a longer replace is inserted whole.
        /// </summary>
        public static string ReplaceAt(this string str, int index, int length, string replace)
        {
            return str.Remove(index, Math.Min(length, str.Length - index))
                    .Insert(index, replace.PadRight(length));
        }
        /// <summary>
        /// Divides by 10 once per decimal place, so 12345 with 2 gives 123.45, then formats it with
        /// the current culture's currency symbol and that many decimals.
        /// </summary>
        public static string FormatDoubleToCurrency(double amount, int noofdecimal)
        {
            if (noofdecimal != 0)
            {
                for (int i = 0; i < noofdecimal; i++)
                {
                    amount = amount / 10;
                }
            }
            return string.Format("{0:C" + noofdecimal + "}", amount);
        }
    }

}
