/*
 * Checks the general utilities: distinct rows by chosen columns, an entity to XML and back, an
 * entity collection as a DataTable with one column per public property, and an array to a list. It
 * also covers title casing and naming the calling method. Null inputs to the conversion methods
 * throw ArgumentNullException.
 */
using System;
using System.Data;
using System.Linq;
using ProjectCommon2;
using ProjectCommon2.Generics;
using Xunit;

namespace ProofsAndAlgorithms.Tests.ProjectCommon2
{
    public class UtilitiesTests
    {
        [Fact]
        public void DistinctDataTableKeepsOneRowPerValue()
        {
            DataTable people = Person.Table("Ana", "Lima", 30, "Bob", "Quito", 25, "Cid", "Lima", 41);

            // Only the listed column is kept, one row per distinct value in first-seen order, so
            // the two rows sharing a city collapse into one.
            DataTable cities = Utilities.DistinctDataTable(people, new[] { people.Columns["City"] });

            Assert.Equal(new[] { "Lima", "Quito" }, cities.Rows.Cast<DataRow>().Select(r => (string)r["City"]));
        }

        [Fact]
        public void EntityGoesToXmlAndBack()
        {
            string xml = Utilities.EntityToXml(new Person { Name = "Ana", City = "Lima", Age = 30 });

            Person copy = new Person();
            // XmlToEntity fills an existing instance instead of creating a new one.
            Utilities.XmlToEntity(copy, xml);

            Assert.Equal("Ana", copy.Name);
            Assert.Equal("Lima", copy.City);
            Assert.Equal(30, copy.Age);
        }

        [Fact]
        public void EntityCollectionBecomesDataTable()
        {
            EntityCollection<Person> people = new EntityCollection<Person>(Person.Table("Ana", "Lima", 30, "Bob", "Quito", 25));

            DataTable table = Utilities.EntityCollectionToDataTable(people);

            // Columns follow the declaration order of Person's public properties; the explicitly
            // implemented flags do not become columns.
            Assert.Equal(new[] { "Name", "City", "Age", "IsMarkedToDelete" }, table.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
            // Row 1 holds the second entity, and IsMarkedToDelete was never set, so it is false.
            Assert.Equal(new object[] { "Bob", "Quito", 25, false }, table.Rows[1].ItemArray);

            DataTable audited = Utilities.EntityCollectionToDataTable(new EntityCollection<AuditedPerson>(Person.Table("Cid", "Lima", 41)));
            // A nullable DateTime property becomes a DateTime column, and its null value is stored
            // as DBNull.
            Assert.Equal(typeof(DateTime), audited.Columns["CreatedOn"].DataType);
            Assert.Equal(DBNull.Value, audited.Rows[0]["CreatedOn"]);
        }

        [Fact]
        public void ArrayBecomesList()
        {
            Assert.Equal(new[] { 3, 1, 2 }, Utilities.ArrayToList(new[] { 3, 1, 2 }));
        }

        [Fact]
        public void NullArgumentsThrow()
        {
            Assert.Throws<ArgumentNullException>(() => Utilities.DistinctDataTable(null, new DataColumn[0]));
            Assert.Throws<ArgumentNullException>(() => Utilities.EntityToXml(null));
            Assert.Throws<ArgumentNullException>(() => Utilities.XmlToEntity(null, "<a/>"));
            Assert.Throws<ArgumentNullException>(() => Utilities.EntityCollectionToDataTable(null));
        }

        [Fact]
        public void ToTitleCaseKeepsAllUpperWordsOnlyWhenAsked()
        {
            // Each word is lowered and then capitalized, and the letter after an apostrophe or
            // after the prefix Mc is capitalized too.
            Assert.Equal("Hello World O'Neil McDonald", Utilities.ToTitleCase("hELLO WORLD o'neil MCDONALD"));
            // With the flag set, a word that is all upper case is left as it is; the last word is
            // mixed case here so the Mc rule still applies to it.
            Assert.Equal("Hello WORLD O'Neil McDonald", Utilities.ToTitleCase("hELLO WORLD o'neil mcDonald", true));
            // Empty input throws ArgumentException.
            Assert.Throws<ArgumentException>(() => Utilities.ToTitleCase(String.Empty));
        }

        [Fact]
        public void GetMethodInfoNamesTheCaller()
        {
            // The result is the class name, the method name and the parameter names, without their
            // types or values.
            Assert.Equal("UtilitiesTests.Caller(first, second)", Caller(1, "two"));
            // A negative frame depth is out of range.
            Assert.Throws<ArgumentOutOfRangeException>(() => Utilities.GetMethodInfo(-1));
        }

        private static string Caller(int first, string second)
        {
            // Depth 0 names the method that called GetMethodInfo.
            return Utilities.GetMethodInfo(0);
        }
    }
}
