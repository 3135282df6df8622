// Stand-in for zlib.ZOutputStream of the zlib.net package (not served here), as Comm.Base64Helper
// uses it. Data is zlib format (RFC 1950); SharpZipLib's Inflater/Deflater do the work.
using System;
using System.IO;
using ICSharpCode.SharpZipLib.Zip.Compression;

namespace zlib
{
    /// <summary>
    /// Without a level the bytes written are inflated into the output stream as they come;
    /// with a level they are deflated, and Close finishes the stream.
    /// </summary>
    public class ZOutputStream : Stream
    {
        readonly Stream output;
        readonly Inflater inflater;
        readonly Deflater deflater;
        readonly byte[] buf = new byte[4096];
        bool closed;

        public ZOutputStream(Stream output)
        {
            this.output = output;
            inflater = new Inflater(false);
        }

        public ZOutputStream(Stream output, int level)
        {
            this.output = output;
            deflater = new Deflater(level, false);
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            if (count == 0) return;
            if (inflater != null)
            {
                inflater.SetInput(buffer, offset, count);
                int n;
                while (!inflater.IsFinished && (n = inflater.Inflate(buf)) > 0)
                {
                    output.Write(buf, 0, n);
                }
            }
            else
            {
                deflater.SetInput(buffer, offset, count);
                while (!deflater.IsNeedingInput)
                {
                    int n = deflater.Deflate(buf);
                    if (n <= 0) break;
                    output.Write(buf, 0, n);
                }
            }
        }

        public override void Flush()
        {
            output.Flush();
        }

        /// <summary>
        /// Writes the end of the deflate stream, then closes the output stream.
        /// </summary>
        public override void Close()
        {
            if (closed) return;
            closed = true;
            if (deflater != null)
            {
                deflater.Finish();
                while (!deflater.IsFinished)
                {
                    int n = deflater.Deflate(buf);
                    if (n <= 0) break;
                    output.Write(buf, 0, n);
                }
            }
            output.Close();
            base.Close();
        }

        public override bool CanRead { get { return false; } }
        public override bool CanSeek { get { return false; } }
        public override bool CanWrite { get { return !closed; } }
        public override long Length { get { throw new NotSupportedException(); } }
        public override long Position { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        public override int Read(byte[] buffer, int offset, int count) { throw new NotSupportedException(); }
        public override long Seek(long offset, SeekOrigin origin) { throw new NotSupportedException(); }
        public override void SetLength(long value) { throw new NotSupportedException(); }
    }
}
