/*
 * Declares a single contract, CloseApp, with no parameters or result.
 */
namespace Letai.Interfaces
{
    public interface ICloseApplication
    {
        void CloseApp();
    }
}
