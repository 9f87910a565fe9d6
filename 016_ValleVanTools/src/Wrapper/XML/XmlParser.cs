/*
 * Loads an XML document from a file or a string, exposes its root as an XmlElement, and writes it
 * back to a file. The root wrapper holds the live root node, so edits made through it are saved.
 * Each load or save first clears the stored exception and records any new one, so the error text
 * always belongs to the latest call. Both XmlParser and XmlElement take their reader settings from
 * CreateReaderSettings.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml;
using System.Xml.Linq;

namespace ValleVan.Tools.Wrapper.XML
{
    [ComVisible(true),
    ClassInterface(ClassInterfaceType.None),
    Guid("004EC9E2-2A32-450C-A4EF-0AD9E00043CC")]
    public class XmlParser
    {
        XDocument document = null;
        Exception lastException = null;

        /// <summary>
        /// Returns an empty string when the latest load or save raised no exception.
        /// </summary>
        string LastErrorText
        {
            get
            {
                if (lastException == null) return "";
                return lastException.ToString();
            }
        }

        public XmlParser()
        { }

        internal static XmlReaderSettings CreateReaderSettings()
        {
            XmlReaderSettings settings = new XmlReaderSettings();
            // DTDs are parsed but nothing external is fetched, because there is no resolver.
            // Entity expansion is capped at the given character count, and whitespace-only text
            // nodes are dropped.
            settings.DtdProcessing = DtdProcessing.Parse;
            settings.XmlResolver = null;
            settings.MaxCharactersFromEntities = 10000000;
            settings.IgnoreWhitespace = true;
            return settings;
        }

        public XmlElement GetRootElement()
        {
            if (document == null) return null;
            if (document.Root == null) return null;

            return new XmlElement(document.Root);
        }

        public bool LoadFromFile(string filename)
        {
            lastException = null;

            try
            {
                using (XmlReader reader = XmlReader.Create(filename, CreateReaderSettings()))
                    document = XDocument.Load(reader);
            }
            catch (Exception ex)
            {
                // After a failed load the document is null, so GetRootElement returns null and
                // SaveToFile returns false.
                document = null;
                lastException = ex;
            }

            return (document != null);
        }

        public bool LoadFromString(string xml)
        {
            lastException = null;

            try
            {
                using (XmlReader reader = XmlReader.Create(new StringReader(xml), CreateReaderSettings()))
                    document = XDocument.Load(reader);
            }
            catch (Exception ex)
            {
                document = null;
                lastException = ex;
            }

            return (document != null);
        }

        public bool SaveToFile(string filename, bool format)
        {
            bool result = false;
            lastException = null;

            try
            {
                // With no document loaded, it returns false and leaves no error text.
                if (document != null)
                {
                    XmlWriterSettings settings = new XmlWriterSettings();
                    settings.Indent = format;
                    // Line breaks inside text are written as character references, so they survive
                    // being read back.
                    settings.NewLineHandling = NewLineHandling.Entitize;

                    using (XmlWriter wr = XmlWriter.Create(filename, settings))
                    {
                        document.WriteTo(wr);
                        wr.Close();
                    }
                    result = true;
                }
            }
            catch (Exception ex)
            {
                lastException = ex;
            }

            return result;
        }

        public bool SetRootElement(XmlElement root)
        {
            bool result = false;

            // Lets a root be placed into a parser that never loaded anything.
            if (document == null) document = new XDocument();

            // Removes all top-level nodes, including the old root, so the document ends up with
            // exactly one root.
            document.RemoveNodes();
            document.Add(root.InternalElement);
            result = true;

            return result;
        }

    }
}
