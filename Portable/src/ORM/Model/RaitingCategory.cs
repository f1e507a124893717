/*
 * Rating category serving both as SQLite row and as Newtonsoft target; JsonProperty maps the
 * snake_case JSON names to these properties.
 */
using Newtonsoft.Json;
using SQLite;

namespace Portable.ORM.Model
{
    [Table("RaitingCategory")]
    public class RaitingCategory
    {
        [PrimaryKey]
        [JsonProperty("drive_rating_category_id")]
        public int DriveRatingCategoryId { get; set; }

        [JsonProperty("drive_rating_category_name")]
        public string DriveRatingCategoryName { get; set; }


    }

}
