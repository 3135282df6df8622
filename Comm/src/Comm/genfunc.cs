/*
 * Static helpers shared across the program: XML configuration access, text-encoding detection,
 * lenient string-to-number conversion, byte-array packing, and binary serialization with optional
 * zip compression. XML and text loading first call IsUTF8 to choose between UTF-8 and the system
 * default encoding. The serialization helpers build on one another: ObjectToBytes with compression
 * produces a zip payload, and the length-prefixed and two-object forms add 4-byte lengths that the
 * matching BytesTo... methods read back in the same order. A second class converts between Roman
 * numerals and integers.
 */
using System;
using System.Collections.Generic;

using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using System.IO;

using System.Windows;
using System.Collections;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Linq.Expressions;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using ICSharpCode.SharpZipLib.Zip;
using System.Drawing;

namespace Comm
{
    //function class for all
    public class genfunc
    {
        public static bool m_bDebug = true;

        //dll
        [DllImport("user32.dll", EntryPoint = "SetFocus")]
        public static extern IntPtr SetFocus(IntPtr hwnd);
        
        /// <summary>
        /// WM_USER is the Windows base for application-defined message numbers; the messages below
        /// are offsets from it that the sender and receiver must agree on.
        /// </summary>
        public const int WM_USER = 0x400;
        public const int WM_TurnToDoc = WM_USER + 149;
        public const int WM_TurnToCAD = WM_USER + 153;
        public const int WM_QuitToCAD = WM_USER + 155;
        public const int WM_GetToCADSize = WM_USER + 157;

        //global
        public static String path = (new FileInfo(Assembly.GetExecutingAssembly().Location.ToString())).DirectoryName + "\\";
        /// <summary>
        /// Has no trailing separator, unlike path, so callers must add one before a file name.
        /// </summary>
        public static string DwgPath = path + "dwg";
        //functions

        public static XElement GetXElementByAttribute(XElement parentNode,string sGroupName, string sName, string sValue)
        {
            // Returns the first child named sGroupName whose attribute sName equals sValue
            // exactly, or null if none match. Every child with that name is expected to carry the
            // attribute, because its Value is read without a null check.
            if (parentNode.Element(sGroupName) == null) return null;
            IEnumerable<System.Xml.Linq.XElement> xes = (from sxnode in parentNode.Elements(sGroupName)
                                                            where sxnode.Attribute(sName).Value == sValue
                                                            select sxnode);
            if (xes.Count() > 0)
            {
                return xes.ToArray()[0];
            }
            return null;
        }
        /// <summary>
        /// A missing attribute is written back with the default and bSave is set; an attribute that
        /// is present but blank yields the default and is left unchanged. bSave is only ever set to
        /// true, so the caller starts it at false and can gather one flag over many calls.
        /// </summary>
        public static string GetNodeAttributeValue(XElement xe, String str, String sDefault, ref bool bSave)
        {
            String sRet = sDefault;
            if (xe.Attribute(str) == null)
            {
                xe.SetAttributeValue(str, sRet);
                bSave = true;
            }
            else
            {
                sRet = xe.Attribute(str).Value.Trim();
            }
            if (sRet == "")
            {
                sRet = sDefault;
            }
            return sRet;
        }
        public static XElement GetNodeFromStr(XElement xe, String str, ref bool bSave)
        {
            // Walks a slash path such as "a/b/c" one child at a time, creating any missing element
            // so the returned node always exists. Empty segments from leading, trailing or doubled
            // slashes are skipped, so an empty path returns xe itself.
            XElement ret = null;
            XElement xe1 = xe;
            //from left to right
            String[] sArray = str.Split('/');
            if (sArray.Length > 0)
            {
                foreach (String lvalue in sArray)
                {
                    if (lvalue == "") continue;
                    XElement xe2 = xe1.Element(lvalue);
                    if (xe2 == null)
                    {
                        xe2 = new XElement(lvalue); //xe2
                        xe1.Add(xe2);
                        bSave = true;
                    }
                    xe1 = xe2;
                }
                ret = xe1;
            }
            return ret;
        }
        public static bool IsUTF8(string sfilename)
        {

            // Reads every byte and checks UTF-8 structure: a lead byte's count of leading one
            // bits, minus one, gives the continuation bytes still expected. Returns false for
            // malformed sequences, for a file cut off mid-sequence, and for pure ASCII files where
            // no byte has the high bit set.
            FileStream   fs   =   new FileStream(sfilename,   FileMode.Open,   FileAccess.Read);   
            int i;   
            Byte cbyte;   
            Byte iLen = 0;   
            bool bDefault = true;
            long filelen = fs.Length;
            iLen = 0;   
            for (i = 0; i < filelen; i++)    
            {   
                cbyte = (Byte)fs.ReadByte();   
                // Remembers whether any byte is non-ASCII; a file that is valid UTF-8 only because
                // it is plain ASCII still returns false.
                if ((cbyte & 0x80) != 0)
                    bDefault = false;
                if (iLen == 0)    
                {   
                    if (cbyte >= 0x80)//(1000 0000)    
                    {   
                        // Example: 0xE4 (1110 0100) shifts out three one bits, so iLen becomes 3
                        // and then 2 continuation bytes. A lone 10xxxxxx byte gives iLen 0 after
                        // the decrement and is rejected.
                        do   
                        {   
                            cbyte <<= 1;   
                            iLen++;   
                        } while ((cbyte & 0x80) != 0);   
                        iLen--;//减去本身所占用的一位，剩下的为额外所占用的位数；    
                        if (iLen == 0)//表明是非英文字符，但占用一字节的情况（不正常）；    
                        {   
                            fs.Close();   
                            return false;   
                        }   
                    }   
                }    
                else//iLen!=0,表明在处理UTF-8额外字符所占的字节;    
                {   
                    // Each continuation byte must have the form 10xxxxxx.
                    if ((cbyte & 0xc0) != 0x80)//(1100 0000)应为0x10xx xxxx    
                    {   
                        fs.Close();   
                        return false;   
                    }   
                    iLen--;   
                }   
            }   
        
            if (iLen > 0)//表明额外字符没有占完所有的字节是不正常的    
            {   
                fs.Close();   
                return false;   
            }   
            if (bDefault)
            {
                fs.Close();
                return false;
            }
            fs.Close();   
            return true; 
        }
        public static XElement LoadXmlFile(string sFile)
        {
            if (!File.Exists(sFile)) return null;
            StreamReader reader;
            if (IsUTF8(sFile))
            {
                reader = new StreamReader(sFile, System.Text.Encoding.UTF8);
            }
            else
            {
                // Encoding.Default is the system's ANSI code page on .NET Framework.
                reader = new StreamReader(sFile, System.Text.Encoding.Default);
            }
            XElement docxml = null;
            try
            {
                XmlReaderSettings settings = new XmlReaderSettings();
                settings.IgnoreWhitespace = true;
                // DTDs are parsed, but with XmlResolver null no external entities or DTD files are
                // fetched.
                settings.DtdProcessing = DtdProcessing.Parse;
                settings.XmlResolver = null;
                // Any parse error is swallowed and leaves docxml null, so callers see a missing
                // file and a bad file the same way.
                docxml = XElement.Load(XmlReader.Create(reader, settings));
            }
            catch (System.Exception e)
            {
            }
            reader.Close();
            return docxml;
        }
        public static Boolean IsNum(string strNum)
        {
            // The first character may be a sign or a digit; every later character must be a digit
            // or a dot. Example: " -12.5 " is trimmed to "-12.5" and passes, while "12a" fails at
            // 'a'.
            string str = strNum.Trim();
            if (str == "") return false;
            if (str[0] != '-' && str[0] != '+')
            {
                if (str[0] < '0' || str[0] > '9')
                {
                    return false;
                }
            }
            int dotcount = 0;
            for (int i = 1; i < str.Length; ++i)
            {
                if (dotcount > 1) return false;
                if (str[i] == '.') dotcount++;
                else if (str[i] < '0' || str[i] > '9')
                {
                    return false;
                }
            }
            return true;
        }
        public static String GetNumStr(string strNum)
        {
            // Non-numeric input keeps only its digits and dots, dropping any sign. Example:
            // "12.5mm" becomes "12.5" and "-3kg" becomes "3".
            if (IsNum(strNum)) return strNum;
            string str = "";
            for (int i = 0; i < strNum.Length; ++i)
            {
                if (strNum[i] == '.' || (strNum[i] >= '0' && strNum[i] <= '9'))
                {
                    str += strNum[i].ToString();
                }
            }
            return str;
        }
        public static List<String> GetTextFileLines(String sFileName)
        {
            // Returns null for an empty name or a missing file. Otherwise it returns the lines
            // without their terminators.
            if (sFileName == "")
            {
                return null;
            }
            if (!File.Exists(sFileName)) return null;
            
            List<String> li = new List<String>() ;
            String line;
            StreamReader sr;
            if (IsUTF8(sFileName))
            {
                sr = new StreamReader(sFileName, System.Text.Encoding.UTF8);
            }
            else
            {
                sr = new StreamReader(sFileName, System.Text.Encoding.Default);
            }
            line = sr.ReadLine();
            while (line != null)
            {
                li.Add(line);
                line = sr.ReadLine();
            }
            sr.Close();
            return li;
        }
        public static void WriteTextFile(List<String> li, String sFileName)
        {
            // Overwrites the file in the system default encoding. Strings are written with Write,
            // so no line breaks are added; lines from GetTextFileLines would run together unless
            // the caller appends terminators.
            StreamWriter sw = new StreamWriter(sFileName, false, System.Text.Encoding.Default);
            foreach (String str in li)
            {
                sw.Write(str);
            }
            sw.Flush();
            sw.Close();
        }
        //在泛型中 需要分清  类型  与   类
        //得到类似的 字符 泛型查询

        public static Expression<Func<T, bool>> GetWhereContains<T>(Dictionary<String, String> d)
        {
            // Starts from PredicateExtensions.True and chains one And per dictionary entry. Keys
            // that are not public properties of T are skipped, and each kept property is read by
            // reflection, converted with ToString, trimmed, and tested for the substring.
            Expression<Func<T, bool>> exp = PredicateExtensions.True<T>();
            if (d != null && d.Count > 0)
            {
                foreach (var di in d)
                {
                    if (typeof(T).GetProperty(di.Key) != null)
                        exp = exp.And(o => typeof(T).GetProperty(di.Key).GetValue(o, null).ToString().Trim().Contains(di.Value));
                }
            }
            return exp;
        }
        //得到相同的 字符泛型查询
        public static Expression<Func<T, bool>> GetWhereEquals<T>(Dictionary<String, String> d)
        {
            // Same construction as GetWhereContains, but the trimmed property text must equal the
            // value exactly, with ordinal case-sensitive comparison.
            Expression<Func<T, bool>> exp = PredicateExtensions.True<T>();
            if (d != null && d.Count > 0)
            {
                foreach (var di in d)
                {
                    if (typeof(T).GetProperty(di.Key) != null)
                        exp = exp.And(o => typeof(T).GetProperty(di.Key).GetValue(o, null).ToString().Trim().Equals(di.Value));
                }
            }
            return exp;
        }
        //加载列表 使用查询泛型规则
        public static IList<T> GetListFromExpression<T>(IList<T> source, Expression<Func<T, bool>> exp)
        {
            // Compiles the expression on each call and returns a new list; source is not changed.
            return source.Where(exp.Compile()).ToList();
        }
        //中文也算一个字符。这个方法判断的是，所有字是否都是一个字符编码长度。 
        //如 ABCD为4个英文，则应为4个字节，所以判断长度，是否是4， true表示不是
        public static Boolean CheckEncode(string srcString)
        {
            // Every character that needs more than one UTF-8 byte raises the byte count above the
            // character count. Example: "ABC" gives 3 and 3, so false; "A中" gives 2 and 4, so
            // true.
            int StrLength = srcString.Length;
            int LLength = System.Text.Encoding.UTF8.GetBytes(srcString).Length;
            bool result = false;
            if (StrLength < LLength)
            {
                result = true;
            }
            return result;
        }
        //把int32转为byte[]
        public static byte[] IntToBytes(int i)
        {
            // BitConverter uses the machine's byte order, which is little-endian on x86 and x64,
            // so both ends must use the same order.
            return BitConverter.GetBytes(i);
        }
        //把byte[]转为int32
        public static int ByteToInt32(byte[] b)
        {
            return BitConverter.ToInt32(b, 0);
        }

        //byte合并
        public static byte[] ByteCombine(byte[] b1, byte[] b2)
        {
            // Result is b1 followed by b2; both arrays must be non-null.
            byte[] bRet = new byte[b1.Length + b2.Length];
            b1.CopyTo(bRet, 0);
            b2.CopyTo(bRet, b1.Length);
            return bRet;
        }
        //byte分割
        public static byte[] ByteSplit(byte[] b, int iStartIndex, int iLength)
        {
            byte[] bRet = new byte[iLength];
            // A range past the end of b returns a zero-filled array of iLength bytes rather than
            // throwing.
            if (iStartIndex + iLength > b.Length) return bRet;
            Array.Copy(b, iStartIndex, bRet, 0, iLength);
            return bRet;
        }
        //byte转文件
        public static void BytesToFile(byte[] b, string sFile)
        {
            MemoryStream m = new MemoryStream(b);
            m.Position = 0;
            // FileMode.Create replaces any existing file.
            FileStream file = new FileStream(sFile,FileMode.Create);
            m.WriteTo(file);
            file.Close();
        }
        //byte转流
        public static MemoryStream BytesToStream(byte[] b)
        {
            MemoryStream ms = new MemoryStream(b);
            ms.Position = 0;
            return ms;
        }
        //文件转byte
        public static byte[] GetByteFromFile(string sFile)
        {
            // The whole file is read with one Read call into an array sized to its length.
            FileStream fs = new FileStream(sFile, FileMode.Open);
            fs.Position = 0;
            byte[] b = new byte[fs.Length];
            fs.Read(b, 0, b.Length);
            fs.Close();
            return b;
        }
        //Stream转byte
        public static byte[] GetByteFromStream(Stream fs)
        {
            // Rewinds the stream first, so it must be seekable; the stream is left open for the
            // caller.
            fs.Position = 0;
            byte[] b = new byte[fs.Length];
            fs.Read(b, 0, b.Length);
            return b;
        }
        //对象序列化为字节
        public static Byte[] ObjectToBytes<T>(T obj)
        {
            try
            {
                using(MemoryStream ms = new MemoryStream())
                {
                    IFormatter iFormatter = new BinaryFormatter();
                    iFormatter.Serialize(ms, obj);
                    // Returns the stream's internal buffer rather than ToArray, so the array can
                    // be longer than the data written.
                    return ms.GetBuffer();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        ///<summary>
        /// 方法用于将Byte转换为Utf8
        /// 仅仅限带Utf8
        /// </summary>
        ///<param name="b">字节组</param>
        ///<returns></returns>
        public static string BytesToUtf8(byte[] b)
        {
            string sRet = Encoding.UTF8.GetString(b);
            return sRet;
        }
        //对象序列化有长度为字节  前4字节是长度标志
        public static Byte[] ObjectToBytesWithLength<T>(T obj)
        {
            try
            {
                // Layout is a 4-byte length followed by the compressed payload. Example: a
                // 300-byte payload gives 304 bytes with 300 in bytes 0 to 3.
                // BytesToObjectWithLength reads this layout back.
                byte[] btmp = ObjectToBytes<T>(obj, true);
                return ByteCombine(BitConverter.GetBytes(btmp.Length), btmp);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        //压缩对象 对象序列化为字节
        public static Byte[] ObjectToBytes<T>(T obj,Boolean isCompress)
        {
            if(!isCompress)
            {
                return ObjectToBytes<T>(obj);
            }
            try
            {
                using (MemoryStream mso = new MemoryStream())
                {

                    // The object is binary-serialized first, then stored as one zip entry named
                    // "zip" at compression level 9.
                    IFormatter iFormatter = new BinaryFormatter();
                    iFormatter.Serialize(mso, obj);

                    MemoryStream msc = new MemoryStream();
                    ZipOutputStream zos = new ZipOutputStream(msc);
                    zos.SetLevel(9);
                    ZipEntry entry = new ZipEntry("zip");
                    
                    zos.PutNextEntry(entry);
                    byte[] arrtmp = mso.GetBuffer();
                    zos.Write(arrtmp, 0, arrtmp.Length);
                    zos.Finish();
                    zos.Close();
                    zos.Dispose();

                    // Read after the zip stream is closed, so the central directory has been
                    // written into msc.
                    return msc.ToArray();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        //把两个对象合并为字节
        public static byte[] TwoObjectToBytes<T1, T2>(T1 obj1, T2 obj2)
        {
            // Layout is [length1][zip1], then [length2][zip2] only when obj2 is not null; each
            // length is 4 bytes. BytesToTwoObject reads the same layout.
            byte[] b1 = ObjectToBytes<T1>(obj1, true);
            byte[] b2 = ByteCombine(IntToBytes(b1.Length), b1);
            if (obj2 == null) return b2;
            byte[] b3 = ObjectToBytes<T2>(obj2,true);
            byte[] b4 = ByteCombine(IntToBytes(b3.Length), b3);
            return ByteCombine(b2, b4);
        }
        //反序列化
        public static T BytesToObject<T>(Byte[] arrBytes)
        {
            try
            {
                using (MemoryStream ms = new MemoryStream(arrBytes))
                {
                    IFormatter iFormatter = new BinaryFormatter();
                    object newOjb = iFormatter.Deserialize(ms);
                    return (T)newOjb;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        //反序列化    前4字节是长度  后面的是对象
        public static T BytesToObjectWithLength<T>(Byte[] arrBytes)
        {
            Int32 len = 4;
            // Bytes 0 to 3 give the payload length; the payload that follows is always
            // decompressed before deserializing.
            Int32 iLength = ByteToInt32(ByteSplit(arrBytes, 0, len));
            return BytesToObject<T>(ByteSplit(arrBytes, len, iLength), true);
        }
        //解压反序列化
        public static T BytesToObject<T>(Byte[] arrBytes, Boolean isCompress)
        {
            if (!isCompress)
            {
                return BytesToObject<T>(arrBytes);
            }
            try
            {
                using (MemoryStream ms = new MemoryStream(arrBytes))
                {
                    MemoryStream macs = new MemoryStream();
                    ZipInputStream zis = new ZipInputStream(ms);
                    // Every entry in the archive is appended to one stream in 2048-byte chunks;
                    // ObjectToBytes writes only one.
                    while (zis.GetNextEntry() != null)
                    {
                        int len = 2048;
                        byte[] data = new byte[2048];
                        while (true)
                        {
                            len = zis.Read(data, 0, data.Length);
                            if (len > 0)
                            {
                                macs.Write(data, 0, len);
                            }
                            else
                            {
                                break;
                            }
                        }
                    }
                    zis.Close();
                    // Rewinds the collected data before BinaryFormatter reads it from the start.
                    macs.Position = 0;
                    IFormatter iFormatter = new BinaryFormatter();
                    object newOjb = iFormatter.Deserialize(macs);
                    return (T)newOjb;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        //反序列化   两个对象
        public static void BytesToTwoObject<T1,T2>(Byte[] arrBytes,out T1 obj1,out T2 obj2)
        {
            // Both outputs start at their defaults, so an early return leaves null or zero in
            // place.
            obj1 = default(T1);
            obj2 = default(T2);
            //bytes为空  返回T类型的默认值类型    返回值       int, double...  0
            //                                              string.....    null
            Int32 len = 4;            //int32 的长度4
            // Inputs shorter than 20 bytes are treated as empty and return both defaults.
            if (arrBytes.Length < 20) return;
            Int32 iLength = ByteToInt32(ByteSplit(arrBytes, 0, len));
            
            byte[] b1 = ByteSplit(arrBytes, len, iLength);
            obj1 = BytesToObject<T1>(b1, true);
            // The second object is read only when the array holds at least 8 + iLength + 20 bytes.
            // Example: with a 500-byte first payload the array must be at least 528 bytes long.
            if (arrBytes.Length < len*2+iLength+20) return;
            Int32 iLength2 = ByteToInt32(ByteSplit(arrBytes, len*1 + iLength,len));
            byte[] b2 = ByteSplit(arrBytes, len * 2 + iLength, iLength2);
            obj2 = BytesToObject<T2>(b2, true);
        }
        //根据文件获取图片
        public static System.Drawing.Image GetImageFromFile(string sFile)
        {
            System.Drawing.Image img = null;
            if (File.Exists(sFile))
            {
                // The file is copied into memory before decoding because Image.FromStream needs
                // its stream to stay open for the image's lifetime; this lets the file be closed
                // at once.
                FileStream fs = new FileStream(sFile, FileMode.Open);
                MemoryStream ms = new MemoryStream();
                fs.CopyTo(ms);
                ms.Position = 0;
                img = System.Drawing.Image.FromStream(ms);
                fs.Close();
            }
            return img;
        }

        //遍历目录文件 获取到文件列表中
        public static void GetFilesToList(String filePath, List<String> li, String sExt)
        {
            // Recursive search that appends full paths to the caller's list. sExt is a search
            // pattern such as "*.dwg". A missing folder adds nothing, and subfolders whose names
            // contain "svn" are skipped along with everything under them.
            if (!Directory.Exists(filePath)) return;
            DirectoryInfo thisFolder = new DirectoryInfo(filePath);
            
            FileInfo[] files = thisFolder.GetFiles(sExt);
            foreach (FileInfo tmp in files)
            {
                li.Add(tmp.FullName);
            }
            DirectoryInfo[] folders = thisFolder.GetDirectories();
            foreach (DirectoryInfo folder in folders)
            {
                if (folder.Name.Contains("svn")) continue;
                GetFilesToList(folder.FullName, li,sExt);
            }
        }

        public static string GetPureFileName(string sFileName)
        {
            // Returns the name between the last separator and the last dot. Example: "C:/a/b.dwg"
            // becomes "C:\a\b.dwg", with the dot at 6 and the backslash at 4, giving "b". If the
            // last dot comes before the last separator, the whole final segment is kept.
            string sRet = sFileName.Replace("/","\\");
            int pos = sRet.LastIndexOf(".");
            int pos1 = sRet.LastIndexOf("\\");
            if (pos1 < 0)
            {
                pos1 = sRet.LastIndexOf("/");
            }
            if (pos <= pos1)
            {
                pos = sRet.Length;
            }
            return sRet.Substring(pos1 + 1, pos - pos1 - 1);
        }
        /// <summary>
        /// Trims and lower-cases, maps "true" to 1 and "false" to 0, and returns 0 for any text
        /// Convert.ToInt32 rejects. Example: "12.5" returns 0.
        /// </summary>
        public static int ToInt32(string str)
        {
            string str1 = str.Trim();
            if (str1.Length == 0) return 0;
            str1 = str1.ToLower();
            if (str1 == "false") return 0;
            if (str1 == "true") return 1;
            try
            {
                int iRet = Convert.ToInt32(str1);
                return iRet;
            }
            catch (System.Exception e)
            {

            }
            return 0;
        }
        public static double ToDouble(string str)
        {
            // Removes every space rather than only trimming, so "1 234.5" becomes 1234.5.
            // Conversion follows the current culture's decimal separator, and failures return 0.
            string str1 = str.Replace(" ","");
            if (str1.Length == 0) return 0.0;
            str1 = str1.ToLower();
            if (str1 == "false") return 0.0;
            if (str1 == "true") return 1.0;
            try
            {
                double iRet = Convert.ToDouble(str1);
                return iRet;
            }
            catch (System.Exception e)
            {

            }
            return 0;
        }
        public static bool ToBoolean(string str)
        {
            // "0" and "1" are handled before Convert.ToBoolean, which accepts only "true" and
            // "false"; any other text returns false.
            string str1 = str.Trim();
            if (str1.Length == 0) return false;
            str1 = str1.ToLower();
            if (str1 == "0") return false;
            if (str1 == "1") return true;
            try
            {
                bool bRet = Convert.ToBoolean(str1);
                return bRet;
            }
            catch (System.Exception e)
            {

            }
            return false;
        }
        //angle -5 - 355
        public static double CalcAngle(double ang)
        {
            // Values at or below -5 get exactly one 360 added, so -30 becomes 330 and -400 becomes
            // -40.
            double a = ang;
            if(a<=-5)
            {
                 a = a+360;
                 return a;
            }
            // Values of 360 or more are reduced by 360 until they are 355 or less. Example: 720
            // becomes 360 and then 0. Values from 355 up to 360, such as 357, are returned
            // unchanged.
            if (a >= 360)
            {
                while (a > 355)
                {
                    a = a - 360;
                }
            }
            return a;
        }
    }

    /// <summary>
    /// Converts between Roman numerals and integers with two static methods that do not depend on
    /// each other.
    /// </summary>
    public class RomeToArabic
    {
        public static int romanToArab(string str)  
        {    
            int[] array ;
            // Lookup table indexed by character code; only the uppercase numeral letters get
            // values, so any other character counts as 0.
            array = new int[400];    
            array['I']= 1;    
            array['V']= 5;    
            array['X']= 10;    
            array['L']= 50;    
            array['C']= 100;    
            array['D']= 500;    
            array['M']= 1000;    
            char[] c;   
            c = str.ToCharArray();
            // Adds each next symbol's value. When a smaller symbol comes before a larger one,
            // twice the smaller is subtracted, because it was already added once. Example: "XIV"
            // gives 10, then 11, then 11 + 5 - 2 = 14.
            int sum = array[c[0]];    
            for (int i = 0; i < c.Length - 1; i++)    
            {    
                if (array[c[i]] >= array[c[i + 1]]) //当第i个大于等于第i+1个    
                {    
                    sum += array[(c[i + 1])];    
                }    
                else  
                {    
                    sum = sum + array[(c[i + 1])] - 2 * array[(c[i])];    
                }    
            }    
            return (sum);
        }    
        
    public static string arabToRoman(int aNumber)  
    {    
        // Only 1 to 3999 can be written in standard numerals; anything else returns the string
        // "-1".
        if (aNumber < 1 || aNumber > 3999)  
        {    
            return "-1";    
        }    
        int[] numberValues = new int[] { 1000, 900, 500, 400, 100, 90, 50, 40, 10, 9, 5, 4, 1 };    
        string[] romanDigits = new string[] { "M", "CM", "D", "CD", "C", "XC", "L", "XL", "X", "IX", "V", "IV", "I" };    
        string romanString = "";    
        int index = 0;    
        // Greedy: takes the largest value that still fits, including the subtractive pairs.
        // Example: 1994 gives M, CM, XC, IV, which makes "MCMXCIV".
        while (index < numberValues.Length)  
        {    
            while (aNumber >= numberValues[index])  
            {    
                romanString += romanDigits[index];    
                aNumber -= numberValues[index];    
            }    
            index++;    
        }    
        return romanString;    
    }
    }
}
