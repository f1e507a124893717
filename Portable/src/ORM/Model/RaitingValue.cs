/*
 * Rating value row keyed by DriveRatingValueId, with a numeric value, a name and a color string;
 * JsonProperty maps the snake_case JSON names for Newtonsoft.
 */
using Newtonsoft.Json;
using SQLite;

namespace Portable.ORM.Model
{
    [Table("RaitingValue")]
    public class RaitingValue
    {
        [PrimaryKey]
        [JsonProperty("drive_rating_value_id")]
        public int DriveRatingValueId { get; set; }

        [JsonProperty("drive_rating_value")]
        public int DriveRatingValue { get; set; }

        [JsonProperty("drive_rating_name")]
        public string DriveRatingName { get; set; }

        [JsonProperty("drive_rating_color")]
        public string DriveRatingColor { get; set; }


    }

}
