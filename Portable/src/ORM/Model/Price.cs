/*
 * SQLite row for a price detail keyed by PriceDetailId rather than PriceId; class, type and both
 * price values are text columns.
 */
using SQLite;

namespace Portable.ORM.Model
{
    [Table("Price")]
    public class Price
    {
        [PrimaryKey]
        public int PriceDetailId { get; set; }

        public int PriceId { get; set; }

        public string ClassId { get; set; }

        public string PriceIdiom { get; set; }

        public string PriceType { get; set; }

        public string PriceP1 { get; set; }

        public string PriceP2 { get; set; }

        public short PriceIsFix { get; set; }

    }
}
