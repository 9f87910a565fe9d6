/*
 * Holds the settings of one table index: its name, the indexed expression, the sort direction and
 * whether it is unique. New instances are ascending and non-unique.
 */
namespace ValleVan.DatabaseLibrary
{
    /// <summary>
    /// Defines a index for an ADS Tabel
    /// </summary>
    public class IndexDefinition
    {
        private string indexName;
        private string indexValue;
        private bool isASC = true;
        private bool isUnique = false;

        public string IndexName
        { get { return indexName; } set { indexName = value; } }

        public string IndexValue
        {get { return indexValue; } set { indexValue = value; } }

        public bool IsASC
        { get { return isASC; } set { isASC = value; } }

        public bool IsUnique
        { get { return isUnique; } set { isUnique = value; } }

        /// <summary>
        /// Initializes a new instance of IndexDefinition
        /// </summary>
        public IndexDefinition()
        {
        }

        /// <summary>
        /// Copies all four properties into a new instance, so the copy can be changed without
        /// touching this one.
        /// </summary>
        public IndexDefinition Clone()
        {
            IndexDefinition t = new IndexDefinition();
            t.IndexName = IndexName;
            t.IndexValue = IndexValue;
            t.IsASC = IsASC;
            t.IsUnique = IsUnique;
            return t; 
        }
    }
}
