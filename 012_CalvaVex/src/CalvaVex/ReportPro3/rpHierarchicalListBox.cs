using System.Reflection;
using System.Runtime.InteropServices;
using CalvaVex.Classmate;
using Vulcan;
using RT = VulcanRTFuncs.Functions;

namespace CalvaVex.ReportPro3
{
	/// <summary>
	/// A list box showing a tree (the section configuration, the object inspector, the wizards' data source
	/// and graph column trees). The tree is an array of items (rpSectionCfgItem, rpObjInspItem,
	/// rpGWSectionCfgItem, rpGWColCfgItem), each with its title (cTitle), its bitmap row (nBmpRow) and two
	/// arrays below it: its attributes (aAttribs) and its children (aKids). Each row of the list is one
	/// item, indented by its depth: the item, then its attributes, then its children; a row's value is its
	/// item.
	/// </summary>
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class rpHierarchicalListBox : cListBox
	{
		protected __Array aHierarchy = new __Array(new __Usual[0]);
		protected cBitmap oBitmap;
		protected int nBmpCols;
		protected int nBmpRows;

		/// <summary>oOwner, nID, oPoint, oDimension, cText, kStyle, kExStyle</summary>
		public rpHierarchicalListBox(params __Usual[] args) : base(args)
		{
		}

		/// <summary>The items' bitmaps: one strip of nCols by nRows images.</summary>
		public virtual void SetBitmap(cBitmap oBitmap, int nCols, int nRows)
		{
			this.oBitmap = oBitmap;
			nBmpCols = nCols;
			nBmpRows = nRows;
		}

		/// <summary>The tree shown (the caller's array: items added or deleted through AddObject and
		/// DeleteObject change it).</summary>
		public virtual __Array Hierarchy
		{
			get { return aHierarchy; }
		}

		public virtual void SetHierarchy(__Array aItems)
		{
			aHierarchy = aItems ?? new __Array(new __Usual[0]);
			_Fill();
		}

		public override bool Clear()
		{
			aHierarchy = new __Array(new __Usual[0]);
			return base.Clear();
		}

		/// <summary>Inserts an item below oParent (null: at the top), into its attributes or its children,
		/// before position nPosition (0-based; -1 or past the end: at the end).</summary>
		public virtual void AddObject(object oParent, object oItem, int nPosition, bool lAttribute)
		{
			__Array aTarget = _Branch(oParent, lAttribute);
			if (aTarget == null)
			{
				return;
			}
			uint nLen = RT.ALen(aTarget);
			if (nPosition < 0 || nPosition >= nLen)
			{
				RT.AAdd(aTarget, oItem);
			}
			else
			{
				RT.ASize(aTarget, nLen + 1);
				RT.AIns(aTarget, (uint)nPosition + 1);
				aTarget.__SetElement(__Usual.op_Implicit(oItem), nPosition);
			}
			_Fill();
		}

		/// <summary>Removes the item at position nPosition (0-based) below oParent (null: the top).</summary>
		public virtual bool DeleteObject(object oParent, int nPosition, bool lAttribute)
		{
			__Array aTarget = _Branch(oParent, lAttribute);
			if (aTarget == null || nPosition < 0 || nPosition >= RT.ALen(aTarget))
			{
				return false;
			}
			RT.ADel(aTarget, (uint)nPosition + 1);
			RT.ASize(aTarget, RT.ALen(aTarget) - 1);
			_Fill();
			return true;
		}

		/// <summary>The item of the selected row (null: none).</summary>
		public virtual object CurrentObject
		{
			get
			{
				int nItem = CurrentItemNo;
				return nItem < 0 ? null : GetObject((uint)nItem);
			}
		}

		/// <summary>The item of row nItem (0-based; null: none).</summary>
		public virtual object GetObject(uint nItem)
		{
			__Usual uValue = GetItemValue(nItem);
			return RT.IsObject(uValue) ? __Usual.ToObject(uValue) : null;
		}

		protected virtual __Array _Branch(object oParent, bool lAttribute)
		{
			return oParent == null ? aHierarchy : _Member(oParent, lAttribute ? "aAttribs" : "aKids") as __Array;
		}

		/// <summary>Lists the tree's rows again, keeping the selected and the top row.</summary>
		protected virtual void _Fill()
		{
			int nCurrent = CurrentItemNo;
			int nTop = TopItemNo;
			base.Clear();
			_AddRows(aHierarchy, null);
			if (nCurrent >= 0 && nCurrent < ItemCount)
			{
				CurrentItemNo = nCurrent;
			}
			TopItemNo = nTop;
		}

		protected virtual void _AddRows(__Array aItems, rpHLB_Item oParent)
		{
			uint nLen = aItems == null ? 0u : RT.ALen(aItems);
			for (uint i = 1; i <= nLen; i++)
			{
				object oItem = __Usual.ToObject(aItems.__GetElement((int)i - 1));
				if (oItem == null)
				{
					continue;
				}
				uint nLevel = 0;
				rpHLB_Item oHLB = oItem as rpHLB_Item;
				if (oHLB != null)
				{
					// the depth, the levels whose connecting lines pass beside it, the last of its parent
					oHLB.nLevel = oParent == null ? 0u : oParent.nLevel + 1;
					oHLB.nDrawLevels = oParent == null ? 0u : oParent.nDrawLevels + (oParent.lLastItem ? 0u : 1u << (int)oParent.nLevel);
					oHLB.lLastItem = i == nLen;
					nLevel = oHLB.nLevel;
				}
				else if (oParent != null)
				{
					nLevel = oParent.nLevel + 1;
				}
				object uTitle = _Member(oItem, "cTitle");
				AddItem(new string(' ', 2 * (int)nLevel) + (uTitle == null ? "" : uTitle.ToString()), __Usual.op_Implicit(oItem));
				rpHLB_Item oLevel = oHLB ?? new rpHLB_Item { nLevel = nLevel };
				_AddRows(_Member(oItem, "aAttribs") as __Array, oLevel);
				_AddRows(_Member(oItem, "aKids") as __Array, oLevel);
			}
		}

		/// <summary>A field or property of an item, by name without regard to case (nBMPRow is nBmpRow).</summary>
		protected static object _Member(object oItem, string cName)
		{
			const BindingFlags eFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.IgnoreCase;
			FieldInfo oField = oItem.GetType().GetField(cName, eFlags);
			if (oField != null)
			{
				return oField.GetValue(oItem);
			}
			PropertyInfo oProp = oItem.GetType().GetProperty(cName, eFlags);
			return oProp == null ? null : oProp.GetValue(oItem, null);
		}
	}
}
