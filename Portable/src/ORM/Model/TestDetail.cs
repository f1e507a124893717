/*
 * Maps one student's entry on a test to the SQLite TestDetail table, tied to a Test by TestId and
 * keyed by TestDetailId. Cost, bill and BP log values stay strings as received.
 */
using System.ComponentModel;

namespace Portable.ORM.Model
{
    using System;
    using Newtonsoft.Json;
    using SQLite;

    [Table("TestDetail")]
    public class TestDetail
    {
        [PrimaryKey]
        [JsonProperty("test_detail_id")]
        public int TestDetailId { get; set; }

        [JsonProperty("test_id")]
        public int TestId { get; set; }

        [JsonProperty("student_id")]
        public int StudentId { get; set; }

        [JsonProperty("teacher_id")]
        public string TeacherId { get; set; }

        [JsonProperty("student_class_id")]
        public int StudentClassId { get; set; }

        [JsonProperty("test_cost")]
        public string TestCost { get; set; }

        [JsonProperty("test_bill")]
        public string TestBill { get; set; }

        [JsonProperty("test_status")]
        public short TestStatus { get; set; }

        [JsonProperty("test_datetime")]
        public DateTime? DateTime { get; set; }


        [JsonProperty("test_type")]
        public short TestType { get; set; }

        [JsonProperty("is_bp_log")]
        public string IsBPLog { get; set; }

        [JsonProperty("bp_log_cost")]
        public string BPLogCost { get; set; }

        /// <summary>
        /// As with Test, the initializer sets Synced to true for every new object.
        /// </summary>
        [DefaultValue(true)]
        public bool Synced { get; set; } = true;
    }
}
