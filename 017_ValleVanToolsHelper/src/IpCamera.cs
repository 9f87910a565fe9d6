/*
 * Pulls frames from an IP camera through an AForge video source and hands each one to another
 * process as JPEG bytes in a named shared-memory block, posting a message to a window per frame.
 * The public Run stores the settings, InitVideo builds a JPEGStream or MJPEGStream and attaches
 * the shared memory, and the protected Run starts the source and then blocks. It polls every 100
 * ms until Close is called, the destination window is no longer valid, or the other side writes
 * EXIT into the block's first four bytes. Those four bytes hold either the current frame length or
 * the EXIT marker, and frame data starts at offset 4.
 */
using System;
using System.Linq;
using System.Text;
using AForge.Video;

namespace ValleVan.ToolsHelper
{
    /// <summary>
    /// Video from IP camera - MJPEG stream or JPEG URL.
    /// </summary>
    public class IpCamera
    {
        public enum VideoTypeEnum { MJPEG, JPEG }

        /// <summary>
        /// The stop event starts unsignalled, so Run's wait simply times out until Close sets it.
        /// The window helper starts on a zero handle until SetDestWindow replaces it.
        /// </summary>
        public IpCamera() 
        {
            windowHelper = new Tools.WindowHelper(IntPtr.Zero);
            stopEvent = new System.Threading.ManualResetEventSlim(false);
            stopFlag = false;
        }

        public VideoTypeEnum VideoType { get; protected set; }

        public string Uri { get; protected set; }

        public string Login { get; protected set; }

        public string Password { get; protected set; }

        protected string SharedMemoryName { get; set; }

        public int RefreshTime { get; set; }

        /// <summary>
        /// Run polls IsValid as one of its exit conditions, and the frame handler posts to Handle.
        /// </summary>
        Tools.WindowHelper windowHelper;
        IVideoSource       video;
        /// <summary>
        /// Close sets stopFlag and stopEvent together: the event wakes the 100 ms wait early, and
        /// the flag is what ends the loop.
        /// </summary>
        bool               stopFlag;
        System.Threading.ManualResetEventSlim stopEvent;
        /// <summary>
        /// sharedMem stays null when no shared-memory name was given; the frame handler and
        /// IsExitWritten then do nothing.
        /// </summary>
        Tools.SharedMemory sharedMem;

        public void SetDestWindow(IntPtr destWnd, string sharedMemoryName)
        {
            windowHelper = new Tools.WindowHelper(destWnd);
            SharedMemoryName = sharedMemoryName;
        }

        public void Close()
        {
            // Run blocks its caller, so Close has to come from another thread. It only signals;
            // cleanup happens in CloseVideo on Run's thread.
            stopFlag = true;
            stopEvent.Set();
        }

        protected void CloseVideo()
        {
            // The source is stopped before the shared memory is released. The first four bytes are
            // zeroed so that a reader sees a zero length, not a stale length or EXIT, after this
            // side detaches.
            if (video != null)
            {
                video.Stop();
                video = null;
            }
            if (sharedMem != null)
            {
                byte[] bytes = new byte[4];
                bytes[0] = 0;
                sharedMem.WriteFromBuffer(0, bytes, 4, 1000);
                sharedMem.Close();
                sharedMem = null;
            }
            Tools.Debug.Write("ALVIMEX-ToolsHelper [IpCamera] CloseVideo");
        }

        public bool IsRunning
        {
            get
            { 
                return video != null;
            }
        }

        /// <summary>
        /// Run MJPEG capture/send cycle.
        /// </summary>
        /// <param name="uri">URL of MJPEG stream.</param>
        /// <param name="login">WWW login.</param>
        /// <param name="password">WWW password.</param>
        public void Run(VideoTypeEnum vt, string uri, string login, string password, int refresh)
        {
            // Blocks the calling thread until an exit condition is met. refresh is the JPEG
            // polling interval in milliseconds and is not used for MJPEG.
            VideoType   = vt;
            Uri         = uri;
            Login       = login;
            Password    = password;
            RefreshTime = refresh;
            Run();
        }

        protected void InitVideo()
        {
            try
            {
                // JPEG mode fetches a single image from the URL every RefreshTime ms; MJPEG reads
                // a continuous stream.
                if (VideoType == VideoTypeEnum.JPEG)
                {
                    AForge.Video.JPEGStream jstream = new AForge.Video.JPEGStream(Uri);
                    jstream.Login         = Login;
                    jstream.Password      = Password;
                    jstream.FrameInterval = RefreshTime;
                    video = jstream;
                }
                else
                {
                    AForge.Video.MJPEGStream mstream = new AForge.Video.MJPEGStream(Uri);
                    mstream.Login    = Login;
                    mstream.Password = Password;
                    video = mstream;
                }
                if (!String.IsNullOrEmpty(SharedMemoryName))
                {
                    sharedMem = new Tools.SharedMemory();
                    // The 16 MiB block must hold the 4-byte length header plus one encoded frame.
                    sharedMem.CreateOrAttach(SharedMemoryName, 16 * 1024 * 1024); // 16 mb
                }
            }
            catch (Exception e)
            {
                // Any failure leaves video null, which makes Run return at once without starting
                // anything.
                Tools.Debug.Write(e.ToString());
                video = null;
            }
        }

        protected void Run()
        {
            InitVideo();
            if (video == null) return;
            // Handlers are attached before Start so that no early frame or error is raised without
            // a subscriber.
            video.NewFrame += new NewFrameEventHandler(video_NewFrame);
            video.VideoSourceError += new VideoSourceErrorEventHandler(video_VideoSourceError);
            System.Threading.Thread.Sleep(500);
            bool startSuccess = false;
            // Start is retried for as long as it throws.
            while (!startSuccess)
            {
                try
                {
                    video.Start();
                    startSuccess = true;
                }
                catch (Exception)
                {
                }
            }
            while (true)
            {
                // Wait returns after 100 ms, or as soon as Close sets the event. The three checks
                // then run in order, so the window and the EXIT marker are examined about ten
                // times a second.
                stopEvent.Wait(100);
                if (stopFlag)
                {
                    break;
                }
                if (!windowHelper.IsValid)
                {
                    break;
                }
                if (IsExitWritten())
                {
                    break;
                }
            }
            if (video != null) CloseVideo();
        }

        /// <summary>
        /// Each frame is saved as JPEG. Its byte length goes to offset 0 and its bytes to offset 4,
        /// both under the sharedMem lock, so IsExitWritten in this process never sees a
        /// half-written header. For example, a 50,000-byte JPEG writes 50000 as UInt32 and fills
        /// offsets 4 to 50,003. The posted message carries no data, so the receiver reads the block
        /// itself.
        /// </summary>
        void video_NewFrame(object sender, NewFrameEventArgs eventArgs)
        {
            if (sharedMem == null) return;
            System.IO.MemoryStream ms = new System.IO.MemoryStream();
            eventArgs.Frame.Save(ms, System.Drawing.Imaging.ImageFormat.Jpeg);
            byte[] b = ms.ToArray();
            lock (sharedMem)
            {
                sharedMem.WriteUInt32(0, (uint)b.Length, 1000);
                sharedMem.WriteFromBuffer(4, b, b.Length, 1000);
            }
            if (windowHelper.Handle != IntPtr.Zero)
            {
                Tools.WindowHelper.PostMessage(windowHelper.Handle, 45383u, 0, 0);
            }
            ms.Close();
        }

        void video_VideoSourceError(object sender, VideoSourceErrorEventArgs eventArgs)
        {
            Tools.Debug.Write("ALVIMEX-ToolsHelper [IpCamera] error: " + eventArgs.Description);
        }
        
        /// <summary>
        /// Reads the 4-byte header as ASCII and compares it with EXIT, under the same lock the
        /// frame handler uses. On a match the header is zeroed so the marker is consumed once.
        /// </summary>
        private bool IsExitWritten()
        {
            bool result = false;
            if (sharedMem != null)
            {
                long  size = 4;
                lock (sharedMem)
                {
                    byte[] b = sharedMem.ReadAsBuffer(0, ref size, 1000);
                    if (Encoding.ASCII.GetString(b) == "EXIT")
                    {
                        // Löschen für nächste Aktion
                        byte[] bytes = new byte[4];
                        bytes[0] = 0;
                        sharedMem.WriteFromBuffer(0, bytes, 4, 1000);
                        result = true;
                        Tools.Debug.Write("ALVIMEX-ToolsHelper [IpCamera] exit msg received");
                    }
                }
            }
            return result;
        }
    }
}
