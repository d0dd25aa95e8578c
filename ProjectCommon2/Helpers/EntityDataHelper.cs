/*
 * Stamps create and update audit fields on entities from a UserModifiedHeader, and formats
 * nullable values as strings. AutoPopulateCreateUpdateFields checks which audit interfaces the
 * entity's type implements and calls the matching private setter. Each setter throws
 * HeaderPropertiesMissingException, naming the first header field that is null or empty, before it
 * writes anything. Create fields are written only for entities flagged as new.
 */
using System;
using ProjectCommon2.Interfaces;
using ProjectCommon2.Wcf.MessageHeaders;
using ProjectCommon2.Wcf.Exceptions;

namespace ProjectCommon2.Helpers
{
    public class EntityDataHelper
    {
        /// <summary>
        /// A public static field, so a change made by any caller applies to every later use.
        /// </summary>
        public static String ShortDateFormat = "MM/dd/yyyy";

        #region private methods
        private static void SetUpdateInformation(IEntityImplimentsUpdateInformation _EntityToUpdate, UserModifiedHeader _Header)
        {
            #region required checks

            if (_Header.UpdateDatetime == null)
            {
                throw new HeaderPropertiesMissingException("UpdateDateTime");
            }
            if (_Header.UpdatedByUser == null || _Header.UpdatedByUser == string.Empty)
            {
                throw new HeaderPropertiesMissingException("UpdatedByUser");
            }
            if (_Header.UpdatedAtMachine == null || _Header.UpdatedAtMachine == string.Empty)
            {
                throw new HeaderPropertiesMissingException("UpdatededAtUser");
            }

            #endregion

            _EntityToUpdate.UpdatedOn = _Header.UpdateDatetime;
            _EntityToUpdate.UpdatedBy = _Header.UpdatedByUser;
            _EntityToUpdate.UpdatedAt = _Header.UpdatedAtMachine;
        }

        private static void SetCreateInformation(IEntityImplimentsCreateInformation _EntityToUpdate, UserModifiedHeader _Header)
        {
            // Any value other than true leaves the create fields untouched, and no create header
            // checks run.
            if (_EntityToUpdate.IsNew == null || _EntityToUpdate.IsNew != true)
                return;

            #region required checks

            if (_Header.CreateDatetime == null)
            {
                throw new HeaderPropertiesMissingException("CreateDateTime");
            }
            if (_Header.CreatedByUser == null || _Header.CreatedByUser == string.Empty)
            {
                throw new HeaderPropertiesMissingException("CreatedByUser");
            }
            if (_Header.CreatedAtMachine == null || _Header.CreatedAtMachine == string.Empty)
            {
                throw new HeaderPropertiesMissingException("CreatedAtUser");
            }

            #endregion

            _EntityToUpdate.CreatedOn = _Header.CreateDatetime;
            _EntityToUpdate.CreatedBy = _Header.CreatedByUser;
            _EntityToUpdate.CreatedAt = _Header.CreatedAtMachine;
        }
        #endregion

        public static void AutoPopulateCreateUpdateFields(ICustomEntity _Entity, UserModifiedHeader _Header)
        {
            #region required checks

            // A null entity is silently skipped. A null header throws even when the entity
            // implements neither audit interface.
            if (_Entity == null) return;

            if (_Header == null)
                throw new HeaderNotFoundException();

            #endregion

            // GetInterfaces includes inherited interfaces, so an entity implementing both gets
            // both stamps. Their relative order follows GetInterfaces, which does not guarantee
            // one.
            foreach (Type type in _Entity.GetType().GetInterfaces())
            {
                if (type.Equals(typeof(IEntityImplimentsCreateInformation)))
                    SetCreateInformation((IEntityImplimentsCreateInformation)_Entity, _Header);
                else if (type.Equals(typeof(IEntityImplimentsUpdateInformation)))
                    SetUpdateInformation((IEntityImplimentsUpdateInformation)_Entity, _Header);
            }
        }

        /// <summary>
        /// Uses the value's default ToString; for example 5 gives "5" and null gives an empty
        /// string.
        /// </summary>
        public static string GetString<T>(T? data) where T : struct
        {
            if (data.HasValue)
                return data.Value.ToString();
            return string.Empty;
        }

        public static string GetString<T>(T? data, string format) where T : struct
        {
            // The format is spliced into a composite format string, so it must not contain braces.
            // For example, "N2" with 3.5 gives "{0:N2}" and then "3.50" in the current culture.
            if (data.HasValue)
                return string.Format("{0:" + format + "}", data.Value);
            return string.Empty;
        }

        public static string GetStringWithDefault<T>(T? data, string nullDefault) where T : struct
        {
            if (data.HasValue)
                return data.Value.ToString();
            // A null value yields nullDefault instead of an empty string.
            return nullDefault;
        }

        public static string GetStringWithDefault<T>(T? data, string format, string nullDefault) where T : struct
        {
            if (data.HasValue)
                return string.Format("{0:" + format + "}", data.Value);
            return nullDefault;
        }
    }
}
