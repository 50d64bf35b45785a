/*
 * Asynchronous POST and GET by URL, each yielding a string; the boolean flags choose request
 * options.
 */
using System.Threading.Tasks;

namespace Repartos.Services
{
    public interface IApiProvider
    {
        Task<string> Post(string url, string parametros, bool bearer = false, bool isJson = false, bool lista = false);

        Task<string> Get(string url, bool bearer = false);
    }
}
