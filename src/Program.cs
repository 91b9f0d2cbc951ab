/*
 * Counts the messages in the Outlook Sent Mail folder and their recipients per calendar day, then
 * writes the totals as a CSV file to the path given as the first argument. Main wraps MainApp so
 * that any exception becomes exit code 2, with its message shown through the ErrorMessages
 * resources. With no argument, or with /? or -?, the embedded syntax text is printed instead. All
 * output goes through Write, which sends it to both the console and Trace.
 */
using Microsoft.Office.Interop.Outlook;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Text;

namespace CountSentMail
{
    class Program
    {
        /// <summary>
        /// The values are the process exit codes. Their names are also the keys into ErrorMessages,
        /// and ListExitCodes lists them in the syntax text.
        /// </summary>
        private enum ExitCode : int
        {
            Success = 0,
            ShowSyntax = 1,
            OtherError = 2,
        }

        class MailCount
        {
            public int MailItems = 0;
            public int Recipients = 0;
        }

        static int Main(string[] args)
        {
            try
            {
                return (int)MainApp(args);
            }
            catch (System.Exception e)
            {
                return (int)ShowError(ExitCode.OtherError, e.Message);
            }
        }

        static ExitCode MainApp(string[] args)
        {
            if (args.Length == 0 || args[0] == "/?" || args[0] == "-?")
                return ShowSyntax();

            WriteLine("Counting the number of sent mail and recipients...");

            var app = new ApplicationClass();
            var sentMail = app.GetNamespace("MAPI").GetDefaultFolder(OlDefaultFolders.olFolderSentMail);
            var counts = new SortedDictionary<DateTime, MailCount>();

            foreach (object o in sentMail.Items)
            {
                // Items that are not MailItem come out as null here and are skipped.
                var item = o as MailItem;
                if (item != null)
                {
                    // Keys are dates with the time dropped, so all messages from one day share a
                    // counter. For example, mails at 09:00 and 17:00 with 3 and 2 recipients give
                    // Count 2 and Recipients 5.
                    if (!counts.ContainsKey(item.SentOn.Date))
                        counts.Add(item.SentOn.Date, new MailCount());
                    counts[item.SentOn.Date].MailItems++;
                    counts[item.SentOn.Date].Recipients += item.Recipients.Count;
                }
            }

            WriteLine("Writing CSV report...");

            var report = new StringBuilder();
            report.AppendLine("Date,Count,Recipients");
            foreach (var date in counts.Keys)
                report.AppendFormat("{0},{1},{2}\n", date.ToShortDateString(), counts[date].MailItems, counts[date].Recipients);

            System.IO.File.WriteAllText(args[0], report.ToString());

            WriteLine("Done");

            return ExitCode.Success;
        }

        static ExitCode ShowSyntax()
        {
            Assembly assembly = Assembly.GetExecutingAssembly();
            string syntax;
            // The embedded text is a format string that takes the assembly name, version and
            // exit-code list as {0}, {1} and {2}.
            using (var reader = new System.IO.StreamReader(assembly.GetManifestResourceStream(assembly.GetName().Name + ".Syntax.txt")))
                syntax = reader.ReadToEnd();
            WriteLine(syntax, assembly.GetName().Name, assembly.GetName().Version, ListExitCodes());

            return ExitCode.ShowSyntax;
        }

        static ExitCode ShowError(ExitCode err, params object[] args)
        {
            // Looks up the message by the member name, such as "OtherError", then fills its
            // placeholders from args.
            string str = ErrorMessages.ResourceManager.GetString(Enum.GetName(typeof(ExitCode), err));

            WriteLine("Error: " + string.Format(str, args));

            return err;
        }

        static string ListExitCodes()
        {
            StringBuilder builder = new StringBuilder();
            string[] values = Enum.GetNames(typeof(ExitCode));

            for(int i = 0; i < values.Length; i++)
                builder.AppendFormat("{0}{1} = {2}", i > 0 ? ", " : "", values[i], (int)Enum.Parse(typeof(ExitCode), values[i]));

            return builder.ToString();
        }

        static void WriteLine(string s, params object[] args)
        {
            Write(s + "\n", args);
        }

        static void Write(string s, params object[] args)
        {
            // Formatting happens only when args are given, so text passed alone is printed as is,
            // even if it contains braces.
            if (args.Length > 0)
                s = string.Format(s, args);

            Console.Write(s);
            Trace.Write(s);
        }
    }
}
