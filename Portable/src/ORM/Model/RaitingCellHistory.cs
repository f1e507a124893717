/*
 * One rating entry for a student class at a given time, keyed by DriveRatingId and pointing to
 * category, value and type rows by id, with JsonProperty mapping the snake_case JSON names.
 */
using System;
using Newtonsoft.Json;
using SQLite;

namespace Portable.ORM.Model
{
    [Table("RaitingCellHistory")]
    public class RaitingCellHistory
    {

        [PrimaryKey]
        [JsonProperty("drive_rating_id")]
        public int DriveRatingId { get; set; }

        [JsonProperty("student_class_id")]
        public int StudentClassId { get; set; }

        [JsonProperty("drive_rating_datetime")]
        public DateTime DriveRatingDatetime { get; set; }

        [JsonProperty("drive_rating_value_id")]
        public int DriveRatingValueId { get; set; }

        [JsonProperty("drive_rating_category_id")]
        public int DriveRatingCategoryId { get; set; }

        [JsonProperty("drive_rating_type_id")]
        public int DriveRatingTypeId { get; set; }
        /// <summary>
        /// Has no JsonProperty, so Newtonsoft uses the name NotSynced as it stands.
        /// </summary>
        public bool NotSynced { get; set; }


    }

}
