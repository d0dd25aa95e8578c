/*
 * Checks how audit fields on an entity are filled from a header that says who created and who last
 * updated it. Create fields are written only when the entity is new, and update fields are written
 * in both cases. It also checks the errors for a missing header or a blank header field. The last
 * test covers the helper's conversion of nullable values to strings, with a format and a fallback.
 */
using System;
using ProjectCommon2.Helpers;
using ProjectCommon2.Wcf.Exceptions;
using ProjectCommon2.Wcf.MessageHeaders;
using Xunit;

namespace ProofsAndAlgorithms.Tests.ProjectCommon2
{
    public class EntityDataHelperTests
    {
        /// <summary>
        /// Builds a header with every field set, so each test can blank a single field to provoke
        /// one error.
        /// </summary>
        private static UserModifiedHeader Header()
        {
            return new UserModifiedHeader
            {
                CreateDatetime = new DateTime(2026, 1, 2), CreatedByUser = "ana", CreatedAtMachine = "pc1",
                UpdateDatetime = new DateTime(2026, 3, 4), UpdatedByUser = "bob", UpdatedAtMachine = "pc2"
            };
        }

        [Fact]
        public void StampsCreateFieldsOnNewEntitiesAndUpdateFieldsOnAll()
        {
            AuditedPerson fresh = new AuditedPerson { IsNew = true };
            AuditedPerson old = new AuditedPerson { IsNew = false };

            EntityDataHelper.AutoPopulateCreateUpdateFields(fresh, Header());
            EntityDataHelper.AutoPopulateCreateUpdateFields(old, Header());

            Assert.Equal(new object[] { new DateTime(2026, 1, 2), "ana", "pc1", new DateTime(2026, 3, 4), "bob", "pc2" },
                new object[] { fresh.CreatedOn, fresh.CreatedBy, fresh.CreatedAt, fresh.UpdatedOn, fresh.UpdatedBy, fresh.UpdatedAt });
            // An entity that is not new keeps its create fields untouched, still null here, while
            // its update fields are written.
            Assert.Null(old.CreatedBy);
            Assert.Equal("bob", old.UpdatedBy);
        }

        [Fact]
        public void MissingHeaderOrFieldThrows()
        {
            UserModifiedHeader noCreator = Header();
            // An empty user counts as missing, the same as null, when a new entity needs its
            // create fields.
            noCreator.CreatedByUser = "";
            UserModifiedHeader noUpdater = Header();
            noUpdater.UpdatedAtMachine = null;

            // A null header is rejected before any field is read.
            Assert.Throws<HeaderNotFoundException>(() => EntityDataHelper.AutoPopulateCreateUpdateFields(new AuditedPerson(), null));
            Assert.Throws<HeaderPropertiesMissingException>(() => EntityDataHelper.AutoPopulateCreateUpdateFields(new AuditedPerson { IsNew = true }, noCreator));
            // The null update machine alone is enough to throw, even though every create field is
            // set.
            Assert.Throws<HeaderPropertiesMissingException>(() => EntityDataHelper.AutoPopulateCreateUpdateFields(new AuditedPerson(), noUpdater));
        }

        [Fact]
        public void GetStringFormatsOrFallsBack()
        {
            DateTime? day = new DateTime(2026, 12, 13);

            // ShortDateFormat puts the month first, with slashes and a four-digit year.
            Assert.Equal("12/13/2026", EntityDataHelper.GetString(day, EntityDataHelper.ShortDateFormat));
            Assert.Equal("42", EntityDataHelper.GetString((int?)42));
            // With no default supplied, a null value gives an empty string.
            Assert.Equal(String.Empty, EntityDataHelper.GetString((int?)null));
            Assert.Equal("none", EntityDataHelper.GetStringWithDefault((int?)null, "none"));
            // For a null date the default wins and the format is never applied.
            Assert.Equal("none", EntityDataHelper.GetStringWithDefault((DateTime?)null, "yyyy", "none"));
            Assert.Equal("2026", EntityDataHelper.GetStringWithDefault(day, "yyyy", "none"));
        }
    }
}
