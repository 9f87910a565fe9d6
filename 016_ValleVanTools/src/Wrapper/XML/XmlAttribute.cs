/*
 * XML attribute: a name and its value, as handed to and from XmlElement.
 */
using System.Runtime.InteropServices;

namespace ValleVan.Tools.Wrapper.XML
{
    [ComVisible(true),
    ClassInterface(ClassInterfaceType.None)]
    public class XmlAttribute
    {
        string name = "";
        string value = "";

        public XmlAttribute()
        { }

        public XmlAttribute(string name, string value)
        {
            this.name = name;
            this.value = value;
        }

        public string GetName()
        {
            return name;
        }

        public string GetValue()
        {
            return value;
        }
    }
}
