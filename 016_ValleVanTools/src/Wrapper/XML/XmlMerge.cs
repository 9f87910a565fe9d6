/*
 * Merges one XML tree into another in place, driven by a "merge" attribute on the elements of the
 * merge tree. Each merge element is matched against the master by element name and, if it has one,
 * by its "name" attribute. The attribute value then chooses an action: insert, delete, replace or
 * merge of attributes. The first three run only when their MergeTypeEnum flag is set in mergeType.
 * A merge element without the attribute only routes its children, which are matched recursively
 * inside each master match.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

using System.Xml.Linq;

namespace ValleVan.Tools.Wrapper.XML
{
    public class XmlMerge
    {
        public XmlMerge()
        { }

        /// <summary>
        /// Merge operation on XElements
        /// </summary>
        /// <param name="master">Master element</param>
        /// <param name="merge">Merge element</param>
        /// <param name="mergeType">Merge type: the MergeTypeEnum flags of the operations to apply</param>
        /// <returns>0 on success, -1 on missing elements</returns>
        public int Merge(XElement master, XElement merge, int mergeType)
        {
            if (master == null)
                return(-1);

            if (merge == null)
                return (-1);

            return (_Merge(master, merge, mergeType));
        }

        /// <summary>
        /// Merger
        /// </summary>
        /// <param name="master">Master</param>
        /// <param name="merge">Merge</param>
        /// <param name="mergeType">MergeTypeEnum flags of the operations to apply</param>
        /// <returns>Always 0</returns>
        protected int _Merge(XElement master, XElement merge, int mergeType)
        {
            // Matches are searched among the master and all of its descendants, not just its
            // direct children.
            List<XElement> matchingMaster = _GetMatchingMaster(master, merge);

            // With no match, only an insert is possible; the copy goes into the master element
            // passed to this call, which during recursion is the parent match.
            if (matchingMaster.Count == 0)
            {
                /// Keine Übereinstimmung
                XAttribute mAttr = merge.Attribute("merge");
                if (mAttr != null)
                {
                    if (mAttr.Value == "insert" && (mergeType & (int)MergeTypeEnum.Insert) != 0)
                    {
                        _MergeInsert(master, merge);
                    }
                }
            }
            else
            {
                // The matches are already collected into a List, so deleting or inserting nodes
                // does not change which elements this loop visits.
                foreach (XElement xmasterElem in matchingMaster)
                {
                    XAttribute mAttr = merge.Attribute("merge");
                    if (mAttr != null)
                    {
                        if (mAttr.Value == "delete" && (mergeType & (int)MergeTypeEnum.Delete) != 0)
                        {
                            _MergeDelete(xmasterElem);
                        }
                        if (mAttr.Value == "insert" && (mergeType & (int)MergeTypeEnum.Insert) != 0)
                        {
                            _MergeInsert(xmasterElem, merge);
                        }
                        if (mAttr.Value == "replace" && (mergeType & (int)MergeTypeEnum.Replace) != 0)
                        {
                            _MergeReplace(xmasterElem, merge);
                        }
                        // Merging attributes is not gated by any mergeType flag.
                        if (mAttr.Value == "merge")
                        {
                            _MergeMergeAttributes(xmasterElem, merge);
                        }
                    }
                    else
                    {
                        // Example: a merge root <config> without a merge attribute matches the
                        // master <config>. Then each of its children, such as <item name="a"
                        // merge="delete"/>, is matched inside that master and deletes every item
                        // named "a", provided the Delete flag is set.
                        foreach (XElement xmergeElem in merge.Elements())
                        {
                            _Merge(xmasterElem, xmergeElem, mergeType);
                        }
                    }
                }
            }

            return 0;
        }

        protected List<XElement> _GetMatchingMaster(XElement master, XElement merge)
        {
            // With no "name" attribute on the merge element, every element with the same element
            // name matches. With one, only elements carrying an equal "name" value match.
            XAttribute mAttr = merge.Attribute("name");
            IEnumerable<XElement> mastElementList = master.DescendantsAndSelf(merge.Name);
            List<XElement> matchingList = new List<XElement>();

            foreach (XElement mastElem in mastElementList)
            {
                if (mAttr == null)
                    matchingList.Add(mastElem);
                else
                {
                    XAttribute xAddr = mastElem.Attribute("name");
                    if (xAddr != null)
                        if (xAddr.Value == mAttr.Value)
                            matchingList.Add(mastElem);
                }
            }

            return matchingList;
        }

        protected void _MergeDelete(XElement master)
        {
            master.Remove();
        }

        protected void _MergeInsert(XElement master, XElement merge)
        {
            // Reparsing the string gives a detached copy, so the merge tree itself is left
            // unchanged.
            XElement xmergeElem = XElement.Parse(merge.ToString());
            XAttribute mergeAttr = xmergeElem.Attribute("merge");
            
            if (mergeAttr != null)
                mergeAttr.Remove();

            // insertBefore names the "name" value of a sibling that the copy should be placed in
            // front of; the attribute is then removed from the copy.
            mergeAttr = xmergeElem.Attribute("insertBefore");
            if (mergeAttr == null)
            {
                master.Add(xmergeElem);
            }
            else
            {
                string insBefore = mergeAttr.Value;

                Debug.Write("  merge: " + xmergeElem.Name + "  insertBefore: " + insBefore);
                mergeAttr.Remove();

                // Walks the master's direct children in order. For example, with children named x
                // and y and insertBefore="y", the copy lands between x and y.
                XElement xNextElem = master.Elements().FirstOrDefault();
                bool inserted = false;
                while (xNextElem != null)
                {
                    XAttribute nextAttr = xNextElem.Attribute("name");
                    if (nextAttr != null)
                    {
                        Debug.Write("  merge: " + xmergeElem.Name + "  insertBefore: " + insBefore + "  check: " + nextAttr.Value);
                        if (nextAttr.Value == insBefore)
                        {
                            xNextElem.AddBeforeSelf(xmergeElem);
                            inserted = true;
                            Debug.Write("  merge: " + xmergeElem.Name + "  insertBefore: " + insBefore + "  inserted");
                            break;
                        }
                    }
                    
                    xNextElem = xNextElem.ElementsAfterSelf().FirstOrDefault();
                }

                // When no child has that name, for example insertBefore="q", the copy is appended
                // at the end.
                if (!inserted)
                {
                    master.Add(xmergeElem);
                    Debug.Write("  merge: " + xmergeElem.Name + "  insertBefore: " + insBefore + "  added");
                }

            }
        }
        
        protected void _MergeReplace(XElement master, XElement merge)
        {
            // Works from a copy so that nodes are not moved out of the merge tree.
            XElement xmergeElem = XElement.Parse(merge.ToString());
            
            // Replace attributes
            master.ReplaceAttributes(xmergeElem.Attributes());

            // Replace nodes
            if (xmergeElem.HasElements)
                master.ReplaceNodes(xmergeElem.Elements());
            else
                master.Value = merge.Value;

            // Remove merge attribute
            XAttribute mergeAttr = master.Attribute("merge");
            if (mergeAttr != null)
                mergeAttr.Remove();
        }

        protected void _MergeMergeAttributes(XElement master, XElement merge)
        {
            XElement xmergeElem = XElement.Parse(merge.ToString());
            // The current attributes are snapshotted into a list so they can be updated and
            // extended before being written back in one step.
            IEnumerable<XAttribute> masterAttrList = master.Attributes();
            List<XAttribute> list = new List<XAttribute>();
            foreach (XAttribute xAttr in masterAttrList)
                list.Add(xAttr);

            foreach (XAttribute mAttr in merge.Attributes())
            {
                // "name" identifies the match and "merge" is the instruction, so neither is
                // copied.
                if (mAttr.Name == "name" || mAttr.Name == "merge")
                    continue;
                // Existing attributes get the new value and unknown ones are added. For example,
                // master a="1" b="2" merged with b="3" c="4" gives a="1" b="3" c="4".
                XAttribute mastAttr = list.Find(x => x.Name == mAttr.Name);
                if (mastAttr != null)
                    mastAttr.Value = mAttr.Value;
                else
                    list.Add(mAttr);
            }

            master.ReplaceAttributes(list);

            // Remove merge attribute
            XAttribute mergeAttr = master.Attribute("merge");
            // Drops a "merge" attribute that the master element itself carried.
            if (mergeAttr != null)
                mergeAttr.Remove();
        }

    }
}
