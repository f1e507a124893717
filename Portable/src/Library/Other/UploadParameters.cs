/*
 * Plain holder of four public string fields with no behaviour.
 */
namespace Portable.Library.Other
{
    public class UploadParameters
    {
        public string id;
        public string cls;
        public string status;
        public string state;
    }
}
