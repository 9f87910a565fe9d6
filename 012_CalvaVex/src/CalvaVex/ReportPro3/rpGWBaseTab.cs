/*
 * A shared base for the graph wizard's pages. Each page reaches its owning GraphWizardDialog
 * through its parent, and through it the sample graph, the sections, the designer and the report.
 * TabSelected and TabExiting are empty hooks that pages can override, and RepaintSample redraws
 * only the sample's area.
 */
using Vulcan;
using CalvaVex.Classmate;

namespace CalvaVex.ReportPro3
{
    public class rpGWBaseTab : rpBaseSectionCFGDlg
    {
        // members
        protected GraphWizardDialog oGW;
        protected bool lStable;
        protected bool lChanged;

        /// <summary>(oGraphWizard): a page of the graph wizard's tab control (a modeless child dialog of
        /// the wizard); the sample graph is drawn on the page's left, at 10,10-210,210.</summary>
        public rpGWBaseTab(params __Usual[] args) : base(new __Usual[] { args != null && args.Length > 0 ? args[0] : __Usual._NIL, (__Usual)"rpGWBaseTab", (__Usual)false })
        {
            // The as-cast leaves oGW null if the parent is not a GraphWizardDialog; all accessors
            // below read through oGW, so they need such a parent.
            oGW = this.oParent as GraphWizardDialog;
        }

        public virtual rpGraph SampleGraph
        {
            get { return oGW.oSample; }
        }

        public virtual void TabExiting()
        {
        }

        /// <summary>
        /// Returns the wizard's defined section, and falls back to the current section only when no
        /// section has been defined.
        /// </summary>
        public virtual rpBaseSection ActiveSection
        {
            get
            {
                if (oGW.oDefinedSection == null)
                {
                    return oGW.oCurrentSection;
                }
                else
                {
                    return oGW.oDefinedSection;
                }
            }
        }

        public virtual GraphWizardDialog GraphWizard
        {
            get { return oGW; }
        }

        public virtual rpDesigner DesignWindow
        {
            get
            {
                return oGW.oDesigner;
            }
        }

        public virtual __Array Names
        {
            get
            {
                rpDesigner oDesigner = DesignWindow;

                return oDesigner.Names;
            }
        }

        /// <summary>
        /// Invalidates only the 200x200 box that holds the sample, then calls UpdateWindow so the
        /// paint happens at once rather than on a later paint cycle.
        /// </summary>
        public virtual void RepaintSample()
        {
            cBoundingBox box = new cBoundingBox(new __Usual[0]);

            box.Left = 10;
            box.Top = 10;
            box.Right = 210;
            box.Bottom = 210;

            this.RepaintBoundingBox(box);
            this.UpdateWindow();
        }

        public virtual rpReport Report
        {
            get
            {
                rpDesigner oDesigner = oGW.oDesigner;

                return oDesigner.oRpReport;
            }
        }

        public virtual void TabSelected()
        {
        }
    }
}
