/*
 * Supplies an abstract window base whose members are all overridable no-op defaults. The control
 * operations, UpdateWindow and Repaint return false, the geometry properties return null, the ids
 * and SendMessage return zero, Handle returns a null pointer, and setters discard their values. A
 * subclass must override a member for it to do anything.
 */
using System.Runtime.InteropServices;
using Vulcan.Internal;

namespace CalvaVex.Classmate
{
    /// <summary>
    /// The cBaseWindow class.
    /// </summary>
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public abstract class cBaseWindow 
    {
        /// <summary>
        /// Public and unchecked; nothing in this class reads or writes it.
        /// </summary>
        public int AlignMode;

        #region Public Methods

        public virtual bool AddControl(cBaseWindow oControl)
        {
            return false;
        }

        public virtual cDimension Size { get => null; set { } }

        public virtual cPoint StartOrigin => null;

        public virtual bool EditControl(cBaseWindow oControl)
        {
            return false;
        }

        public virtual bool DeleteControl(cBaseWindow oControl)
        {
            return false;
        }

        /// <summary>
        /// Leaves oOrigin and oSize as they were passed and returns false, so callers should test
        /// the result before using them.
        /// </summary>
        public virtual bool GetControl(cBaseWindow oControl, ref cPoint oOrigin, ref cDimension oSize)
        {
            return false;
        }

        public virtual cDimension StartSize => null;

        public virtual bool Editable { get => false; set { } }

        public virtual cPoint Origin { get => null; set { } }

        public virtual Vulcan.__Symbol HyperLabel { get => new Vulcan.__Symbol((string)null); set { } }

        public virtual bool UpdateWindow()
        {
            return false;
        }

        public virtual uint PopupID { get => 0u; set { } }

        public virtual uint TopicID { get => 0u; set { } }

        public virtual unsafe void* Handle(uint nHandle)
        {
            return null;
        }

        public virtual bool Repaint()
        {
            return false;
        }

        public virtual int SendMessage(uint nMsg, int wParam, int lParam)
        {
            return 0;
        }

        #endregion
    }
}
