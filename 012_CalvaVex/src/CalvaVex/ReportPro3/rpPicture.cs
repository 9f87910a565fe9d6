/*
 * Models a report item that draws a picture inside the bordered rectangle it inherits, taking the
 * picture from a file, from bytes embedded in the saved report, or from an expression evaluated
 * against report data. All of these load into the single oImage object. Its pixel size drives
 * AutoSize and the aspect-ratio rule. When lRetainAspectRatio is set and the source is not an
 * expression, every geometry setter first updates the base box and then recomputes one dimension
 * from the picture's proportions. Expression pictures are instead reloaded and fitted inside the
 * box each time Print runs. Settings persist in two formats: a binary record (ExportCfg/ImportCfg)
 * and an XML node with base64 image data (ExportCfg2Xml/ImportCfgFromXml).
 */
using System;
using System.Runtime.InteropServices;
using System.Xml.Linq;
using Vulcan;
using CalvaVex.Classmate;
using QuanoTro.VoTools.PaintLib;
using static VulcanRTFuncs.Functions;
using static CalvaVex_Classmate_Function.Functions;
using static PririZa.Functions;
using static WelnoRix.Functions;

namespace CalvaVex.ReportPro3
{
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class rpPicture : rpRectangle
    {
        /// <summary>
        /// The one image holder for every load path: file, code block, embedded bytes. Its Width
        /// and Height feed the aspect-ratio helpers, AutoSize and the fitting done in Print.
        /// </summary>
        public cFabImage oImage;
        /// <summary>
        /// Holds a file path when lExpression is false, otherwise the expression text that
        /// InitExpressions compiles into bSourceExp. Both config formats store it verbatim.
        /// </summary>
        public string cSource;
        /// <summary>
        /// Compiled form of cSource. It stays NIL until InitExpressions or SetPictureStyle supplies
        /// one, and it is never written to either config format.
        /// </summary>
        public __Usual bSourceExp;
        /// <summary>
        /// When true, Print reloads the picture on every pass, the setters skip aspect-ratio
        /// correction and Paint draws no image.
        /// </summary>
        public bool lExpression;
        /// <summary>
        /// Only consulted when lExpression is true. True means the block returns a filename string;
        /// false means the block is handed to LoadFromCodeBlock.
        /// </summary>
        public bool lExpIsFile;
        public bool lRetainAspectRatio;
        /// <summary>
        /// SetPictureStyle forces this false for expression pictures. When true, the image bytes
        /// are written into the saved report.
        /// </summary>
        public bool lEmbedPicture;

        /// <summary>(oOwner, oOrigin, oSize): a picture box with no picture yet (GetPictureSource asks for one).</summary>
        [Vulcan.Internal.ClipperCallingConvention(new string[] { "oOwner", "oOrigin", "oSize" })]
        public rpPicture(params __Usual[] args) : base(args)
        {
            // Starts with an empty image so the size checks in _SetARHeight and _SetARWidth return
            // early instead of resizing the box.
            oImage = new cFabImage();
            cSource = "";
            bSourceExp = __Usual._NIL;
        }

        /// <summary>
        /// Lets an instance travel through Usual-typed arrays and arguments and be cast back.
        /// </summary>
        public static implicit operator __Usual(rpPicture o) { return __Usual.op_Implicit((object)o); }
        public static explicit operator rpPicture(__Usual u) { return (rpPicture)__Usual.ToObject(u); }

        /// <summary>
        /// Only the setter is overridden; reads use the base getter. Changing the width makes the
        /// height follow.
        /// </summary>
        public override int AbsWidth
        {
            set
            {
                base.AbsWidth = value;
                // Expression pictures keep the box as drawn; they are fitted in Print instead.
                if (lRetainAspectRatio && !lExpression)
                {
                    _SetARHeight();
                }
            }
        }

        /// <summary>
        /// Moving the bottom edge changes the height, so the width follows.
        /// </summary>
        public override int AbsBottom
        {
            set
            {
                base.AbsBottom = value;
                if (lRetainAspectRatio && !lExpression)
                {
                    _SetARWidth();
                }
            }
        }

        /// Set the right side
        public override int AbsRight
        {
            set
            {
                base.AbsRight = value;
                if (lRetainAspectRatio && !lExpression)
                {
                    _SetARHeight();
                }
            }
        }

        /// <summary>
        /// Scales the picture's height by AbsWidth divided by the picture's width. Example: a
        /// 200x100 picture in a box 1000 wide gives a ratio of 5.0 and a height of 500.
        /// </summary>
        public virtual void _SetARHeight()
        {
            int nWidth = 0;
            int nHeight;
            __VOFloat nAspect;
            // With no picture loaded (width below 1) the box is left alone, which also avoids
            // dividing by zero.
            if (oImage == null || (nWidth = oImage.Width) < 1)
            {
                // Can't adjust it if this hasn't been set
                return;
            }
            nAspect = (__VOFloat)AbsWidth / (__VOFloat)nWidth;
            nHeight = (int)Integer(Round((__Usual)((__VOFloat)oImage.Height * nAspect), 0));
            // Writes through the base setter so the override does not call _SetARWidth back and
            // loop.
            base.AbsHeight = nHeight;
        }

        public override int AbsHeight
        {
            set
            {
                base.AbsHeight = value;
                if (lRetainAspectRatio && !lExpression)
                {
                    _SetARWidth();
                }
            }
        }

        /// <summary>
        /// Mirror of _SetARHeight. Example: a 200x100 picture in a box 300 high gives a ratio of
        /// 3.0 and a width of 600.
        /// </summary>
        public virtual void _SetARWidth()
        {
            int nHeight = 0;
            int nWidth;
            __VOFloat nAspect;
            if (oImage == null || (nHeight = oImage.Height) < 1)
            {
                // Can't adjust it if this hasn't been set
                return;
            }
            nAspect = (__VOFloat)AbsHeight / (__VOFloat)nHeight;
            nWidth = (int)Round((__Usual)((__VOFloat)oImage.Width * nAspect), 0);
            // Base setter again, so the AbsWidth override cannot trigger _SetARHeight.
            base.AbsWidth = nWidth;
        }

        public override int ObjType
        {
            get { return 4; }
        }

        public override int AbsLeft
        {
            set
            {
                base.AbsLeft = value;
                if (lRetainAspectRatio && !lExpression)
                {
                    _SetARHeight();
                }
            }
        }

        /// Set the top
        public override int AbsTop
        {
            set
            {
                base.AbsTop = value;
                if (lRetainAspectRatio && !lExpression)
                {
                    _SetARWidth();
                }
            }
        }

        /// <summary>
        /// Returns the base list plus "label = value" lines. An expression source adds one line
        /// chosen by lExpIsFile, a file source adds the path and the embed flag, and the aspect
        /// flag is always appended.
        /// </summary>
        public override __Array Attributes
        {
            get
            {
                __Array aList = __Array.__ArrayNew(0);
                aList = base.Attributes;
                if (lExpression)
                {
                    if (lExpIsFile)
                    {
                        AAdd(aList, (__Usual)(rpLangString(4648) + " = " + cSource)); // Source Is File
                    }
                    else
                    {
                        AAdd(aList, (__Usual)(rpLangString(4505) + " = " + cSource)); // Source Is Expression
                    }
                }
                else
                {
                    AAdd(aList, (__Usual)(rpLangString(4647) + " = " + cSource)); // Picture File
                    AAdd(aList, (__Usual)(rpLangString(4590) + " = " + (lEmbedPicture ? rpLangString(4907) : rpLangString(4643)))); // Embed Picture Y/N
                }
                AAdd(aList, (__Usual)(rpLangString(5037) + " = " + (lRetainAspectRatio ? rpLangString(4907) : rpLangString(4643)))); // Retain Aspect Ratio Y/N
                return aList;
            }
        }

        /// <summary>
        /// NIL arguments keep the current values. All fields are assigned before the picture is
        /// loaded, because the load branches read the fields rather than the parameters. The
        /// picture is reloaded on every call.
        /// </summary>
        public virtual void SetPictureStyle(__Usual cSource, __Usual bSourceExp, __Usual lExpression, __Usual lExpIsFile, __Usual lRetainAspectRatio, __Usual lEmbedPicture)
        {
            // A NIL source keeps the current source and block as a pair. A new source passed with
            // a NIL block stores a NIL block.
            if (IsNil(cSource))
            {
                cSource = (__Usual)this.cSource;
                bSourceExp = this.bSourceExp;
            }
            Default(ref lExpression, (__Usual)this.lExpression);
            Default(ref lExpIsFile, (__Usual)this.lExpIsFile);
            Default(ref lRetainAspectRatio, (__Usual)this.lRetainAspectRatio);
            Default(ref lEmbedPicture, (__Usual)this.lEmbedPicture);
            // Set The Items
            this.cSource = (string)cSource;
            this.bSourceExp = bSourceExp;
            this.lExpression = (bool)lExpression;
            this.lExpIsFile = (bool)lExpIsFile;
            // Expression pictures never embed, whatever was requested.
            if (this.lExpression)
            {
                this.lEmbedPicture = false;
            }
            else
            {
                this.lEmbedPicture = (bool)lEmbedPicture;
            }
            this.lRetainAspectRatio = (bool)lRetainAspectRatio;
            // An empty source releases the loaded picture instead of trying to load one.
            if (this.cSource == "")
            {
                oImage.Destroy();
            }
            else
            {
                // Load The Picture
                if (this.lExpression)
                {
                    if (this.lExpIsFile)
                    {
                        // The block must return a string; any other result discards the picture.
                        __Usual retVal = ExecuteCodeBlock(this.bSourceExp);
                        if (IsString(retVal))
                        {
                            oImage.LoadFromFile((string)retVal);
                        }
                        else
                        {
                            oImage.Destroy();
                        }
                    }
                    else
                    {
                        oImage.LoadFromCodeBlock(this.bSourceExp);
                    }
                }
                else
                {
                    oImage.LoadFromFile(this.cSource);
                }
            }
            // After a new file picture loads, the width is recomputed from the current height so
            // the box takes the new proportions.
            if (this.lRetainAspectRatio && !this.lExpression)
            {
                _SetARWidth();
            }
        }

        /// <summary>
        /// Converts the picture's pixel size to 1440-per-inch units using the device DPI, then adds
        /// half of each border thickness on its side. Example: 300 px at 96 dpi gives 300*1440/96 =
        /// 4500.
        /// </summary>
        public override unsafe bool AutoSize(void* hDC, int nMaxWidth, cFont oAltFont)
        {
            uint nWidth, nHeight;
            nWidth = (uint)(oImage.Width * 1440 / nDevicePixelsPerInchX);
            nHeight = (uint)(oImage.Height * 1440 / nDevicePixelsPerInchY);
            // If no picture is loaded (size 0), the box is left unchanged.
            if (nWidth != 0 && nHeight != 0)
            {
                base.AbsHeight = (int)nHeight + TopThickness / 2 + BottomThickness / 2;
                base.AbsWidth = (int)nWidth + LeftThickness / 2 + RightThickness / 2;
                // Unlike the setters, this check ignores lExpression. The width is rederived from
                // the new height, borders included.
                if (lRetainAspectRatio)
                {
                    _SetARWidth();
                }
            }
            // Always false: a picture never reports overflow.
            return false; // Does not overflow
        }

        /// <summary>
        /// Whichever dimension changed more leads, and the other follows. Example: width 1000 to
        /// 1400 and height 500 to 520 means the width leads and the height is recomputed. On a tie
        /// the height leads.
        /// </summary>
        public override cBoundingBox BoundingBox
        {
            set
            {
                int nSaveWidth;
                int nSaveHeight;
                nSaveWidth = AbsWidth;
                nSaveHeight = AbsHeight;
                base.BoundingBox = value;
                if (lRetainAspectRatio && !lExpression)
                {
                    if (Abs((__Usual)(AbsWidth - nSaveWidth)) > Abs((__Usual)(AbsHeight - nSaveHeight)))
                    {
                        _SetARHeight();
                    }
                    else
                    {
                        _SetARWidth();
                    }
                }
            }
        }

        /// Clone method - make a copy of this object.<br />
        /// This method is overridden in rpPicture to make a copy of the oImage object.<br />
        public override object Clone()
        {
            rpPicture oClone;
            oClone = (rpPicture)base.Clone();
            if (oClone != null)
            {
                // Gives the copy its own image object instead of the instance held by the
                // original.
                oClone.oImage = oImage.Clone();
            }
            return oClone;
        }

        /// <summary>
        /// Same lead-dimension rule as BoundingBox, applied after the base moves the end point.
        /// </summary>
        public virtual cPoint EndPoint
        {
            set
            {
                int nSaveWidth;
                int nSaveHeight;
                nSaveWidth = AbsWidth;
                nSaveHeight = AbsHeight;
                base.EndPoint = value;
                if (lRetainAspectRatio && !lExpression)
                {
                    if (Abs((__Usual)(AbsWidth - nSaveWidth)) > Abs((__Usual)(AbsHeight - nSaveHeight)))
                    {
                        _SetARHeight();
                    }
                    else
                    {
                        _SetARWidth();
                    }
                }
            }
        }

        /// <include file="rp.xml" path="doc/cFabPrintObject.Destroy/*" />
        public override bool Destroy()
        {
            // Releases the picture before the base teardown.
            oImage.Destroy();
            return base.Destroy();
        }

        public override unsafe XElement ExportCfg2Xml()
        {
            XElement oNode;
            XAttribute oAttr;
            string cOut = "";
            // Builds the base node under the "rpPicture" tag, then renames it to Picture.
            oNode = base.ExportCfg2Xml("rpPicture");
            oNode.Name = "Picture";

            // Create Picture Node
            oAttr = new XAttribute("Source", cSource);
            oNode.Add(oAttr);
            // Flags are written only when true. ImportCfgFromXml treats an absent attribute as
            // false, so the two stay in step.
            if (lEmbedPicture == true)
            {
                oAttr = new XAttribute("EmbedPicture", "true");
                oNode.Add(oAttr);
            }
            if (lExpression == true)
            {
                oAttr = new XAttribute("Expression", "true");
                oNode.Add(oAttr);
            }
            if (lExpIsFile == true)
            {
                oAttr = new XAttribute("ExpIsFile", "true");
                oNode.Add(oAttr);
            }
            if (lRetainAspectRatio == true)
            {
                oAttr = new XAttribute("RetainAspectRatio", "true");
                oNode.Add(oAttr);
            }
            // Writes the image to a temporary file, reads the bytes back, stores them as base64 in
            // a File-B64 child element, then deletes the file.
            if (lEmbedPicture)
            {
                cOut = cmGetTempFileName("", "");
                // Write the image to a file
                void* binToFile = FCreate(cOut, 0);
                oImage.Write2OpenFile(binToFile);
                FClose(binToFile);
                // Open file as System.IO
                System.IO.FileStream fs = new System.IO.FileStream(cOut, System.IO.FileMode.Open);
                byte[] allBytes = new byte[(int)fs.Length];
                // If the read returns nothing, no File-B64 element is added, and ImportCfgFromXml
                // then leaves the picture unloaded.
                if (fs.Read(allBytes, 0, allBytes.Length) > 0)
                {
                    // Convert binary to base64
                    oNode.Add(new XElement("File-B64", Convert.ToBase64String(allBytes)));
                }
                fs.Close();
                // remove file
                cmDeleteFile(cOut);
            }
            return oNode;
        }

        /// <summary>
        /// A reprint draws nothing and returns 0. Expression pictures are reloaded for the current
        /// record. With aspect retention on, the picture is fitted inside the client area, and the
        /// right or bottom border edge is moved in temporarily so the base border hugs the scaled
        /// picture. The edges are restored afterwards.
        /// </summary>
        public override unsafe int Print(rpPrinter oDC, int nXOffset, int nYOffset, int nMaxPos, bool lRePrint, string cReserved)
        {
            int nDCTop, nDCLeft, nSectWidth, nSectHeight;
            int nSaveBRight = 0, nSaveBBottom = 0;
            if (lRePrint)
            {
                return 0;
            }
            nDCTop = nPrintClientLeft + nXOffset;
            nDCLeft = nPrintClientTop + nYOffset;
            // Client-area size, used as the drawing size unless the fitting below shrinks one
            // side.
            nSectWidth = nPrintClientRight - nPrintClientLeft;
            nSectHeight = nPrintClientBottom - nPrintClientTop;
            if (lExpression)
            {
                if (lExpIsFile)
                {
                    __Usual retVal = ExecuteCodeBlock(bSourceExp);
                    if (IsString(retVal))
                    {
                        oImage.LoadFromFile((string)retVal);
                    }
                    else
                    {
                        oImage.Destroy();
                    }
                }
                else
                {
                    oImage.LoadFromCodeBlock(bSourceExp);
                }
                if (lRetainAspectRatio)
                {
                    nSaveBRight = nPrintBdrRight;
                    nSaveBBottom = nPrintBdrBottom;
                    int nSaveHeight = oImage.Height, nSaveWidth = oImage.Width;
                    __VOFloat nRatio;
                    if (nSaveHeight > 0 && nSaveWidth > 0)
                    {
                        // Uses the smaller scale so the picture fits both ways. Example: a
                        // 1000x500 area and a 400x100 picture give 5.0 for height and 2.5 for
                        // width. The width scale wins, the height becomes 250 and the bottom
                        // border moves up by 250.
                        if ((double)nSectHeight / nSaveHeight < (double)nSectWidth / nSaveWidth)
                        {
                            nRatio = (__VOFloat)nSectHeight / (__VOFloat)nSaveHeight;
                            nSectWidth = (int)Round((__Usual)((__VOFloat)nSaveWidth * nRatio), 0);
                            // Shifts the right border by the amount the width shrank, keeping its
                            // gap to the client area.
                            nPrintBdrRight = nPrintClientLeft + nSectWidth + nPrintBdrRight - nPrintClientRight;
                        }
                        else
                        {
                            nRatio = (__VOFloat)nSectWidth / (__VOFloat)nSaveWidth;
                            nSectHeight = (int)Round((__Usual)((__VOFloat)nSaveHeight * nRatio), 0);
                            nPrintBdrBottom = nPrintClientTop + nSectHeight + nPrintBdrBottom - nPrintClientBottom;
                        }
                    }
                }
            }
            // The border is drawn first, using any adjusted edges, and the picture is drawn over
            // it.
            base.Print(oDC, nXOffset, nYOffset, nMaxPos, lRePrint, "");
            oImage.Draw(((cHDC)oDC).hDC, nDCTop, nDCLeft, nSectWidth, nSectHeight, 0, 0, true, false);
            // Restores the edges saved before fitting, so the adjustment lasts for this pass only.
            if (lExpression && lRetainAspectRatio)
            {
                nPrintBdrRight = nSaveBRight;
                nPrintBdrBottom = nSaveBBottom;
            }
            // Returns the bottom border position, already restored.
            return nPrintBdrBottom;
        }

        /// <summary>Reads back what ExportCfg writes: the rectangle's record, then "04", the length (5), the source
        /// and the flags, and an embedded picture (a BMP file's bytes) after them.</summary>
        public override unsafe bool ImportCfg(rpFileIO oFileIO, rpSection oSection, __VOFloat nXScale, __VOFloat nYScale, string cDfltPath, string cRptPath, string cDataDict, int nLoadState)
        {
            // Fails if the base record fails to load or the next two characters are not the "04"
            // tag written by ExportCfg.
            if (!base.ImportCfg(oFileIO, oSection, nXScale, nYScale, cDfltPath, cRptPath, cDataDict, 4124) || oFileIO.Read(2) != "04")
            {
                return false;
            }
            string[] a = oFileIO.Read((int)Val(oFileIO.Read(5))).Split('\u0001');
            cSource = a[0];
            lEmbedPicture = a.Length > 1 && a[1] == "Y";
            lExpression = a.Length > 2 && a[2] == "Y";
            lExpIsFile = a.Length > 3 && a[3] == "Y";
            lRetainAspectRatio = a.Length > 4 && a[4] == "Y";
            if (lEmbedPicture)
            {
                // A BMP file header is 14 bytes, with the total file size at offset 2. The header
                // is read first to learn how many more bytes belong to the picture.
                byte[] aHead = new byte[14];
                fixed (byte* p = aHead)
                {
                    FRead3(oFileIO.FileHandle, p, 14u);
                }
                // Max keeps the buffer at least header-sized so the remaining count cannot go
                // negative. Example: a stored size of 1078 reads 1064 more bytes.
                byte[] aFile = new byte[Math.Max(14, BitConverter.ToInt32(aHead, 2))];
                System.Array.Copy(aHead, aFile, 14);
                fixed (byte* p = aFile)
                {
                    FRead3(oFileIO.FileHandle, p + 14, (uint)(aFile.Length - 14));
                }
                // The bytes go through a temporary file because loading is file-based. The file is
                // deleted after loading.
                string cTemp = System.IO.Path.GetTempFileName();
                System.IO.File.WriteAllBytes(cTemp, aFile);
                oImage.LoadFromFile(cTemp);
                System.IO.File.Delete(cTemp);
            }
            else if (!lExpression && !Empty(cSource))
            {
                // A non-embedded file picture loads from the stored path as is; unlike the XML
                // import, no other folder is searched.
                oImage.LoadFromFile(cSource);
            }
            return true;
        }

        public override unsafe bool ExportCfg(rpFileIO oFileIO)
        {
            string cOut = "";
            base.ExportCfg(oFileIO);
            cOut = cSource + "\u0001";
            cOut = cOut + (lEmbedPicture ? "Y" : "N") + "\u0001";
            cOut = cOut + (lExpression ? "Y" : "N") + "\u0001";
            cOut = cOut + (lExpIsFile ? "Y" : "N") + "\u0001";
            cOut = cOut + (lRetainAspectRatio ? "Y" : "N") + "\u0001";
            oFileIO.Write("04");
            oFileIO.Write(Str(new __Usual[] { (__Usual)(uint)cOut.Length, (__Usual)5, (__Usual)0 }));
            oFileIO.Write(cOut);
            if (lEmbedPicture)
            {
                // The raw image bytes follow the string directly; ImportCfg reads them back by
                // their BMP header.
                oImage.Write2OpenFile(oFileIO.FileHandle);
            }
            return true;
        }

        /// <summary>
        /// Opens the picture style dialog. If InitParams returns true, its values are applied
        /// through SetPictureStyle and true is returned; otherwise nothing changes.
        /// </summary>
        public virtual bool GetPictureSource(cWindow oParent, rpBaseSection oSection)
        {
            rpDOPictureStyleDlg oPictureStyle;
            bool lResult;
            // Bring up the picture style dlg
            oPictureStyle = new rpDOPictureStyleDlg(new __Usual[] { __Usual.op_Implicit((object)oParent) });
            if (oPictureStyle.InitParams(this, oSection, false))
            {
                SetPictureStyle(oPictureStyle.Source,
                                oPictureStyle.SourceExp,
                                oPictureStyle.Expression,
                                oPictureStyle.ExpIsFile,
                                oPictureStyle.RetainAspectRatio,
                                oPictureStyle.EmbedPicture);
                lResult = true;
            }
            else
            {
                lResult = false;
            }
            return lResult;
        }

        /// <summary>
        /// Compiles cSource against the section's field and variable lists and loads the picture
        /// once, so it exists before the first Print. An invalid expression shows an error dialog,
        /// but the method still returns true.
        /// </summary>
        public override bool InitExpressions(rpSection oSection, __Array aFlds, uint nFlds, __Array aVars, uint nVars, int nState)
        {
            Vulcan.Error oErr;
            base.InitExpressions(oSection, aFlds, nFlds, aVars, nVars, 4137);
            if (lExpression && !Empty((__Usual)cSource))
            {
                // The assignment stores NIL in bSourceExp when compilation fails.
                if ((bSourceExp = oSection.ExpBlk(aFlds, nFlds, aVars, nVars, cSource)) == __Usual._NIL)
                {
                    oErr = new Vulcan.Error();
                    oErr.Description = rpLangString(4027) + cSource;    // Invalid Code Block-
                    ShowErrorDlg(oErr, true);
                }
                else
                {
                    if (lExpIsFile)
                    {
                        // Evaluate the expression to get the filename
                        __Usual retVal = ExecuteCodeBlock(bSourceExp);
                        if (IsString(retVal))
                        {
                            oImage.LoadFromFile((string)retVal);
                        }
                        else
                        {
                            oImage.Destroy();
                        }
                    }
                    else
                    {
                        // Evaluate the expression to get a bitmap
                        oImage.LoadFromCodeBlock(bSourceExp);
                    }
                    if (lRetainAspectRatio && !lExpression)
                    {
                        _SetARWidth();
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Each entry holds a localized label, a command symbol, a second localized string and a
        /// flag. The flag is true for border, shadow and print-when when that setting is in effect;
        /// it is always false for picture specifics and auto-size.
        /// </summary>
        public override __Array MenuOptions
        {
            get
            {
                __Array aActions;
                aActions = __Array.__ArrayNew(0);
                AAdd(aActions, (__Usual)new __Array(new __Usual[] { (__Usual)rpLangString(4607), (__Usual)new __Symbol("MENU_SETPICTURESPEC"), (__Usual)rpLangString(4610), (__Usual)false })); // Set Picture Specifics
                AAdd(aActions, (__Usual)new __Array(new __Usual[] { (__Usual)rpLangString(4579), (__Usual)new __Symbol("MENU_SETBORDER"), (__Usual)rpLangString(4580), (__Usual)(LeftThickness > 0 ||
                                     RightThickness > 0 ||
                                     TopThickness > 0 ||
                                     BottomThickness > 0) })); // Set Border
                AAdd(aActions, (__Usual)new __Array(new __Usual[] { (__Usual)rpLangString(4616), (__Usual)new __Symbol("MENU_SETSHADOW"), (__Usual)rpLangString(4617), (__Usual)(ShadowBackStyle != -2) })); // Set Shadow
                AAdd(aActions, (__Usual)new __Array(new __Usual[] { (__Usual)rpLangString(4573), (__Usual)new __Symbol("MENU_AUTOSIZE"), (__Usual)rpLangString(4574), (__Usual)false })); // Auto-size
                AAdd(aActions, (__Usual)new __Array(new __Usual[] { (__Usual)rpLangString(4751), (__Usual)new __Symbol("MENU_SETPRINTWHEN"),
                           (__Usual)rpLangString(4752), (__Usual)(!Empty((__Usual)PrintWhenExp)) })); // Set Print When
                return aActions;
            }
        }

        /// <summary>
        /// Design-time drawing. Only file and embedded pictures are drawn into the object's paint
        /// area, and lRetainAspectRatio is passed to Draw. PaintSelected runs last, so selection
        /// marks sit over the picture.
        /// </summary>
        public override unsafe bool Paint(cHDC oDC, int nYOffset, bool lFocused, bool lProof, bool lFakeBorder, string cReserved)
        {
            int nLeft = 0, nTop = 0, nRight = 0, nBottom = 0;
            base.Paint(oDC, nYOffset, lFocused, lProof, lFakeBorder, cReserved);
            if (!lExpression)
            {
                CalcObjectPaintArea(this, oDC, nYOffset,
                                    ref nLeft, ref nTop, ref nRight, ref nBottom);
                oImage.Draw(oDC.hDC, nLeft, nTop, (nRight - nLeft), (nBottom - nTop), 0, 0, true, lRetainAspectRatio);
            }
            PaintSelected(oDC, nYOffset, lFocused);
            return true;
        }

        public override void TagUsedFields(__Array aFlds, uint nFlds)
        {
            // Only an expression source can name fields, so only it is scanned.
            if (lExpression)
            {
                PririZa.Functions.TagUsedFields(aFlds, nFlds, cSource);
            }
            // Do the base call asap, since this will clear out the existing tags
            base.TagUsedFields(aFlds, nFlds);
        }

        /// <summary>
        /// A border change alters the client area, so the width is recomputed from the current
        /// height.
        /// </summary>
        public override void SetBorder(__Usual nLT, __Usual nLS, __Usual oLC, __Usual nTT, __Usual nTS, __Usual oTC, __Usual nRT, __Usual nRS, __Usual oRC, __Usual nBT, __Usual nBS, __Usual oBC, __Usual lRound, __Usual nEW, __Usual nEH)
        {
            base.SetBorder(nLT, nLS, oLC, nTT, nTS, oTC, nRT, nRS, oRC, nBT, nBS, oBC, lRound, nEW, nEH);
            if (lRetainAspectRatio && !lExpression)
            {
                _SetARWidth();
            }
        }

        /// <summary>
        /// NIL arguments keep the current values. The position moves by the difference from the
        /// current corner, for example left 100 to 150 gives Offset(50, 0). Width and height go
        /// through the base setters so only one aspect correction runs, led by the larger change.
        /// </summary>
        public override void SetPosition(__Usual nLeft, __Usual nTop, __Usual nWidth, __Usual nHeight)
        {
            int nSaveWidth;
            int nSaveHeight;
            nSaveWidth = AbsWidth;
            nSaveHeight = AbsHeight;
            Default(ref nLeft, (__Usual)AbsLeft);
            Default(ref nTop, (__Usual)AbsTop);
            Default(ref nWidth, (__Usual)AbsWidth);
            Default(ref nHeight, (__Usual)AbsHeight);
            base.Offset((int)(nLeft - (__Usual)AbsLeft), (int)(nTop - (__Usual)AbsTop));
            base.AbsWidth = (int)nWidth;
            base.AbsHeight = (int)nHeight;
            if (lRetainAspectRatio && !lExpression)
            {
                if (Abs((__Usual)(AbsWidth - nSaveWidth)) > Abs((__Usual)(AbsHeight - nSaveHeight)))
                {
                    _SetARHeight();
                }
                else
                {
                    _SetARWidth();
                }
            }
        }

        /// <summary>
        /// Same lead-dimension rule as BoundingBox, applied after the base resizes.
        /// </summary>
        public override cDimension Size
        {
            set
            {
                int nSaveWidth;
                int nSaveHeight;
                nSaveWidth = AbsWidth;
                nSaveHeight = AbsHeight;
                base.Size = value;
                if (lRetainAspectRatio && !lExpression)
                {
                    if (Abs((__Usual)(AbsWidth - nSaveWidth)) > Abs((__Usual)(AbsHeight - nSaveHeight)))
                    {
                        _SetARHeight();
                    }
                    else
                    {
                        _SetARWidth();
                    }
                }
            }
        }

        public override bool ImportCfgFromXml(XElement oXml,
                                              rpSection oSection,
                                              __VOFloat nXScale,
                                              __VOFloat nYScale,
                                              string cDfltPath,
                                              string cRptPath,
                                              string cDataDict,
                                              int nLoadState)
        {
            string cOut = "";
            string cBase64 = "";
            // The base node is read first; the picture attributes come from the same element.
            base.ImportCfgFromXml(oXml, oSection, nXScale, nYScale, cDfltPath, cRptPath, cDataDict, 4123);
            // Picture Attributes
            cSource = oXml.Attribute("Source").Value;
            // Missing flag attributes read as false, matching ExportCfg2Xml, which omits false
            // flags.
            lEmbedPicture = (oXml.Attribute("EmbedPicture") != null ? oXml.Attribute("EmbedPicture").Value : "false") == "true";
            lExpression = (oXml.Attribute("Expression") != null ? oXml.Attribute("Expression").Value : "false") == "true";
            lExpIsFile = (oXml.Attribute("ExpIsFile") != null ? oXml.Attribute("ExpIsFile").Value : "false") == "true";
            lRetainAspectRatio = (oXml.Attribute("RetainAspectRatio") != null ? oXml.Attribute("RetainAspectRatio").Value : "false") == "true";
            if (lEmbedPicture)
            {
                // Fetch and de-code the picture
                if (oXml.Element("File-B64") != null)
                {
                    cBase64 = oXml.Element("File-B64").Value;
                    byte[] encodedBytes;
                    encodedBytes = Convert.FromBase64String(cBase64);
                    cOut = cmGetTempFileName("", "");
                    // Write the byte array to a file
                    System.IO.FileStream fs;
                    fs = new System.IO.FileStream(cOut, System.IO.FileMode.OpenOrCreate);
                    fs.Write(encodedBytes, 0, encodedBytes.Length);
                    fs.Close();
                    // load the image into the object
                    oImage.LoadFromFile(cOut);
                    // remove tmp location
                    cmDeleteFile(cOut);
                }
            }
            else
            {
                // A file picture is looked up by bare filename in the default path, then the
                // report path, and otherwise keeps its stored path. The paths are concatenated
                // directly, so they need a trailing separator. Example: "C:\old\logo.bmp" becomes
                // "D:\pics\logo.bmp" when that file exists and cDfltPath is "D:\pics\".
                if (!lExpression)
                {
                    // Get the picture filename locally without any paths
                    cOut = cmParseName(cSource);
                    // Search the DEFAULT path for a picture with the filename
                    if (!Empty((__Usual)cDfltPath) && File(cDfltPath + cOut))
                    {
                        cSource = cDfltPath + cOut;
                    }
                    else
                    {
                        // Search the RPT path for a picture with the same filename
                        if (File(cRptPath + cOut))
                        {
                            cSource = cRptPath + cOut;
                        }
                    }
                    oImage.LoadFromFile(cSource);
                }
            }
            // The width is recomputed from the loaded height so the box matches the picture.
            if (lRetainAspectRatio && !lExpression)
            {
                _SetARWidth();
            }
            return true;
        }
    }
}
