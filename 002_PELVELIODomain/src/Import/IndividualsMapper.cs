/*
 * Creates Individual records, with completed activity participations, from individual rows. It
 * skips rows whose legacy id in column 0 is already stored and rows with no participation flag
 * set. Locations are found by the legacy id in column 1 through a per-instance cache, and the
 * books are loaded once, when the mapper is constructed. An individual that fails validation is
 * still stored if the email is its only invalid property, with the email cleared.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Castle.ActiveRecord;
using PELVELIO.Domain.Models;

namespace PELVELIO.Domain.Import
{
    public class IndividualsMapper : AbstractMapper
    {
        public override void MapDataTable(DataTable table, Func<int, bool> reportProgress)
        {
            // A single snapshot; individuals created in this pass are not in it, so a legacy id
            // repeated within the table creates two records.
            var existingIndividuals = ActiveRecordBase<Individual>.FindAll();
            foreach (DataRow row in table.Rows)
            {
                if(!reportProgress(1))
                {
                    break;
                }

                if(HasParticipationInstitute(row))
                {
                    var legacyId = row[0] as string;
                    if(existingIndividuals.Count(x=>x.LegacyId == legacyId) == 0)
                    {
                        CreateIndividual(row);
                    }
                }
            }
        }

        private bool HasParticipationInstitute(DataRow row)
        {
            // Checks columns 17 to 41 (i from 1 to 25); any cell equal to "-1" or "1" qualifies
            // the row.
            for (int i = 1; i < 26; i++)
            {
                if (ParseBoolean(row[16 + i]))
                {
                    return true;
                }
            }
            return false;
        }

        private void CreateIndividual(DataRow row)
        {
            // A direct cast, so a DBNull cell throws InvalidCastException, unlike the "as string"
            // reads below, which yield null.
            var locationId = (string) row[1];
            var location = GetLocationFromCacheOrDb(locationId);

            // Location is null when the cached geography is missing or is not a Locality.
            var individual = new Individual
                                {
                                    Location = location as Locality,
                                    GivenName = row[4] as string,
                                    FamilyName = row[5] as string,
                                    Gender = row[6] as string,
                                    DateOfBirth = CreateDate(row[8] as string, row[9] as string, row[10] as string),
                                    Enrolled = true,
                                    Address = row[15] as string,
                                    PrimaryPhone = row[42] as string,
                                    Email = row[44] as string,
                                    LegacyId = row[0] as string
                                };
            // If the year cell in column 10 does not parse, CreateDate throws while the object is
            // built, before validation, and that ends the whole import.
            if(individual.IsValid())
            {
                individual.Create();
                CreateActivityParticipations(individual, row);
            }
            else
            {
                var prop = individual.GetType().GetProperty("Email");
                // Stores the record only when Email is the one property with errors; any other
                // validation failure drops the row without a trace.
                if (individual.PropertiesValidationErrorMessages.Count == 1  && individual.PropertiesValidationErrorMessages.Contains(prop))
                {
                    individual.Email = null;
                    individual.Create();
                    CreateActivityParticipations(individual, row);
                }
            }
        }

        private void CreateActivityParticipations(Individual individual, DataRow row)
        {
            // Only the first eight flags, columns 17 to 24, map to books. Flag i picks the book
            // whose Level is i as text, so column 19 (i = 3) picks Level "3"; First throws if no
            // such book exists.
            for (int i = 1; i < 9; i++)
            {
                if (ParseBoolean(row[16 + i]))
                {
                    var activityParticipation = new ActivityParticipation();
                    activityParticipation.Individual = individual;
                    activityParticipation.ActivityType = _books.Where(x=>x.Level == i.ToString()).First();
                    activityParticipation.IsCompleted = true;
                    activityParticipation.Create();
                }
            }  
        }

        /// <summary>
        /// Misses are cached too: a null result is stored, so an unknown location id is queried
        /// only once per mapper.
        /// </summary>
        private readonly Dictionary<string, Geography> _geoCache = new Dictionary<string, Geography>();

        /// <summary>
        /// A field initializer, so the books are queried each time a mapper is constructed, not
        /// each time a row is read.
        /// </summary>
        private readonly ActivityType[] _books =  ActivityType.GetAllRuhiBooks().ToArray();
        private Geography GetLocationFromCacheOrDb(string locationId)
        {
            Geography location;
            if(!_geoCache.TryGetValue(locationId, out location))
            {
                location = Geography.FindByLegacyId(locationId);               
                _geoCache.Add(locationId, location);
            }
            return location;
        }
    }
}
