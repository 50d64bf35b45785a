/*
 * Key-value storage: Init, read by key, write one value or a whole UserSession.
 */
using Repartos.Models;

namespace Repartos.Services
{
    public interface ILocalStorageProvider
    {
        void Init();
        void Update(string llave, string nuevoValor);
        void Update(UserSession userSession);
        string Get(string llave);
    }
}
