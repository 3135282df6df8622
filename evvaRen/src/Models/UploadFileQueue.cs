/*
 * Stores one queued file entry: an identifier, file name, size, path, auth code, author, creation
 * time and queue type, plus Identification and FtpServer strings. Values are reached through typed
 * properties or a case-insensitive string-keyed indexer, and both share the same backing fields.
 * The indexer key here is "queid", while the result record uses "queid4", so copying values
 * between them by name does not carry the identifier. Clone copies the entry.
 */
using System;

namespace _evvaRen.Models
{
    public class UploadFileQueue
    {
        /// <summary>
        /// These string fields default to string.Empty. The auto-properties Identification and
        /// FtpServer default to null instead.
        /// </summary>
        private string qUEID = string.Empty;
        public string QUEID
        {
            get { return qUEID; }
            set { qUEID = value; }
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
        /// <summary>
        /// 请求唯一验证
        /// </summary>
        public string Identification { get; set; }

        /// <summary>
        /// 服务器信息
        /// </summary>
        public string FtpServer { get; set; }

        /// <summary>
        /// Covers every property except FtpServer. Reading "ftpserver" returns null, and writing it
        /// changes nothing.
        /// </summary>
        public object this[string propertyName]
        {
            get
            {
                // Names are lowercased, so any casing matches. A null name throws
                // NullReferenceException.
                switch (propertyName.ToLower())
                {
                    case "queid": return QUEID;
                    case "filename": return FILENAME;
                    case "filesize": return FILESIZE;
                    case "filepath": return FILEPATH;
                    case "authcode": return AUTHCODE;
                    case "author": return AUTHOR;
                    case "createdate": return CREATEDATE;
                    case "quetype": return QUETYPE;
                    case "identification": return Identification;
                }
                // An unknown name returns null, the same as a name whose property holds null.
                return null;
            }
            set
            {
                // An unknown name is ignored. A null value becomes "" or 0 through Convert. Text
                // that is not numeric throws FormatException for filesize or quetype.
                switch (propertyName.ToLower())
                {
                    case "queid":
                        QUEID = Convert.ToString(value);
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
                        // A null value becomes DateTime.MinValue here, not a null CREATEDATE.
                        CREATEDATE = Convert.ToDateTime(value);
                        break;
                    case "quetype":
                        QUETYPE = Convert.ToInt32(value);
                        break;
                    case "identification":
                        // Convert.ToString(null) yields "", so this path never leaves
                        // Identification null.
                        Identification = Convert.ToString(value);
                        break;
                }
            }
        }

        public UploadFileQueue Clone()
        {
            // The copy is shallow. Every field is a string, decimal, int or nullable DateTime, so
            // changing the copy's properties does not touch the original.
            return this.MemberwiseClone() as UploadFileQueue;
        }
    }
}
