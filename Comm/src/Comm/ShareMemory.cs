/*
 * Wraps a named Win32 file mapping backed by the paging file, so processes opening the same name
 * share one block of bytes. Init must succeed first; it creates or attaches to the mapping, maps a
 * view and sets m_bInit, which Read, Write and Close test. Byte methods copy between a managed
 * array and the start of the view, returning 0 on success, 1 when uninitialised and 2 past the
 * mapped size. String overloads add a 4-byte length prefix over those copies.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace Comm
{
    /// <summary>
    /// 共享内存类，使用系统页面文件创建命名共享内存，
    /// 适合进程间快速传递少量数据，支持字节和字符串的读写。
    /// </summary>
    public class ShareMemory
    {
        #region DllImports
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern IntPtr SendMessage(IntPtr hWnd, int Msg, int wParam, IntPtr lParam);

        [DllImport("Kernel32.dll", CharSet = CharSet.Auto)]
        public static extern IntPtr CreateFileMapping(IntPtr hFile, IntPtr lpAttributes, uint flProtect, uint dwMaxSizeHi, uint dwMaxSizeLow, string lpName);
        [DllImport("Kernel32.dll", CharSet = CharSet.Auto)]
        public static extern IntPtr OpenFileMapping(int dwDesiredAccess, [MarshalAs(UnmanagedType.Bool)] bool bInheritHandle, string lpName);
        [DllImport("Kernel32.dll", CharSet = CharSet.Auto)]
        public static extern IntPtr MapViewOfFile(IntPtr hFileMapping, uint dwDesiredAccess, uint dwFileOffsetHigh, uint dwFileOffsetLow, uint dwNumberOfBytesToMap);
        [DllImport("Kernel32.dll", CharSet = CharSet.Auto)]
        public static extern bool UnmapViewOfFile(IntPtr pvBaseAddress);
        [DllImport("Kernel32.dll", CharSet = CharSet.Auto)]
        public static extern bool CloseHandle(IntPtr handle);
        [DllImport("kernel32")]
        public static extern int GetLastError();
        #endregion

        #region Constants
        private const int ERROR_ALREADY_EXISTS = 183;
        private const int FILE_MAP_COPY = 0x0001;
        private const int FILE_MAP_WRITE = 0x0002;
        private const int FILE_MAP_READ = 0x0004;
        private const int FILE_MAP_ALL_ACCESS = 0x0002 | 0x0004;
        private const int PAGE_READONLY = 0x02;
        private const int PAGE_READWRITE = 0x04;
        private const int PAGE_WRITECOPY = 0x08;
        private const int PAGE_EXECUTE = 0x10;
        private const int PAGE_EXECUTE_READ = 0x20;
        private const int PAGE_EXECUTE_READWRITE = 0x40;
        private const int SEC_COMMIT = 0x8000000;
        private const int SEC_IMAGE = 0x1000000;
        private const int SEC_NOCACHE = 0x10000000;
        private const int SEC_RESERVE = 0x4000000;
        private const int INVALID_HANDLE_VALUE = -1;
        /// <summary>
        /// 是否已经存在该共享内存
        /// </summary>
        public bool m_bAlreadyExist = false;
        #endregion
        /// <summary>
        /// Handle and view address are released only by Close, and only while m_bInit is true.
        /// </summary>
        private IntPtr m_hSharedMemoryFile = IntPtr.Zero;//内存文件指针
        private IntPtr m_pwData = IntPtr.Zero;
        private bool m_bInit = false;
        /// <summary>
        /// Clamped size from Init; bound for every Read and Write.
        /// </summary>
        private long m_MemSize;

        public ShareMemory()
        {

        }
        /// <summary>
        /// Releases the view and handle if Close was never called; the m_bInit guard makes a second
        /// release a no-op.
        /// </summary>
        ~ShareMemory()
        {
            Close();
        }
        /// <summary>
        /// 初始化一个共享内存对象
        /// </summary>
        /// <param name="strName">共享内存对象的名称</param>
        /// <param name="lngSize">共享内存大小</param>
        /// <returns></returns>
        public int Init(string strName, long lngSize)
        {
            // Out-of-range sizes become 0x800000 (8,388,608 bytes): Init(name, 0) and Init(name,
            // 10000000) both map 8 MiB.
            if (lngSize <= 0 || lngSize > 0X800000)
                lngSize = 0X800000; //最大8M，最小0M，默认8M
            m_MemSize = lngSize;
            // An empty name returns 1; a null name throws on Length.
            if (strName.Length > 0)
            {
                // INVALID_HANDLE_VALUE as the file handle makes the paging file back the mapping.
                m_hSharedMemoryFile = CreateFileMapping(new IntPtr(INVALID_HANDLE_VALUE), IntPtr.Zero,
                    PAGE_READWRITE, 0, (uint)lngSize, strName);//创建共享内存
                if (m_hSharedMemoryFile == IntPtr.Zero)
                {
                    m_bAlreadyExist = false;
                    m_bInit = false;
                    return 2;
                }
                else
                {
                    // Opening an existing name still yields a valid handle; ERROR_ALREADY_EXISTS
                    // (183) tells a later process from the creator.
                    if (GetLastError() == ERROR_ALREADY_EXISTS)
                    {
                        m_bAlreadyExist = true; //已经存在
                    }
                    else
                    {
                        m_bAlreadyExist = false; //还不存在
                    }
                    //把共享内存对象映射到当前进程
                    m_pwData = MapViewOfFile(m_hSharedMemoryFile, FILE_MAP_WRITE, 0, 0, (uint)lngSize);
                    // FILE_MAP_WRITE allows read and write. The handle is closed here because
                    // m_bInit stays false and Close would skip it.
                    if (m_pwData == IntPtr.Zero) //如果映射失败
                    {
                        m_bInit = false;
                        CloseHandle(m_hSharedMemoryFile);
                        return 3;
                    }
                    else
                    {
                        m_bInit = true;
                        if (!m_bAlreadyExist)
                        {
                        }
                    }
                }
            }
            else
            {
                return 1; //共享内存对象名为空
            }
            return 0;
        }
        /// <summary>
        /// 关闭共享内存连接
        /// </summary>
        public void Close()
        {
            // Repeated calls, or the finalizer after Close, do nothing.
            if (m_bInit)
            {
                UnmapViewOfFile(m_pwData);
                CloseHandle(m_hSharedMemoryFile);
                m_bInit = false;
            }
        }

        /// <summary>
        /// 从共享内存中读取数据
        /// </summary>
        /// <param name="bytData"></param>
        /// <param name="lngAddr"></param>
        /// <param name="lngSize"></param>
        /// <returns></returns>
        public int Read(ref byte[] bytData, int lngAddr, int lngSize)
        {
            // Marshal.Copy takes lngAddr as the index into bytData, so lngSize bytes always come
            // from the view's start and land at bytData[lngAddr]; bytData must hold lngAddr +
            // lngSize bytes.
            if (((lngAddr + lngSize)) > m_MemSize)
            {
                return 2;
            }
            else if (m_bInit)
            {
                Marshal.Copy(m_pwData, bytData, lngAddr, lngSize);
            }
            else
            {
                return 1;
            }
            return 0;
        }
        /// <summary>
        /// 从共享内存中读取数据
        /// </summary>
        /// <param name="bytData"></param>
        /// <returns></returns>
        public int Read(ref byte[] bytData)
        {
            int lngAddr = 0;
            // Fills the whole array from offset 0; an array longer than the mapped size returns 2.
            int lngSize = (int)bytData.Length;
            if (((lngAddr + lngSize)) > m_MemSize)
            {
                return 2;
            }
            else if (m_bInit)
            {
                Marshal.Copy(m_pwData, bytData, lngAddr, lngSize);
            }
            else
            {
                return 1;
            }
            return 0;
        }

        public int Read(ref string str)
        {
            byte[] ints = new byte[m_MemSize];
            int result = this.Read(ref ints, 0, (int)this.m_MemSize);
            // Expects Write(string)'s layout: a 4-byte Int32 length from BitConverter, then that
            // many Encoding.Default bytes. Each call first copies all m_MemSize bytes.
            int length = BitConverter.ToInt32(genfunc.ByteSplit(ints, 0, 4), 0);
            byte[] bs = genfunc.ByteSplit(ints, 4, length);
            str = Encoding.Default.GetString(bs);
            return result;
        }

        /// <summary>
        /// 给共享内存写入数据
        /// </summary>
        /// <param name="bytData"></param>
        /// <param name="lngAddr"></param>
        /// <param name="lngSize"></param>
        /// <returns></returns>
        public int Write(byte[] bytData, int lngAddr, int lngSize)
        {
            if ((lngAddr + lngSize) > m_MemSize)
            {
                return 2;
            }
            else if (m_bInit)
            {
                // Reads from bytData[lngAddr] and writes to the view's start, mirroring Read.
                Marshal.Copy(bytData, lngAddr, m_pwData, lngSize);
            }
            else
            {
                return 1;
            }
            return 0;
        }
        /// <summary>
        /// 给共享内存写入数据
        /// </summary>
        /// <param name="bytData"></param>
        /// <returns></returns>
        public int Write(byte[] bytData)
        {
            int lngAddr = 0;
            // Writes the array at offset 0; bytes of the view past its length keep their old
            // contents.
            int lngSize = (int)bytData.Length;
            if ((lngAddr + lngSize) > m_MemSize)
            {
                return 2;
            }
            else if (m_bInit)
            {
                Marshal.Copy(bytData, lngAddr, m_pwData, lngSize);
            }
            else
            {
                return 1;
            }
            return 0;
        }

        public int Write(string str)
        {
            byte[] bs = System.Text.Encoding.Default.GetBytes(str);
            // The length prefix tells Read(ref string) where text ends: 3 encoded bytes give 4 + 3
            // = 7 written. If that total exceeds m_MemSize, 2 is returned and nothing is written.
            byte[] context = genfunc.ByteCombine(BitConverter.GetBytes(bs.Length), bs);
            return Write(context, 0, context.Length);
        }
    }
}
