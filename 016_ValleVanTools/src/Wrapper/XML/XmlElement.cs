/*
 * Wraps a single LINQ to XML element for COM callers, so that a script can read and edit names,
 * values, attributes and children through plain method calls. The wrapped element may be absent:
 * then most methods do nothing and return false, an empty string, zero or null. Only SetItemName
 * and LoadFromString can give an empty wrapper an element. Child lookups return new wrappers
 * around the same live nodes, so edits made through a child change the tree it came from.
 * Attributes are handed out as XmlAttribute objects built from a local name and a value, so
 * editing one does not change the element.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml;
using System.Xml.Linq;

namespace ValleVan.Tools.Wrapper.XML
{
    /// <summary>
    /// XML Element
    /// </summary>
    [ComVisible(true),
    ClassInterface(ClassInterfaceType.None),
    Guid("DA40EA0F-B3FB-49D9-BC51-965CF058241E")]
    public class XmlElement
    {
        /// <summary>
        /// Null until set by the constructor, SetItemName or a successful LoadFromString; every
        /// other method checks it first.
        /// </summary>
        XElement element = null;

        /// <summary>
        /// Lets XmlHelper and XmlParser reach the underlying node without exposing it to COM.
        /// </summary>
        internal XElement InternalElement
        {
            get
            {
                return element;
            }
        }

        /// <summary>
        /// Construct empty element
        /// </summary>
        public XmlElement()
        { }

        /// <summary>
        /// Construct from XElement
        /// </summary>
        /// <param name="elem">XML-Element</param>
        public XmlElement(XElement elem)
        {
            element = elem;
        }

        /// <summary>
        /// Add an attributes
        /// </summary>
        /// <param name="attribute">Attribute</param>
        /// <returns>Result</returns>
        public bool AddAttribute(XmlAttribute attribute)
        {
            if (element == null) return false;

            // SetAttributeValue overwrites an existing attribute of the same name instead of
            // adding a second one.
            element.SetAttributeValue(attribute.GetName(), attribute.GetValue());
            return true;
        }

        /// <summary>
        /// Add an element
        /// </summary>
        /// <param name="element">Element</param>
        /// <returns>Result</returns>
        public bool AddElement(XmlElement element)
        {
            if (this.element == null) return false;
            this.element.Add(element.InternalElement);
            return true;
        }

        /// <summary>
        /// Delete all attributes.
        /// </summary>
        /// <returns>Result</returns>
        public bool DeleteAttributes()
        {
            if (element == null) return false;
            element.RemoveAttributes();
            return true;
        }

        /// <summary>
        /// Delete the elemts from document.
        /// </summary>
        /// <returns>Result</returns>
        public bool DeleteSelf()
        {
            if (element == null) return false;
            // Precondition: the element must have a parent, because XElement.Remove throws
            // otherwise. The wrapper keeps pointing at the detached element afterwards.
            element.Remove();
            return true;
        }

        /// <summary>
        /// Attribute count
        /// </summary>
        /// <returns>Attribute count</returns>
        public int GetAttributeCount()
        {
            int count = 0;
            if (element != null) count = element.Attributes().Count();
            return count;
        }

        /// <summary>
        /// Get an attribute on name.
        /// </summary>
        /// <param name="name">Attribute name</param>
        /// <returns>Attribute</returns>
        public XmlAttribute GetAttributeOnName(string name)
        {
            XmlAttribute attr = null;
            // An empty wrapper gives null, but a missing attribute gives an empty XmlAttribute, so
            // callers can tell the two cases apart.
            if (element == null) return null;

            // The string converts to an XName with no namespace, so it matches only attributes
            // that have no namespace.
            XAttribute xAttr = element.Attribute(name);
            if (xAttr != null) attr = new XmlAttribute(xAttr.Name.LocalName, xAttr.Value);
            else attr = new XmlAttribute();

            return attr;
        }

        /// <summary>
        /// Get an attribute on its position in document.
        /// </summary>
        /// <param name="position">Attribute position</param>
        /// <returns>Attribute</returns>
        public XmlAttribute GetAttributeOnPosition(int position)
        {
            XmlAttribute attr = null;
            if (element == null) return attr;

            IEnumerable<XAttribute> attrList = element.Attributes();
            // Positions are zero-based, in document order. For example, with three attributes,
            // position 2 returns the last one, while 3 or -1 returns an empty XmlAttribute.
            if (position < attrList.Count() && position >= 0)
            {
                XAttribute xAttr = attrList.ElementAt(position);
                if (xAttr != null) attr = new XmlAttribute(xAttr.Name.LocalName, xAttr.Value);
            }
            if (attr == null) attr = new XmlAttribute();

            return attr;
        }

        /// <summary>
        /// Get an attribute value on attribute name.
        /// </summary>
        /// <param name="name">Attribute name</param>
        /// <returns>Attribute value</returns>
        public string GetAttributeValue(string name)
        {
            if (element == null) return "";

            XAttribute xAttr = element.Attribute(name);
            // A missing attribute and an attribute with an empty value both give "".
            if (xAttr == null) return "";

            return xAttr.Value;
        }

        public int GetElementCount()
        {
            int count = 0;
            // Counts direct children only, not deeper descendants, text or comments.
            if (element != null) count = element.Elements().Count();
            return count;
        }

        public XmlElement GetElementOnName(string name)
        {
            XmlElement elem = null;
            if (element == null) return elem;

            // Returns the first direct child with that name, or an empty wrapper when there is
            // none.
            XElement xElem = element.Element(name);
            if (xElem != null) elem = new XmlElement(xElem);
            else elem = new XmlElement();

            return elem;
        }

        public XmlElement GetElementOnPosition(int position)
        {
            XmlElement elem = null;
            if (element == null) return elem;

            IEnumerable<XElement> elemList = element.Elements();
            // Same bounds rule as GetAttributeOnPosition, applied to direct child elements.
            if (position < elemList.Count() && position >= 0)
            {
                XElement xElem = elemList.ElementAt(position);
                if (xElem != null) elem = new XmlElement(xElem);
            }
            if (elem == null) elem = new XmlElement();

            return elem;
        }

        public string GetItemName()
        {
            if (element == null) return "";

            // LocalName drops any namespace, so prefixed and unprefixed names with the same local
            // part look alike.
            return element.Name.LocalName;
        }

        public string GetItemValue()
        {
            if (element == null) return "";

            // XElement.Value joins the text of all descendants, so for an element with children
            // this is their combined text.
            return element.Value;
        }

        public bool LoadFromString(string xml)
        {
            bool result = false;

            try
            {
                // Uses the same reader settings as XmlParser. The field is replaced only when
                // parsing succeeds; on any exception the previous element stays and false is
                // returned.
                using (XmlReader reader = XmlReader.Create(new StringReader(xml), XmlParser.CreateReaderSettings()))
                    element = XElement.Load(reader);
                result = true;
            }
            catch (Exception ex) { }

            return result;
        }

        public string SaveToString(bool format)
        {
            string xml = "";
            // SaveOptions.None produces indented output, and DisableFormatting produces it on one
            // line.
            if (element != null) xml = element.ToString((format ? SaveOptions.None : SaveOptions.DisableFormatting));

            return xml;
        }

        public bool SetAttributeValue(string name, string value)
        {
            if (element == null) return false;

            // A null value removes the attribute rather than setting it.
            element.SetAttributeValue(name, value);
            return true;
        }

        public bool SetItemName(string name)
        {
            // Turns an empty wrapper into a new element with no attributes or content. The name
            // must be a valid XML name, or XElement throws.
            if (element == null) element = new XElement(name);
            else element.Name = name;
            return true;
        }

        public bool SetItemValue(string value)
        {
            if (element == null) return false;

            // SetValue replaces all child content, including child elements, with a single text
            // node.
            element.SetValue(value);
            return true;
        }

    }
}
