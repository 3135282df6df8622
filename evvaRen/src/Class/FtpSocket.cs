/*
 * Uploads one local file over FTP by speaking the protocol directly on sockets. Start tries each
 * server in turn and calls the success callback only after an upload completes. Upload walks the
 * control connection through login, binary mode, directory creation, passive mode and STOR, and
 * streams the file over a separate data connection. Command and ReadReply share reader, control
 * and lastReply, which Upload sets afresh for each server. Progress goes to the static Filesize
 * and UploadSize, so they show the most recent transfer of any instance.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using _evvaRen.Models;

namespace _evvaRen.Class
{
    /// <summary>
    /// FTP上传（被动模式、二进制）：依次尝试各服务器，建立远程目录，上传文件，成功后调用登记方法。
    /// Start在调用线程上执行到上传结束；进度在Filesize/UploadSize中。
    /// </summary>
    public class FtpSocket
    {
        /// <summary>
        /// 正在上传的文件大小
        /// </summary>
        public static long Filesize = 0;

        /// <summary>
        /// 已上传的字节数
        /// </summary>
        public static long UploadSize = 0;

        private readonly string user;
        private readonly string pwd;
        private readonly string remoteDir;
        private readonly string remoteFileName;
        private readonly string localFile;
        private readonly Action<string> log;
        private Action<ServiceData> success;
        private ServiceData successArg;

        /// <summary>
        /// Replaced on each Upload call and only valid inside it.
        /// </summary>
        private StreamReader reader;
        private NetworkStream control;
        /// <summary>
        /// First line of the latest reply; error messages and the PASV address parsing read it.
        /// </summary>
        private string lastReply;

        public FtpSocket(string user, string pwd, string remoteDir, string remoteFileName, string localFile, Action<string> log)
        {
            this.user = user;
            this.pwd = pwd;
            this.remoteDir = remoteDir;
            this.remoteFileName = remoteFileName;
            this.localFile = localFile;
            this.log = log;
        }

        /// <summary>
        /// 上传成功后调用的方法及其参数
        /// </summary>
        public void SetSuccessFunction(Action<ServiceData> onSuccess, ServiceData arg)
        {
            success = onSuccess;
            successArg = arg;
        }

        /// <summary>
        /// 依次尝试服务器（host:port，默认端口21），有一个上传成功即止
        /// </summary>
        public void Start(List<string> servers)
        {
            foreach (string server in servers)
            {
                try
                {
                    // Any exception from one server moves on to the next; an empty list goes
                    // straight to the failure message.
                    Upload(server);
                    Log("上传完成：" + remoteFileName);
                    if (success != null)
                        success(successArg);
                    return;
                }
                catch (Exception ex)
                {
                    // 停止按钮中止了上传线程（Mono下中止会以IOException到达阻塞中的发送）：不登记，不再尝试
                    if ((Thread.CurrentThread.ThreadState & ThreadState.AbortRequested) != 0)
                        return;
                    Log("服务器" + server + "上传失败：" + ex.Message);
                }
            }
            Log("文件上传失败，请稍后再试！");
        }

        private void Upload(string server)
        {
            string[] hostPort = server.Split(':');
            // "host:2121" gives port 2121, no colon gives 21; a non-numeric port throws
            // FormatException, which Start catches.
            int port = hostPort.Length > 1 ? int.Parse(hostPort[1]) : 21;
            Log("连接服务器" + server + "......");
            using (TcpClient client = new TcpClient(hostPort[0], port))
            {
                // A reply taking longer than 30 s makes the read throw, which fails this server.
                client.ReceiveTimeout = 30000;
                control = client.GetStream();
                reader = new StreamReader(control, new UTF8Encoding(false));
                Expect(ReadReply(), 220);
                int code = Command("USER " + user);
                // 331 asks for a password; a server that accepts USER alone replies 230 straight
                // away.
                if (code == 331)
                    code = Command("PASS " + pwd);
                Expect(code, 230);
                Expect(Command("TYPE I"), 200);
                // Each path part is entered, and created first if CWD fails; the MKD reply is
                // ignored and the second CWD decides. "a/b/" walks a then b.
                foreach (string dir in remoteDir.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    if (Command("CWD " + dir) != 250)
                    {
                        Command("MKD " + dir);
                        Expect(Command("CWD " + dir), 250);
                    }
                }
                Expect(Command("PASV"), 227);
                // The reply carries h1,h2,h3,h4,p1,p2; with p1 = 19 and p2 = 137 the data port is
                // 19·256 + 137 = 5001.
                Match m = Regex.Match(lastReply, @"(\d+),(\d+),(\d+),(\d+),(\d+),(\d+)");
                if (!m.Success)
                    throw new IOException(lastReply);
                string dataHost = m.Groups[1].Value + "." + m.Groups[2].Value + "." + m.Groups[3].Value + "." + m.Groups[4].Value;
                int dataPort = int.Parse(m.Groups[5].Value) * 256 + int.Parse(m.Groups[6].Value);
                // The data socket is connected before STOR, so it is ready when the server answers
                // 150 or 125.
                using (FileStream file = new FileStream(localFile, FileMode.Open, FileAccess.Read))
                using (TcpClient dataClient = new TcpClient(dataHost, dataPort))
                {
                    code = Command("STOR " + remoteFileName);
                    if (code != 150 && code != 125)
                        throw new IOException(lastReply);
                    // Progress resets only once STOR is accepted.
                    Filesize = file.Length;
                    UploadSize = 0;
                    NetworkStream data = dataClient.GetStream();
                    byte[] buffer = new byte[65536];
                    int n;
                    while ((n = file.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        data.Write(buffer, 0, n);
                        UploadSize += n;
                    }
                    // Shutting down the send side marks end of file; the server sends its final
                    // reply only after the data connection ends.
                    dataClient.Client.Shutdown(SocketShutdown.Send);
                }
                // Read after the data socket is disposed; 226 and 250 both count as stored.
                code = ReadReply();
                if (code != 226 && code != 250)
                    throw new IOException(lastReply);
                // The QUIT reply is not checked, since the file is already stored.
                Command("QUIT");
            }
        }

        private int Command(string line)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(line + "\r\n");
            control.Write(bytes, 0, bytes.Length);
            return ReadReply();
        }

        /// <summary>
        /// 读一个应答（多行应答读到"代码 "开头的行）
        /// </summary>
        private int ReadReply()
        {
            // ReadLine returns null once the server closes the connection.
            string line = reader.ReadLine();
            if (line == null || line.Length < 3)
                throw new IOException("服务器断开连接");
            string code = line.Substring(0, 3);
            // Multi-line reply: after "220-..." lines are skipped up to one starting "220 ";
            // lastReply keeps only the first line.
            if (line.Length > 3 && line[3] == '-')
            {
                string next;
                do
                {
                    next = reader.ReadLine();
                    if (next == null)
                        throw new IOException("服务器断开连接");
                }
                while (!next.StartsWith(code + " "));
            }
            lastReply = line;
            // A non-numeric code throws FormatException, which Start treats as a failed server.
            return int.Parse(code);
        }

        private void Expect(int code, int wanted)
        {
            if (code != wanted)
                throw new IOException(lastReply);
        }

        private void Log(string msg)
        {
            if (log != null)
                log(msg);
        }
    }
}
