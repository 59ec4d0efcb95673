/*
 * Flattens a DocumentModel, whose fields are keyed by data source, into single values. For each
 * field it takes the value from the first source in AvailableSources that has one. Each property
 * reads the model on every access, so later changes to the model's maps show through.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SolvaRio.Authentication {
    public class PlainDocumentModel {
        public PlainDocumentModel() {
        }
        public PlainDocumentModel(DocumentModel model,
            DataSource[] dataSources = null) {
            if (model == null)
                throw new ArgumentNullException(nameof(model));
            this.Model = model;
            // With no list given, the priority is PDF417, Rfid, MRZ, MagStripe, Ocr, IROcr, kept
            // only where the model marks the source available. A null set on the model gives an
            // empty list, so every property returns null. A list that is passed in is used as
            // given, without that filter.
            this.AvailableSources = dataSources ?? new[] {
                DataSource.PDF417,
                DataSource.Rfid,
                DataSource.MRZ,
                DataSource.MagStripe,
                DataSource.Ocr,
                DataSource.IROcr,
            }.Where(x => model.AvailableSources != null && model.AvailableSources.Contains(x)).ToArray();
        }
        public DocumentModel Model { get; set; }
        public string Number => this.GetValue(Model.Numbers);
        public string DocumentType => this.GetValue(Model.DocumentTypes);
        public DateTime? ExpirationDate => this.GetNullableValue(Model.ExpirationDates);
        public DateTime? IssueDate => this.GetNullableValue(Model.IssueDates);
        public DateTime? Birthdate => this.GetNullableValue(Model.Birthdates);
        /// <summary>
        /// Returns null when no source gives a birth date.
        /// </summary>
        public int? Age {
            get {
                if (!Birthdate.HasValue)
                    return null;
                var today = DateTime.Today;
                var age = today.Year - Birthdate.Value.Year;
                // Subtracts one when this year's birthday hasn't come yet. For example, someone
                // born in June and checked in March of a year 24 later gets 24, then 23.
                if (today < Birthdate.Value.AddYears(age)) age--;
                return age;
            }
        }

        public Name Name => this.GetValue(Model.Names);
        public Address Address => this.GetValue(Model.Addresses);
        public string Gender => this.GetValue(Model.Genders);
        public string EyeColor => this.GetValue(Model.EyeColors);
        public string HairColor => this.GetValue(Model.HairColors);
        public string Height => this.GetValue(Model.Heights);
        public string Race => this.GetValue(Model.Races);
        public string WeightKG => this.GetValue(Model.WeightsKG);
        public string WeightLBS => this.GetValue(Model.WeightsLBS);
        public bool? RealId => this.GetNullableValue(Model.RealId);

        public bool? Donor => this.GetNullableValue(Model.Donor);
        public DocumentDetails DocumentDetails => this.GetValue(Model.DocumentDetails);
        /// <summary>
        /// Returns the first match in priority order, or default (null for reference types) when
        /// the map is null or no listed source has a value.
        /// </summary>
        private T GetValue<T>(Dictionary<DataSource, T> dict) {
            if (dict == null)
                return default(T);
            foreach (var source in this.AvailableSources) {
                T value;
                if (dict.TryGetValue(source, out value))
                    return value;
            }
            return default(T);
        }
        /// <summary>
        /// Works the same way for value types, returning null instead of a zero value when nothing
        /// is found.
        /// </summary>
        private T? GetNullableValue<T>(Dictionary<DataSource, T> dict) where T : struct {
            if (dict == null)
                return default(T?);
            foreach (var source in this.AvailableSources) {
                T value;
                if (dict.TryGetValue(source, out value))
                    return value;
            }
            return default(T?);
        }
        public DataSource[] AvailableSources { get; set; }
    }
}
