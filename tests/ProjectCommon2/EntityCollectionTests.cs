/*
 * Checks the generic entity collection against a three-row table: loading rows into entities,
 * counting the new, dirty and delete flags, filtering by example, sorting by a named property, and
 * merging with or without duplicates. Each test builds its own collection through People(), so
 * changes made in one test never reach another.
 */
using System;
using System.Linq;
using ProjectCommon2.Enumerations;
using ProjectCommon2.Exceptions;
using ProjectCommon2.Generics;
using Xunit;

namespace ProofsAndAlgorithms.Tests.ProjectCommon2
{
    public class EntityCollectionTests
    {
        /// <summary>
        /// Three rows where the first and third share a city and all three ages differ, which the
        /// filter and sort tests rely on.
        /// </summary>
        private static EntityCollection<Person> People()
        {
            return new EntityCollection<Person>(Person.Table("Ana", "Lima", 30, "Bob", "Quito", 25, "Cid", "Lima", 41));
        }

        [Fact]
        public void LoadsFromDataTableAndTracksFlags()
        {
            EntityCollection<Person> people = People();

            Assert.Equal(new[] { "Ana", "Bob", "Cid" }, people.Select(p => p.Name));
            // Entities loaded from rows start neither new nor dirty, because
            // Person.LoadFromDataRow clears its new flag.
            Assert.Equal(0, people.IsNewCount);
            Assert.Equal(0, people.IsDirtyCount);

            people[1].SetManualIsDirty(true);
            Assert.Equal(1, people.IsDirtyCount);
            // GetChanges returns the dirty entity itself, not a copy.
            Assert.Same(people[1], people.GetChanges().Single());

            people.SetAllIsNew(true);
            people.SetAllIsDirty(true);
            people.SetAllIsMarkedToDelete(true);
            Assert.Equal(3, people.IsNewCount);
            // Once every entity is dirty, all three count as changes.
            Assert.Equal(3, people.GetChanges().Count);
            Assert.Equal(3, people.IsMarkedToDeleteCount);

            // A null table raises the collection's own MissingDataTableException.
            Assert.Throws<MissingDataTableException>(() => people.LoadFromDataTable(null));
        }

        [Fact]
        public void FiltersWithAndOnly()
        {
            EntityCollection<Person> people = People();

            // The example sets only City, and Person.IsEqual ignores fields left null, so the
            // first and third rows match.
            EntityCollection<Person> inLima = people.Filter(new Person { City = "Lima" }, FilterOperator.And);

            Assert.Equal(new[] { "Ana", "Cid" }, inLima.Select(p => p.Name));
            // Only And is implemented; the other operators throw NotImplementedException.
            Assert.Throws<NotImplementedException>(() => people.Filter(new Person(), FilterOperator.Or));
            Assert.Throws<NotImplementedException>(() => people.Filter(new Person(), FilterOperator.Nor));
        }

        [Fact]
        public void SortsByPropertyBothWays()
        {
            EntityCollection<Person> people = People();

            people.Sort("Age", SortDirection.Ascending);
            Assert.Equal(new[] { 25, 30, 41 }, people.Select(p => p.Age));
            people.Sort("Name", SortDirection.Descending);
            // Sort reorders the collection in place, so descending by name reverses the load
            // order.
            Assert.Equal(new[] { "Cid", "Bob", "Ana" }, people.Select(p => p.Name));

            // A name that is not a property of Person throws PropertyNotFoundException.
            Assert.Throws<PropertyNotFoundException>(() => people.Sort("Salary", SortDirection.Ascending));
        }

        [Fact]
        public void MergesWithAndWithoutDuplicates()
        {
            EntityCollection<Person> people = People();
            Person dan = new Person { Name = "Dan", City = "Cuzco" };
            EntityCollection<Person> other = new EntityCollection<Person>(new[] { people[0], dan });

            // With duplicates refused, the entity already present is skipped and only the new one
            // is appended: 3 + 1 = 4.
            people.Merge(other, false);
            Assert.Equal(new[] { "Ana", "Bob", "Cid", "Dan" }, people.Select(p => p.Name));
            people.Merge(other, true);
            // With duplicates allowed, both are appended again: 4 + 2 = 6.
            Assert.Equal(6, people.Count);

            // Contains goes through IsEqual, so an example carrying only a name matches an entity
            // with that name whatever its city.
            Assert.True(people.Contains(new Person { Name = "Dan" }, false));
            Assert.False(people.Contains(new Person { Name = "Eve" }, false));
        }
    }
}
