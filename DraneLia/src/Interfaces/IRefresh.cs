/*
 * Declares a single-method contract through which implementers receive a string result.
 */
namespace DraneLia.Interfaces
{
    #region Refresh Interface
    public interface IRefresh
    {
        void Refresh(string result);
    }
    #endregion
}
