/*
 * Wraps a font object owned by another engine handle. The constructor reads the font handle from
 * the owner using the property id passed as the second argument, and each property then reads or
 * writes one attribute of that font handle. rpGraphAxisY builds three of these on its axis handle,
 * each with a different id.
 */
namespace CalvaVex.ReportPro3
{
    using System.Runtime.InteropServices;


    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class rpGraphFont
    {
        /// <summary>
        /// Engine handle of the font, fixed at construction. Nothing in this class releases it.
        /// </summary>
        public uint hFont;

        [Vulcan.Internal.ClipperCallingConvention(new string[] {
                "dwLLBusinessOwner",
                "lifontobject"})]
        public rpGraphFont(params Vulcan.__Usual[] args)
        {
            Vulcan.__Usual uOwner = default(Vulcan.__Usual), uFontObject = default(Vulcan.__Usual);
            if (((args != null)
                        && (args.Length > 0)))
            {
                uOwner = args[0];
                if ((args.Length > 1))
                    uFontObject = args[1];
            }
            // Both usuals are cast straight to uint, so callers pass the owner handle and the
            // property id as numbers, as rpGraphAxisY does.
            this.hFont = WelnoRix.Functions.oAccess(((uint)(uOwner)), ((uint)(uFontObject)), ((uint)(0)));
        }

        /// <summary>
        /// Any non-zero engine value reads as true, and the setter writes 1 or 0. Italic and
        /// Underline behave the same way.
        /// </summary>
        public virtual bool Bold
        {
            get
            {
                return (WelnoRix.Functions.oAccess(this.hFont, 33947678, 0) != 0);
            }
            set
            {
                WelnoRix.Functions.oAssign(this.hFont, 33947678, ((uint)(value ? 1 : 0)), 0);
            }
        }

        public virtual bool Italic
        {
            get
            {
                return (WelnoRix.Functions.oAccess(this.hFont, 33947668, 0) != 0);
            }
            set
            {
                WelnoRix.Functions.oAssign(this.hFont, 33947668, ((uint)(value ? 1 : 0)), 0);
            }
        }

        /// <summary>
        /// Converts between cColor and integer RGB in the same way as the axis colours.
        /// </summary>
        public virtual CalvaVex.Classmate.cColor Color
        {
            get
            {
                return WelnoRix.Functions.Rgb2Color(((int)(WelnoRix.Functions.oAccess(this.hFont, 33947698, 0))));
            }
            set
            {
                WelnoRix.Functions.oAssign(this.hFont, 33947698, ((uint)(WelnoRix.Functions.Color2Rgb(value))), 0);
            }
        }

        /// <summary>
        /// The setter frees its temporary buffer right after oAssign, so the engine must copy the
        /// name during that call. The getter copies the returned string into managed memory.
        /// </summary>
        public virtual string Name
        {
            get
            {
                unsafe
                {
                    Vulcan.__Psz cName;

                    cName = ((Vulcan.__Psz)(WelnoRix.Functions.oAccess(this.hFont, 33947658, 0)));
                    return VulcanRTFuncs.Functions.Psz2String(cName);
                }
            }
            set
            {
                unsafe
                {
                    Vulcan.__Psz cName;

                    cName = VulcanRTFuncs.Functions.StringAlloc(value);
                    WelnoRix.Functions.oAssign(this.hFont, 33947658, ((uint)(cName)), 0);
                    VulcanRTFuncs.Functions.MemFree((void*)(cName));
                }
            }
        }

        public virtual bool Underline
        {
            get
            {
                return (WelnoRix.Functions.oAccess(this.hFont, 33947688, 0) != 0);
            }
            set
            {
                WelnoRix.Functions.oAssign(this.hFont, 33947688, ((uint)(value ? 1 : 0)), 0);
            }
        }
    }
}
