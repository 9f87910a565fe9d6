/*
 * Shows one line per configured endpoint and redraws the list on a 500 ms timer, but pings only as
 * often as the configured interval allows. LoadConfig fills the endpoint list from the settings.
 * OnShown then forces the first round of pings and starts the timer. Each tick calls
 * UpdateList(false), which compares lastPing with pingInterval before rebuilding the list from
 * each endpoint's text.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ValleVan.Helper;

namespace ValleVan.ToolsHelper
{
    /// <summary>
    /// Lists the endpoints of the settings (PingEndpoint1..n, "Name=...;IP=...") with the state of
    /// their last ping; each endpoint is pinged again every PingInterval milliseconds.
    /// </summary>
    class frmPingTester : Form
    {
        readonly List<PingTesterEndpoint> endpoints = new List<PingTesterEndpoint>();
        readonly ListBox lstEndpoints;
        readonly Timer timer;
        int pingInterval = 5000;
        /// <summary>
        /// MinValue makes the first UpdateList(false) see an elapsed interval and ping at once.
        /// </summary>
        DateTime lastPing = DateTime.MinValue;

        public frmPingTester()
        {
            Text = "Ping Tester";
            ClientSize = new Size(720, 300);
            lstEndpoints = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false, Font = new Font(FontFamily.GenericMonospace, 9f) };
            Controls.Add(lstEndpoints);
            timer = new Timer { Interval = 500 };
            timer.Tick += (sender, e) => UpdateList(false);
        }

        public void LoadConfig()
        {
            endpoints.Clear();
            // Keys are read from PingEndpoint1 upward, and the first missing or empty key ends the
            // list, so with entries 1, 2 and 4 only two endpoints load.
            for (int i = 1; AppSettings.Get("PingEndpoint" + i, "").Length > 0; i++)
            {
                PingTesterEndpoint endpoint = new PingTesterEndpoint();
                endpoint.Load(AppSettings.Get("PingEndpoint" + i, ""));
                endpoints.Add(endpoint);
            }
            // int.Parse throws on a value that isn't a whole number; the default applies only when
            // the key is absent.
            pingInterval = int.Parse(AppSettings.Get("PingInterval", "5000"));
            UpdateList(false);
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            UpdateList(true);
            timer.Start();
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            timer.Stop();
            base.OnFormClosed(e);
        }

        void UpdateList(bool ping)
        {
            // Example: with pingInterval 5000 and ticks every 500 ms, a round of pings runs on
            // about every tenth tick; a forced call pings at once and restarts the wait.
            if (ping || (DateTime.Now - lastPing).TotalMilliseconds >= pingInterval)
            {
                lastPing = DateTime.Now;
                foreach (PingTesterEndpoint endpoint in endpoints) endpoint.Check();
            }
            lstEndpoints.BeginUpdate();
            lstEndpoints.Items.Clear();
            foreach (PingTesterEndpoint endpoint in endpoints) lstEndpoints.Items.Add(endpoint.ToString());
            lstEndpoints.EndUpdate();
        }
    }
}
