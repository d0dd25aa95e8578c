/*
 * Defines the test entities shared by the collection, helper and utility tests. Person loads
 * itself from a data row, keeps new and dirty flags behind the interface, and compares against an
 * example entity. Table builds the matching DataTable from flat name, city and age triples.
 * AuditedPerson adds the create and update fields that the audit helper fills.
 */
using System;
using System.Data;
using ProjectCommon2.Interfaces;

namespace ProofsAndAlgorithms.Tests.ProjectCommon2
{
    /// <summary>
    /// The caller's entity. Its bool? members are explicit, so that only its data makes columns.
    /// </summary>
    public class Person : ICustomEntity
    {
        /// <summary>
        /// Protected so AuditedPerson can expose the same new flag publicly; a freshly constructed
        /// Person counts as new and clean.
        /// </summary>
        protected bool? m_IsDirty = false;
        protected bool? m_IsNew = true;

        public string Name { get; set; }
        public string City { get; set; }
        public int Age { get; set; }
        public bool IsMarkedToDelete { get; set; }

        bool? ICustomEntity.IsDirty { get { return m_IsDirty; } }
        bool? ICustomEntity.IsNew { get { return m_IsNew; } set { m_IsNew = value; } }

        /// <summary>Equal when the name and city match wherever the other entity sets them.</summary>
        public bool IsEqual(ICustomEntity entity, bool checkIsDirtyOnly)
        {
            // The cast expects the other entity to be a Person; any other ICustomEntity throws
            // InvalidCastException.
            Person other = (Person)entity;
            // Age is not compared, so an example with only City set matches every entity in that
            // city.
            return (other.Name == null || other.Name == Name) && (other.City == null || other.City == City);
        }

        /// <summary>
        /// Lets tests mark an entity dirty, since the interface exposes IsDirty as read-only.
        /// </summary>
        public void SetManualIsDirty(bool value) { m_IsDirty = value; }

        public void LoadFromDataRow(DataRow row, bool useCheckSum)
        {
            Name = (string)row["Name"];
            City = (string)row["City"];
            Age = (int)row["Age"];
            // An entity loaded from a row is existing data, so it stops counting as new.
            m_IsNew = false;
        }

        public static DataTable Table(params object[] nameCityAge)
        {
            DataTable table = new DataTable("People");
            table.Columns.Add("Name", typeof(string));
            table.Columns.Add("City", typeof(string));
            table.Columns.Add("Age", typeof(int));
            // Arguments are read in groups of three, so the count must be a multiple of three or
            // the last group indexes past the end.
            for (int i = 0; i < nameCityAge.Length; i += 3)
                table.Rows.Add(nameCityAge[i], nameCityAge[i + 1], nameCityAge[i + 2]);
            return table;
        }
    }

    /// <summary>An entity that carries create and update information.</summary>
    public class AuditedPerson : Person, IEntityImplimentsCreateInformation, IEntityImplimentsUpdateInformation
    {
        /// <summary>
        /// A public property over the inherited field, so the audit helper and ICustomEntity.IsNew
        /// see the same value.
        /// </summary>
        public bool? IsNew { get { return m_IsNew; } set { m_IsNew = value; } }
        public DateTime? CreatedOn { get; set; }
        public string CreatedBy { get; set; }
        public string CreatedAt { get; set; }
        public DateTime? UpdatedOn { get; set; }
        public string UpdatedBy { get; set; }
        public string UpdatedAt { get; set; }
    }
}
