// Stands in for Outlook, which cannot run here. Its Sent Mail folder is the directory named by the
// environment variable OUTLOOK_SENT_MAIL: each *.eml file in it is a MailItem, any other file an
// item of another type. Items come in file-name order.
using MimeKit;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Microsoft.Office.Interop.Outlook
{
    public enum OlDefaultFolders
    {
        olFolderSentMail = 5,
    }

    public class ApplicationClass
    {
        public NameSpace GetNamespace(string type)
        {
            return new NameSpace();
        }
    }

    public class NameSpace
    {
        public MAPIFolder GetDefaultFolder(OlDefaultFolders folder)
        {
            return new MAPIFolder();
        }
    }

    public class MAPIFolder
    {
        public IEnumerable<object> Items
        {
            get
            {
                var files = Directory.GetFiles(Environment.GetEnvironmentVariable("OUTLOOK_SENT_MAIL")).OrderBy(f => f, StringComparer.Ordinal);
                return files.Select(f => f.EndsWith(".eml") ? new MailItem(MimeMessage.Load(f)) : new object());
            }
        }
    }

    public class MailItem
    {
        public DateTime SentOn;
        public List<MailboxAddress> Recipients;

        public MailItem(MimeMessage message)
        {
            SentOn = message.Date.LocalDateTime;
            // Addresses in To, Cc and Bcc, with groups opened.
            Recipients = message.To.Mailboxes.Concat(message.Cc.Mailboxes).Concat(message.Bcc.Mailboxes).ToList();
        }
    }
}
