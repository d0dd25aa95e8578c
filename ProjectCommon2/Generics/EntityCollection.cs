using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;

using ProjectCommon2.Interfaces;
using ProjectCommon2.Helpers;
using ProjectCommon2.Exceptions;
using ProjectCommon2.Enumerations;


namespace ProjectCommon2.Generics
{
    /// <summary>
    ///  The collection base class for an entity class. Implements List<EntityType> interface for referencing 
    ///  object collection as a plain list.
    /// </summary>
    /// <typeparam name="EntityType">An ICustomEntity object.</typeparam>
    public class EntityCollection<EntityType> : List<EntityType> , ICustomCollection<EntityType>
        where EntityType : ICustomEntity, new()
    {

        #region Fields and Properties

        public event EventHandler EntityCollectionAddEntity;
        public event EventHandler EntityCollectionRemoveEntity;
        public event EventHandler EntityCollectionClearCalled;


        #region IsDirtyCount

        public virtual int IsDirtyCount
        {
            get
            {
                int count = 0;
                foreach (EntityType obj in this)
                {
                    if (obj.IsDirty.GetValueOrDefault() && obj.IsDirty.HasValue)
                    {
                        count++;
                    }
                }

                return count;
            }
        }

        #endregion

        #region IsNewCount

        public virtual int IsNewCount
        {
            get
            {
                int count = 0;
                foreach (EntityType obj in this)
                {
                    if (obj.IsNew.GetValueOrDefault() && obj.IsNew.HasValue)
                    {
                        count++;
                    }
                }

                return count;
            }
        }
        #endregion

        #region MarkedToDeleteCount

        public virtual int IsMarkedToDeleteCount
        {
            get
            {
                int count = 0;
                foreach (EntityType obj in this)
                {
                    if (obj.IsMarkedToDelete)
                    {
                        count++;
                    }
                }

                return count;
            }
        }
        #endregion

        #endregion
      
        #region Constructors

        public EntityCollection()
        {
        }


        public EntityCollection(EntityType[] entityArray) 
        {
            this.Clear();

            foreach (EntityType entity in entityArray) {
                this.Add(entity);
            }
        }


        /// <summary>
        /// Creates an entity collection of type EntityType from a DataTable and calculates data checksum for each data roww.
        /// </summary>
        /// <param name="sourceDataTable">The source data Table.</param>
        public EntityCollection(DataTable sourceDataTable) 
        {
            this.LoadFromDataTable(sourceDataTable, true);
        }

        /// <summary>
        /// Creates an entity collection of type EntityType from a DataTable.
        /// </summary>
        /// <param name="sourceDataTable">The source data Table.</param>
        /// <param name="useCheckSum">When TRUE the data row will have it's checksum calculated.</param>
        public EntityCollection(DataTable sourceDataTable, bool useCheckSum)
        {
            this.LoadFromDataTable(sourceDataTable, useCheckSum);
        }

        #endregion

        #region GetChanges()

        public EntityCollection<EntityType> GetChanges() {
            EntityCollection<EntityType> changes = new EntityCollection<EntityType>();

            foreach (EntityType entity in this) {
                if (entity.IsDirty.HasValue && entity.IsDirty.Value) changes.Add(entity);
            }

            return changes;
        }

        #endregion

        #region Filter

        #region Filters

        public EntityCollection<EntityType> Filter(EntityType entityFilter, FilterOperator andOrNor)
        {
            switch (andOrNor) {
                case FilterOperator.And:
                    break;
                case FilterOperator.Or:
                    ExceptionHelper.Throw(new NotImplementedException("FilterOperator.Or is not implemented for Filter()."));
                    break;
                case FilterOperator.Nor:
                    ExceptionHelper.Throw(new NotImplementedException("FilterOperator.Nor is not implemented for Filter()."));
                    break;
            }     
            
            EntityCollection<EntityType> results = new EntityCollection<EntityType>();


            foreach (EntityType entityItem in this) {
                
                if (entityItem.IsEqual(entityFilter, true)) {
                    results.Add(entityItem);
                }
            }

            return results;

        }
        #endregion

        #endregion

        #region Sort

        public void Sort(string propertyName, SortDirection directionToSort)
        {
            EntityType entity = new EntityType();

            if (entity.GetType().GetProperty(propertyName) == null)
            {
                 string errorString = String.Format("Property {0} was not found in {1}", propertyName, entity.GetType().ToString());
                 ExceptionHelper.Throw(new PropertyNotFoundException(errorString));
            }

            this.Sort(new SortHelper<EntityType>(propertyName, directionToSort));
        }

        #endregion

        #region Merge

        public void Merge(EntityCollection<EntityType> mergeCollection, bool allowDuplicates)
        {
            if (mergeCollection != null)
            {
                //Here we must loop through the entities of mergeCollection so that we don't lose dirty flag values
                foreach (EntityType entity in mergeCollection)
                {
                    if (allowDuplicates)
                    {
                        this.Add(entity);
                    }
                    else
                    {
                        if (!this.Contains(entity))
                        {
                            this.Add(entity);
                        }
                    }
                }
                
            }
        }

        #endregion
     
        #region IsDirty and IsNew methods

        public bool Contains(EntityType entityToFind, bool checkIsDirtyOnly) {   
            foreach (EntityType entity in this) {
                if (entity.IsEqual(entityToFind, checkIsDirtyOnly)) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Sets the IsMarkedToDelete flag for each object in the collection to the param value.
        /// </summary>
        /// <param name="value">The value to use.</param>
        public void SetAllIsMarkedToDelete(bool value) {
            foreach (EntityType entity in this) {
                entity.IsMarkedToDelete = value;
            }
        }
            
        /// <summary>
        /// Sets the IsNew flag for each object in the collection to the param value.
        /// </summary>
        /// <param name="value">The value to use.</param>
        public void SetAllIsNew(bool value) {
            foreach (EntityType entity in this) {
                entity.IsNew = value;
            }
        }

        /// <summary>
        /// Sets the IsDirty flag for each object in the collection to the param value.
        /// </summary>
        /// <param name="value">The value to use.</param>
        public void SetAllIsDirty(bool value) {
            foreach (EntityType entity in this) {
                entity.SetManualIsDirty(value);
            }
        }

        #endregion


        #region Data
        
        /// <summary>
        /// Loads a collection of EntityType from a DataTable.
        /// </summary>
        /// <param name="dataTableToLoadFrom">The DataTable.</param>
        public void LoadFromDataTable(DataTable dataTableToLoadFrom) {
            this.LoadFromDataTable(dataTableToLoadFrom, true);
        }

        #region LoadFromDataTable

        /// <summary>
        /// Loads a collection of EntityType from a DataTable.
        /// </summary>
        /// <param name="dataTableToLoadFrom">The DataTable.</param>
        /// <param name="useCheckSum">If true, the checksum is calculated.</param>
        public void LoadFromDataTable(DataTable dataTableToLoadFrom, bool useCheckSum) {
            Clear();

            if (dataTableToLoadFrom == null) {
                ExceptionHelper.Throw(new MissingDataTableException());
            }

            foreach (DataRow row in dataTableToLoadFrom.Rows) {
                EntityType item = new EntityType();
                item.LoadFromDataRow(row, useCheckSum);
                this.Add(item);
            }
        }

        #endregion
        
        #endregion

        #region Event Handlers

        void EntityCollection_EntityCollectionClearCalled(object sender, EventArgs e) {
            if (EntityCollectionClearCalled != null) EntityCollectionClearCalled(this, new EventArgs());
        }

        #endregion
    }
}
