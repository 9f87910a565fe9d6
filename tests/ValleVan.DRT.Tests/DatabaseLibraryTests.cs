/*
 * Checks that AdsController.CheckDatabase first creates a dictionary and its table from a
 * definition, then alters the table to match a changed definition without losing rows. Definition
 * builds the two definitions, which differ in only three points. Describe turns what AdsBuilder
 * reads back from the server into one string, so a single assertion covers every column and index.
 * The test inserts a row between the two checks and then runs the changed check twice, which lets
 * it see both the kept data and the number of backup tables.
 */
using System.Data;
using System.IO;
using System.Linq;
using Advantage.Data.Provider;
using ValleVan.DatabaseLibrary;
using Xunit;

namespace ValleVan.DRT.Tests
{
    public class DatabaseLibraryTests
    {
        /// <summary>
        /// The three parameters are the only differences between the two definitions: the length of
        /// name, the type of umsatz (Decimal(10,2) or Int32(4,0)) and whether ort is present. Every
        /// other column and the unique name index stay the same, so only these three can trigger an
        /// alter.
        /// </summary>
        static MasterDatabaseDefinition Definition(string dir, int nameLength, DbType umsatz, bool ort)
        {
            MasterDatabaseDefinition dd = new MasterDatabaseDefinition("kd", dir, "geheim");
            TableDefinition t = new TableDefinition("kunden");
            t.Fields.Add(new FieldDefinition("nr", DbType.Int32, 4, 0) { PrimaryKey = true, IsNullable = false });
            t.Fields.Add(new FieldDefinition("name", DbType.String, nameLength, 0));
            t.Fields.Add(umsatz == DbType.Decimal ? new FieldDefinition("umsatz", DbType.Decimal, 10, 2) : new FieldDefinition("umsatz", DbType.Int32, 4, 0));
            if (ort) t.Fields.Add(new FieldDefinition("ort", DbType.String, 20, 0));
            t.Fields.Add(new FieldDefinition("seit", DbType.DateTime, 8, 0));
            t.Fields.Add(new FieldDefinition("stufe", DbType.Int16, 2, 0));
            t.Fields.Add(new FieldDefinition("notiz", DbType.Object, 0, 0));
            t.Fields.Add(new FieldDefinition("preis", DbType.Currency, 0, 0));
            t.Indixes.Add(new IndexDefinition { IndexName = "kunden_name", IndexValue = "name", IsUnique = true });
            dd.TableDefinitions.Add(t);
            return dd;
        }

        static string Describe(TableDefinition td)
        {
            // Each field prints as name:Type(Length,DecimalLength), followed by PK for a primary
            // key and ! when it is not nullable, so nr prints as "nr:Int32(4,0)PK!". Each index
            // prints as name(expression), followed by U when unique and D when not ascending.
            return string.Join(" ", td.Fields.Select(f => f.Name + ":" + f.Type + "(" + f.Length + "," + f.DecimalLength + ")" + (f.PrimaryKey ? "PK" : "") + (f.IsNullable ? "" : "!")))
                + " / " + string.Join(" ", td.Indixes.Select(i => i.IndexName + "(" + i.IndexValue + ")" + (i.IsUnique ? "U" : "") + (i.IsASC ? "" : "D")));
        }

        // Timestamp, short integer, memo and money columns, created and backed up with the others.
        const string Typed = " seit:DateTime(8,0) stufe:Int16(2,0) notiz:Object(0,0) preis:Currency(0,0)";

        [Fact]
        public void CheckDatabaseCreatesTablesThenAltersChangedColumnsKeepingTheData()
        {
            using (Db db = new Db("dd", false))
            {
                // Deleting the directory and dropping the schema that belongs to the dictionary
                // path leaves neither the dictionary file nor its tables, so the first
                // CheckDatabase must create both.
                Directory.Delete(db.Dir, true);
                db.Exec("DROP SCHEMA IF EXISTS \"" + AdsConnection.SchemaFor(db.Dir + "kd.add") + "\" CASCADE");
                MasterDatabaseDefinition dd = Definition(db.Dir, 30, DbType.Decimal, false);
                AdsController controller = new AdsController(dd, "adssys", dd.MasterPassword);
                AdsBuilder builder = new AdsBuilder();

                controller.CheckDatabase(dd);

                Assert.True(File.Exists(db.Dir + "kd"));
                AdsConnection conn = controller.GetConnection(dd, "adssys", dd.MasterPassword);
                Assert.Equal("nr:Int32(4,0)PK! name:String(30,0) umsatz:Decimal(10,2)" + Typed + " / kunden_name(name)U", Describe(builder.GetTableDefinition(conn, "kunden")));
                AdsCommand insert = conn.CreateCommand();
                insert.CommandText = "INSERT INTO kunden (nr, name, umsatz) VALUES (:nr, :name, :umsatz)";
                insert.Parameters.Add(new AdsParameter("nr", 1));
                insert.Parameters.Add(new AdsParameter("name", "Meier"));
                insert.Parameters.Add(new AdsParameter("umsatz", 12.5m));
                // The row stores a decimal umsatz with two places, which the type change must
                // carry over.
                insert.ExecuteNonQuery();

                // Longer name, umsatz now a number without decimals, a new column ort.
                MasterDatabaseDefinition changed = Definition(db.Dir, 40, DbType.Int32, true);
                // Running the unchanged definition a second time must find nothing to do; the
                // backup count below depends on this.
                controller.CheckDatabase(changed);
                controller.CheckDatabase(changed);

                // name is widened in place. The old Decimal umsatz stays where it was, renamed
                // umsatz_decimal. The new Int32 umsatz and ort are appended after all existing
                // columns.
                Assert.Equal("nr:Int32(4,0)PK! name:String(40,0) umsatz_decimal:Decimal(10,2)" + Typed + " umsatz:Int32(4,0) ort:String(20,0) / kunden_name(name)U",
                    Describe(builder.GetTableDefinition(conn, "kunden")));
                AdsCommand read = conn.CreateCommand();
                read.CommandText = "SELECT name, umsatz_decimal FROM kunden";
                using (AdsDataReader r = read.ExecuteReader())
                {
                    Assert.True(r.Read());
                    // The string column comes back padded to its length, so it is trimmed before
                    // the comparison.
                    Assert.Equal(("Meier", 12.5m), (r.GetString(0).TrimEnd(), r.GetDecimal(1)));
                }
                // The unchanged third check found no difference, so only the second made a backup.
                read.CommandText = "SELECT count(*) FROM system.tables WHERE name LIKE 'backup%kunden%'";
                Assert.Equal(1, read.ExecuteScalar());
                // Drops the schema the dictionary connection used, separately from the one Db's
                // disposal drops.
                read.CommandText = "DROP SCHEMA \"" + conn.Database + "\" CASCADE";
                read.ExecuteNonQuery();
                conn.Close();
            }
        }
    }
}
