/*
 * Stores one queued file record and its outcome as ten fields: an identifier, file name, size,
 * path, auth code, author, creation time, queue type, a FAILOROK integer and a result string. Each
 * value can be read or written through its typed property or through a string-keyed indexer. Both
 * routes use the same backing fields, so a change made one way is seen the other way. Clone copies
 * the whole record.
 */
using System;

namespace _evvaRen.Models
{
    public class UploadFileQueResult
    {
        /// <summary>
        /// String fields start as string.Empty rather than null, so an untouched record reads back
        /// as empty text.
        /// </summary>
        private string qUEID4 = string.Empty;
        public string QUEID4
        {
            get { return qUEID4; }
            set { qUEID4 = value; }
        }

        private string fILENAME = string.Empty;
        public string FILENAME
        {
            get { return fILENAME; }
            set { fILENAME = value; }
        }

        private decimal fILESIZE = default(decimal);
        public decimal FILESIZE
        {
            get { return fILESIZE; }
            set { fILESIZE = value; }
        }

        private string fILEPATH = string.Empty;
        public string FILEPATH
        {
            get { return fILEPATH; }
            set { fILEPATH = value; }
        }

        private string aUTHCODE = string.Empty;
        public string AUTHCODE
        {
            get { return aUTHCODE; }
            set { aUTHCODE = value; }
        }

        private string aUTHOR = string.Empty;
        public string AUTHOR
        {
            get { return aUTHOR; }
            set { aUTHOR = value; }
        }

        /// <summary>
        /// CREATEDATE stays null until assigned. Only the typed setter can put null back.
        /// </summary>
        private DateTime? cREATEDATE = default(DateTime?);
        public DateTime? CREATEDATE
        {
            get { return cREATEDATE; }
            set { cREATEDATE = value; }
        }

        private int qUETYPE = 0;
        public int QUETYPE
        {
            get { return qUETYPE; }
            set { qUETYPE = value; }
        }

        private int fAILOROK = 0;
        public int FAILOROK
        {
            get { return fAILOROK; }
            set { fAILOROK = value; }
        }

        private string qUERESULT = string.Empty;
        public string QUERESULT
        {
            get { return qUERESULT; }
            set { qUERESULT = value; }
        }

        public object this[string propertyName]
        {
            get
            {
                // Names are lowercased first, so "FileName" and "FILENAME" reach the same case. A
                // null name throws NullReferenceException.
                switch (propertyName.ToLower())
                {
                    case "queid4": return QUEID4;
                    case "filename": return FILENAME;
                    case "filesize": return FILESIZE;
                    case "filepath": return FILEPATH;
                    case "authcode": return AUTHCODE;
                    case "author": return AUTHOR;
                    case "createdate": return CREATEDATE;
                    case "quetype": return QUETYPE;
                    case "failorok": return FAILOROK;
                    case "queresult": return QUERESULT;
                }
                // An unknown name returns null rather than throwing.
                return null;
            }
            set
            {
                // An unknown name is silently ignored. Convert maps a null value to "" for strings
                // and 0 for numbers. Text that is not a number, such as "abc" for filesize, throws
                // FormatException.
                switch (propertyName.ToLower())
                {
                    case "queid4":
                        QUEID4 = Convert.ToString(value);
                        break;
                    case "filename":
                        FILENAME = Convert.ToString(value);
                        break;
                    case "filesize":
                        FILESIZE = Convert.ToDecimal(value);
                        break;
                    case "filepath":
                        FILEPATH = Convert.ToString(value);
                        break;
                    case "authcode":
                        AUTHCODE = Convert.ToString(value);
                        break;
                    case "author":
                        AUTHOR = Convert.ToString(value);
                        break;
                    case "createdate":
                        // Convert.ToDateTime(null) returns DateTime.MinValue, so assigning null
                        // here stores MinValue instead of clearing the date.
                        CREATEDATE = Convert.ToDateTime(value);
                        break;
                    case "quetype":
                        QUETYPE = Convert.ToInt32(value);
                        break;
                    case "failorok":
                        FAILOROK = Convert.ToInt32(value);
                        break;
                    case "queresult":
                        QUERESULT = Convert.ToString(value);
                        break;
                }
            }
        }

        public UploadFileQueResult Clone()
        {
            // MemberwiseClone makes a shallow copy. Every field is a string, decimal, int or
            // nullable DateTime, so setting properties on the copy leaves the original unchanged.
            return this.MemberwiseClone() as UploadFileQueResult;
        }
    }
}
