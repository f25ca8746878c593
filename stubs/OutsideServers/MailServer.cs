// Stand-in for the mail server that 106's EmailSender (the alert mails, 024's SPC mails) reaches over SMTP at
// the sender config's Host and Port (127.0.0.1 and the Smtp:Port setting). A small SMTP listener (EHLO/HELO,
// MAIL FROM, RCPT TO, DATA, RSET, NOOP, QUIT; no TLS, no login asked) that keeps each mail it accepts (Mails,
// read with MimeKit) and writes it as an .eml file into the folder of the Smtp:MailFolder setting when set.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Hosting;
using MimeKit;

namespace OutsideServers
{
    /// <summary>
    /// ExecuteAsync opens a loopback listener on the configured port (2525 by default), records the
    /// port actually bound in Port, and hands each accepted connection to Serve on its own task
    /// until stopping closes the listener. Serve keeps one envelope per connection: MAIL resets the
    /// recipients, RCPT needs a sender, and DATA needs a recipient and reads up to a lone dot,
    /// undoing dot stuffing. Keep then parses the text with MimeKit and stores it under the lock
    /// that Mails also takes to return a copy, and Serve clears the envelope.
    /// </summary>
    public class MailServer : BackgroundService
    {
        private readonly IConfiguration _config;
        private readonly List<Mail> _mails = new List<Mail>();

        public MailServer(IConfiguration config)
        {
            _config = config.GetSection("Smtp");
        }

        /// <summary>
        /// 收到的邮件：信封的发件人、收件人与邮件本身
        /// </summary>
        public class Mail
        {
            public string From;
            public List<string> To;
            public MimeMessage Message;
        }

        /// <summary>
        /// 监听的端口（设置为 0 时是系统分配的端口）
        /// </summary>
        public int Port { get; private set; }

        public IReadOnlyList<Mail> Mails
        {
            get { lock (_mails) return _mails.ToList(); }
        }

        protected override async Task ExecuteAsync(CancellationToken stoppingToken)
        {
            var listener = new TcpListener(IPAddress.Loopback, _config.GetValue("Port", 2525));
            listener.Start();
            this.Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            using (stoppingToken.Register(listener.Stop))
            {
                while (!stoppingToken.IsCancellationRequested)
                {
                    TcpClient client;
                    try { client = await listener.AcceptTcpClientAsync(stoppingToken); }
                    catch (Exception) { break; }
                    _ = Task.Run(() => this.Serve(client));
                }
            }
        }

        private async Task Serve(TcpClient client)
        {
            using (client)
            using (var stream = client.GetStream())
            {
                var reader = new StreamReader(stream, Encoding.UTF8);
                var writer = new StreamWriter(stream, new UTF8Encoding(false)) { NewLine = "\r\n", AutoFlush = true };
                await writer.WriteLineAsync("220 127.0.0.1 ESMTP");
                string from = null, line;
                var to = new List<string>();
                while ((line = await reader.ReadLineAsync()) != null)
                {
                    switch (line.Split(' ')[0].ToUpperInvariant())
                    {
                        case "EHLO":
                        case "HELO": await writer.WriteLineAsync("250 127.0.0.1"); break;
                        case "MAIL": from = Address(line); to.Clear(); await writer.WriteLineAsync("250 OK"); break;
                        case "RCPT":
                            if (from == null) { await writer.WriteLineAsync("503 MAIL first"); break; }
                            to.Add(Address(line));
                            await writer.WriteLineAsync("250 OK");
                            break;
                        case "DATA":
                            if (to.Count == 0) { await writer.WriteLineAsync("503 RCPT first"); break; }
                            await writer.WriteLineAsync("354 End data with <CR><LF>.<CR><LF>");
                            var data = new StringBuilder();
                            while ((line = await reader.ReadLineAsync()) != null && line != ".")
                                data.Append(line.StartsWith("..") ? line.Substring(1) : line).Append("\r\n");
                            this.Keep(from, to.ToList(), data.ToString());
                            from = null;
                            to.Clear();
                            await writer.WriteLineAsync("250 OK queued");
                            break;
                        case "RSET": from = null; to.Clear(); await writer.WriteLineAsync("250 OK"); break;
                        case "NOOP": await writer.WriteLineAsync("250 OK"); break;
                        case "QUIT": await writer.WriteLineAsync("221 Bye"); return;
                        default: await writer.WriteLineAsync("502 Command not implemented"); break;
                    }
                }
            }
        }

        private void Keep(string from, List<string> to, string data)
        {
            var bytes = Encoding.UTF8.GetBytes(data);
            var mail = new Mail { From = from, To = to, Message = MimeMessage.Load(new MemoryStream(bytes)) };
            lock (_mails) _mails.Add(mail);
            var folder = _config["MailFolder"];
            if (!string.IsNullOrEmpty(folder))
            {
                Directory.CreateDirectory(folder);
                File.WriteAllBytes(Path.Combine(folder, DateTime.Now.ToString("yyyyMMddHHmmss") + "-" + Guid.NewGuid().ToString("N").Substring(0, 8) + ".eml"), bytes);
            }
        }

        private static string Address(string line)
        {
            var start = line.IndexOf('<');
            var end = line.IndexOf('>', start + 1);
            return start >= 0 && end > start ? line.Substring(start + 1, end - start - 1) : line.Substring(line.IndexOf(':') + 1).Trim();
        }
    }
}
