/*
 * Pings a comma-separated list of hosts about once a second. Each round becomes one timestamped
 * row in a results grid, and each host gets one statistics row in an analytics grid. StartPinging
 * parses the text box, seeds per-host entries in the shared dictionaries and the table columns,
 * and then starts the one-second timer. On every tick the code reads finished ping tasks, updates
 * statistics and backoff, starts the next ping for each eligible host and hands the collected
 * strings to AddRow. All dictionaries are keyed by the host string as typed. Stop only halts the
 * timer, while Clear/Reset also empties the table, statistics and in-flight tasks.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace AdvancedPing
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Running counters for one host, kept across Stop/Start for as long as the host stays in
        /// the analytics dictionary; only SafePingAsync and UpdateAnalytics change them.
        /// </summary>
        public class HostStats
        {
            public int SuccessCount { get; set; }
            public int FailedCount { get; set; }
            public int TotalSent { get; set; }
            /// <summary>
            /// Length of the current failure streak; a success sets it back to zero, while
            /// MaxConsecutiveFailed keeps the longest streak seen.
            /// </summary>
            public int ConsecutiveFailed { get; set; }
            public int MaxConsecutiveFailed { get; set; }

            /// <summary>
            /// Time from the first failure of a streak to the failure that raised
            /// MaxConsecutiveFailed; it changes only when the count maximum grows, so a later
            /// streak with the same count does not replace it, even if it lasted longer.
            /// </summary>
            public TimeSpan MaxConsecutiveFailedTime { get; set; }
            /// <summary>
            /// Set at the first failure of a streak and cleared on success; null means no streak is
            /// running.
            /// </summary>
            public DateTime? FailStartTime { get; set; }

            /// <summary>
            /// Taken when the tick processes the reply, not when the ping was sent.
            /// </summary>
            public DateTime? LastSuccessTime { get; set; }
            public DateTime? LastFailTime { get; set; }

            /// <summary>
            /// Null until the first successful reply, so the grid shows an empty cell rather than
            /// zero.
            /// </summary>
            public long? MinLatency { get; set; }
            public long? MaxLatency { get; set; }

            /// <summary>
            /// TotalSent is incremented when a ping is sent, before its reply is known, so pings
            /// still in flight count in the denominator: 1 failure out of 4 sent gives 25.
            /// </summary>
            public double PercentFailed => TotalSent == 0 ? 0 : (double)FailedCount * 100 / TotalSent;
        }

        /// <summary>
        /// Per-host statistics; entries survive Start and Stop and are removed only by Clear/Reset.
        /// </summary>
        private readonly Dictionary<string, HostStats> analytics = new Dictionary<string, HostStats>();
        /// <summary>
        /// At most one outstanding ping task per host; null means none is running and the next
        /// eligible tick may start one.
        /// </summary>
        private readonly Dictionary<string, Task<PingReply>> inflight = new Dictionary<string, Task<PingReply>>();

        /// <summary>
        /// Backs the results grid: a DateTime column followed by one text column for each host
        /// started since the last reset.
        /// </summary>
        private readonly DataTable pingTable = new DataTable();
        /// <summary>
        /// A WinForms timer, so Tick runs on the UI thread and the tick logic touches the
        /// dictionaries only from that thread.
        /// </summary>
        private readonly Timer tickTimer = new Timer();
        /// <summary>
        /// The handlers test this flag rather than comparing the text with the placeholder.
        /// </summary>
        private bool isPlaceholder = true;
        private readonly string placeholderText = "Enter hosts separated by commas…";
        /// <summary>
        /// True for hosts that failed IsValidHost when pinging started; such hosts are never
        /// pinged.
        /// </summary>
        private Dictionary<string, bool> invalidHost = new Dictionary<string, bool>();

        /// <summary>
        /// Per-host retry schedule; it is recreated on each Start, so a new run pings every host
        /// without waiting.
        /// </summary>
        private Dictionary<string, BackoffState> backoff = new Dictionary<string, BackoffState>();
        /// <summary>
        /// Whether a host should be pinged; entries are kept across Start, so a host switched off
        /// through SetHostActive stays off.
        /// </summary>
        private Dictionary<string, bool> hostActive = new Dictionary<string, bool>();

        /// <summary>
        /// Hosts of the current run in the order typed; both the tick and AddRow iterate this list
        /// and index the dictionaries with each of its entries.
        /// </summary>
        private List<string> hosts = new List<string>();

        /// <summary>
        /// Wires the events, binds the results table and lays out the controls; the Start button
        /// stays disabled until the text box holds at least one valid host.
        /// </summary>
        public Form1()
        {
            InitializeComponent();

            // Attach events
            this.Load += new EventHandler(Form1_Load);
            txtMultipleHost.TextChanged += new EventHandler(txtMultipleHost_TextChanged);

            SetupAnalyticsGrid();

            // Table for ping results
            pingTable.Columns.Add("DateTime");
            // The table has only the DateTime column here; StartPinging adds host columns and
            // rebinds.
            dgResult.DataSource = pingTable;

            // Placeholder initialization
            txtMultipleHost.Text = placeholderText;
            txtMultipleHost.ForeColor = System.Drawing.Color.Gray;
            // Gaining focus clears the placeholder, and losing focus restores it only when the box
            // is empty or whitespace.
            txtMultipleHost.GotFocus += RemovePlaceholder;
            txtMultipleHost.LostFocus += ApplyPlaceholder;
            txtMultipleHost.TextChanged += txtMultipleHost_TextChanged;

            // Timer setup
            tickTimer.Interval = 1000;
            // Each tick can read at most one reply and send at most one ping per host, so a host
            // is pinged at most about once a second.
            tickTimer.Tick += TickTimer_Tick;

            this.FormBorderStyle = FormBorderStyle.Sizable;
            this.MaximizeBox = true;

            // Docking the panel at the top and the split container with Fill lets the grids take
            // all space below the input row when the form is resized.
            panelTop.Dock = DockStyle.Top;
            panelTop.AutoSize = false;
            panelTop.Height = 100;

            splitContainer1.Dock = DockStyle.Fill;
            splitContainer1.Orientation = Orientation.Horizontal;
            splitContainer1.SplitterDistance = 300;

            dgPingAnalytics.Dock = DockStyle.Fill;
            dgResult.Dock = DockStyle.Fill;
            // AddRow looks up the grid row bound to the row it just added, so every grid row must
            // be bound: the grid has no new-row placeholder.
            dgResult.AllowUserToAddRows = false;
        }

        /// <summary>
        /// Column order matters: UpdateAnalyticsGrid writes cells by index 0 to 11 in exactly this
        /// order, so adding or moving a column means changing those indexes too.
        /// </summary>
        private void SetupAnalyticsGrid()
        {
            dgPingAnalytics.Columns.Clear();
            dgPingAnalytics.Columns.Add("Host", "Host");
            dgPingAnalytics.Columns.Add("Success", "Success");
            dgPingAnalytics.Columns.Add("Failed", "Failed");

            // Consecutive fail count (live)
            dgPingAnalytics.Columns.Add("ConsecutiveFailed", "Consecutive Failed");

            // Max consecutive fail count (history)
            dgPingAnalytics.Columns.Add("MaxConsecutiveFailed", "Max Consecutive Failed");

            // Display duration format 00:00:00
            dgPingAnalytics.Columns.Add("MaxFailedTime", "Max Failed Duration");

            dgPingAnalytics.Columns.Add("PercentFailed", "% Failed");
            dgPingAnalytics.Columns.Add("TotalSent", "Total Sent");
            dgPingAnalytics.Columns.Add("MinLatency", "Min Latency (ms)");
            dgPingAnalytics.Columns.Add("MaxLatency", "Max Latency (ms)");
            dgPingAnalytics.Columns.Add("LastSuccess", "Last Successful Ping");
            dgPingAnalytics.Columns.Add("LastFail", "Last Failed Ping");
        }

        private void btnMultiplePing_Click(object sender, EventArgs e)
        {
            StartPinging();
        }

        private void btnStopPing_Click(object sender, EventArgs e)
        {
            StopPinging();
        }

        /// <summary>
        /// Stops any running timer first, so an empty list leaves pinging stopped. The box is split
        /// on commas and trimmed, and empty entries and the placeholder text are dropped.
        /// Duplicates are then removed case-insensitively, keeping the first spelling: "Host1,
        /// host1 ,host2" yields Host1 and host2.
        /// </summary>
        private void StartPinging()
        {
            // Ensure no old state
            StopPinging();

            // get all hosts from textbox
            var allHosts = txtMultipleHost.Text
                .Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(h => h.Trim())
                .Where(h => h.Length > 0 && h != placeholderText)
                .Distinct(StringComparer.OrdinalIgnoreCase)
                .ToArray();

            // Basic check if textbox has only whitespace/placeholder
            bool hasRealHosts = allHosts
                .Any(h => h.Trim().Length > 0);

            // Reached when the box holds nothing but commas, whitespace or the placeholder.
            if (!hasRealHosts)
            {
                MessageBox.Show("Enter at least one host.", "No Hosts", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            // Clear dicts ready for new ping
            inflight.Clear();
            // Backoff and validity are rebuilt for every host of the new run, while analytics and
            // hostActive keep existing entries, so statistics accumulate across runs.
            backoff.Clear();
            invalidHost.Clear();

            // Replacing the list drops hosts no longer typed; their table columns stay but receive
            // no values in new rows.
            hosts = new List<string>();
            foreach (var h in allHosts)
            {
                if (h.Length == 0) continue;

                hosts.Add(h);

                // Add DataTable column
                if (!pingTable.Columns.Contains(h))
                    pingTable.Columns.Add(h);

                // Analytics
                if (!analytics.ContainsKey(h))
                    analytics[h] = new HostStats();

                // Seeds the key so the tick finds an entry; the first tick then starts a fresh
                // ping.
                inflight[h] = null;
                backoff[h] = new BackoffState();

                // Invalid hosts stay in the list, so they still get a column and an "Invalid host"
                // cell each tick, but they are never pinged.
                invalidHost[h] = !IsValidHost(h);

                if (!hostActive.ContainsKey(h))
                    hostActive[h] = true;
            }

            // Rebind when columns were added, so that the grid picks them up.
            if (dgResult.Columns.Count != pingTable.Columns.Count)
            {
                // Setting DataSource to null and back makes the grid regenerate its columns from
                // the table, including the new host columns.
                dgResult.DataSource = null;
                dgResult.DataSource = pingTable;
            }

            // Nothing to ping
            if (hosts.Count == 0) return;

            // The first tick only starts pings and reads replies from the next tick on, so the
            // first row normally appears at the second tick, unless an invalid or inactive host
            // produces text at once.
            tickTimer.Start();
        }

        /// <summary>
        /// Only halts the timer; outstanding ping tasks stay stored in inflight until the next
        /// Start clears them, and statistics are kept.
        /// </summary>
        private void StopPinging()
        {
            tickTimer.Stop();
        }

        /// <summary>
        /// Colors the text by the validity of its comma-separated entries: green when all are
        /// valid, red when none is, OrangeRed when mixed, and black when there are none.
        /// </summary>
        private void ValidateHostList()
        {
            // Placeholder? : just leave it gray
            if (isPlaceholder)
            {
                txtMultipleHost.ForeColor = System.Drawing.Color.Gray;
                return;
            }

            // Split and clean
            var hosts = txtMultipleHost.Text
                .Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(h => h.Trim())
                .Where(h => h.Length > 0)
                .ToArray();

            // No hosts yet
            if (hosts.Length == 0)
            {
                txtMultipleHost.ForeColor = System.Drawing.Color.Black;
                return;
            }

            bool anyInvalid = false;
            bool anyValid = false;

            foreach (string h in hosts)
            {
                if (IsValidHost(h))
                    anyValid = true;
                else
                    anyInvalid = true;
            }

            //  invalid hosts
            if (!anyInvalid) txtMultipleHost.ForeColor = System.Drawing.Color.Green;
            else if (!anyValid) txtMultipleHost.ForeColor = System.Drawing.Color.Red;
            else txtMultipleHost.ForeColor = System.Drawing.Color.OrangeRed;
        }

        /// <summary>
        /// Runs on every edit, including the Text assignments made by the placeholder handlers; the
        /// isPlaceholder check keeps the placeholder sentence from being validated.
        /// </summary>
        private void txtMultipleHost_TextChanged(object sender, EventArgs e)
        {
            if (isPlaceholder)
            {
                btnMultiplePing.Enabled = false;
                return;
            }

            ValidateHostList();

            // Enables Start when at least one entry is valid, even if others are not; StartPinging
            // keeps the invalid ones and shows them as "Invalid host".
            bool anyValid = txtMultipleHost.Text
                .Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(h => h.Trim())
                .Any(h => h.Length > 0 && IsValidHost(h));

            btnMultiplePing.Enabled = anyValid;
        }

        /// <summary>
        /// Counts the ping as sent before the first await, so the increment runs synchronously
        /// during the tick. Any exception, such as a name that cannot be resolved, becomes a null
        /// reply, which the tick records as "Ping failed." and treats as a failure with backoff.
        /// </summary>
        private async Task<PingReply> SafePingAsync(string host)
        {
            analytics[host].TotalSent++;

            try
            {
                // Because the await sits inside the using block, the Ping object is disposed only
                // after the reply arrives.
                using (Ping p = new Ping())
                {
                    return await p.SendPingAsync(host);
                }
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Start stays disabled until TextChanged sees a valid host.
        /// </summary>
        private void Form1_Load(object sender, EventArgs e)
        {
            btnMultiplePing.Enabled = false;
        }

        /// <summary>
        /// Clears the text while isPlaceholder is still true, so the TextChanged raised by the
        /// assignment takes its early return and leaves Start disabled; the flag is reset
        /// afterwards.
        /// </summary>
        private void RemovePlaceholder(object sender, EventArgs e)
        {
            if (isPlaceholder)
            {
                txtMultipleHost.Text = "";
                txtMultipleHost.ForeColor = System.Drawing.Color.Black;
                isPlaceholder = false;
            }
        }

        /// <summary>
        /// Sets isPlaceholder before assigning the placeholder text so that TextChanged does not
        /// validate it; a box with real text keeps its text.
        /// </summary>
        private void ApplyPlaceholder(object sender, EventArgs e)
        {
            if (string.IsNullOrWhiteSpace(txtMultipleHost.Text))
            {
                isPlaceholder = true;
                txtMultipleHost.Text = placeholderText;
                txtMultipleHost.ForeColor = System.Drawing.Color.Gray;
                btnMultiplePing.Enabled = false;
            }
        }

        /// <summary>
        /// Each failure raises the count and schedules the next attempt 2^count seconds later,
        /// until ResetBackoff runs after a success. The fifth consecutive failure would give 32 s,
        /// so the cap makes it wait 30 s, and every later failure waits the same. The cap is
        /// applied to the double before the int cast, so long streaks cannot overflow.
        /// </summary>
        private void ApplyBackoff(string host)
        {
            var b = backoff[host];
            b.FailCount++;

            // Exponential backoff: 2s, 4s, 8s, 16s, capped at 30s
            int delayMs = (int)Math.Min(30000, Math.Pow(2, b.FailCount) * 1000);

            b.NextRetry = System.DateTime.Now.AddMilliseconds(delayMs);
        }

        /// <summary>
        /// Called only after a successful reply; MinValue lets every later now &gt;= NextRetry
        /// check pass.
        /// </summary>
        private void ResetBackoff(string host)
        {
            var b = backoff[host];
            b.FailCount = 0;
            b.NextRetry = DateTime.MinValue; // ready now
        }

        /// <summary>
        /// Unknown hosts are ignored. An inactive host shows "Inactive" each tick and sends
        /// nothing, and a ping already outstanding stays stored until the host is active again.
        /// </summary>
        public void SetHostActive(string host, bool active)
        {
            if (hostActive.ContainsKey(host))
                hostActive[host] = active;
        }

        /// <summary>
        /// Accepts anything IPAddress parses, IPv4 or IPv6, and otherwise only names that
        /// Uri.CheckHostName classifies as DNS; empty or whitespace input is rejected first.
        /// </summary>
        private bool IsValidHost(string host)
        {
            if (string.IsNullOrWhiteSpace(host))
                return false;

            // if it's a valid IP, return true, otherwise...
            if (IPAddress.TryParse(host, out _)) return true;

            // ...check against accepted hostname formats
            var type = Uri.CheckHostName(host);
            return type == UriHostNameType.Dns;
        }

        /// <summary>
        /// For each host the checks run in a fixed priority: inactive, invalid, backoff, then the
        /// outstanding task, and the first match decides the cell text. A fresh ping is started at
        /// the end only when no task is outstanding and no backoff was just scheduled, so each host
        /// has at most one ping in flight.
        /// </summary>
        private async void TickTimer_Tick(object sender, EventArgs e)
        {
            // Every branch gives each host an entry in both maps, which AddRow relies on when it
            // indexes them.
            Dictionary<string, string> results = new Dictionary<string, string>();
            Dictionary<string, bool> successMap = new Dictionary<string, bool>();

            foreach (var host in hosts)
            {
                // Fills in missing entries with defaults, so a host in the list without seeded
                // entries is treated as valid, active and ready.
                if (!backoff.ContainsKey(host))
                    backoff[host] = new BackoffState();

                if (!invalidHost.ContainsKey(host))
                    invalidHost[host] = false;

                if (!hostActive.ContainsKey(host))
                    hostActive[host] = true;

                if (!inflight.ContainsKey(host))
                    inflight[host] = null;

                // INACTIVE?
                if (!hostActive[host])
                {
                    results[host] = "Inactive";
                    successMap[host] = false;
                    continue;
                }

                // INVALID?
                if (invalidHost[host])
                {
                    results[host] = "Invalid host";
                    successMap[host] = false;
                    continue;
                }

                // BACKOFF?
                if (DateTime.Now < backoff[host].NextRetry)
                {
                    // Leave cell blank during backoff (to avoid log spam)
                    results[host] = "";
                    // An empty string means nothing to show; AddRow skips the whole row when every
                    // host has one.
                    successMap[host] = false;
                    continue;
                }

                // Check inflight
                var task = inflight[host];
                // Checking IsCompleted first means reading Result below never blocks the UI
                // thread. A null task also falls to the else branch, which is how the first tick
                // for a host just starts a ping.
                if (task != null && task.IsCompleted)
                {
                    PingReply reply = task.Result;

                    // A null reply comes from an exception caught inside SafePingAsync.
                    if (reply == null)
                    {
                        results[host] = "Ping failed.";
                        successMap[host] = false;
                        UpdateAnalytics(host, false);
                        ApplyBackoff(host);
                    }
                    else if (reply.Status == IPStatus.Success)
                    {
                        // RoundtripTime feeds both the text, which AddRow parses back for
                        // coloring, and the min/max statistics.
                        long latency = reply.RoundtripTime;

                        // When Options is null, the TTL is shown as 0.
                        results[host] =
                            $"Reply from {reply.Address}: time={latency}ms TTL={reply.Options?.Ttl ?? 0}";

                        successMap[host] = true;
                        UpdateAnalytics(host, true, latency);
                        ResetBackoff(host);
                    }
                    else
                    {
                        // Non-success statuses such as TimedOut are shown by name and count as
                        // failures with backoff.
                        results[host] = reply.Status.ToString();
                        successMap[host] = false;
                        UpdateAnalytics(host, false);
                        ApplyBackoff(host);
                    }

                    // Clearing the slot lets the block below start the next ping in this same
                    // tick, unless backoff was just applied.
                    inflight[host] = null; // request finished
                }
                else
                {
                    // Still running in background
                    results[host] = "";
                    // Also reached when no task exists yet.
                    successMap[host] = false;
                }

                // Fire new ping if allowed
                if (inflight[host] == null &&
                    System.DateTime.Now >= backoff[host].NextRetry &&
                    hostActive[host] &&
                    !invalidHost[host])
                {
                    inflight[host] = SafePingAsync(host); // fire and forget
                }
            }

            // The row is built even when every ping is still pending; AddRow decides whether to
            // keep it.
            AddRow(results, successMap);
        }

        /// <summary>
        /// Appends one timestamped row with each current host's text, then colors its cells.
        /// Coloring rechecks the invalid, inactive and backoff state at this moment. A failure read
        /// this tick has just scheduled a backoff, so it goes through the backoff branch and keeps
        /// its text with a gray background.
        /// </summary>
        private void AddRow(Dictionary<string, string> results, Dictionary<string, bool> successMap)
        {
            // --- Skip row if nothing actually returned ---
            bool anyResults = results.Values.Any(v => !string.IsNullOrEmpty(v));
            // A tick where every host is pending or in backoff adds no row; invalid and inactive
            // hosts always produce text, and therefore a row on every tick.
            if (!anyResults)
                return;

            // --- Create DataTable row ---
            DataRow row = pingTable.NewRow();
            row["DateTime"] = System.DateTime.Now.ToString("dd-MM-yyyy HH:mm:ss");

            // Only columns of current hosts are set; columns of hosts from earlier runs stay
            // DBNull and export as empty fields.
            foreach (string host in hosts)
            {
                row[host] = results[host];
            }
            
            pingTable.Rows.Add(row);

            //  Highlight NEW ROW cells (index of the grid row bound to it, which a sort can move)
            int newRowIndex = dgResult.Rows.Cast<DataGridViewRow>().First(r => ((DataRowView)r.DataBoundItem).Row == row).Index;

            // Colors live only in the grid cell styles; pingTable and the CSV export hold just the
            // text.
            foreach (string host in hosts)
            {
                string result = results[host];
                bool success = successMap[host];
                int colIndex = dgResult.Columns[host].Index;

                DataGridViewCell cell = dgResult.Rows[newRowIndex].Cells[colIndex];

                //  Invalid host?
                if (invalidHost[host])
                {
                    cell.Style.BackColor = System.Drawing.Color.MistyRose;
                    cell.Style.ForeColor = System.Drawing.Color.DarkRed;
                    cell.Value = "Invalid host";
                    continue;
                }

                //  Inactive?
                if (!hostActive[host])
                {
                    cell.Style.BackColor = System.Drawing.Color.Khaki;
                    cell.Style.ForeColor = System.Drawing.Color.Black;
                    cell.Value = "Inactive";
                    continue;
                }

                //  In backoff?
                if (System.DateTime.Now < backoff[host].NextRetry)
                {
                    // Backoff cells keep whatever text they got; only the colors change.
                    cell.Style.BackColor = System.Drawing.Color.LightGray;
                    cell.Style.ForeColor = System.Drawing.Color.Black;
                    continue;
                }

                //  has no result (still running in background)?
                if (String.IsNullOrEmpty(result))
                {
                    cell.Style.BackColor = System.Drawing.Color.LightGray;
                    cell.Style.ForeColor = System.Drawing.Color.Black;
                    continue;
                }

                //  Ping success?
                if (success)
                {
                    // Latency is parsed back out of the display text: 120 ms falls in the
                    // LightPink band and 151 ms in LightCoral, while exactly 150 ms stays pink.
                    int ms = ExtractMs(result);

                    // Adds warnings for high latency (Green <= 50ms, Pink <= 150ms, Coral > 150ms)
                    if (ms > 150)
                    {
                        cell.Style.BackColor = System.Drawing.Color.LightCoral;
                        cell.Style.ForeColor = System.Drawing.Color.White;
                    }
                    else if (ms > 50)
                    {
                        cell.Style.BackColor = System.Drawing.Color.LightPink;
                        cell.Style.ForeColor = System.Drawing.Color.Black;
                    }
                    else
                    {
                        cell.Style.BackColor = System.Drawing.Color.LightGreen;
                        cell.Style.ForeColor = System.Drawing.Color.Black;
                    }
                }
                else
                {
                    // Failure
                    cell.Style.BackColor = System.Drawing.Color.LightGray;
                    cell.Style.ForeColor = System.Drawing.Color.Black;
                }
            }

            //  Auto-Scroll pings table
            if (dgResult.Rows.Count > 0)
                dgResult.FirstDisplayedScrollingRowIndex = newRowIndex;

            // After scrolling so the newest row is the first visible one, column widths are fitted
            // to the contents of all cells.
            dgResult.AutoResizeColumns(DataGridViewAutoSizeColumnsMode.AllCells);
        }

        /// <summary>
        /// Returns the number between "time=" and the next "ms", for example 87 from "time=87ms".
        /// Text without "time=" yields 0, and a non-numeric span also yields 0 because a failed
        /// TryParse leaves val at 0.
        /// </summary>
        private int ExtractMs(string text)
        {
            // Example: "Reply from 203.0.113.8: time=5ms TTL=118"
            if (!text.Contains("time=")) return 0;

            // Adding 5 skips the five characters of "time=", so start points at the first digit.
            int start = text.IndexOf("time=") + 5;
            int end = text.IndexOf("ms", start);

            int val;
            int.TryParse(text.Substring(start, end - start), out val);
            return val;
        }

        /// <summary>
        /// latencyMs defaults to -1, so failure calls, which pass none, leave the latency range
        /// alone. Each call refreshes this host's row in the analytics grid.
        /// </summary>
        private void UpdateAnalytics(string host, bool success, long latencyMs = -1)
        {
            var s = analytics[host];

            if (success)
            {
                s.SuccessCount++;
                s.ConsecutiveFailed = 0;
                s.FailStartTime = null;
                s.LastSuccessTime = System.DateTime.Now;

                if (latencyMs >= 0)
                {
                    if (s.MinLatency == null || latencyMs < s.MinLatency)
                        s.MinLatency = latencyMs;
                    if (s.MaxLatency == null || latencyMs > s.MaxLatency)
                        s.MaxLatency = latencyMs;
                }
            }
            else
            {
                s.FailedCount++;
                s.ConsecutiveFailed++;
                // Only the first failure of a streak sets the start time, so later failures
                // measure back to it.
                if (s.FailStartTime == null)
                    s.FailStartTime = System.DateTime.Now;

                // if this streak exceeds the recorded maximum, update it
                if (s.ConsecutiveFailed > s.MaxConsecutiveFailed)
                {
                    // Example: failures at 0 s, 2 s and 6 s after a success make the streak 3. If
                    // the previous maximum was 2, the stored duration becomes 6 s, measured from
                    // the first failure to now.
                    s.MaxConsecutiveFailed = s.ConsecutiveFailed;
                    s.MaxConsecutiveFailedTime = System.DateTime.Now - s.FailStartTime.Value;
                }

                s.LastFailTime = System.DateTime.Now;
            }

            UpdateAnalyticsGrid(host);
        }

        /// <summary>
        /// Finds the host's row by comparing the first cell's text and adds a row if none matches.
        /// It then writes every statistic by column index, and those indexes must match the order
        /// set in SetupAnalyticsGrid.
        /// </summary>
        private void UpdateAnalyticsGrid(string host)
        {
            var s = analytics[host];

            DataGridViewRow row = null;

            foreach (DataGridViewRow r in dgPingAnalytics.Rows)
            {
                // The null check skips rows with an empty first cell, such as the grid's row for
                // new entries.
                if (r.Cells[0].Value != null && r.Cells[0].Value.ToString() == host)
                {
                    row = r;
                    break;
                }
            }

            if (row == null)
            {
                int index = dgPingAnalytics.Rows.Add();
                row = dgPingAnalytics.Rows[index];
                row.Cells[0].Value = host;
            }

            row.Cells[1].Value = s.SuccessCount;
            row.Cells[2].Value = s.FailedCount;

            // Consecutive failed column (live counter)
            row.Cells[3].Value = s.ConsecutiveFailed;

            // Max consecutive failed column (historical max)
            row.Cells[4].Value = s.MaxConsecutiveFailed;

            // Max fail duration
            row.Cells[5].Value = s.MaxConsecutiveFailedTime.ToString(@"hh\:mm\:ss");

            row.Cells[6].Value = s.PercentFailed.ToString("0.00") + "%";
            row.Cells[7].Value = s.TotalSent;
            row.Cells[8].Value = s.MinLatency?.ToString() ?? "";
            row.Cells[9].Value = s.MaxLatency?.ToString() ?? "";
            row.Cells[10].Value = s.LastSuccessTime?.ToString("dd-MM-yyyy HH:mm:ss") ?? "";
            row.Cells[11].Value = s.LastFailTime?.ToString("dd-MM-yyyy HH:mm:ss") ?? "";

            // Column widths are refitted only when the row count is a multiple of 5, not on every
            // update.
            if (dgPingAnalytics.Rows.Count % 5 == 0)
                dgPingAnalytics.AutoResizeColumns(DataGridViewAutoSizeColumnsMode.AllCells);
        }

        /// <summary>
        /// Clears the results, columns and statistics, then rebinds so the grid drops the old host
        /// columns. DateTime is re-added so the table keeps the shape AddRow expects. hosts,
        /// backoff and hostActive keep their entries until the next Start.
        /// </summary>
        private void btnReset_Click(object sender, EventArgs e)
        {
            StopPinging();
            pingTable.Rows.Clear();
            pingTable.Columns.Clear();
            pingTable.Columns.Add("DateTime");
            dgResult.DataSource = null;
            dgResult.DataSource = pingTable;
            analytics.Clear();
            inflight.Clear();
            dgPingAnalytics.Rows.Clear();
            // Clearing the box raises TextChanged, which reruns validation and updates the Start
            // button.
            txtMultipleHost.Clear();
        }

        /// <summary>
        /// Writes the table as CSV next to the executable and opens it in Notepad; any failure,
        /// such as a denied write, is reported in a message box instead of being thrown.
        /// </summary>
        private void btnExportPing_Click(object sender, EventArgs e)
        {
            try
            {
                if (pingTable.Rows.Count == 0)
                {
                    MessageBox.Show("No ping results to export.");
                    return;
                }

                // Build CSV manually
                StringWriter sw = new StringWriter();

                // Write headers
                for (int i = 0; i < pingTable.Columns.Count; i++)
                {
                    sw.Write(pingTable.Columns[i].ColumnName);
                    if (i < pingTable.Columns.Count - 1)
                        sw.Write(",");
                }
                sw.WriteLine();

                // Write rows
                foreach (DataRow rowData in pingTable.Rows)
                {
                    for (int i = 0; i < pingTable.Columns.Count; i++)
                    {
                        // DBNull cells, left by hosts that were not in the run that wrote the row,
                        // become empty fields.
                        string value = rowData[i]?.ToString() ?? "";

                        // Quote values containing commas (basic CSV safety)
                        if (value.Contains(","))
                            value = $"\"{value}\"";

                        sw.Write(value);
                        if (i < pingTable.Columns.Count - 1)
                            sw.Write(",");
                    }
                    sw.WriteLine();
                }

                // File path next to app
                string ts = System.DateTime.Now.ToString("dd-MM-yyyy_HH-mm-ss");
                // The timestamp uses hyphens instead of colons because colons are not allowed in
                // Windows file names.
                string fileName = "PingResults_" + ts + ".csv";
                string path = System.IO.Path.Combine(Application.StartupPath, fileName);

                File.WriteAllText(path, sw.ToString());

                // Open Notepad automatically
                Process.Start("notepad.exe", path);
            }
            catch (System.Exception ex)
            {
                MessageBox.Show("Error exporting CSV: " + ex.Message);
            }
        }

        /// <summary>
        /// Builds a modal, fixed-size help dialog whose RichTextBox is filled line by line through
        /// AddText before it is shown.
        /// </summary>
        private void btnAdvancedPingOverview_Click(object sender, EventArgs e)
        {
            // Create popup form
            Form popup = new Form()
            {
                Text = "AdvancedPing Overview",
                StartPosition = FormStartPosition.CenterParent,
                Size = new System.Drawing.Size(700, 600),
                MinimizeBox = false,
                MaximizeBox = false,
                FormBorderStyle = FormBorderStyle.FixedDialog
            };

            RichTextBox rtb = new RichTextBox()
            {
                Dock = DockStyle.Fill,
                ReadOnly = true,
                BackColor = System.Drawing.Color.White,
                BorderStyle = BorderStyle.None,
                Font = new System.Drawing.Font("Segoe UI", 10.0f),
                ScrollBars = RichTextBoxScrollBars.Vertical
            };
            popup.Controls.Add(rtb);

            int indentPx = 20;
            rtb.SelectionIndent = indentPx;

            // Moves the caret to the end and sets the selection font and color before appending,
            // so each appended line carries its own weight and color; an omitted color means
            // black.
            void AddText(string text, bool bold = false, System.Drawing.Color? color = null)
            {
                rtb.SelectionStart = rtb.TextLength;
                rtb.SelectionLength = 0;

                rtb.SelectionFont = new System.Drawing.Font("Segoe UI", 10f, bold ? System.Drawing.FontStyle.Bold : System.Drawing.FontStyle.Regular);
                rtb.SelectionColor = color ?? System.Drawing.Color.Black;

                rtb.AppendText(text + Environment.NewLine);
            }

            // Title
            AddText("AdvancedPing – Professional Network Monitoring Utility", bold: true, color: System.Drawing.Color.DarkBlue);
            AddText("");

            // Overview
            AddText("Overview", bold: true);
            AddText("AdvancedPing is a Windows-based multi-host monitoring tool designed for technicians, engineers, and IT operators who need fast, reliable visibility into network availability and performance. It delivers continuous real-time ping monitoring, intelligent failure handling, and rich analytics in a clean, responsive interface.");
            AddText("");

            // Key Capabilities
            AddText("Key Capabilities", bold: true, color: System.Drawing.Color.DarkGreen);
            AddText("• Monitor multiple IP or DNS hosts simultaneously");
            AddText("• Real-time asynchronous ping execution using SendPingAsync()");
            AddText("• One-second monitoring loop with non-blocking UI");
            AddText("• Automatic host validation and duplicate removal");
            AddText("• Dynamic activation and deactivation of hosts");
            AddText("");

            // Intelligent Failure Handling
            AddText("Intelligent Failure Handling", bold: true, color: System.Drawing.Color.Maroon);
            AddText("• Built-in exponential backoff prevents unnecessary network traffic");
            AddText("• Adaptive retry delays based on failure streaks");
            AddText("• Host states include Active, Inactive, Invalid, and Backoff");
            AddText("• Ensures efficient monitoring even during outages");
            AddText("");

            // Data Presentation
            AddText("Data Presentation", bold: true, color: System.Drawing.Color.DarkGoldenrod);
            AddText("• Real-time results grid with color-coded feedback:");
            AddText("   - Fast response (≤50 ms)", color: System.Drawing.Color.Green);
            AddText("   - Slow response (>150 ms)", color: System.Drawing.Color.Red);
            AddText("   - Backoff / pending", color: System.Drawing.Color.Gray);
            AddText("   - Inactive", color: System.Drawing.Color.Orange);
            AddText("   - Invalid", color: System.Drawing.Color.Red);
            AddText("• Analytics grid tracking long-term performance metrics");
            AddText("• Metrics include success/failure counts, failure rate, latency ranges, outage durations, and timestamps");
            AddText("");

            // Export & Reporting
            AddText("Export & Reporting", bold: true, color: System.Drawing.Color.DarkCyan);
            AddText("• One-click CSV export of all collected results");
            AddText("• Includes timestamps and per-host outcomes");
            AddText("• Automatically opens in Notepad for quick review");
            AddText("");

            // Technical Architecture
            AddText("Architecture Summary", bold: true, color: System.Drawing.Color.Purple);
            AddText("• UI Layer: DataGridViews, validated input field, responsive layout");
            AddText("• Processing Layer: Timer-driven async ping loop");
            AddText("• State Management: Dictionaries for analytics, backoff, active hosts, and in-flight requests");
            AddText("");

            // Strengths
            AddText("Strengths", bold: true, color: System.Drawing.Color.DarkBlue);
            AddText("• Fully asynchronous and non-blocking");
            AddText("• Scales efficiently to many hosts");
            AddText("• Robust failure and retry logic");
            AddText("• Clear visual indicators for fast interpretation");
            AddText("• Exportable data for external analysis and reporting");
            AddText("");

            // Disclaimer
            AddText("Important Disclaimer", bold: true, color: System.Drawing.Color.DarkRed);
            AddText("AdvancedPing is a diagnostic tool and should be used responsibly.");
            AddText("• Frequent or continuous pinging may generate noticeable network traffic.");
            AddText("• Some firewalls or security systems may interpret repeated ICMP requests as suspicious.");
            AddText("• Monitoring networks or devices without authorization may violate policies or legal requirements.");
            AddText("Always ensure you have permission to monitor any host and configure intervals responsibly.");
            AddText("");

            // ===============================
            // AUTO-SCROLL TO TOP WHEN OPENED
            // ===============================
            popup.Shown += (s, ev) =>
            {
                // Move caret to the start
                rtb.SelectionStart = 0;

                // Scroll the text view to the top
                rtb.ScrollToCaret();
            };

            // Appending leaves the caret at the end, so the Shown handler above moves it back to
            // the top before the user sees the text; ShowDialog blocks until the dialog closes.
            popup.ShowDialog(this);
            // A form shown with ShowDialog is not disposed when it closes, so it is disposed here
            // along with its RichTextBox.
            popup.Dispose();
        }

        /// <summary>
        /// Retry schedule for one host. FailCount is the failure streak that drives the delay, and
        /// NextRetry is the earliest time the tick may ping again; MinValue means at once.
        /// </summary>
        private class BackoffState
        {
            public int FailCount = 0;
            public DateTime NextRetry = System.DateTime.MinValue;
        }
    }
}
