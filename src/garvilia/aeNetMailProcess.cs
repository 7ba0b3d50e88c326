/*
 * Fetches new mail over IMAP and saves the attachments of mails whose subject matches. Callers set
 * the account and, optionally, the proxy, then call loginImapServer, downloadAllMatchedMail and
 * logoutImapServer in that order; the client field links the three. The highest UID seen for each
 * account is kept in a record file, so each run asks only for later mails.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Net;
using MailKit;
using MailKit.Net.Imap;
using MailKit.Net.Proxy;
using MailKit.Security;
using MimeKit;

namespace garvilia
{
    /// <summary>
    /// 通过IMAP（MailKit）登录邮箱，下载主题匹配的邮件的附件。
    /// 每个账号已经看过的最大邮件UID记录在保存目录中，同一封邮件不会下载两次。
    /// </summary>
    class aeNetMailProcess
    {
        private const String uidRecordFileName = "MailUid.xml";

        private LogInfo log = LogInfo.GetInstance();
        private MailUidRecordUtil uidRecord = new MailUidRecordUtil(Global.configFileSavedPath, uidRecordFileName);

        private ImapClient client;
        private IProxyClient proxyClient;
        private String user;
        private String password;
        private String imapAddress;
        private int imapPort;
        private Boolean isSSL;
        /// <summary>
        /// Volatile so that a stop requested from another thread is seen by the download loop,
        /// which checks it before each mail.
        /// </summary>
        private volatile Boolean stopKey;

        /// <summary>
        /// info: [0] IMAP地址，[1] 端口，[2] "SSL"或"NONE"
        /// </summary>
        public void setParameter(int serverIndex, String user, String password, ArrayList info)
        {
            this.user = user;
            this.password = password;
            imapAddress = (String)info[0];
            imapPort = Convert.ToInt32(info[1]);
            // Only the exact text "SSL" turns on TLS at connect; any other value connects in plain
            // text.
            isSSL = "SSL".Equals(info[2]);
        }

        /// <summary>
        /// HTTP CONNECT代理；有用户名时带上用户名和密码
        /// </summary>
        public void setProxy(Boolean use, String host, int port, String user, String password)
        {
            // The choice only takes effect on the next loginImapServer, which copies it into the
            // new client.
            if (!use)
                proxyClient = null;
            else if (String.IsNullOrEmpty(user))
                proxyClient = new HttpProxyClient(host, port);
            else
                proxyClient = new HttpProxyClient(host, port, new NetworkCredential(user, password));
        }

        public void setStopKey(Boolean stop)
        {
            stopKey = stop;
        }

        public void loginImapServer()
        {
            client = new ImapClient();
            client.ProxyClient = proxyClient;
            client.Connect(imapAddress, imapPort, isSSL ? SecureSocketOptions.SslOnConnect : SecureSocketOptions.None);
            client.Authenticate(user, password);
            log.WriteLine("[loginImapServer]" + user + " login " + imapAddress + ":" + imapPort);
        }

        public void logoutImapServer()
        {
            client.Disconnect(true);
            client.Dispose();
        }

        /// <summary>
        /// 下载收件箱中没看过的、主题含有subject的邮件的附件，每封邮件一个新目录。
        /// 每封返回：[0] jobId（邮件UID），[1] 邮件日期，[2] 保存目录，之后为各附件名；
        /// 附件保存为 保存目录 + jobId + "_" + 附件名
        /// </summary>
        public ArrayList downloadAllMatchedMail(String subject)
        {
            ArrayList mailList = new ArrayList();
            uidRecord.createRecordXmlFile();
            String record = uidRecord.getNodeContent(user);
            // A missing record starts from 0, so the first fetch covers UID 1 onward.
            uint handledUid = record == null ? 0 : Convert.ToUInt32(record);
            uint lastUid = handledUid;

            IMailFolder inbox = client.Inbox;
            inbox.Open(FolderAccess.ReadOnly);
            // Only the UID and envelope are fetched for the subject test; full messages are
            // downloaded only for matching mails.
            var summaries = inbox.Fetch(new UniqueIdRange(new UniqueId(handledUid + 1), UniqueId.MaxValue),
                MessageSummaryItems.UniqueId | MessageSummaryItems.Envelope);
            //"n:*"在没有新邮件时也会返回最后一封，所以需要再比较UID
            foreach (IMessageSummary summary in summaries.Where(s => s.UniqueId.Id > handledUid).OrderBy(s => s.UniqueId.Id))
            {
                if (stopKey)
                    break;
                if ((summary.Envelope.Subject ?? "").Contains(subject))
                {
                    mailList.Add(saveAttachments(inbox.GetMessage(summary.UniqueId), summary.UniqueId.Id.ToString()));
                }
                // Mails that do not match also advance lastUid, so they are not checked again.
                // After a stop, lastUid is the last mail handled, and the rest wait for the next
                // run.
                lastUid = summary.UniqueId.Id;
            }

            // When setNodeContent returns false, the account has no node yet, so one is added.
            if (lastUid != handledUid && !uidRecord.setNodeContent(user, lastUid.ToString()))
                uidRecord.addNode(user, lastUid.ToString());
            log.WriteLine("[downloadAllMatchedMail]" + mailList.Count + " mails matched, last uid = " + lastUid);
            return mailList;
        }

        private ArrayList saveAttachments(MimeMessage message, String jobId)
        {
            // The tick count keeps each mail's folder distinct even when two accounts produce the
            // same UID.
            String savePath = Global.configFileSavedPath + jobId + "_" + DateTime.Now.Ticks + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(savePath);

            ArrayList mail = new ArrayList();
            mail.Add(jobId);
            mail.Add(message.Date.LocalDateTime.ToString("yyyy-M-d H:mm:ss"));
            mail.Add(savePath);
            // OfType skips attachments that are not a MimePart, such as attached messages.
            // Attachments without a file name are skipped as well and do not appear in the list.
            foreach (MimePart attachment in message.Attachments.OfType<MimePart>())
            {
                //只取文件名，附件不会写到目录之外
                String name = Path.GetFileName(attachment.FileName);
                if (String.IsNullOrEmpty(name))
                    continue;
                using (FileStream file = File.Create(savePath + jobId + "_" + name))
                {
                    attachment.Content.DecodeTo(file);
                }
                mail.Add(name);
            }
            return mail;
        }
    }
}
