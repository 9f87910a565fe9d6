/*
 * Tests the XML wrapper. XmlParser loads a menu document, and XmlElement walks and edits it by
 * position and by name; the saved file is then loaded again to check the edits. XmlHelper.Merge
 * folds a second menu into the first, following each child's merge attribute, limited to the
 * operations of the merge type passed.
 */
using System.IO;
using ValleVan.Tools.Wrapper.XML;
using Xunit;

namespace ValleVan.Tools.Tests
{
    public class XmlTests
    {
        /// <summary>
        /// The root holds four direct children, three items and one group; the group's own item is
        /// not counted by GetElementCount.
        /// </summary>
        const string Menu = "<menu name=\"main\"><item name=\"open\" text=\"Open\"/><item name=\"save\" text=\"Save\"/>" +
                            "<item name=\"old\" text=\"Old\"/><group name=\"g\"><item name=\"x\"/></group></menu>";

        [Fact]
        public void LoadsWalksChangesAndSavesADocument()
        {
            using (TempDir dir = new TempDir())
            {
                XmlParser parser = new XmlParser();
                Assert.True(parser.LoadFromString(Menu));
                XmlElement root = parser.GetRootElement();
                Assert.Equal("menu", root.GetItemName());
                Assert.Equal(4, root.GetElementCount());
                // Positions count from 0, so position 1 is the second item.
                Assert.Equal("save", root.GetElementOnPosition(1).GetAttributeValue("name"));
                Assert.Equal("x", root.GetElementOnName("group").GetElementOnPosition(0).GetAttributeOnPosition(0).GetValue());

                root.GetElementOnPosition(0).SetAttributeValue("text", "Öffnen");
                // Removing the third child (old) moves the group to position 2, and help is
                // appended at position 3, so the count is still 4 after the reload.
                root.GetElementOnPosition(2).DeleteSelf();
                root.GetElementOnName("group").SetItemName("submenu");
                XmlElement help = new XmlElement();
                help.SetItemName("help");
                help.SetItemValue("F1");
                help.AddAttribute(new XmlAttribute("name", "help"));
                root.AddElement(help);
                Assert.True(parser.SaveToFile(dir.File("menu.xml"), true));

                XmlParser reloaded = new XmlParser();
                Assert.True(reloaded.LoadFromFile(dir.File("menu.xml")));
                XmlElement again = reloaded.GetRootElement();
                // GetElementOnName returns the first child with that name, here open, and its
                // changed text with the umlaut survives the save and reload.
                Assert.Equal("Öffnen", again.GetElementOnName("item").GetAttributeOnName("text").GetValue());
                Assert.Equal("F1", again.GetElementOnPosition(3).GetItemValue());
                Assert.Equal(4, again.GetElementCount());
                Assert.Equal("x", again.GetElementOnName("submenu").GetElementOnPosition(0).GetAttributeValue("name"));

                XmlParser copy = new XmlParser();
                Assert.True(copy.SetRootElement(help));
                Assert.Equal("help", copy.GetRootElement().GetItemName());
                // A failed parse returns false and leaves no root, even though SetRootElement had
                // set one just before.
                Assert.False(copy.LoadFromString("<broken>"));
                Assert.Null(copy.GetRootElement());
            }
        }

        [Fact]
        public void MergeInsertsDeletesReplacesAndMergesAttributes()
        {
            XmlParser master = new XmlParser();
            master.LoadFromString(Menu);
            XmlElement merge = new XmlElement();
            merge.LoadFromString("<menu name=\"main\">" +
                "<item name=\"new\" merge=\"insert\" insertBefore=\"save\" text=\"New\"/>" +
                "<item name=\"last\" merge=\"insert\"/>" +
                "<item name=\"old\" merge=\"delete\"/>" +
                "<item name=\"open\" merge=\"merge\" text=\"Öffnen\" key=\"Ctrl+O\"/>" +
                "<group name=\"g\" merge=\"replace\"><item name=\"y\"/></group></menu>");

            // Traced on Menu: open gains key and takes the new text, new goes before save, old is
            // removed, the group's children are replaced by y, and last, having no insertBefore,
            // is appended at the end. The merge and insertBefore attributes are not written out.
            Assert.Equal(0, new XmlHelper().Merge(master.GetRootElement(), merge, (int)MergeTypeEnum.All));
            Assert.Equal("<menu name=\"main\"><item name=\"open\" text=\"Öffnen\" key=\"Ctrl+O\" /><item name=\"new\" text=\"New\" />" +
                         "<item name=\"save\" text=\"Save\" /><group name=\"g\"><item name=\"y\" /></group><item name=\"last\" /></menu>",
                master.GetRootElement().SaveToString(false));
            // Merging a fresh empty XmlElement with type 7 returns -1 instead of the 0 of a
            // completed merge.
            Assert.Equal(-1, new XmlHelper().Merge(master.GetRootElement(), new XmlElement(), 7));
        }

        [Fact]
        public void MergeAppliesOnlyTheOperationsOfTheMergeType()
        {
            XmlParser master = new XmlParser();
            master.LoadFromString(Menu);
            XmlElement merge = new XmlElement();
            merge.LoadFromString("<menu name=\"main\"><item name=\"new\" merge=\"insert\"/><item name=\"old\" merge=\"delete\"/>" +
                "<group name=\"g\" merge=\"replace\"><item name=\"y\"/></group></menu>");

            // With only Delete allowed, old is removed but the insert of new and the replacement
            // of the group are skipped, so the group keeps x.
            Assert.Equal(0, new XmlHelper().Merge(master.GetRootElement(), merge, (int)MergeTypeEnum.Delete));
            Assert.Equal("<menu name=\"main\"><item name=\"open\" text=\"Open\" /><item name=\"save\" text=\"Save\" />" +
                         "<group name=\"g\"><item name=\"x\" /></group></menu>", master.GetRootElement().SaveToString(false));
        }
    }
}
