/*
 * SQLite row for a log type keyed by log_type_id; the snake_case property names become the column
 * names as written.
 */
using System.ComponentModel;
using SQLite;

namespace Portable.ORM.Model
{
    [Table("LogType")]
    public class LogType
    {
        [PrimaryKey]
        public int log_type_id { get; set; }

        public string log_type_idiom { get; set; }

        public string log_type_name { get; set; }

        public int log_type_is_driving { get; set; }

        public int fl_access_id { get; set; }

        public string fl_access_idiom { get; set; }

        public string fl_logtype_color { get; set; }

        public string fl_logtype_shortcut { get; set; }

        public string fl_price_type_idiom { get; set; }

        /// <summary>
        /// Nullable int, so a row may hold no order value at all.
        /// </summary>
        [DefaultValue(0)] 
        public int? fl_logtype_order { get; set; }

        public string log_minute_cateogry_idiom { get; set; }

    }
}
