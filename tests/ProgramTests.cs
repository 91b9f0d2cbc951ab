/*
 * Runs the CountSentMail program in-process against a sample Sent Mail folder and checks its exit
 * codes and output. With no argument it expects code 1 and a syntax text. With a report path it
 * expects code 0 and a CSV of daily mail and recipient counts in date order. With a path it cannot
 * write it expects code 2 and an error.
 */
using System;
using System.IO;
using System.Reflection;
using Xunit;

namespace CountSentMail.Tests
{
    public class ProgramTests
    {
        private readonly StringWriter output = new StringWriter();

        public ProgramTests()
        {
            // The path climbs four directories up from the test build output to reach the sample
            // folder.
            Environment.SetEnvironmentVariable("OUTLOOK_SENT_MAIL", Path.Combine(AppContext.BaseDirectory, "../../../../stubs/SentMail"));
        }

        private int Run(params string[] args)
        {
            Console.SetOut(output);
            // Main takes one string[] parameter, so the arguments go inside a one-element object
            // array; the cast to int needs Main to return int.
            return (int)Assembly.Load("CountSentMail").EntryPoint.Invoke(null, new object[] { args });
        }

        [Fact]
        public void NoArgumentShowsSyntax()
        {
            Assert.Equal(1, Run());
            Assert.Contains("Success = 0, ShowSyntax = 1, OtherError = 2", output.ToString());
        }

        [Fact]
        public void WritesReportByDay()
        {
            // The sample's first file is mail of Dec 12, the next two of Dec 11 (one with Cc and
            // Bcc); its last file is not mail.
            string report = Path.GetTempFileName();
            Assert.Equal(0, Run(report));
            // Two Dec 11 mails give four recipients in total, with Cc and Bcc counted alongside
            // To.
            Assert.Equal("Date,Count,Recipients\n" + new DateTime(2025, 12, 11).ToShortDateString() + ",2,4\n"
                + new DateTime(2025, 12, 12).ToShortDateString() + ",1,1\n", File.ReadAllText(report));
        }

        [Fact]
        public void FailureShowsError()
        {
            Assert.Equal(2, Run("missing/report.csv"));
            Assert.Contains("\nError: ", output.ToString());
        }
    }
}
