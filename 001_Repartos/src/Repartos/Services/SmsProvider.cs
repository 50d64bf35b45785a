/*
 * Builds customer SMS messages and the Encuesta request for a delivery note. It either posts them
 * through IApiProvider as Json.NET-serialized ObrodorBodyContent envelopes, or stores them as
 * SmsOff and EncuestaOff rows through TablaDataBase. The public Enviar methods choose a template
 * and output id, call the private EnviarSms and EnviarEncuesta, and turn the response text into a
 * bool. The Guardar methods make the same choices but write rows instead. The Pendiente methods
 * later read those rows back, rebuild the request models and post each one. The class is
 * registered with the Xamarin.Forms DependencyService and fetches its collaborators from it.
 */
using Newtonsoft.Json;
using Repartos.DB;
using Repartos.Models;
using Repartos.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

[assembly: Dependency(typeof(SmsProvider))]
namespace Repartos.Services
{
    /// <summary>
    /// Each public Task method catches every exception and reports it as false. Parse errors, a
    /// null idOrderEcommerce or a throwing post therefore never reach the caller.
    /// </summary>
    public class SmsProvider : ISmsProvider
    {
        /// <summary>
        /// Fetched once in the constructor; every post in this class goes through it.
        /// </summary>
        private readonly IApiProvider apiProvider;
        private readonly ILocalStorageProvider localStorageManagement;

        /// <summary>
        /// Collaborators are resolved from DependencyService when the object is constructed, not on
        /// each call.
        /// </summary>
        public SmsProvider()
        {
            apiProvider = DependencyService.Get<IApiProvider>();
            localStorageManagement = DependencyService.Get<ILocalStorageProvider>();
        }

        /// <summary>
        /// idEstatus 29 sends type 6: SmsMsgErrorEntrega when SubEstatus is 2, SmsMsgErrorEntregaPD
        /// for any other SubEstatus. Any other idEstatus sends type 4 with SmsMsgOkEntrega, but
        /// only when SubEstatus is 3, and then posts the Encuesta. Any other combination sends
        /// nothing and returns false, for example idEstatus 30 with SubEstatus 1.
        /// </summary>
        public async Task<bool> EnviarSmsActualizarReparto(int idEstatus, NotaReparto notaReparto, string idSalida, int SubEstatus)
        {
            try
            {
                // resultadoSms starts empty, so any path that sends nothing ends in false.
                string resultadoSms = string.Empty;
                string textoSms = string.Empty;
                string idOutput = string.Empty;
                int idSms = 0;

                // unidadNegocio 1 selects SmsMarinaInfo; any other number selects SmsBodegonInfo.
                // The indexes used below read from the chosen array.
                string[] negocioInfo = int.Parse(notaReparto.unidadNegocio) == 1 ? Literals.SmsMarinaInfo : Literals.SmsBodegonInfo;
   
                if (idEstatus == 29)
                {
                    if (SubEstatus == 2)//No localizado
                    {
                        idSms = 6;//SMS, Error Entrega Reparto
                        textoSms = Literals.SmsMsgErrorEntrega;
                        textoSms = textoSms.Replace(Literals.TagReplace, negocioInfo[3]);//Nombre del negocio
                        textoSms = textoSms.Replace(Literals.TagReplace2, negocioInfo[4]);//telefono del negocio

                        // Order ids of 10 or more characters become the output id; shorter ones
                        // fall back to idSalida. For example, a 12-character idOrderEcommerce is
                        // sent as ValorAdicional01, while an empty one sends idSalida.
                        if (notaReparto.idOrderEcommerce.Length >= 10)
                            idOutput = notaReparto.idOrderEcommerce;
                        else
                            idOutput = idSalida;

                        resultadoSms = await EnviarSms(notaReparto, textoSms, idOutput, idSms);
                    }
                    else //Domicilio incorrecto (Falso Positivo)
                    {
                        // Uses the same replacements and output-id rule as the SubEstatus 2
                        // branch; only the template differs.
                        idSms = 6;//SMS, Error Entrega Reparto
                        textoSms = Literals.SmsMsgErrorEntregaPD;
                        textoSms = textoSms.Replace(Literals.TagReplace, negocioInfo[3]);
                        textoSms = textoSms.Replace(Literals.TagReplace2, negocioInfo[4]);

                        if (notaReparto.idOrderEcommerce.Length >= 10)
                            idOutput = notaReparto.idOrderEcommerce;
                        else
                            idOutput = idSalida;

                        resultadoSms = await EnviarSms(notaReparto, textoSms, idOutput, idSms);
                    }
                }
                else //Entrega correcta
                {
                    if (SubEstatus == 3)
                    {
                        idSms = 4;//SMS, Confirmacion de entrega
                        textoSms = Literals.SmsMsgOkEntrega;

                        // Unlike the error branches, the 10-character rule here also decides the
                        // text: negocioInfo[2] for order-backed notes, negocioInfo[1] otherwise.
                        if (notaReparto.idOrderEcommerce.Length >= 10)
                        {
                            textoSms = textoSms.Replace(Literals.TagReplace, negocioInfo[2]);
                            idOutput = notaReparto.idOrderEcommerce;
                        }
                        else
                        {
                            textoSms = textoSms.Replace(Literals.TagReplace, negocioInfo[1]);
                            idOutput = idSalida;
                        }
                        resultadoSms = await EnviarSms(notaReparto, textoSms, idOutput, idSms);
                        // The Encuesta is sent after the SMS and only on this branch. Its returned
                        // text is discarded, so a failed Encuesta post never changes the result.
                        await EnviarEncuesta(notaReparto);
                    }
                }

                // EnviarSms returns null after its own exception and the raw response otherwise.
                // False here therefore covers a failed or empty post as well as the branches that
                // sent nothing.
                if (!string.IsNullOrEmpty(resultadoSms))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Sends one type 4 SMS from SmsMsgEntregaNotaReparto, whatever the note's status.
        /// TagReplace gets the order id, or terminal and transaccion joined by a hyphen: terminal 3
        /// and transaccion 1520 give "3-1520". TagReplace2 gets negocioInfo[2] or negocioInfo[1]
        /// under the same 10-character rule.
        /// </summary>
        public async Task<bool> EnviarSmsNotaReparto(NotaReparto notaReparto, string idSalida)
        {
            try
            {
                string resultadoSms = string.Empty;
                string idOutput = string.Empty;
                string textoSms = string.Empty;
                
                string[] negocioInfo = int.Parse(notaReparto.unidadNegocio) == 1 ? Literals.SmsMarinaInfo : Literals.SmsBodegonInfo;

                if (notaReparto.idOrderEcommerce.Length >= 10)
                {
                    idOutput = notaReparto.idOrderEcommerce;
                    textoSms = Literals.SmsMsgEntregaNotaReparto;

                    textoSms = textoSms.Replace(Literals.TagReplace, notaReparto.idOrderEcommerce);
                    textoSms = textoSms.Replace(Literals.TagReplace2, negocioInfo[2]);
                }
                else
                {
                    idOutput = idSalida;
                    textoSms = Literals.SmsMsgEntregaNotaReparto;

                    textoSms = textoSms.Replace(Literals.TagReplace, notaReparto.terminal + "-" + notaReparto.transaccion);
                    textoSms = textoSms.Replace(Literals.TagReplace2, negocioInfo[1]);
                }

                resultadoSms = await EnviarSms(notaReparto, textoSms, idOutput, 4);

                if (!string.IsNullOrEmpty(resultadoSms))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Builds the MensajeSms for one message and posts it. Returns the raw response text, or
        /// null when parsing unidadNegocio or tienda, serializing or posting throws.
        /// </summary>
        private async Task<string> EnviarSms(NotaReparto notaReparto, string textoSms, string idOutput, int idSms)
        {
            try
            {
                string[] negocioInfo = int.Parse(notaReparto.unidadNegocio) == 1 ? Literals.SmsMarinaInfo : Literals.SmsBodegonInfo;

                // IdSms is the tag followed by a new Guid in its default hyphenated form, so each
                // call gives a different id even for the same note.
                MensajeSms mensajeSms = new MensajeSms()
                {
                    IdSms = string.Format("{0}{1}", Literals.SmsRepartosTag, Guid.NewGuid()),
                    UsuarioRegistra = Literals.SmsUsuario,
                    UsuarioModifica = string.Empty,
                    SistemaOrigen = Literals.SmsSysOrigen,
                    ModuloOrigen = Literals.SmsModuloOrigen,
                    TipoSms = Literals.SmsRepartosTag,
                    Codigo = string.Empty,
                    Negocio = int.Parse(notaReparto.unidadNegocio),
                    Cuenta = 0,
                    NumeroTienda = int.Parse(notaReparto.tienda),
                    CajaMovimiento = 0,
                    TransaccionMovimiento = 0,
                    ImporteMovimiento = 0,
                    Referencia = notaReparto.idOrderEcommerce,
                    Sender = negocioInfo[0],
                    ContenidoSMS = textoSms,
                    NumeroCelular = notaReparto.celular,
                    ReenvioSms = 0,
                    Respuesta = string.Empty,
                    RespuestaCliente = string.Empty,
                    EstatusCodigo = string.Empty,
                    ValorAdicional01 = idOutput,
                    ValorAdicional02 = idSms.ToString(),
                };


                // The message travels inside an envelope whose CustomPath is ServicioSmsUri;
                // RequestComponent is left null.
                var requestSms = new ObrodorBodyContent()
                {
                    CustomPath = Literals.ServicioSmsUri,
                    RequestModel = mensajeSms
                };

                var requestObrodor = JsonConvert.SerializeObject(requestSms);

                // The three flag arguments are the same for every post in this class. SMS requests
                // go to WebApiUrl and Encuesta requests go to EncuestaUrl.
                var resultadoSend = await apiProvider.Post(Literals.WebApiUrl, requestObrodor, true, true, false);

                return resultadoSend;
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Posts the Encuesta for a note on the SubEstatus 3 branch. Returns the response text, or
        /// null on any exception.
        /// </summary>
        private async Task<string> EnviarEncuesta(NotaReparto notaReparto)
        {
            try
            {
                string[] negocioInfo = int.Parse(notaReparto.unidadNegocio) == 1 ? Literals.SmsMarinaInfo : Literals.SmsBodegonInfo;

                // DateTime.Parse reads the note's date text using the device's current culture.
                // The result is then reduced to yyyy-MM-dd with no time part.
                DateTime fecha = DateTime.Parse(notaReparto.fecha);
                
                var nombreNegosio = int.Parse(notaReparto.unidadNegocio) == 1 ? Literals.LaMarina : Literals.ElBodegon;

                // The money fields are zero. CajaMovimiento and FolioMovimiento come from
                // int.Parse of terminal and transaccion, so non-numeric text in either stops the
                // Encuesta before any post.
                Encuesta encuesta = new Encuesta
                {
                    NombreTienda = nombreNegosio,
                    FechaMovimiento = fecha.ToString("yyyy-MM-dd"),
                    CajaMovimiento = int.Parse(notaReparto.terminal),
                    FolioMovimiento = int.Parse(notaReparto.transaccion),
                    TotalMovimiento = decimal.Zero,
                    SubtotalMovimiento = decimal.Zero,
                    IvaMovimiento = decimal.Zero,
                    IepsMovimiento = decimal.Zero,
                    NumeroCredito = decimal.Zero,
                    TipoCuestionario = Literals.SmsRepartosTag,
                    NombreVendedor = string.Empty,
                    NombreCliente = notaReparto.cliente,
                    TelefonoCliente = notaReparto.celular,
                    CorreoCliente = string.Empty,
                    Negocio = int.Parse(notaReparto.unidadNegocio),
                    SistemaOrigen = Literals.SmsSysOrigen,
                    FolioOrigen = Literals.SmsModuloOrigen,
                    EstatusEnvio = Literals.StatusEnvio,
                    NumeroTienda = int.Parse(notaReparto.tienda)
                };

                var requestSms = new ObrodorBodyContent()
                {
                    CustomPath = Literals.SmsApiuri,
                    RequestModel = encuesta
                };

                var requestObrodor = JsonConvert.SerializeObject(requestSms);

                var resultadoSend = await apiProvider.Post(Literals.EncuestaUrl, requestObrodor, true, true, false);

                return resultadoSend;
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        //----------------------------------------Guardar en tabla Offline---------------------------------------------//

        public async Task<bool> GuardarSmsActualizarReparto(int idEstatus, NotaReparto notaReparto, string idSalida, int SubEstatus)
        {
            // Works like EnviarSmsActualizarReparto, with the same status branches, templates and
            // output-id rule. The SMS and the Encuesta are written to local tables instead of
            // posted, and here the Encuesta is stored before the SMS.
            try
            {
                string resultadoSms = string.Empty;
                string textoSms = string.Empty;
                string idOutput = string.Empty;
                int idSms = 0;

                string[] negocioInfo = int.Parse(notaReparto.unidadNegocio) == 1 ? Literals.SmsMarinaInfo : Literals.SmsBodegonInfo;

                if (idEstatus == 29)
                {
                    if (SubEstatus == 2)//No localizado
                    {
                        idSms = 6;//SMS, Error Entrega Reparto
                        textoSms = Literals.SmsMsgErrorEntrega;
                        textoSms = textoSms.Replace(Literals.TagReplace, negocioInfo[3]);//Nombre del negocio
                        textoSms = textoSms.Replace(Literals.TagReplace2, negocioInfo[4]);//telefono del negocio

                        if (notaReparto.idOrderEcommerce.Length >= 10)
                            idOutput = notaReparto.idOrderEcommerce;
                        else
                            idOutput = idSalida;

                        resultadoSms = await GuardarSms(notaReparto, textoSms, idOutput, idSms);
                    }
                    else //Domicilio incorrecto (Falso Positivo)
                    {
                        idSms = 6;//SMS, Error Entrega Reparto
                        textoSms = Literals.SmsMsgErrorEntregaPD;
                        textoSms = textoSms.Replace(Literals.TagReplace, negocioInfo[3]);
                        textoSms = textoSms.Replace(Literals.TagReplace2, negocioInfo[4]);

                        if (notaReparto.idOrderEcommerce.Length >= 10)
                            idOutput = notaReparto.idOrderEcommerce;
                        else
                            idOutput = idSalida;

                        resultadoSms = await GuardarSms(notaReparto, textoSms, idOutput, idSms);
                    }
                }
                else //Entrega correcta
                {
                    if (SubEstatus == 3)
                    {
                        // Stored first. If it fails it returns null and the SMS row is still
                        // written, so the result reflects only the SMS.
                        await GuardarEncuesta(notaReparto);

                        idSms = 4;//SMS, Confirmacion de entrega
                        textoSms = Literals.SmsMsgOkEntrega;

                        if (notaReparto.idOrderEcommerce.Length >= 10)
                        {
                            textoSms = textoSms.Replace(Literals.TagReplace, negocioInfo[2]);
                            idOutput = notaReparto.idOrderEcommerce;
                        }
                        else
                        {
                            textoSms = textoSms.Replace(Literals.TagReplace, negocioInfo[1]);
                            idOutput = idSalida;
                        }
                        resultadoSms = await GuardarSms(notaReparto, textoSms, idOutput, idSms);
                    }
                }

                // GuardarSms yields null only when it caught an exception. True therefore means
                // the SmsOff row was built and handed to AddSms without error; branches that store
                // nothing return false.
                if (!string.IsNullOrEmpty(resultadoSms))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Puts the same field values as EnviarSms into an SmsOff row and adds it through
        /// TablaDataBase.Current. The Id key is a second Guid, separate from the one inside IdSms.
        /// </summary>
        private async Task<string> GuardarSms(NotaReparto notaReparto, string textoSms, string idOutput, int idSms)
        {
            try
            {
                string[] negocioInfo = int.Parse(notaReparto.unidadNegocio) == 1 ? Literals.SmsMarinaInfo : Literals.SmsBodegonInfo;

                SmsOff mensajeSms = new SmsOff()
                {   Id = Guid.NewGuid().ToString(),
                    IdSms = string.Format("{0}{1}", Literals.SmsRepartosTag, Guid.NewGuid()),
                    UsuarioRegistra = Literals.SmsUsuario,
                    UsuarioModifica = string.Empty,
                    SistemaOrigen = Literals.SmsSysOrigen,
                    ModuloOrigen = Literals.SmsModuloOrigen,
                    TipoSms = Literals.SmsRepartosTag,
                    Codigo = string.Empty,
                    Negocio = int.Parse(notaReparto.unidadNegocio),
                    Cuenta = 0,
                    NumeroTienda = int.Parse(notaReparto.tienda),
                    CajaMovimiento = 0,
                    TransaccionMovimiento = 0,
                    ImporteMovimiento = 0,
                    Referencia = notaReparto.idOrderEcommerce,
                    Sender = negocioInfo[0],
                    ContenidoSMS = textoSms,
                    NumeroCelular = notaReparto.celular,
                    ReenvioSms = 0,
                    Respuesta = string.Empty,
                    RespuestaCliente = string.Empty,
                    EstatusCodigo = string.Empty,
                    ValorAdicional01 = idOutput,
                    ValorAdicional02 = idSms.ToString(),
                };

                // AddSms is called synchronously and its result is returned as text. The 10 ms
                // Task.Delay is the only awaited step in this method.
                var resultadoSend = TablaDataBase.Current.AddSms(mensajeSms);
                await Task.Delay(10);
                return resultadoSend.ToString();
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Stores the values EnviarEncuesta would post as an EncuestaOff row with a new Guid key.
        /// It applies the same parsing, so bad fecha, terminal, transaccion, tienda or
        /// unidadNegocio text returns null and stores nothing.
        /// </summary>
        private async Task<string> GuardarEncuesta(NotaReparto notaReparto)
        {
            try
            {
                string[] negocioInfo = int.Parse(notaReparto.unidadNegocio) == 1 ? Literals.SmsMarinaInfo : Literals.SmsBodegonInfo;

                var nombreNegosio = int.Parse(notaReparto.unidadNegocio) == 1 ? Literals.LaMarina : Literals.ElBodegon;

                DateTime fecha = DateTime.Parse(notaReparto.fecha);
                EncuestaOff encuesta = new EncuestaOff
                {   Id = Guid.NewGuid().ToString(),
                    NombreTienda = nombreNegosio,
                    FechaMovimiento = fecha.ToString("yyyy-MM-dd"),
                    CajaMovimiento = int.Parse(notaReparto.terminal),
                    FolioMovimiento = int.Parse(notaReparto.transaccion),
                    TotalMovimiento = decimal.Zero,
                    SubtotalMovimiento = decimal.Zero,
                    IvaMovimiento = decimal.Zero,
                    IepsMovimiento = decimal.Zero,
                    NumeroCredito = decimal.Zero,
                    TipoCuestionario = Literals.SmsRepartosTag,
                    NombreVendedor = string.Empty,
                    NombreCliente = notaReparto.cliente,
                    TelefonoCliente = notaReparto.celular,
                    CorreoCliente = string.Empty,
                    Negocio = int.Parse(notaReparto.unidadNegocio),
                    SistemaOrigen = Literals.SmsSysOrigen,
                    FolioOrigen = Literals.SmsModuloOrigen,
                    EstatusEnvio = Literals.StatusEnvio,
                    NumeroTienda = int.Parse(notaReparto.tienda)
                };

                // AddEncuesta runs synchronously; its result becomes the returned text.
                var resultadoSend = TablaDataBase.Current.AddEncuesta(encuesta);
                await Task.Delay(10);
                return resultadoSend.ToString();
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Reads every stored SmsOff row and posts each as a MensajeSms, one at a time in list
        /// order. A failed post does not stop the loop; the result is true only if every post
        /// returned non-empty text, and it is true for an empty table. For example, with three rows
        /// where the second post returns empty, all three are still posted and false is returned.
        /// An exception mid-loop returns false after the earlier rows were already posted.
        /// </summary>
        public async Task<bool> EnviarSmsPendiente()
        {
            try
            {
                // The query result is copied into a List, so the loop walks a fixed snapshot.
                List<SmsOff> ListaOffLine = new List<SmsOff>(TablaDataBase.Current.GetInsertarSmS());
                bool enviados = true;

                if (ListaOffLine.Count() > 0)
                {
                    foreach (var item in ListaOffLine)
                    {
                        // Copies every field except the local Id key, so the posted IdSms and
                        // ValorAdicional values are those set when the row was stored.
                        MensajeSms mensajeSms = new MensajeSms
                        {
                            IdSms = item.IdSms,
                            UsuarioRegistra = item.UsuarioRegistra,
                            UsuarioModifica = item.UsuarioModifica,
                            SistemaOrigen = item.SistemaOrigen,
                            ModuloOrigen = item.ModuloOrigen,
                            TipoSms = item.TipoSms,
                            Codigo = item.Codigo,
                            Negocio = item.Negocio,
                            Cuenta = item.Cuenta,
                            NumeroTienda = item.NumeroTienda,
                            CajaMovimiento = item.CajaMovimiento,
                            TransaccionMovimiento = item.TransaccionMovimiento,
                            ImporteMovimiento = item.ImporteMovimiento,
                            Referencia = item.Referencia,
                            Sender = item.Sender,
                            ContenidoSMS = item.ContenidoSMS,
                            NumeroCelular = item.NumeroCelular,
                            ReenvioSms = item.ReenvioSms,
                            Respuesta = item.Respuesta,
                            RespuestaCliente = item.RespuestaCliente,
                            EstatusCodigo = item.EstatusCodigo,
                            ValorAdicional01 = item.ValorAdicional01,
                            ValorAdicional02 = item.ValorAdicional02,
                        };


                        var requestSms = new ObrodorBodyContent()
                        {
                            CustomPath = Literals.ServicioSmsUri,
                            RequestModel = mensajeSms
                        };

                        var requestObrodor = JsonConvert.SerializeObject(requestSms);

                        var resultadoSend = await apiProvider.Post(Literals.WebApiUrl, requestObrodor, true, true, false);
                        // &= keeps enviados false once any post fails, while later items are still
                        // sent.
                        enviados &= !string.IsNullOrEmpty(resultadoSend);
                    }
                }

                return enviados;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Follows the same pattern as EnviarSmsPendiente for stored EncuestaOff rows, posted to
        /// EncuestaUrl with the SmsApiuri path. The row Id is dropped and all other fields are
        /// copied as stored.
        /// </summary>
        public async Task<bool> EnviarEncuestaPendiente()
        {
            try
            {
                List<EncuestaOff> ListaOffLine = new List<EncuestaOff>(TablaDataBase.Current.GetInsertarEncuesta());
                bool enviados = true;

                if (ListaOffLine.Count() > 0)
                {
                    foreach (var item in ListaOffLine)
                    {
                        Encuesta encuesta = new Encuesta
                        {   NombreTienda = item.NombreTienda,
                            FechaMovimiento = item.FechaMovimiento,
                            CajaMovimiento = item.CajaMovimiento,
                            FolioMovimiento = item.FolioMovimiento,
                            TotalMovimiento = item.TotalMovimiento,
                            SubtotalMovimiento = item.SubtotalMovimiento,
                            IvaMovimiento = item.IvaMovimiento,
                            IepsMovimiento = item.IepsMovimiento,
                            NumeroCredito = item.NumeroCredito,
                            TipoCuestionario = item.TipoCuestionario,
                            NombreVendedor = item.NombreVendedor,
                            NombreCliente = item.NombreCliente,
                            TelefonoCliente = item.TelefonoCliente,
                            CorreoCliente = item.CorreoCliente,
                            Negocio = item.Negocio,
                            SistemaOrigen = item.SistemaOrigen,
                            FolioOrigen = item.FolioOrigen,
                            NumeroTienda = item.NumeroTienda,
                            EstatusEnvio = item.EstatusEnvio,
                        };

                        var requestSms = new ObrodorBodyContent()
                        {
                            CustomPath = Literals.SmsApiuri,
                            RequestModel = encuesta
                        };

                        var requestObrodor = JsonConvert.SerializeObject(requestSms);

                        var resultadoSend = await apiProvider.Post(Literals.EncuestaUrl, requestObrodor, true, true, false);
                        // One empty response makes the overall result false, while the remaining
                        // rows are still posted.
                        enviados &= !string.IsNullOrEmpty(resultadoSend);

                    }
                }

                return enviados;
            }
            catch (Exception ex)
            {
                return false;
            }
        }



    }
}
