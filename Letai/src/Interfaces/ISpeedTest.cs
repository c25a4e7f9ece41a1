/*
 * Contract whose StartTest takes a login and an integer flag and returns an awaitable Task.
 */
using System.Threading.Tasks;

namespace Letai.Interfaces
{
    public interface ISpeedTest
    {
        Task StartTest(string login, int isImsi);
    }
}
