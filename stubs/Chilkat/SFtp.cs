// Stand-in for Chilkat.SFtp, the paid SFTP component the launcher was written against.
// It carries only the members the launcher calls and hands the real work on to SSH.NET.
// UnlockComponent is the component's licence check: no key is made for it, so it always
// answers false, and nothing else here consults it.
using System;
using System.IO;
using System.Net.Sockets;
using Renci.SshNet;

namespace Chilkat
{
    public class SFtp
    {
        private string host;
        private int port;
        private SftpClient client;

        public int ConnectTimeoutMs { get; set; }
        public int IdleTimeoutMs { get; set; }
        public string LastErrorText { get; private set; } = "";

        public bool UnlockComponent(string unlockCode)
        {
            LastErrorText = "Component is not unlocked.";
            return false;
        }

        /// <summary>Opens a TCP connection to the SSH server to check that it answers.</summary>
        public bool Connect(string hostname, int portNumber)
        {
            host = hostname;
            port = portNumber;
            return Try(() =>
            {
                using (var tcp = new TcpClient())
                {
                    if (!tcp.ConnectAsync(hostname, portNumber).Wait(ConnectTimeoutMs))
                        throw new TimeoutException("Connect to " + hostname + ":" + portNumber + " timed out.");
                }
            });
        }

        /// <summary>Logs in with a password; SSH.NET opens the SFTP channel as part of it.</summary>
        public bool AuthenticatePw(string login, string password)
        {
            return Try(() =>
            {
                var info = new PasswordConnectionInfo(host, port, login, password);
                info.Timeout = TimeSpan.FromMilliseconds(ConnectTimeoutMs);
                client = new SftpClient(info);
                client.OperationTimeout = TimeSpan.FromMilliseconds(IdleTimeoutMs);
                client.Connect();
            });
        }

        public bool InitializeSftp()
        {
            return Try(() =>
            {
                if (client == null || !client.IsConnected)
                    throw new InvalidOperationException("Not connected and authenticated.");
            });
        }

        /// <summary>Downloads a remote file; on failure no local file is left behind.</summary>
        public bool DownloadFileByName(string remoteFilePath, string localFilePath)
        {
            if (!InitializeSftp())
                return false;
            bool ok = Try(() =>
            {
                using (var local = File.Create(localFilePath))
                    client.DownloadFile(remoteFilePath, local);
            });
            if (!ok && File.Exists(localFilePath))
                File.Delete(localFilePath);
            return ok;
        }

        private bool Try(Action action)
        {
            try
            {
                action();
                LastErrorText = "";
                return true;
            }
            catch (Exception ex)
            {
                LastErrorText = ex.GetBaseException().Message;
                return false;
            }
        }
    }
}
