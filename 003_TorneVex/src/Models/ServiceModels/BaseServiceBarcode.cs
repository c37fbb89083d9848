/*
 * Gives service barcodes a string identity. BarcodeString defines each barcode, and ToString,
 * string equality, hashing and comparisons all derive from it. The base class also supplies a Code
 * 39 check-character helper used to strip an optional checksum. EnvelopeBarcode formats a date and
 * a daily counter, parses that form back with optional checksum and "*" start/stop characters, and
 * compares instances by Date and DailyId.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace TorneVex.Models.ServiceModels
{
    /// <summary>
    /// Width and height of a label font.
    /// </summary>
    public struct ZebraFont
    {
        public int Width { get; set; }
        public int Height { get; set; }
    }

    public abstract class BaseServiceBarcode: IEquatable<string>, IComparable<BaseServiceBarcode>, IComparable<string>
    {
        // string representing the barcode
        public abstract string BarcodeString();

        //
        // The following are for printing a servicebarcode/label to a
        //  zebra printer
        //

        // string of barcode to be printed 
        public virtual string LabelString => null;

        // dimensions of the barcode in the label
        public virtual ZebraFont? LabelFont => null;


        /// <summary>
        /// Barcodes of the same type compare by their barcode strings, using string.CompareTo.
        /// </summary>
        public virtual int CompareTo(BaseServiceBarcode other)
        {
            if (GetType() == other.GetType())
            {
                return CompareTo(other.ToString());
            }
            
            // Barcodes of different types are ordered by hash, which is not stable between runs.
            return GetHashCode().CompareTo(other.GetHashCode());
        }

        public virtual int CompareTo(string other)
        {
            return ToString().CompareTo(other);
        }

        /// <summary>
        /// Hashes the barcode string, so barcodes with equal strings hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            return ToString().GetHashCode();
        }

        /// <summary>
        /// Accepts a barcode or a string, since either is compared through ToString.
        /// </summary>
        public virtual int CompareTo(object obj)
        {
            return CompareTo(obj.ToString());
        }

        public virtual bool Equals(string other)
        {
            return string.Equals(other, ToString());
        }

        public override string ToString()
        {
            return BarcodeString();
        }

        protected static string HandleChecksum(string strID)
        {
            // Only strings starting with "A" are checked. The check character covers everything
            // before it, "A" included. For "A123G", the sum 10+1+2+3=16 gives "G", which matches,
            // so the result is "123". A mismatch returns the input unchanged.
            if (strID.StartsWith("A"))
            {
                char chkCheck = strID.Last();
                char chkComputed = CalcCode39CheckChar(strID.Substring(0, strID.Length - 1));
                if (chkCheck == chkComputed)
                {
                    strID = strID.Substring(1, strID.Length - 2);
                }
            }

            return strID;
        }

        public static char CalcCode39CheckChar(string sValue)
        {
            // Code 39 valid
            string sValidChars = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ-. $/+%";

            long lSum = 0;
            for (int i = 0; i < sValue.Length; i++)
            {
                // IndexOf gives -1 for characters outside the set, such as lowercase letters,
                // which lowers the sum; "12" sums to 3 and yields "3".
                lSum += sValidChars.IndexOf(sValue[i]);
            }
            // Mod 43 maps the sum onto the 43 Code 39 characters, e.g. a sum of 45 gives index 2,
            // "2"; a negative sum is brought into the same range.
            return sValidChars[(int)((lSum % 43 + 43) % 43)];
        }

    }

    public class EnvelopeBarcode: BaseServiceBarcode
    {
        /// <summary>
        /// Set to the parse time by Parse; not part of equality.
        /// </summary>
        public DateTime createDate { get; set; }

        public DateTime Date { get; set; }

        public int DailyId { get; set; }

        public override string BarcodeString()
        {
            return BarcodeString(Date, DailyId);
        }

        public static string BarcodeString(DateTime Date, int DailyId)
        {
            // Month and day are padded to two digits, the year is reduced to its last two, and
            // DailyId to at least four digits, giving 13 characters for ids up to 9999.
            return $"{Date.Month:00}-{Date.Day:00}-{Date.Year%100:00} {DailyId:0000}";
        }

        public static bool TryParse(string strID, out EnvelopeBarcode value, bool expectChecksum = false)
        {
            // On failure value is null and the result false.
            value = Parse(strID, expectChecksum);
            return value != null;
        }

        public static EnvelopeBarcode Parse(string strID, bool expectChecksum = false)
        {
            if (ReadID(strID, out DateTime date, out int dailyId, expectChecksum))
            {
                return new EnvelopeBarcode()
                {
                    Date = date, 
                    DailyId = dailyId,
                    createDate = DateTime.Now
                };
            }

            return null;
        }

        public static bool IsValid(string strID, bool expectChecksum = false)
        {
            return ReadID(strID, out DateTime date, out int dailyId, expectChecksum);
        }

        private static bool ReadID(string strID, out DateTime date, out int dailyId, bool expectChecksum = false)
        {
            // clip off checksum
            if (expectChecksum) // use expectChecksum to avoid possible extra db lookups on non-checksum barcodes
            {
                // The checksum is removed before the "*" characters, so a string starting with "*"
                // is never seen as checksummed.
                strID = HandleChecksum(strID);
            }


            // accommodate optional start/stop characters
            if (strID.StartsWith("*"))
            {
                strID = strID.Remove(0, 1);
            }

            if (strID.EndsWith("*"))
            {
                strID = strID.Remove(strID.Length - 1, 1);
            }


            // Lengths 13 to 16 fit a two-digit-month date, a space, and a daily id of four to
            // seven digits.
            if (ExpectedLengths.Contains(strID.Length))
            {
                string[] parts = strID.Split(' ');
                // Exactly one space is allowed; extra spaces give more parts and fail.
                if (parts.Length == 2)
                {
                    string strDate = parts[0];
                    string strDailyId = parts[1];

                    // "M" accepts one or two month digits, and "yy" is mapped to a century by the
                    // en-US calendar's two-digit-year rule.
                    if (DateTime.TryParseExact(strDate, 
                            "M-dd-yy", 
                            enUS, 
                            DateTimeStyles.None, 
                            out DateTime dt) &&
                            int.TryParse(strDailyId, 
                            out int dailyId2))
                    {
                        date = dt;
                        dailyId = dailyId2;
                        return true;
                    }
                }
            }

            // Failure leaves the out values at their defaults.
            date = new DateTime();
            dailyId = 0;
            return false;
        }

        public static readonly int[] ExpectedLengths = { 13, 14, 15, 16 };

        private static CultureInfo enUS { get; } = new CultureInfo("en-US"); 


        public static bool operator ==(EnvelopeBarcode a, EnvelopeBarcode b)
        {
            // Two nulls are equal; one null is unequal to any instance.
            if (a is null)
            {
                return b is null;
            }

            if (b is null)
            {
                return a is null;
            }

            // Date is compared as a full DateTime, time of day included.
            return a.DailyId == b.DailyId
                && a.Date == b.Date;
        }

        public static bool operator !=(EnvelopeBarcode a, EnvelopeBarcode b)
        {
            if (a is null)
            {
                return !(b is null);
            }

            if (b is null)
            {
                return !(a is null);
            }

            return a.DailyId != b.DailyId
                || a.Date != b.Date;
        }

        /// <summary>
        /// Lets an EnvelopeBarcode stand in for a string, yielding its barcode text.
        /// </summary>
        public static implicit operator string(EnvelopeBarcode a)
        {
            return a.ToString();
        }

        public override bool Equals(object obj)
        {
            // A string compares with the barcode text, and an EnvelopeBarcode compares by Date and
            // DailyId.
            if (obj is string)
            {
                return Equals((string)obj);
            }
            if (obj is EnvelopeBarcode)
            {
                return this == (EnvelopeBarcode)obj;
            }

            return base.Equals(obj);
        }

        /// <summary>
        /// Keeps the base string hash, so equal barcode strings hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Orders by text, which starts with the month, so "12-" dates from one year sort after
        /// "01-" dates from the next.
        /// </summary>
        public int CompareTo(EnvelopeBarcode other)
        {
            return ToString().CompareTo(other.ToString());
        }
    }
}
