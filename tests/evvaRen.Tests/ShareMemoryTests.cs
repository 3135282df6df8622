using Comm;
using Xunit;

namespace evvaRen.Tests
{
    /// <summary>
    /// Comm.ShareMemory under Mono, through the Kernel32 stand-in of stubs/winapi (Comm.dll.config).
    /// </summary>
    public class ShareMemoryTests
    {
        [Fact]
        public void SecondInstanceOfTheNameReadsWhatTheFirstWrote()
        {
            ShareMemory a = new ShareMemory();
            ShareMemory b = new ShareMemory();
            Assert.Equal(0, a.Init("evvaRen.Tests.LV", 4096));
            Assert.False(a.m_bAlreadyExist);
            a.Write("LV_CAD 共享内存");
            Assert.Equal(0, b.Init("evvaRen.Tests.LV", 4096));
            Assert.True(b.m_bAlreadyExist);
            string s = "";
            Assert.Equal(0, b.Read(ref s));
            Assert.Equal("LV_CAD 共享内存", s);
            a.Close();
            b.Close();
            // Once every instance has closed it, the name is gone, as on Windows.
            ShareMemory c = new ShareMemory();
            Assert.Equal(0, c.Init("evvaRen.Tests.LV", 4096));
            Assert.False(c.m_bAlreadyExist);
            c.Close();
        }
    }
}
