/*
 * Contract for a sync unit: a status message, an asynchronous download and a database save.
 */
using System.Threading.Tasks;

namespace Portable.Library.Sync
{
    interface IBatchSync
    {
        string Message();
        Task<bool> Download();
        bool SaveToDb();
    }
}
