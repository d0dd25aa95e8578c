using System.Collections;
using System.Collections.Generic;
using System.Reflection;

using ProjectCommon2.Enumerations;

namespace ProjectCommon2.Helpers
{
    /// <summary>
    /// Orders entities by the value of one of their properties.
    /// </summary>
    /// <typeparam name="EntityType">The entity type to sort.</typeparam>
    public class SortHelper<EntityType> : IComparer<EntityType>
    {
        private PropertyInfo m_Property;
        private SortDirection m_Direction;

        public SortHelper(string propertyName, SortDirection direction)
        {
            m_Property = typeof(EntityType).GetProperty(propertyName);
            m_Direction = direction;
        }

        public int Compare(EntityType x, EntityType y)
        {
            int result = Comparer.Default.Compare(m_Property.GetValue(x, null), m_Property.GetValue(y, null));

            return m_Direction == SortDirection.Descending ? -result : result;
        }
    }
}
