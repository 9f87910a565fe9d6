using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

// Local servers on 127.0.0.1 that the tests start themselves.
static class Servers
{
    /// <summary>
    /// Binding port 0 lets the system choose a port, which is read and then released, so it is free
    /// only as of this check.
    /// </summary>
    public static int FreePort()
    {
        var l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port;
    }

    static TcpListener Listen(Action<TcpClient> serve)
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        new Thread(() =>
        {
            // Each accepted client is served on its own background thread and disposed afterwards.
            // An exception ends only that client, while the outer catch ends the accept loop, for
            // example once the listener is stopped.
            try { while (true) { var c = listener.AcceptTcpClient(); new Thread(() => { try { using (c) serve(c); } catch (Exception) { } }) { IsBackground = true }.Start(); } }
            catch (Exception) { }
        }) { IsBackground = true }.Start();
        return listener;
    }

    public static int Port(this TcpListener l) => ((IPEndPoint)l.LocalEndpoint).Port;

    // SMTP sink: accepts every mail and adds its DATA to mails.
    public static TcpListener Smtp(List<string> mails)
    {
        return Listen(c =>
        {
            var r = new StreamReader(c.GetStream(), Encoding.ASCII);
            var w = new StreamWriter(c.GetStream(), Encoding.ASCII) { AutoFlush = true, NewLine = "\r\n" };
            w.WriteLine("220 sink");
            string line;
            // Any command other than DATA or QUIT gets 250. After DATA, lines up to a lone '.' are
            // kept as they came and answered with 250, and QUIT answers 221 and closes.
            while ((line = r.ReadLine()) != null)
            {
                string cmd = line.ToUpperInvariant();
                if (cmd.StartsWith("DATA"))
                {
                    w.WriteLine("354 go");
                    var data = new StringBuilder();
                    while ((line = r.ReadLine()) != null && line != ".") data.AppendLine(line);
                    // Several connections may run at once on their own threads, so adding to the
                    // list is done under a lock.
                    lock (mails) mails.Add(data.ToString());
                    w.WriteLine("250 queued");
                }
                else if (cmd.StartsWith("QUIT")) { w.WriteLine("221 bye"); break; }
                else w.WriteLine("250 ok");
            }
        });
    }

    // Camera: /jpg answers one JPEG picture, /mjpg a multipart stream of it every 300 ms.
    public static TcpListener Camera(byte[] jpeg)
    {
        return Listen(c =>
        {
            var s = c.GetStream();
            var r = new StreamReader(s, Encoding.ASCII);
            string request = r.ReadLine(), line;
            // The request line is kept and the headers are skipped up to the empty line; only the
            // path is looked at.
            while (!string.IsNullOrEmpty(line = r.ReadLine())) { }
            void Write(string text) { var b = Encoding.ASCII.GetBytes(text); s.Write(b, 0, b.Length); }
            if (request.Contains("/mjpg"))
            {
                Write("HTTP/1.0 200 OK\r\nContent-Type: multipart/x-mixed-replace; boundary=frame\r\n\r\n");
                // The stream runs until a write fails after the client has gone, and Listen
                // swallows that exception.
                while (true)
                {
                    Write("--frame\r\nContent-Type: image/jpeg\r\nContent-Length: " + jpeg.Length + "\r\n\r\n");
                    s.Write(jpeg, 0, jpeg.Length);
                    Write("\r\n");
                    Thread.Sleep(300);
                }
            }
            Write("HTTP/1.0 200 OK\r\nContent-Type: image/jpeg\r\nContent-Length: " + jpeg.Length + "\r\n\r\n");
            s.Write(jpeg, 0, jpeg.Length);
        });
    }

    // Debian's pyftpdlib on 127.0.0.1, user "u" / password "p", sharing dir.
    public static Process Ftp(string dir, int port)
    {
        var p = Process.Start(new ProcessStartInfo("/usr/bin/python3", $"-m pyftpdlib -i 127.0.0.1 -p {port} -w -d \"{dir}\" -u u -P p")
        { UseShellExecute = false, RedirectStandardError = true, RedirectStandardOutput = true });
        // Reading both redirected streams keeps their pipes from filling up and blocking the
        // server.
        p.BeginErrorReadLine();
        p.BeginOutputReadLine();
        // Waits up to 50 times 100 ms for the port to accept a connection, and returns the process
        // even if it never does.
        for (int i = 0; i < 50; i++)
        {
            try { using (new TcpClient("127.0.0.1", port)) return p; }
            catch (SocketException) { Thread.Sleep(100); }
        }
        return p;
    }
}
