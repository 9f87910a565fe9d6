/*
 * Describes one table by its name, whether it is a free table, its field list and its index list.
 * Both lists start empty and are filled by callers through the exposed List properties. Fields can
 * be looked up by name, and Clone produces a deep copy of the whole definition.
 */
namespace ValleVan.DatabaseLibrary
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Defines a ADS Table
    /// </summary>
    public class TableDefinition
    {
        private string tableName;
        private bool freeTable;
        private List<FieldDefinition> fields;
        private List<IndexDefinition> indixes; 

        public string TableName
        {
            get { return tableName; }
            set { tableName = value; }
        }

        public bool FreeTable
        {
            get { return freeTable; }
            set { freeTable = value; }
        }

        public List<FieldDefinition> Fields
        { get { return fields; } }

        public List<IndexDefinition> Indixes
        { get { return indixes; } }

        /// <summary>
        /// Initializes a new instance of a ADS Table
        /// </summary>
        /// <param name="tableName"></param>
        public TableDefinition(string tableName)
        {
            this.TableName = tableName;
            fields = new List<FieldDefinition>();
            indixes = new List<IndexDefinition>(); 
        }
       
        /// <summary>
        /// Upper-cases the argument and compares it with each field's UpperName. It returns the
        /// first match, or null when no field matches. A null name throws on ToUpper.
        /// </summary>
        public FieldDefinition GetFieldDefinitionByName(string fieldName)
        {
            FieldDefinition fdRet = null; 
            fieldName = fieldName.ToUpper(); 
            for (int i = 0; i < Fields.Count; i++)
            {
                if (Fields[i].UpperName == fieldName)
                {
                    fdRet = Fields[i];
                    break; 
                }
            }
            return fdRet; 
        }

        /// <summary>
        /// Clones this TableDefinition instance
        /// </summary>
        /// <returns></returns>
        public TableDefinition Clone()
        {
            TableDefinition newTable=new TableDefinition(TableName);
            newTable.FreeTable = this.FreeTable;

            // Each field and index is cloned rather than shared, so edits to the copy's entries
            // leave this table untouched.
            foreach (FieldDefinition fd in this.Fields)
            {
                newTable.Fields.Add(fd.Clone());
            }

            foreach(IndexDefinition id in this.Indixes)
            {
                newTable.Indixes.Add(id.Clone());
            }

            return newTable;

        }


    }
}
