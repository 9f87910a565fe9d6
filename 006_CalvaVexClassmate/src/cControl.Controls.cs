namespace CalvaVex.Classmate
{
	/// <summary>cControl: what the controls' own code asks of every control.</summary>
	public partial class cControl
	{
		protected cMenu oContextMenu;

		/// <summary>The menu the control shows on a right click (none: the control's own handling).</summary>
		public virtual cMenu ContextMenu
		{
			get { return oContextMenu; }
			set { oContextMenu = value; }
		}
	}
}
