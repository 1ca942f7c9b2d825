/*
 * Converts between 64-bit integers and strings in bases 2 to 36, using digits 0-9 followed by A-Z.
 */
using System;

namespace SurveyArea
{
    public class ConvertBase
    {
        public string ConvertDecToBaseN(Int64 dValue, int byBase, int PadByN)
        {
            string baseChars = "";
            string returnValue = "";

            if ((byBase >= 2) && (byBase <= 36))
            {
                dValue = System.Math.Abs(dValue);

                // The sign is dropped, and each remainder becomes the next digit from the right.
                // Example: 255 in base 16 gives f, then f; with PadByN 4 the result is 00ff. Zero
                // yields only the padding, which is empty when PadByN is 0.
                for (; dValue > 0; dValue /= byBase)
                {
                    Int64 valueHackY = dValue - ((dValue / byBase) * byBase);
                    baseChars = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ".Substring((int)valueHackY, 1);
                    returnValue = baseChars + returnValue;
                }

                if (returnValue.Length < PadByN)
                {
                    do
                    {
                        returnValue = "0" + returnValue;
                    } while (returnValue.Length < PadByN);
                }


                return returnValue.ToLower();
            }

            return "----"; // ConvertDecToBaseN only supports bases 2-36
        }



        public Int64 ConvertBaseNToDec(string dValue, int byBase)
        {
            Int64 returnValue = 0;
            string originalValue = dValue.ToUpper();

            if ((byBase >= 2) && (byBase <= 36))
            {
                for (int i = 0; i != originalValue.Length; i++)
                {
                    // Reads digits from the right, adding digit value times byBase^i. Example:
                    // 00ff in base 16 gives 15 + 15*16 = 255. Input is case-insensitive, and
                    // digits are not checked against the base.
                    returnValue = (Int64)("0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ".IndexOf(originalValue.Substring(originalValue.Length - i - 1, 1)) * System.Math.Pow(byBase, i)) + returnValue;
                }

                return returnValue;
            }

            return 0;
        }




    }
}
