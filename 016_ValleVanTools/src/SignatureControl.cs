/*
 * Hosts a _SignatureControl inside a native window given by handle, in the same way
 * DateTimeControl does. The host can save the captured signature as a JPEG file, check whether any
 * points were drawn, clear it, or enable and disable it. Initialize must be called before the
 * other methods.
 */
using System;
using System.Runtime.InteropServices;

namespace ValleVan.Tools
{
    public class SignatureControl
    {
        [DllImport("user32.dll", SetLastError = true)]
        static extern IntPtr SetParent(IntPtr hWndChild, IntPtr hWndNewParent);

        _SignatureControl control;

        public SignatureControl()
        {

        }

        public int Initialize(int hWnd, int posX, int posY, int width, int height, string name)
        {
            control = new _SignatureControl();

            control.Location = new System.Drawing.Point(posX, posY);
            control.Size = new System.Drawing.Size(width, height);
            control.MinimumSize = new System.Drawing.Size(width, height);
            control.Name = name;
            // CreateControl makes the handle exist before it is reparented under hWnd, and the
            // returned int is that handle.
            control.CreateControl();
            SetParent(control.Handle, (IntPtr)hWnd);
            return control.Handle.ToInt32();
        }

        public bool SaveToFile(string filename)
        {
            bool ret = false;
            try
            {
                // The bitmap is disposed after saving. The format is always JPEG, whatever
                // extension filename has. Failures are logged and give false.
                using (System.Drawing.Bitmap signBmp = control.GetSignature())
                {
                    signBmp.Save(filename, System.Drawing.Imaging.ImageFormat.Jpeg);
                }
                ret = true;
            }
            catch (Exception ex) { Debug.Write("SignatureControl.SaveToFile [" + filename + "] exception\r\n" + ex.ToString()); }
            return ret;
        }

        public bool IsValidSignature()
        {
            // Any drawn point counts as valid, so an empty pad returns false.
            return (control.PointCount > 0);
        }

        public void Clear()
        {
            control.Clear();
        }

        public void SetEnabled(bool enable)
        {
            control.Enabled = enable;
        }
    }
}
