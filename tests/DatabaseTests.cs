/*
 * Exercises FbDatabase against a freshly created Firebird database. Rows of DBEnum and
 * Registration are saved through their own Save method and read back through the field's RowList
 * overloads: by id, by field and value, by operator, by a list of values and by a built WhereSQL.
 * The tests expect rows saved with no database argument to be found through the field. Other tests
 * run raw statements and batches, open further FbDatabase objects on the same file, back up and
 * restore into a second file, and check that creating over an existing file throws.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using BrireRen.Database;
using BrireRen.Database.SQL;
using BrireRen.Objects;
using FirebirdSql.Data.Services;
using Xunit;

namespace BrireRen.Tests
{
    public class DatabaseTests
    {
        /// <summary>
        /// xUnit builds a new class instance for each fact, so each test starts on its own empty
        /// database. The single-row count in SaveInsertsThenUpdates depends on the ENUM table
        /// starting empty.
        /// </summary>
        private FbDatabase database = TestDatabase.Create();

        /// <summary>
        /// Text is derived from the name, so Red gives "Red text" and rows made here never have a
        /// null Text. The IsNull filter test relies on this, because only the row saved without
        /// this helper lacks Text.
        /// </summary>
        private DBEnum SaveEnum(string type, string name, int value)
        {
            DBEnum row = new DBEnum();
            row.Type = type;
            row.Name = name;
            row.Value = value;
            row.Text = name + " text";
            row.Save();
            return row;
        }

        [Fact]
        public void SaveInsertsThenUpdates()
        {
            DBEnum row = SaveEnum("Colour", "Red", 1);
            // The first Save of a new row fills Id. The second Save below must return that same id
            // rather than insert a second row.
            Assert.NotNull(row.Id);
            int id = row.Id.Value;

            row.Text = "it's red";
            Assert.Equal(id, row.Save());

            // Reading back by id, and then the whole table, each yields one row, which proves the
            // second Save updated the row in place. The apostrophe in the new Text also checks
            // that the value reaches the database intact.
            DBEnum[] rows = database.RowList<DBEnum>(id);
            Assert.Single(rows);
            Assert.Equal("it's red", rows[0].Text);
            Assert.Equal(1, rows[0].Value);
            Assert.Single(database.RowList<DBEnum>());
        }

        [Fact]
        public void RegistrationKeepsItsDate()
        {
            Registration registration = new Registration();
            registration.Name = "Ann";
            registration.Email = "ann@example.org";
            registration.Key = "NOT-A-KEY";
            // The time of day is set so the round trip checks hours and minutes as well as the
            // day.
            registration.Date = new DateTime(2026, 11, 2, 9, 30, 0);
            registration.Save();

            // The row is read back by its Email column. The key comes back exactly as stored, yet
            // Validate still reports false for it.
            Registration read = database.RowList<Registration>("Email", "ann@example.org")[0];
            Assert.Equal(registration.Id, read.Id);
            Assert.Equal(registration.Date, read.Date);
            Assert.Equal("NOT-A-KEY", read.Key);
            Assert.False(read.Validate());
        }

        [Fact]
        public void RowListFiltersByFieldOperatorListAndWhere()
        {
            SaveEnum("Size", "Small", 1);
            SaveEnum("Size", "Medium", 2);
            SaveEnum("Size", "Large", 3);
            SaveEnum("Shape", "Round", 2);

            // There are four rows: three of type Size with values 1 to 3, and one Shape with value
            // 2. Values at or above 2 therefore match Medium, Large and Round, which is three
            // rows.
            Assert.Equal(3, database.RowList<DBEnum>("Type", "Size").Length);
            Assert.Equal(3, database.RowList<DBEnum>("Value", OperatorSQL.GreaterThanEqualTo, 2).Length);
            // Two or more values after the field name act as a list of alternatives rather than as
            // an operator. Names sorts its result, so the order the rows come back in does not
            // matter.
            Assert.Equal(new[] { "Round", "Small" }, Names(database.RowList<DBEnum>("Name", "Small", "Round")));
            Assert.Equal(new[] { "Large", "Medium", "Round" }, Names(database.RowList<DBEnum>("Value", 2, 3)));
            // NotEqual on the name drops only Small and leaves the other three rows.
            Assert.Equal(new[] { "Large", "Medium", "Round" }, Names(database.RowList<DBEnum>("Name", OperatorSQL.NotEqual, "Small")));

            // The conditions are joined with And. Size rows with a value under 3 are Small and
            // Medium, and only Small ends in "ll" for the Like pattern.
            WhereSQL where = new WhereSQL(database.GetField<DBEnum>("Type"), OperatorSQL.Equal, "Size");
            where.And(database.GetField<DBEnum>("Value"), OperatorSQL.LessThan, 3);
            where.And(database.GetField<DBEnum>("Name"), OperatorSQL.Like, "%ll");
            Assert.Equal(new[] { "Small" }, Names(database.RowList<DBEnum>(where)));
            where = new WhereSQL(database.GetField<DBEnum>("Value"), OperatorSQL.In, new List<int> { 2, 3 });
            Assert.Equal(new[] { "Large", "Medium", "Round" }, Names(database.RowList<DBEnum>(where)));
            // A decimal comma in the culture stays out of the SQL.
            Culture.Run("de-DE", () => Assert.Equal(new[] { "Medium", "Round", "Small" }, Names(database.RowList<DBEnum>("Value", OperatorSQL.LessThan, 2.5))));

            // This row is saved without the helper, so its Text stays unset. IsNull takes null as
            // its value argument and should match only this row.
            DBEnum blank = new DBEnum();
            blank.Name = "Blank";
            blank.Save();
            Assert.Equal(new[] { "Blank" }, Names(database.RowList<DBEnum>("Text", OperatorSQL.IsNull, null)));
        }

        /// <summary>
        /// Sorting lets the assertions compare sets of names without depending on the order the
        /// database returns rows in.
        /// </summary>
        private static string[] Names(DBEnum[] rows)
        {
            List<string> names = new List<string>();
            foreach (DBEnum row in rows) names.Add(row.Name);
            names.Sort();
            return names.ToArray();
        }

        [Fact]
        public void ExecuteOtherAndBatchesRunTheirStatements()
        {
            // ExecuteOther runs one statement. ExecuteBatch takes either one string of statements
            // ended by semicolons, or a StringCollection of single statements. After all four
            // calls, a has value 10, b is deleted and c remains.
            database.ExecuteOther("INSERT INTO \"ENUM\" (\"TYPE\", \"NAME\", \"VALUE\") VALUES ('T', 'a', 1)");
            database.ExecuteBatch("INSERT INTO \"ENUM\" (\"TYPE\", \"NAME\", \"VALUE\") VALUES ('T', 'b', 2);\n"
                + "UPDATE \"ENUM\" SET \"VALUE\" = 10 WHERE \"NAME\" = 'a';");
            StringCollection commands = new StringCollection();
            commands.Add("INSERT INTO \"ENUM\" (\"TYPE\", \"NAME\", \"VALUE\") VALUES ('T', 'c', 3)");
            commands.Add("DELETE FROM \"ENUM\" WHERE \"NAME\" = 'b'");
            database.ExecuteBatch(commands);

            Assert.Equal(new[] { "a", "c" }, Names(database.RowList<DBEnum>("Type", "T")));
            Assert.Equal(10, database.RowList<DBEnum>("Name", "a")[0].Value);
            // Assert.Throws needs the exact type, so a malformed statement must surface as a plain
            // Exception, not as a subclass of it.
            Assert.Throws<Exception>(() => database.ExecuteOther("SELECT FROM nowhere"));

            // A new FbDatabase connects on its first command, whichever it is.
            Unopened().ExecuteOther("INSERT INTO \"ENUM\" (\"TYPE\", \"NAME\", \"VALUE\") VALUES ('T', 'd', 4)");
            Unopened();
            SaveEnum("T", "e", 5);
            Unopened().ExecuteBatch("INSERT INTO \"ENUM\" (\"TYPE\", \"NAME\", \"VALUE\") VALUES ('T', 'f', 6);");
            // Rows d, e and f came in by three different routes. A further unopened instance must
            // read all five rows back.
            Assert.Equal(new[] { "a", "c", "d", "e", "f" }, Names(Unopened().RowList<DBEnum>("Type", "T")));
        }

        /// <summary>
        /// Builds a new FbDatabase on the same file as the field, using the default user, host and
        /// port, without calling Open.
        /// </summary>
        private FbDatabase Unopened()
        {
            return new FbDatabase(FbDatabase.DefaultUsername, FbDatabase.DefaultPassword, database.Path, FbDatabase.DefaultHost, FbDatabase.DefaultPort);
        }

        [Fact]
        public void BackupRestoresIntoASecondDatabase()
        {
            SaveEnum("Kept", "One", 1);
            // The backup gets a random name in the test folder. The restore target is a fresh path
            // with no file on it yet.
            string backup = Path.Combine(TestDatabase.Folder, Guid.NewGuid().ToString("N") + ".fbk");
            string restored = TestDatabase.NewPath();
            List<string> lines = new List<string>();
            // Collects the service's progress messages. The test only requires that at least one
            // message arrives during the backup.
            EventHandler<ServiceOutputEventArgs> output = (sender, e) => lines.Add(e.Message);

            database.Backup(backup, output);
            Assert.True(File.Exists(backup));
            Assert.NotEmpty(lines);

            database.Restore(backup, restored, output);
            // The restored copy is opened on its own and must hold the row saved before the
            // backup.
            FbDatabase copy = new FbDatabase(FbDatabase.DefaultUsername, FbDatabase.DefaultPassword, restored, FbDatabase.DefaultHost, FbDatabase.DefaultPort);
            copy.Open();
            Assert.Equal("One", copy.RowList<DBEnum>("Type", "Kept")[0].Name);
        }

        [Fact]
        public void CreateNewDatabaseRefusesAnExistingFile()
        {
            // The path already holds the live test database, so CreateNewDatabase must throw
            // exactly ApplicationException.
            Assert.Throws<ApplicationException>(() => FbDatabase.CreateNewDatabase(database.Path, "Schema.sql", "SYSDBA", "masterkey", "localhost", 3050));
        }
    }
}
