/*
 * Shows the ruler bar's context menu, which offers centimeters or inches with the current unit
 * checked, and applies the choice through SetUnitOfMeasure.
 */
using System.Runtime.InteropServices;
using Vulcan;
using CalvaVex.Classmate;
using static PririZa.Functions;
using static WelnoRix.Functions;

namespace CalvaVex.ReportPro3
{
    /// <summary>
    /// The rpRulerBar class.
    /// </summary>
    [StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    public class rpRulerBar : cTextControl
    {
        private const uint MFS_CHECKED = 0x0008;

        protected rpDesigner oDesigner;

        /// <summary>rpRulerBar(oDesigner): the ruler along the top of the report window (placed by its OnSize).</summary>
        public rpRulerBar(params __Usual[] args) : base(new __Usual[] { args[0], (__Usual)101 })
        {
            oDesigner = __Usual.ToObject(args[0]) as rpDesigner;
        }

        #region Methods
        public virtual void Menu_Centimeters()
        {
            // 1 means centimeters; OnContextMenu checks the centimeters entry only when
            // nUnitOfMeasure is exactly 1.
            SetUnitOfMeasure(1);
        }

        public virtual void Menu_Inches()
        {
            SetUnitOfMeasure(0);
        }

        /// <summary>
        /// Handle context menu events.
        /// </summary>
        /// <param name="oEvent">The event object</param>
        /// <returns>Dispatch handler return code</returns>
        public override int OnContextMenu(cEvent oEvent)
        {

            int nResult;
            cPopupMenu oPopupMenu = new cPopupMenu(this);
            cMenuItem oItem = new cMenuItem();

            // Uses the same IDs (799, then 800) and command symbols as the band bar's menu. The
            // symbols name this class's Menu_Centimeters and Menu_Inches, and InvokeOn is this
            // ruler.
            oItem.MenuID = 799;
            oItem.InvokeOn = this;
            oItem.State = 0;

            oItem.Caption = rpLangString(4699);
            oItem.Description = rpLangString(4700);
            oItem.symCommand = new __Symbol("MENU_CENTIMETERS");
            if (nUnitOfMeasure == 1)
            {
                oItem.State = MFS_CHECKED;
            }
            oPopupMenu.AddItem(oItem);

            oItem.MenuID++;
            oItem.State = 0;

            oItem.Caption = rpLangString(4701);
            oItem.Description = rpLangString(4702);
            oItem.symCommand = new __Symbol("MENU_INCHES");
            if (nUnitOfMeasure != 1)
            {
                oItem.State = MFS_CHECKED;
            }
            oPopupMenu.AddItem(oItem);

            // Unlike the band bar, the menu here is always shown over the ruler itself and
            // destroyed before the base handler runs.
            oPopupMenu.ShowAsPopup(this, null);
            oPopupMenu.Destroy();

            nResult = base.OnContextMenu(oEvent);
            return nResult;

        }
        #endregion
    }
}
