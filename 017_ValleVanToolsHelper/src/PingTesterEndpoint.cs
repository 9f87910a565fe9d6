/*
 * Tracks one ping target. Load reads a name and IP address from a config string. Check starts an
 * asynchronous ICMP ping, and ping_PingCompleted later stores the result in Online, Info,
 * LastException and LastCheck. The isInCheck flag, set by Check and cleared by the handler, keeps
 * a second ping from starting while one is pending. ToString formats the state as a fixed-width
 * line.
 */
using System;
using System.Linq;
using System.Text;
using ValleVan.Tools;

namespace ValleVan.ToolsHelper
{
    class PingTesterEndpoint
    {
        public string Name { get; protected set; }
        public string IpAddress { get; protected set; }
        public PingStatus Online { get; protected set; }

        public string Info { get; protected set; }
        public Exception LastException { get; protected set; }
        public DateTime LastCheck { get; protected set; }

        private bool isInCheck = false;

        public PingTesterEndpoint()
        {
        }

        /// <summary>
        /// Token(';', 0) and Token(';', 1) supply the name and address parts. Replace then removes
        /// "Name=" and "IP=" wherever they occur in the value, not only at its start.
        /// </summary>
        public void Load(string configString)
        {
            Name = configString.Token(';', 0);
            Name = Name.Replace("Name=", "");
            IpAddress = configString.Token(';', 1);
            IpAddress = IpAddress.Replace("IP=", "");
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();

            // Columns: name padded right to 20, address padded left to 15 inside brackets, status
            // padded to 12, then the time of the last check and any Info.
            sb.Append(Name.PadRight(20));
            sb.Append("[");
            sb.Append(IpAddress.PadLeft(15));
            sb.Append("]  ");
            sb.Append(Online.ToString().PadRight(12));
            sb.Append(LastCheck.ToString());
            sb.Append("   ");
            if(!string.IsNullOrEmpty(Info))
                sb.Append(Info);

            return sb.ToString();
        }

        /// <summary>
        /// Returns at once while a previous ping is pending. A new Ping is created on each call
        /// with a 5000 ms timeout. If SendAsync throws, the exception is swallowed and isInCheck
        /// stays false, so the next call tries again.
        /// </summary>
        public void Check()
        {
            if (isInCheck)
                return;

            LastException = null;
            try
            {
                System.Net.NetworkInformation.Ping ping = new System.Net.NetworkInformation.Ping();
                ping.PingCompleted += new System.Net.NetworkInformation.PingCompletedEventHandler(ping_PingCompleted);
                ping.SendAsync(IpAddress, 5000, this);
                isInCheck = true;
            }
            catch (Exception)
            {
            }
        }

        void ping_PingCompleted(object sender, System.Net.NetworkInformation.PingCompletedEventArgs e)
        {
            isInCheck = false;
            LastCheck = DateTime.Now;

            // Cancelled or failed pings count as Offline. Info becomes "Exception" only when an
            // error object exists. A completed reply is Online only with Success, and otherwise
            // Info holds the status name, such as TimedOut.
            if (e.Cancelled || e.Error != null)
            {
                Online = PingStatus.Offline;
                Info = "";
                if (e.Error != null)
                {
                    Info = "Exception";
                    LastException = e.Error;
                }
            }
            else
            {
                if (e.Reply.Status == System.Net.NetworkInformation.IPStatus.Success)
                {
                    Online = PingStatus.Online;
                    Info = "";
                }
                else
                {
                    Online = PingStatus.Offline;
                    Info = e.Reply.Status.ToString();
                }
            }
        }
    }
}
