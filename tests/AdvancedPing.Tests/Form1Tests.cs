/*
 * Exercises Form1 end to end through its own controls: each test gets a new form, shows it, and
 * pumps the message loop so the form's one-second timer fires and its grids fill. Helpers find
 * controls by name anywhere in the control tree, type into the host box, click buttons, and read
 * the results and analytics grids by host name. Waits use real time, so row counts are checked
 * with ranges or after a fixed number of seconds plus a small margin. The Form1 collection runs
 * these tests one at a time, which matters because DialogsDuring scans the process-wide
 * Application.OpenForms.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace AdvancedPing.Tests
{
    /// <summary>
    /// Drives the real Form1 as a user does: controls by their designer names, text typed into
    /// the host box, buttons clicked, and the one-second timer pumped.
    /// </summary>
    [Collection("Form1")]
    public class Form1Tests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new class instance for each test, so every test starts from a fresh
        /// form.
        /// </summary>
        private readonly Form1 form = new Form1();

        public Form1Tests()
        {
            form.Show();
            // Showing creates the window handles; pumping 300 ms lets load and layout events
            // finish before a test reads controls.
            Pump(300);
        }

        public void Dispose()
        {
            // Stops any pinging the test started before the form is disposed.
            Click("btnStopPing");
            form.Dispose();
        }

        /// <summary>
        /// Single throws when no control or more than one control has the name, so a renamed or
        /// duplicated designer control fails the test at once.
        /// </summary>
        private T Find<T>(string name) where T : Control => (T)form.Controls.Find(name, true).Single();

        private static void Pump(int ms)
        {
            var sw = Stopwatch.StartNew();
            // Waits while processing window messages, so Windows Forms timers and events run on
            // this thread during the wait; the 10 ms sleep keeps the loop from spinning.
            while (sw.ElapsedMilliseconds < ms)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        private void Type(string text)
        {
            var box = Find<TextBox>("txtMultipleHost");
            box.Focus();
            // Focusing and pumping first lets the box's focus handling run before the new text is
            // set.
            Pump(50);
            box.Text = text;
        }

        private void Click(string button) => Find<Button>(button).PerformClick();

        private void StartPing(string hosts, int seconds)
        {
            Type(hosts);
            Click("btnMultiplePing");
            // The extra 300 ms covers the timer's lag: a 3-second run gives about three ticks,
            // which is why tests accept a range of rows.
            Pump(seconds * 1000 + 300);
        }

        private DataGridView Results => Find<DataGridView>("dgResult");

        private string[] ResultColumns => Results.Columns.Cast<DataGridViewColumn>().Select(c => c.Name).ToArray();

        /// <summary>
        /// Leaves out the grid's blank new-entry row so only host rows are counted.
        /// </summary>
        private DataGridViewRow[] AnalyticsRows =>
            Find<DataGridView>("dgPingAnalytics").Rows.Cast<DataGridViewRow>().Where(r => !r.IsNewRow).ToArray();

        private object Stat(string host, string column) =>
            AnalyticsRows.Single(r => (string)r.Cells["Host"].Value == host).Cells[column].Value;

        /// <summary>
        /// Returns one string per result row for that host; null cells become "", so a tick with no
        /// ping for the host reads as empty.
        /// </summary>
        private string[] Column(string host) =>
            Results.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[host].Value?.ToString() ?? "").ToArray();

        /// <summary>
        /// Runs the action while a timer reads and closes every other form that opens, and returns
        /// their texts. Mono's message box draws its text and keeps it in a private field.
        /// </summary>
        private string[] DialogsDuring(Action action)
        {
            var seen = new System.Collections.Generic.List<string>();
            var timer = new System.Windows.Forms.Timer { Interval = 500 };
            timer.Tick += (s, e) =>
            {
                // ToArray copies the list first, because closing a form changes OpenForms while it
                // is being enumerated.
                foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f != form).ToArray())
                {
                    var message = f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                    seen.Add(message != null ? (string)message.GetValue(f) : f.Text + "\n" + string.Join("\n", f.Controls.Cast<Control>().Select(c => c.Text)));
                    f.Close();
                }
            };
            timer.Start();
            // A modal dialog opened by the action runs its own message loop, in which this timer
            // still ticks and closes it, letting the action return.
            action();
            // The 800 ms pump gives the 500 ms timer at least one more tick for forms opened
            // without blocking.
            Pump(800);
            timer.Stop();
            timer.Dispose();
            return seen.ToArray();
        }

        [Fact]
        public void StartOpensMainWindowWithIcon()
        {
            Assert.Equal("EvneNex - Advanced Ping", form.Text);
            Assert.NotNull(form.Icon);
            Assert.Equal(new Size(16, 16), form.Icon.Size);
        }

        [Fact]
        public void HostInputShowsPlaceholderColoursValidityAndEnablesStart()
        {
            // A form that was never shown or focused still holds its placeholder text in gray.
            using (var fresh = new Form1())
            {
                var box = (TextBox)fresh.Controls.Find("txtMultipleHost", true).Single();
                Assert.Equal("Enter hosts separated by commas…", box.Text);
                Assert.Equal(Color.Gray, box.ForeColor);
            }

            var start = Find<Button>("btnMultiplePing");
            Assert.False(start.Enabled);

            // All hosts valid gives green and enables Start; a mix gives orange-red and still
            // enables it; only invalid hosts give red and disable it.
            Type("127.0.0.1, localhost");
            Assert.Equal(Color.Green, Find<TextBox>("txtMultipleHost").ForeColor);
            Assert.True(start.Enabled);

            Type("bad_host!, 127.0.0.1");
            Assert.Equal(Color.OrangeRed, Find<TextBox>("txtMultipleHost").ForeColor);
            Assert.True(start.Enabled);

            Type("bad_host!");
            Assert.Equal(Color.Red, Find<TextBox>("txtMultipleHost").ForeColor);
            Assert.False(start.Enabled);
        }

        [Fact]
        public void StartPingAddsRowEachSecondWithColouredColumnPerHost()
        {
            StartPing("127.0.0.1, localhost, bad_host!", 3);

            // Host columns follow the entered order after DateTime, and an invalid host still gets
            // its own column.
            Assert.Equal(new[] { "DateTime", "127.0.0.1", "localhost", "bad_host!" }, ResultColumns);
            Assert.InRange(Results.Rows.Count, 2, 4);

            var last = Results.Rows[Results.Rows.Count - 1];
            Assert.Matches(@"^Reply from 127\.0\.0\.1: time=\d+ms TTL=\d+$", (string)last.Cells["127.0.0.1"].Value);
            Assert.Equal(Color.LightGreen, last.Cells["127.0.0.1"].Style.BackColor);
            Assert.Equal("Invalid host", last.Cells["bad_host!"].Value);
            Assert.Equal(Color.MistyRose, last.Cells["bad_host!"].Style.BackColor);
        }

        [Fact]
        public void FailedPingBacksOffWithBlankCells()
        {
            // Pinging ::1 throws under Mono as root, which the form shows as "Ping failed.".
            StartPing("::1, bad_host!", 4);

            // The assertion expects an empty first row, the failure in the second, then two empty
            // rows while the 2 s backoff runs.
            var cells = Column("::1");
            Assert.Equal(new[] { "", "Ping failed.", "", "" }, cells.Take(4));
            Assert.Equal(1, Stat("::1", "Failed"));

            // The 2 s backoff ends, the ping is sent again and fails, now backing off 4 s.
            Pump(2700);
            Assert.Equal(2, Column("::1").Count(c => c == "Ping failed."));
            Assert.Equal(2, Stat("::1", "ConsecutiveFailed"));
            // After 1.5 s more, the 4 s backoff is still running, so no new failure appears.
            Pump(1500);
            Assert.Equal(2, Column("::1").Count(c => c == "Ping failed."));

            // As if 21 failures, about nine minutes down, had passed: the 22nd still backs off.
            var state = ((System.Collections.IDictionary)typeof(Form1).GetField("backoff", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form))["::1"];
            // Reflection reaches the private backoff dictionary keyed by host; a NextRetry of
            // DateTime.MinValue makes the retry due on the next tick.
            state.GetType().GetField("FailCount").SetValue(state, 21);
            state.GetType().GetField("NextRetry").SetValue(state, DateTime.MinValue);
            Pump(4000);
            Assert.Equal(3, Column("::1").Count(c => c == "Ping failed."));
        }

        [Fact]
        public void AnalyticsGridCountsEachHost()
        {
            StartPing("127.0.0.1, ::1", 3);

            // Analytics rows follow the entered host order.
            Assert.Equal(new[] { "127.0.0.1", "::1" }, AnalyticsRows.Select(r => r.Cells["Host"].Value));
            var success = (int)Stat("127.0.0.1", "Success");
            Assert.InRange(success, 1, 3);
            Assert.Equal(0, Stat("127.0.0.1", "Failed"));
            // The row is written when a reply is read, before the next ping of that tick is sent.
            Assert.Equal(success, Stat("127.0.0.1", "TotalSent"));
            Assert.Equal("0.00%", Stat("127.0.0.1", "PercentFailed"));
            Assert.Matches(@"^\d+$", (string)Stat("127.0.0.1", "MinLatency"));
            // LastSuccess uses the dd-MM-yyyy HH:mm:ss form, and LastFail stays empty while the
            // host has not failed.
            Assert.Matches(@"^\d\d-\d\d-\d{4} \d\d:\d\d:\d\d$", (string)Stat("127.0.0.1", "LastSuccess"));
            Assert.Equal("", Stat("127.0.0.1", "LastFail"));

            Assert.Equal(1, Stat("::1", "Failed"));
            Assert.Equal(1, Stat("::1", "MaxConsecutiveFailed"));
            Assert.Equal("100.00%", Stat("::1", "PercentFailed"));
            // A single failure spans no time, so the longest down time is zero.
            Assert.Equal("00:00:00", Stat("::1", "MaxFailedTime"));
            Assert.Equal("", Stat("::1", "MinLatency"));
        }

        [Fact]
        public void StopPingStopsTickingAndStatisticsPersist()
        {
            StartPing("127.0.0.1", 3);
            Click("btnStopPing");
            // The row count and success count are captured right after stopping; 2 s of pumping
            // must then add no rows.
            int rows = Results.Rows.Count;
            var success = (int)Stat("127.0.0.1", "Success");

            Pump(2000);
            Assert.Equal(rows, Results.Rows.Count);

            Click("btnMultiplePing");
            Pump(2300);
            Assert.True(Results.Rows.Count > rows);
            Assert.True((int)Stat("127.0.0.1", "Success") > success);
            // Restarting keeps earlier rows and their cell colours as well as the running
            // statistics.
            Assert.Equal(Color.LightGreen, Results.Rows[0].Cells["127.0.0.1"].Style.BackColor);
        }

        [Fact]
        public void ClearResetEmptiesEverything()
        {
            StartPing("127.0.0.1, bad_host!", 2);
            Click("btnReset");
            Pump(1200);

            Assert.Equal(0, Results.Rows.Count);
            Assert.Equal(new[] { "DateTime" }, ResultColumns);
            Assert.Empty(AnalyticsRows);
            Assert.Equal("", Find<TextBox>("txtMultipleHost").Text);
            // A cleared host box leaves Start disabled, as an empty list would.
            Assert.False(Find<Button>("btnMultiplePing").Enabled);

            StartPing("localhost", 2);
            // After a reset, a new host list rebuilds the columns from scratch.
            Assert.Equal(new[] { "DateTime", "localhost" }, ResultColumns);
        }

        [Fact]
        public void ExportWritesCsvBesideTheProgram()
        {
            string[] Csvs() => Directory.GetFiles(Application.StartupPath, "PingResults_*.csv");
            // Earlier exports are removed so Single later finds only the file this test writes.
            foreach (var old in Csvs()) File.Delete(old);

            // With no rows, export shows one message and writes no file.
            Assert.Equal(new[] { "No ping results to export." }, DialogsDuring(() => Click("btnExportPing")));
            Assert.Empty(Csvs());

            StartPing("127.0.0.1, bad_host!", 2);
            Click("btnStopPing");
            // A successful export shows no dialog at all.
            Assert.Empty(DialogsDuring(() => Click("btnExportPing")));

            var csv = Csvs().Single();
            var lines = File.ReadAllLines(csv);
            File.Delete(csv);
            Assert.Equal("DateTime,127.0.0.1,bad_host!", lines[0]);
            // One header line plus one line per result row.
            Assert.Equal(Results.Rows.Count + 1, lines.Length);
            Assert.Matches(@"^\d\d-\d\d-\d{4} \d\d:\d\d:\d\d,Reply from 127\.0\.0\.1: time=\d+ms TTL=\d+,Invalid host$", lines.Last());
        }

        [Fact]
        public void OverviewOpensModalDialog()
        {
            var dialogs = DialogsDuring(() => Click("btnAdvancedPingOverview"));
            Assert.Contains("AdvancedPing Overview", Assert.Single(dialogs));
            Assert.Contains("exponential backoff", dialogs[0]);
        }

        [Fact]
        public void SetHostActiveMarksHostInactiveAndStopsPinging()
        {
            StartPing("127.0.0.1, localhost", 2);
            form.SetHostActive("localhost", false);
            form.SetHostActive("127.0.0.2", false);
            // Pumping a second before reading TotalSent lets any ping already in flight finish, so
            // the baseline is stable.
            Pump(1000);
            var sent = (int)Stat("localhost", "TotalSent");
            Pump(2000);

            var last = Results.Rows[Results.Rows.Count - 1];
            Assert.Equal("Inactive", last.Cells["localhost"].Value);
            Assert.Equal(Color.Khaki, last.Cells["localhost"].Style.BackColor);
            Assert.Equal(sent, Stat("localhost", "TotalSent"));
            Assert.StartsWith("Reply from", (string)last.Cells["127.0.0.1"].Value);
            Assert.Equal(new[] { "DateTime", "127.0.0.1", "localhost" }, ResultColumns);

            form.SetHostActive("localhost", true);
            Pump(2000);
            // Reactivating the host resumes sending, so TotalSent grows past the baseline.
            Assert.True((int)Stat("localhost", "TotalSent") > sent);
        }
    }
}
