/*
 * SQLite row for a profile image keyed by Id, holding raw image bytes and the image URL.
 */
using Newtonsoft.Json;
using SQLite;

namespace Portable.ORM.Model
{
    [Table("ProfileFoto")]
    public class ProfileFoto
    {
        [PrimaryKey]
        public int Id { get; set; }

        public byte[] ImageBytes { get; set; }

        public string ImageUrl { get; set; }

    }

}
