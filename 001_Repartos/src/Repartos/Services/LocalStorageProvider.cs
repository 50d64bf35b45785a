/*
 * Persists one LocalStorage object as a JSON string under the "LocalStorage" key of
 * Application.Current.Properties, and reads or writes its string properties by name through
 * reflection. Every read and write deserializes the whole object, changes it and serializes it
 * back, so no cached copy has to be kept in sync. Init clears session fields at start-up and
 * creates an all-empty record when the key is missing. Passwords are stored only as a salted
 * PBKDF2 string, which PasswordCoincide checks later.
 */
using Newtonsoft.Json;
using Repartos.Models;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Xamarin.Forms;
using Repartos.Services;

[assembly: Dependency(typeof(LocalStorageProvider))]
namespace Repartos.Services
{
    public class LocalStorageProvider : ILocalStorageProvider
    {
        /// <summary>
        /// Creación del diccionario 'LocalStorage' que constituye una key y value de una aplicación de Forms.
        /// </summary>
        public async void Init()
        {
            try
            {
                // The indexer throws when the key does not exist yet, which sends a first run into
                // the catch that creates the record.
                var isKeyLocalExist = Application.Current.Properties["LocalStorage"];

                //Realiza una limpieza de las variables LocalStorage para evitar pedidos no autorizados.
                Update(Literals.NombreNegocioLocalStorage, string.Empty);
                Update(Literals.ColorNegocioLocalStorage, string.Empty);
                Update(Literals.UrlActualizadoLocalStorage, string.Empty);
                Update(Literals.FotoBase64LocalStorage, string.Empty);
                Update(Literals.FirmaBase64LocalStorage, string.Empty);
                Update(Literals.IsConnectLocalStorage, string.Empty);
            }
            catch (Exception)
            {
                await GenerarNuevoLocalStorage();
            }
        }

        /// <summary>
        /// Writes Application.Current.Properties before its first await, so a Get made right after
        /// the call already sees the new value even though the save to disk is not awaited. Every
        /// failure is swallowed.
        /// </summary>
        public async void Update(string llave, string nuevoValor)
        {
            try
            {
                var localStorage = ObtenerLocalStorage();

                var propiedades = new List<PropertyInfo>(localStorage.GetType().GetProperties());

                bool isActualizado = false;
                foreach (var item in propiedades)
                {
                    if (llave == item.Name)
                    {
                        item.SetValue(localStorage, nuevoValor);
                        isActualizado = true;
                    }
                }

                if (isActualizado)
                {
                    var localStorageJson = JsonConvert.SerializeObject(localStorage);

                    Application.Current.Properties["LocalStorage"] = localStorageJson;
                    await Application.Current.SavePropertiesAsync();
                }
                else
                {
                    // No property matched llave, so the whole record is replaced with empty
                    // values, not just this key.
                    await GenerarNuevoLocalStorage();
                }
            }
            catch (Exception)
            {
            }
        }

        public async void Update(UserSession userSession)
        {
            try
            {
                LocalStorage localStorage = ObtenerLocalStorage();

                localStorage.Username = userSession.userName;
                // Each save draws a fresh 16-byte salt from a new Guid, so the stored string
                // changes every time, even for the same password.
                localStorage.Password = DerivarPassword(userSession.Password, Guid.NewGuid().ToByteArray());
                localStorage.Token = userSession.access_token;
                localStorage.TokenSyglobal = userSession.tokenSyglobal;

                var localStorageJson = JsonConvert.SerializeObject(localStorage);

                Application.Current.Properties["LocalStorage"] = localStorageJson;
                await Application.Current.SavePropertiesAsync();
            }
            catch (Exception)
            {
            }
        }

        public string Get(string llave)
        {
            try
            {
                string valor = string.Empty;
                var localStorage = ObtenerLocalStorage();

                var propiedades = new List<PropertyInfo>(localStorage.GetType().GetProperties());

                foreach (var item in propiedades)
                {
                    if (llave == item.Name)
                    {
                        // A null property throws here and the catch returns an empty string, so
                        // callers cannot tell a missing value from an empty one.
                        valor = item.GetValue(localStorage).ToString();
                    }
                }

                return valor;
            }
            catch (Exception)
            {
                return string.Empty;
            }

        }

        /// <summary>
        /// Indica si la contraseña corresponde a la guardada ("sal:derivada") por Update(UserSession).
        /// </summary>
        public static bool PasswordCoincide(string password, string guardado)
        {
            // An empty or unsalted value has no ':' and fails at once. Otherwise the salt is
            // decoded from the part before ':', the password is derived again and the whole
            // "salt:hash" string must match. Base64 never contains ':', so the split is
            // unambiguous. A salt part that is not valid Base64 throws FormatException to the
            // caller.
            return guardado.Contains(":") && DerivarPassword(password, Convert.FromBase64String(guardado.Split(':')[0])) == guardado;
        }

        /// <summary>
        /// Deriva la contraseña con PBKDF2 y la sal dada; devuelve "sal:derivada" en Base64, nunca la contraseña.
        /// </summary>
        private static string DerivarPassword(string password, byte[] sal)
        {
            // Uses 10,000 iterations and a 32-byte output. With a 16-byte salt the result is 24
            // Base64 characters, then ':', then 44 characters, 69 in all.
            using (var derivador = new Rfc2898DeriveBytes(password, sal, 10000))
                return Convert.ToBase64String(sal) + ":" + Convert.ToBase64String(derivador.GetBytes(32));
        }

        private LocalStorage ObtenerLocalStorage()
        {
            return JsonConvert.DeserializeObject<LocalStorage>(Application.Current.Properties["LocalStorage"].ToString());
        }

        private async Task GenerarNuevoLocalStorage()
        {
            var localStorage = new LocalStorage()
            {
                Username = string.Empty,
                Password = string.Empty,
                IdSalida = string.Empty,
                NombreNegocio = string.Empty,
                ColorNegocio = string.Empty,
                FirmaBase64 = string.Empty,
                FotoBase64 = string.Empty,
                IsConnect = string.Empty,
                IdComunicacion= string.Empty
            };

            var localStorageJson = JsonConvert.SerializeObject(localStorage);

            Application.Current.Properties["LocalStorage"] = localStorageJson;
            await Application.Current.SavePropertiesAsync();
        }
    }
}
