// Stand-in for AForge.Video (not served on NuGet): the video sources that read a camera over HTTP.
// JPEGStream fetches one JPEG picture per request, every FrameInterval ms; MJPEGStream reads a
// multipart MJPEG stream and cuts the frames at the JPEG start/end markers. Each frame is handed to
// NewFrame as a Bitmap; failures go to VideoSourceError and the source tries again.
using System;
using System.Drawing;
using System.IO;
using System.Net;
using System.Threading;

namespace AForge.Video
{
    public delegate void NewFrameEventHandler(object sender, NewFrameEventArgs eventArgs);
    public delegate void VideoSourceErrorEventHandler(object sender, VideoSourceErrorEventArgs eventArgs);

    public class NewFrameEventArgs : EventArgs
    {
        public NewFrameEventArgs(Bitmap frame) { Frame = frame; }
        public Bitmap Frame { get; private set; }
    }

    public class VideoSourceErrorEventArgs : EventArgs
    {
        public VideoSourceErrorEventArgs(string description) { Description = description; }
        public string Description { get; private set; }
    }

    /// <summary>
    /// This interface declares only the two events, Start and Stop; AForge's IVideoSource also has
    /// Source, FramesReceived, BytesReceived, IsRunning, SignalToStop, WaitForStop and a
    /// PlayingFinished event, so code written against those members will not compile against this
    /// stub.
    /// </summary>
    public interface IVideoSource
    {
        event NewFrameEventHandler NewFrame;
        event VideoSourceErrorEventHandler VideoSourceError;
        void Start();
        void Stop();
    }

    public abstract class HttpVideoSource : IVideoSource
    {
        protected HttpVideoSource(string source) { Source = source; }

        public event NewFrameEventHandler NewFrame;
        public event VideoSourceErrorEventHandler VideoSourceError;

        public string Source { get; private set; }
        public string Login { get; set; }
        public string Password { get; set; }

        Thread thread;
        readonly ManualResetEvent stopEvent = new ManualResetEvent(false);
        volatile WebRequest request;

        public void Start()
        {
            if (thread != null) return;
            stopEvent.Reset();
            thread = new Thread(Work) { IsBackground = true, Name = GetType().Name };
            thread.Start();
        }

        public void Stop()
        {
            if (thread == null) return;
            stopEvent.Set();
            WebRequest r = request;
            if (r != null) r.Abort();
            thread.Join();
            thread = null;
        }

        protected bool Stopping(int waitMs) { return stopEvent.WaitOne(waitMs); }

        void Work()
        {
            while (!Stopping(0))
            {
                try
                {
                    request = WebRequest.Create(Source);
                    if (!string.IsNullOrEmpty(Login)) request.Credentials = new NetworkCredential(Login, Password);
                    using (WebResponse response = request.GetResponse())
                    using (Stream stream = response.GetResponseStream())
                        Read(stream);
                }
                catch (Exception e)
                {
                    if (Stopping(0)) break;
                    if (VideoSourceError != null) VideoSourceError(this, new VideoSourceErrorEventArgs(e.Message));
                    if (Stopping(250)) break;
                }
                finally { request = null; }
            }
        }

        // Reads what one response holds and hands on its frames.
        protected abstract void Read(Stream stream);

        protected void OnFrame(byte[] jpeg, int offset, int count)
        {
            using (MemoryStream ms = new MemoryStream(jpeg, offset, count))
            using (Bitmap frame = (Bitmap)Image.FromStream(ms))
                if (NewFrame != null) NewFrame(this, new NewFrameEventArgs(frame));
        }
    }

    public class JPEGStream : HttpVideoSource
    {
        public JPEGStream(string source) : base(source) { FrameInterval = 0; }

        public int FrameInterval { get; set; }

        protected override void Read(Stream stream)
        {
            MemoryStream ms = new MemoryStream();
            stream.CopyTo(ms);
            OnFrame(ms.GetBuffer(), 0, (int)ms.Length);
            Stopping(FrameInterval);
        }
    }

    public class MJPEGStream : HttpVideoSource
    {
        public MJPEGStream(string source) : base(source) { }

        protected override void Read(Stream stream)
        {
            byte[] buf = new byte[512 * 1024];
            int len = 0, start = -1, n;
            while (!Stopping(0) && (n = stream.Read(buf, len, buf.Length - len)) > 0)
            {
                int from = Math.Max(0, len - 1);
                len += n;
                for (int i = from; i + 1 < len; i++)
                {
                    if (buf[i] != 0xFF) continue;
                    if (start < 0) { if (buf[i + 1] == 0xD8) start = i; }
                    else if (buf[i + 1] == 0xD9)
                    {
                        OnFrame(buf, start, i + 2 - start);
                        Buffer.BlockCopy(buf, i + 2, buf, 0, len - (i + 2));
                        len -= i + 2; i = -1; start = -1;
                    }
                }
                // Keep only the frame begun (or a last byte that may start a marker).
                if (start < 0 && len > 1) { buf[0] = buf[len - 1]; len = 1; }
                else if (start > 0) { Buffer.BlockCopy(buf, start, buf, 0, len - start); len -= start; start = 0; }
                if (len == buf.Length) Array.Resize(ref buf, buf.Length * 2);
            }
        }
    }
}
