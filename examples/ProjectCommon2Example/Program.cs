/*
 * Builds a three-row table of cities and loads it into an EntityCollection of City. It sorts the
 * collection by Population descending and prints it, then marks one city dirty and prints the
 * first changed name. Finally it round-trips the first city's XML through EncryptionHelper.
 */
using System;
using System.Data;
using ProjectCommon2;
using ProjectCommon2.Enumerations;
using ProjectCommon2.Generics;
using ProjectCommon2.Helpers;
using ProjectCommon2.Interfaces;

namespace ProjectCommon2Example
{
    /// <summary>
    /// An entity of the example's own, loaded from a data row.
    /// </summary>
    public class City : ICustomEntity
    {
        /// <summary>
        /// Starts false and changes only through SetManualIsDirty, so setting Name or Population
        /// does not mark a city dirty.
        /// </summary>
        private bool? m_IsDirty = false;

        public string Name { get; set; }
        public int Population { get; set; }
        public bool? IsDirty { get { return m_IsDirty; } }
        public bool? IsNew { get; set; }
        public bool IsMarkedToDelete { get; set; }

        /// <summary>
        /// Compares names only and ignores checkIsDirtyOnly; an entity of another type throws
        /// InvalidCastException.
        /// </summary>
        public bool IsEqual(ICustomEntity entity, bool checkIsDirtyOnly)
        {
            return ((City)entity).Name == Name;
        }

        public void SetManualIsDirty(bool value) { m_IsDirty = value; }

        /// <summary>
        /// Ignores useCheckSum; a DBNull in either column makes its cast throw
        /// InvalidCastException.
        /// </summary>
        public void LoadFromDataRow(DataRow row, bool useCheckSum)
        {
            Name = Utilities.ToTitleCase((string)row["Name"]);
            Population = (int)row["Population"];
            IsNew = false;
        }
    }

    public static class Program
    {
        public static void Main()
        {
            DataTable table = new DataTable();
            table.Columns.Add("Name", typeof(string));
            table.Columns.Add("Population", typeof(int));
            table.Rows.Add("la paz", 755732);
            table.Rows.Add("SANTA CRUZ DE LA SIERRA", 1441406);
            table.Rows.Add("cochabamba", 630587);

            EntityCollection<City> cities = new EntityCollection<City>(table);
            cities.Sort("Population", SortDirection.Descending);
            foreach (City city in cities)
            {
                // Prints the name left-aligned in 25 characters and the population right-aligned
                // in 10 with group separators, e.g. 1441406 as 1,441,406 under an English culture.
                Console.WriteLine("{0,-25}{1,10:N0}", city.Name, city.Population);
            }

            cities[2].SetManualIsDirty(true);
            Console.WriteLine("Changed: {0}", cities.GetChanges()[0].Name);

            string secret = EncryptionHelper.SimpleButInsecure.Encrypt(Utilities.EntityToXml(cities[0]));
            Console.WriteLine("Encrypted: {0}", secret);
            Console.WriteLine("Decrypted: {0}", EncryptionHelper.SimpleButInsecure.Decrypt(secret));
        }
    }
}
