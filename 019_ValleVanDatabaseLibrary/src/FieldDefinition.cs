/*
 * Holds the description of one table column and keeps an upper-case copy of its name in step with
 * the name itself. The Name setter is the only place that writes that copy, so both constructors
 * and Clone go through it, and Equals compares names only through the copy. Equals and Clone each
 * handle every stored attribute, so a new attribute needs adding to both.
 */
using System;
using System.Data;

namespace ValleVan.DatabaseLibrary
{
    public class FieldDefinition
    {
        #region --- ATTRIBUTES ---

        private string _name;
        /// <summary>
        /// Derived from _name by the Name setter and written nowhere else, so it stays null until a
        /// name is assigned.
        /// </summary>
        private string _uppername;
        private DbType _type;
        private int _length;
        private int _decimal;
        /// <summary>
        /// These initial values are what a column gets from the parameterless constructor, and what
        /// the four-argument constructor leaves untouched.
        /// </summary>
        private bool primaryKey = false;
        private bool isNullable = true;
        private string defaultValue = "";
        private bool isIdentity = false;
        private bool isCaseSensitive = true;

        /// <summary>
        /// Der Name des Feldes (Spaltenname) in der Datenbank.
        /// </summary>
        public string Name
        {
            set
            {
                _name = value;
                // ToUpper uses the current culture, so "id" becomes "ID". A null name throws here
                // after _name has already been set to null, leaving the old upper-case name in
                // place.
                _uppername = value.ToUpper();
            }
            get
            {
                return _name;
            }
        }

        /// <summary>
        /// Gibt den Feldnamen in Großbuchstaben zurück.
        /// </summary>
        public string UpperName
        {
            get
            {
                return _uppername;
            }
        }

        /// <summary>
        /// Der Datentyp des Feldes.
        /// </summary>
        public DbType Type
        {
            set
            {
                _type = value;
            }
            get
            {
                return _type;
            }
        }

        /// <summary>
        /// Die Länge des Feldes in Bytes.
        /// </summary>
        public int Length
        {
            set
            {
                _length = value;
            }
            get
            {
                return _length;
            }
        }

        /// <summary>
        /// Die Anzahl der Kommastellen im Feld.
        /// </summary>
        public int DecimalLength
        {
            set
            {
                _decimal = value;
            }
            get
            {
                return _decimal;
            }
        }

        /// <summary>
        /// Gibt an, ob das Feld der Primärschlüssel der Tabelle ist.
        /// Standardwert ist "false".
        /// </summary>
        public bool PrimaryKey
        {
            set
            {
                primaryKey = value;
            }
            get
            {
                return primaryKey;
            }
        }

        /// <summary>
        /// Gibt an, ob das Feld den Wert NULL haben kann.
        /// Standardwert ist "true".
        /// </summary>
        public bool IsNullable
        {
            set
            {
                isNullable = value;
            }
            get
            {
                return isNullable;
            }
        }

        /// <summary>
        /// Der Standardwert des Feldes, falls kein anderer angegeben
        /// worden ist.
        /// Standardwert ist "" (ein leerer String).
        /// </summary>
        public string DefaultValue
        {
            set
            {
                defaultValue = value;
            }
            get
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// Gibt an, ob es sich bei dem Feld um ein fortlaufendes Feld handelt.
        /// Standardwert ist "false".
        /// </summary>
        public bool IsIdentity
        {
            set
            {
                isIdentity = value;
            }
            get
            {
                return isIdentity;
            }
        }

        /// <summary>
        /// Gibt an, ob das Datenbankfeld case-sensitiv ist.
        /// Standardwert ist "true".
        /// </summary>
        public bool IsCaseSensitive
        {
            set
            {
                isCaseSensitive = value;
            }
            get
            {
                return isCaseSensitive;
            }
        }

        #endregion

        #region --- CONSTRUCTORS ---

        /// <summary>
        /// Erzeugt ein leeres FieldDefinition-Object.
        /// </summary>
        public FieldDefinition()
        {
        }

        /// <summary>
        /// Erzeugt ein FieldDefinition-Object mit den angegebenen Parametern.
        /// </summary>
        /// <param name="name">Feldname (Spaltenname)</param>
        /// <param name="type">Datentyp</param>
        /// <param name="length">Länge in Bytes</param>
        /// <param name="decimalLength">Anzahl Kommastellen</param>
        public FieldDefinition(string name, DbType type, int length, int decimalLength)
        {
            // Assigning through the property rather than the field also fills in the upper-case
            // name.
            Name = name;
            Type = type;
            Length = length;
            DecimalLength = decimalLength;
        }

        #endregion

        #region --- METHODS ---

        /// <summary>
        /// Vergleicht die Felderdefinitionen zweier FieldDefinition-Objekte.
        /// Gibt "true" zurück, wenn die Felder identisch sind.
        /// </summary>
        /// <param name="testField">Die zu vergleichende Felddefinition</param>
        /// <returns>"true" wenn identisch</returns>
        public bool Equals(FieldDefinition testField)
        {
            // Stimmt das Objekt?
            if (base.Equals(testField))
            {
                // base.Equals is Object.Equals, a reference check, so comparing an object with
                // itself returns at once. This method overloads rather than overrides, so it is
                // chosen only when the argument's static type is FieldDefinition; calls made
                // through object still use reference equality.
                return true;
            }
            // Stimmt der Feldname?
            if (UpperName != testField.UpperName)
            {
                // Comparing through UpperName makes "Id" and "ID" the same column. A null argument
                // fails the reference check above and then throws on this access, so callers must
                // pass an instance.
                return false;
            }
            // Stimmt der Datentyp?
            if (Type != testField.Type)
            {
                return false;
            }
            // Stimmt die Länge?
            if (Length != testField.Length)
            {
                return false;
            }
            // Stimmte Anzahl Kommastellen?
            if (DecimalLength != testField.DecimalLength)
            {
                return false;
            }
            if (IsNullable != testField.IsNullable)
            {
                return false;
            }
            if (IsIdentity != testField.IsIdentity)
            {
                return false;
            }
            // String equality is ordinal, so default values "abc" and "ABC" differ even though
            // names compare case-insensitively.
            if (DefaultValue != testField.DefaultValue)
            {
                return false;
            }
                        if (PrimaryKey != testField.PrimaryKey)
            {
                return false;
            }
            if (IsCaseSensitive != testField.IsCaseSensitive)
            {
                return false;
            }

            // Reached only when all nine attributes match.
            return true;
        }

        /// <summary>
        /// Erzeugt ein identisches FieldDefinition-Object.
        /// </summary>
        /// <returns>Neues FieldDefinition-Object</returns>
        public FieldDefinition Clone()
        {
            // Starts from the parameterless constructor's defaults and then overwrites every
            // attribute, so no value of the source is left out.
            FieldDefinition returnObject = new FieldDefinition();
            // Going through the Name setter rebuilds UpperName for the copy. If the source's name
            // was never set, this passes null and throws.
            returnObject.Name = Name;
            returnObject.Type = Type;
            returnObject.Length = Length;
            returnObject.DecimalLength = DecimalLength;
            returnObject.IsNullable = IsNullable;
            returnObject.IsIdentity = IsIdentity;
            returnObject.PrimaryKey = PrimaryKey;
            returnObject.IsCaseSensitive = IsCaseSensitive;
            // The copy shares the same DefaultValue string instance. Because strings are
            // immutable, a later assignment on either object replaces its own reference and does
            // not alter the other.
            returnObject.DefaultValue = DefaultValue;
            return returnObject;
        }

        #endregion
    }
}
