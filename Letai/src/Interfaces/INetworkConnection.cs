/*
 * Contract with a settable connection flag, a type string and CheckConnection.
 */
namespace Letai.Interfaces
{
    public interface INetworkConnection
    {
        bool IsConnected { get; set; }

        string Type { get; set; }

        void CheckConnection();
    }
}
