/*
 * Rating type serving as SQLite row and Newtonsoft target, its JSON names mapped by JsonProperty.
 */
using Newtonsoft.Json;
using SQLite;

namespace Portable.ORM.Model
{
    [Table("RaitingType")]
    public class RaitingType
    {
        [PrimaryKey]
        [JsonProperty("drive_rating_type_id")]
        public int DriveRatingTypeId { get; set; }

        [JsonProperty("drive_rating_type_name")]
        public string DriveRatingTypeName { get; set; }


    }

}
