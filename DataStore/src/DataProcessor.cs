using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Threading;
using DataStore.Cryptography;
using DataStore.DatabaseSqlExpress;
using DalviVia.WF.Logging;

namespace DataStore
{
    /// <summary>
    /// Writes access log entries to the database in the background, in the order they were added,
    /// and reads the comments kept about a document. All SQL is parameterised.
    /// </summary>
    public class DataProcessor
    {
        private static readonly Lazy<DataProcessor> _instance = new Lazy<DataProcessor>(() => new DataProcessor());

        private readonly BlockingCollection<NewEntry> _queue = new BlockingCollection<NewEntry>();

        public static DataProcessor Instance
        {
            get { return _instance.Value; }
        }

        private DataProcessor()
        {
            var worker = new Thread(WriteQueued) { IsBackground = true, Name = "DataProcessor" };
            worker.Start();
        }

        /// <summary>
        /// Queues the entry; it is written by the background writer (failures are logged there).
        /// </summary>
        public void Add(NewEntry entry)
        {
            if (entry == null || entry.log == null)
                throw new ArgumentNullException(nameof(entry));
            _queue.Add(entry);
        }

        /// <summary>
        /// The comments about the document with this number and state, newest first.
        /// </summary>
        public List<Comment> GetComments(string number, string state)
        {
            var comments = new List<Comment>();
            using (var connection = Database.Instance.Open())
            using (var command = connection.CreateCommand())
            {
                command.CommandText = "SELECT Id, Text, Created, StationName FROM dbo.Comments WHERE NumberHash = @hash ORDER BY Created DESC";
                command.Parameters.Add("@hash", SqlDbType.Char, 64).Value = DocumentKey(number, state);
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        comments.Add(new Comment
                        {
                            Id = reader.GetInt32(0),
                            Text = reader.GetString(1),
                            Created = reader.GetDateTime(2),
                            StationName = reader.IsDBNull(3) ? null : reader.GetString(3).Decrypt()
                        });
                    }
                }
            }
            return comments;
        }

        /// <summary>
        /// The look-up key of a document: the keyed hash of its plain number and state.
        /// </summary>
        internal static string DocumentKey(string number, string state)
        {
            return ((number ?? string.Empty) + "|" + (state ?? string.Empty)).LookupHash();
        }

        private void WriteQueued()
        {
            foreach (var entry in _queue.GetConsumingEnumerable())
            {
                try
                {
                    Insert(entry);
                }
                catch (Exception ex)
                {
                    GlobalLogger.Instance.Exception(ex, "Access log entry not stored", "DataProcessor.Add");
                }
            }
        }

        private void Insert(NewEntry entry)
        {
            var log = entry.log;
            using (var connection = Database.Instance.Open())
            using (var command = connection.CreateCommand())
            {
                command.CommandText =
                    "INSERT INTO dbo.AccessLog (NumberHash, Number, IIN, TimeScan, AuthType, FirstName, LastName, MiddleName, Gender, " +
                    "Birthdate, HairColor, EyeColor, Weight, Country, City, Address, PostalCode, JurisdictionCode, ExpirationDate, " +
                    "IssuedDate, IssuedBy, Phone, Email, ClassOfDriversLicense, StationName, CrCardTimeScan, CardHolderName, " +
                    "CreditCardNumberLast4, CreditCardType, NameImageId, NameImageCreditCard) VALUES (@NumberHash, @Number, @IIN, " +
                    "@TimeScan, @AuthType, @FirstName, @LastName, @MiddleName, @Gender, @Birthdate, @HairColor, @EyeColor, @Weight, " +
                    "@Country, @City, @Address, @PostalCode, @JurisdictionCode, @ExpirationDate, @IssuedDate, @IssuedBy, @Phone, " +
                    "@Email, @ClassOfDriversLicense, @StationName, @CrCardTimeScan, @CardHolderName, @CreditCardNumberLast4, " +
                    "@CreditCardType, @NameImageId, @NameImageCreditCard)";
                var number = string.IsNullOrEmpty(log.Number) ? null : log.Number.Decrypt();
                Add(command, "@NumberHash", number == null ? null : DocumentKey(number, log.JurisdictionCode));
                Add(command, "@Number", log.Number);
                Add(command, "@IIN", log.IIN);
                Add(command, "@TimeScan", log.TimeScan);
                Add(command, "@AuthType", log.AuthType);
                Add(command, "@FirstName", log.FirstName);
                Add(command, "@LastName", log.LastName);
                Add(command, "@MiddleName", log.MiddleName);
                Add(command, "@Gender", log.Gender);
                Add(command, "@Birthdate", log.Birthdate);
                Add(command, "@HairColor", log.HairColor);
                Add(command, "@EyeColor", log.EyeColor);
                Add(command, "@Weight", log.Weight);
                Add(command, "@Country", log.Country);
                Add(command, "@City", log.City);
                Add(command, "@Address", log.Address);
                Add(command, "@PostalCode", log.PostalCode);
                Add(command, "@JurisdictionCode", log.JurisdictionCode);
                Add(command, "@ExpirationDate", log.ExpirationDate);
                Add(command, "@IssuedDate", log.IssuedDate);
                Add(command, "@IssuedBy", log.IssuedBy);
                Add(command, "@Phone", log.Phone);
                Add(command, "@Email", log.Email);
                Add(command, "@ClassOfDriversLicense", log.ClassOfDriversLicense);
                Add(command, "@StationName", log.StationName);
                Add(command, "@CrCardTimeScan", log.CrCardTimeScan);
                Add(command, "@CardHolderName", log.CardHolderName);
                Add(command, "@CreditCardNumberLast4", log.CreditCardNumberLast4);
                Add(command, "@CreditCardType", log.CreditCardType);
                Add(command, "@NameImageId", entry.NameImageId);
                Add(command, "@NameImageCreditCard", entry.NameImageCreditCard);
                command.ExecuteNonQuery();
            }
        }

        private static void Add(SqlCommand command, string name, object value)
        {
            command.Parameters.AddWithValue(name, value ?? DBNull.Value);
        }
    }
}
