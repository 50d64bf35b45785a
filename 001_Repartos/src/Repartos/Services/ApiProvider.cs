/*
 * Sends HTTP POST and GET requests and returns the response body as a string, or null when the
 * status is not a success or any exception occurs, so callers get a single failure signal. Each
 * call builds its own HttpClient and disposes it when done. With bearer set, both methods send
 * Literals.TokenObrodor, a static value the login view model assigns after a successful online
 * login.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Forms;
using Repartos.Services;

[assembly: Dependency(typeof(ApiProvider))]
namespace Repartos.Services
{
    public class ApiProvider : IApiProvider
    {
        public async Task<string> Post(string url, string parametros, bool bearer = false, bool isJson = false, bool lista = false)
        {
            try
            {
                // There are three body shapes. isJson sends parametros as it is. Otherwise
                // parametros must itself be JSON and becomes form fields: the login call passes
                // {"username":"X","password":"p"} with both flags false, giving the body
                // username=X&password=p.
                HttpContent httpContentParameter;

                if (isJson)
                    httpContentParameter = new StringContent(parametros, Encoding.UTF8, Literals.ApplicationJson);
                else
                {
                    // lista expects a JSON array of Key/Value objects and lets a key repeat; the
                    // dictionary form needs a JSON object with unique keys.
                    if (lista)
                        httpContentParameter = new FormUrlEncodedContent(JsonConvert.DeserializeObject<List<KeyValuePair<string, string>>>(parametros));
                    else
                        httpContentParameter = new FormUrlEncodedContent(JsonConvert.DeserializeObject<Dictionary<string, string>>(parametros));

                    httpContentParameter.Headers.ContentType = new MediaTypeHeaderValue(Literals.UrlEncoded);
                    httpContentParameter.Headers.ContentType.CharSet = Literals.Utf8;
                }

                using (var httpClient = new HttpClient())
                {
                    if (bearer)
                        httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue(Literals.Bearer, Literals.TokenObrodor);

                    var httpResponse = await httpClient.PostAsync(new Uri(url), httpContentParameter);
                    if (httpResponse.IsSuccessStatusCode)
                        return await httpResponse.Content.ReadAsStringAsync();
                    else
                        return null;
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine($"Error en Post(): {ex.Message}");
                return null;
            }
        }

        public async Task<string> Get(string url, bool bearer = false)
        {
            try
            {
                using (var httpClient = new HttpClient())
                {
                    // Sends the same Authorization header as Post, built here as a raw string from
                    // Literals.Bearer, a space and the token.
                    if (bearer)
                        httpClient.DefaultRequestHeaders.Add(Literals.Authorization, Literals.Bearer + " " + Literals.TokenObrodor);

                    var httpResponse = await httpClient.GetAsync(new Uri(url));

                    if (httpResponse.IsSuccessStatusCode)
                        return await httpResponse.Content.ReadAsStringAsync();
                    else
                        return null;
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine($"Error en Get(): {ex.Message}");
                return null;
            }
        }
    }
}
