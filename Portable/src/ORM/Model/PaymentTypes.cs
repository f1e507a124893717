/*
 * SQLite row for a payment method keyed by payment_method_id, with its name and an enabled value
 * stored as short.
 */
using System.ComponentModel;
using SQLite;

namespace Portable.ORM.Model
{
    [Table("PaymentTypes")]
    public class PaymentTypes
    {
        [PrimaryKey]
        public int payment_method_id { get; set; }

        public string payment_method_name { get; set; }

        [DefaultValue(1)]
        public short payment_method_enabled { get; set; }
    }
}
