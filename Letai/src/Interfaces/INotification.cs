/*
 * Contract for CreateNotification, taking an id, title, uri and content, plus SendToken.
 */
namespace Letai.Interfaces
{
    public interface INotification
    {
        void CreateNotification(int messageId, string title, string uri, string content);

        void SendToken();
    }
}
