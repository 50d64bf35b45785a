/*
 * Asynchronous SMS and survey operations; most take a NotaReparto and an idSalida,
 * EnviarSmsPendiente and EnviarEncuestaPendiente take no arguments, and every method yields a
 * bool.
 */
using System.Threading.Tasks;
using Repartos.Models;

namespace Repartos.Services
{
    public interface ISmsProvider
    {
        Task<bool> EnviarSmsActualizarReparto(int idEstatus, NotaReparto notaReparto, string idSalida, int SubEstatus);

        Task<bool> GuardarSmsActualizarReparto(int idEstatus, NotaReparto notaReparto, string idSalida, int SubEstatus);

        Task<bool> EnviarSmsNotaReparto(NotaReparto notaReparto, string idSalida);

        Task<bool> EnviarSmsPendiente();

        Task<bool> EnviarEncuestaPendiente();
    }
}
