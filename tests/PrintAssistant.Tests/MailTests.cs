/*
 * Runs the mail download against a local IMAP server and proxy whose ports come from environment
 * variables. deliver puts a test mail into an account over IMAP, mailbox builds a downloader for
 * the "other" server slot, and fetch runs the login, download and logout sequence once. The tests
 * cover matching, downloading only once, a refused login and proxy authentication.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using garvilia;
using MailKit.Net.Imap;
using MailKit.Net.Proxy;
using MailKit.Security;
using MimeKit;
using Xunit;

namespace PrintAssistant.Tests
{
    /// <summary>
    /// Against the private Dovecot and tinyproxy that tests/run.sh starts.
    /// </summary>
    public class MailTests
    {
        private static readonly string imapPort = Environment.GetEnvironmentVariable("PA_IMAP_PORT");
        private static readonly int proxyPort = Convert.ToInt32(Environment.GetEnvironmentVariable("PA_PROXY_PORT"));

        private static void deliver(string account, string subject, params string[] attachmentNames)
        {
            BodyBuilder body = new BodyBuilder { TextBody = "print me" };
            foreach (string name in attachmentNames)
            {
                // Each attachment's content is "content of " plus its name, which the download
                // test compares with the saved files.
                body.Attachments.Add(name, Encoding.UTF8.GetBytes("content of " + name));
            }
            MimeMessage message = new MimeMessage();
            message.From.Add(MailboxAddress.Parse("sender@example.test"));
            message.To.Add(MailboxAddress.Parse(account));
            message.Subject = subject;
            message.Date = new DateTimeOffset(2026, 12, 1, 9, 58, 0, TimeSpan.Zero);
            message.Body = body.ToMessageBody();
            // Appending straight to the inbox places the mail there without a sending step.
            using (ImapClient client = new ImapClient())
            {
                client.Connect("127.0.0.1", Convert.ToInt32(imapPort), SecureSocketOptions.None);
                client.Authenticate(account, "secret");
                client.Inbox.Append(new MailKit.AppendRequest(message));
                client.Disconnect(true);
            }
        }

        private static aeNetMailProcess mailbox(string account, string password)
        {
            aeNetMailProcess mail = new aeNetMailProcess();
            // The list follows setParameter's layout: address, port as text, and "NONE" for a
            // plain connection.
            mail.setParameter(Global.maxServerNumber, account, password, new ArrayList { "127.0.0.1", imapPort, "NONE" });
            return mail;
        }

        private static ArrayList fetch(aeNetMailProcess mail)
        {
            mail.loginImapServer();
            ArrayList mails = mail.downloadAllMatchedMail(Global.matchSubject);
            mail.logoutImapServer();
            return mails;
        }

        [Fact]
        public void MatchingMailsAreDownloadedOnce()
        {
            // Only the first subject contains matchSubject, so one mail is expected; its setup
            // file counts as an ordinary attachment.
            deliver("alice@example.test", "Holiday " + Global.matchSubject + " photos", Global.printSetupFile, "photo.png");
            deliver("alice@example.test", "Lunch on Friday", "menu.png");
            aeNetMailProcess mail = mailbox("alice@example.test", "secret");

            ArrayList mails = fetch(mail);

            Assert.Single(mails);
            ArrayList info = (ArrayList)mails[0];
            string jobId = (string)info[0];
            string savePath = (string)info[2];
            // The mail's UID becomes the jobId, and the date is expected in local time, in the
            // downloader's format.
            Assert.Equal("1", jobId);
            Assert.Equal(new DateTime(2026, 12, 1, 9, 58, 0, DateTimeKind.Utc).ToLocalTime().ToString("yyyy-M-d H:mm:ss"), info[1]);
            Assert.StartsWith(Global.configFileSavedPath, savePath);
            Assert.Equal(new[] { Global.printSetupFile, "photo.png" }, info.GetRange(3, info.Count - 3).ToArray());
            Assert.Equal("content of photo.png", File.ReadAllText(savePath + jobId + "_photo.png"));
            Assert.Equal("content of " + Global.printSetupFile, File.ReadAllText(savePath + jobId + "_" + Global.printSetupFile));

            // A second run with the same object, a new object that reads the record file, and a
            // run after the file is created again all find nothing.
            Assert.Empty(fetch(mail));
            Assert.Empty(fetch(mailbox("alice@example.test", "secret")));
            // creating the record file again keeps the handled UIDs
            new MailUidRecordUtil(Global.configFileSavedPath, "MailUid.xml").createRecordXmlFile();
            Assert.Empty(fetch(mailbox("alice@example.test", "secret")));
        }

        [Fact]
        public void WrongPasswordFailsTheLogin()
        {
            // Authentication fails inside loginImapServer, and the exception from MailKit reaches
            // the caller.
            Assert.Throws<AuthenticationException>(() => mailbox("alice@example.test", "wrong").loginImapServer());
        }

        [Fact]
        public void MailIsFetchedThroughTheProxy()
        {
            deliver("bob@example.test", Global.matchSubject, "scan.png");
            aeNetMailProcess mail = mailbox("bob@example.test", "secret");

            mail.setProxy(true, "127.0.0.1", proxyPort, "", "");
            // Without credentials the proxy refuses the tunnel, which shows up as a
            // ProxyProtocolException from the login.
            Assert.Throws<ProxyProtocolException>(() => mail.loginImapServer());

            mail.setProxy(true, "127.0.0.1", proxyPort, "proxyuser", "proxysecret");
            ArrayList mails = fetch(mail);
            Assert.Single(mails);
            // Index 3 is the first attachment name, after the jobId, the date and the folder.
            Assert.Equal("scan.png", ((ArrayList)mails[0])[3]);
        }
    }
}
