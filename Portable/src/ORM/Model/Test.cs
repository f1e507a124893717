/*
 * Maps a test record from snake_case JSON to the SQLite Test table, keyed by TestId. Several
 * numeric-looking values, such as point, teacher, number and capacity, are kept as strings exactly
 * as received.
 */
using System.ComponentModel;

namespace Portable.ORM.Model
{
    using System;
    using Newtonsoft.Json;
    using SQLite;

    [Table("Test")]
    public class Test
    {
        [PrimaryKey]
        [JsonProperty("test_id")]
        public int TestId { get; set; }

        [JsonProperty("test_datetime")]
        public DateTime? DateTime { get; set; }

        [JsonProperty("test_text")]
        [MaxLength(500)]
        public string TestText { get; set; }

        [JsonProperty("test_type")]
        public short TestType { get; set; }

        [JsonProperty("test_point")]
        public string TestPoint { get; set; }

        [JsonProperty("teacher_id")]
        public string TeacherId { get; set; }

        /// <summary>
        /// Filled from the JSON key "test_number".
        /// </summary>
        [JsonProperty("test_number")]
        public string ListeNummer { get; set; }

        [JsonProperty("test_isarchived")]
        public short IsArchived { get; set; }

        [JsonProperty("test_isbooked")]
        public short IsBooked { get; set; }


        [JsonProperty("tuv_filiale_init")]
        public string TuvInit { get; set; }

        [JsonProperty("test_capacity")]
        public string Capacity { get; set; }

        /// <summary>
        /// The initializer, not the attribute, makes a new Test start with Synced as true; the JSON
        /// carries no matching key.
        /// </summary>
        [DefaultValue(true)]
        public bool Synced { get; set; } = true;

        /// <summary>
        /// Reuses the numeric values of Portable.Helpers.TestTypes, so a TestType value can be cast
        /// and compared against these two members.
        /// </summary>
        public enum TestTypes
        {
            Praxis = Portable.Helpers.TestTypes.PraktischePrüfung,
            Theory = Portable.Helpers.TestTypes.TheoretischePrufung
        }
    }
}
