/*
 * Drives the screen for managing one delivery note. It loads the note for the stored departure id
 * and lets the user pick a delivery status, open the photo and signature pages, call or text the
 * customer, and record the outcome. Local storage is the shared channel: the constructor reads ids
 * from it, IsConnect writes a "true"/"false" flag that each load and save reads back, and the
 * photo and signature evidence is read from it as base64 strings. The static
 * Literals.ActualizarRepartoEvent calls into GestionarNotaReparto, where ClaveEvent 1 refreshes
 * the evidence indicators and 2 captures coordinates and saves. When online, saving sends the
 * status, images, image info and coordinates in sequence; when offline, it writes the same data
 * into TablaDataBase tables, and in both cases it then replaces the main page.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Repartos.Models;
using Repartos.Services;
using Repartos.Utils;
using Repartos.Views;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Plugin.Messaging;
using Newtonsoft.Json;
using Repartos.DB;

namespace Repartos.ViewModels
{
    /// <summary>
    /// Derives from ContentPage, so the OnPropertyChanged and Navigation used below are the page's
    /// own members.
    /// </summary>
    public class GestionarViewModel : ContentPage
    {
        ITools tools;
        IAndroidUtils androidUtilsProvider;
        IApiProvider apiProvider;
        ISmsProvider smsProvider;
        /// <summary>
        /// Read and written throughout: Get returns stored strings and Update overwrites them,
        /// which is how the connectivity flag and the base64 evidence pass between methods.
        /// </summary>
        ILocalStorageProvider localStorageManagement;

        /// <summary>
        /// Backing fields for the bindable properties at the end of the class; idSalida is also
        /// read directly by CargarInfoReparto and by the offline branch of GuardarNotaReparto.
        /// </summary>
        string idSalida, idComunicacion, idReparto,
               nombreNegocio, colorNegocio, folioidr;
        public Command FinalizarCommand { get; set; }
        public Command FotoViewCommand { get; set; }
        public Command FirmaViewCommand { get; set; }
        public Command TelefonoLlamadaCommand { get; set; }
        public Command EnviarSmsCommand { get; set; }
        public string FolioRemplazoOff = Guid.NewGuid().ToString();
        List<NotaReparto> notaReparto2;
        NotaReparto notaReparto;
        ObservableCollection<EstatusEntrega> listaEstatus;
        /// <summary>
        /// Its IdEstatusDelivery decides whether a signature is required (28, the ENTREGADO entry)
        /// and is sent with every update; its SubEstatus is passed to the SMS provider.
        /// </summary>
        EstatusEntrega selectedEstatus;
        ListaRepartos visibleReparto;
        public static class Notas
        {
            public static NotaReparto NotasRepartos { get; set; }
        }
        bool visibleEnviarSms = true;
        /// <summary>
        /// Both evidence buttons start with the no-data colour and their flags start false, so
        /// ValidarFirmaFotografia rejects until GestionarNotaReparto sees stored evidence.
        /// </summary>
        Color fotoColorBoton = Literals.FirmaFotoSinData;
        bool fotoAgregada;
        Color firmaColorBoton = Literals.FirmaFotoSinData;
        bool firmaAgregada;
        /// <summary>
        /// loader and habilitado are kept opposite by the Loader setter.
        /// </summary>
        bool loader = false;
        bool habilitado = true;
        /// <summary>
        /// Coordinates are kept as strings and stay empty until GestionarNotaReparto fills them
        /// from tools.ObtenerCoordenadas.
        /// </summary>
        string longitud = string.Empty;
        string latitud = string.Empty;

        public GestionarViewModel()
        {
            // Services are resolved first because the storage reads and the calls at the end of
            // the constructor use them.
            tools = DependencyService.Get<ITools>();
            androidUtilsProvider = DependencyService.Get<IAndroidUtils>();
            apiProvider = DependencyService.Get<IApiProvider>();
            localStorageManagement = DependencyService.Get<ILocalStorageProvider>();
            smsProvider = DependencyService.Get<ISmsProvider>();

            FinalizarCommand = new Command(FinalizarCommandExecute);
            FotoViewCommand = new Command(FotoViewCommandExecute);
            FirmaViewCommand = new Command(FirmaViewCommandExecute);
            TelefonoLlamadaCommand = new Command(TelefonoLlamadaCommandExecute);
            EnviarSmsCommand = new Command(EnviarSmsCommandExecute);
            // The ids are read from storage before CargarInfoReparto runs, because its online URL
            // uses idSalida and its offline lookup uses IdComunicacion.
            Literals.TokenObrodor = localStorageManagement.Get(Literals.TokenLocalStorage);
            IdSalida = localStorageManagement.Get(Literals.IdSalidaLocalStorage);
            IdComunicacion = localStorageManagement.Get(Literals.IdComunicacionStorage);
            NombreNegocio = localStorageManagement.Get(Literals.NombreNegocioLocalStorage);
            ColorNegocio = localStorageManagement.Get(Literals.ColorNegocioLocalStorage);
            // Subscribing to a static event keeps this instance reachable from it; the only
            // unsubscription in this class is in CerrarGestionarViewBackKey.
            Literals.ActualizarRepartoEvent += GestionarNotaReparto;

            // CrearListaEstatus runs first so SelectedEstatus is set before any save;
            // CargarInfoReparto is async void, so the constructor returns before the note arrives.
            CrearListaEstatus();
            CargarInfoReparto();
            IsConnect();
        }
        #region METODOS
        /// <summary>
        /// Loads the note either from the API (online) or from the local table (offline). Every
        /// failure path shows MsgErrorCargarNotaReparto except the inner online try, and Loader is
        /// lowered in finally whatever happens.
        /// </summary>
        public async void CargarInfoReparto()
        {
            try
            {
                IsConnect();
                // The stored flag is compared exactly to "true"; any other value, including a
                // missing one, takes the offline branch.
                if (localStorageManagement.Get(Literals.IsConnectLocalStorage) == "true")
                {
                    Loader = true;
                    // Plain concatenation with the departure id: for idSalida "123" the URL ends
                    // with NoteShipping followed by 123, with no escaping.
                    var urlNota = Literals.WebApiUrl + Literals.CustomPath + Literals.NoteShipping + idSalida;
                    var apiResult = await apiProvider.Get(urlNota, true);
                    if (apiResult != null)
                    {
                        NotaReparto = JsonConvert.DeserializeObject<NotaReparto>(apiResult);
                        // ValidarGps is async void and not awaited, so the GPS check runs on its
                        // own after its delay while this method continues.
                        ValidarGps();
                        try
                        {
                            // Editing a field of the note does not pass through the NotaReparto
                            // setter, so the change notification is raised by hand and posted to
                            // the main thread.
                            NotaReparto.requiereArmadocadena = NotaReparto.requiereArmado ? Literals.Si : Literals.No;
                            Device.BeginInvokeOnMainThread(() => { OnPropertyChanged("NotaReparto"); });
                        }
                        catch (Exception)
                        { }
                    }
                    else
                    {
                        tools.Msg(Literals.MsgTituloError, Literals.MsgErrorCargarNotaReparto);
                    }
                }
                else
                {
                    // Offline, the note comes from the local table keyed by IdComunicacion rather
                    // than by the departure id.
                    NotaReparto = TablaDataBase.Current.GetNotaSeleccionada(IdComunicacion);
                    ValidarGps();
                    try
                    {
                        NotaReparto.requiereArmadocadena = NotaReparto.requiereArmado ? Literals.Si : Literals.No;
                        Device.BeginInvokeOnMainThread(() => { OnPropertyChanged("NotaReparto"); });
                    }
                    catch (Exception)
                    { tools.Msg(Literals.MsgTituloError, Literals.MsgErrorCargarNotaReparto); }
                }
            }
            catch (Exception)
            { tools.Msg(Literals.MsgTituloError, Literals.MsgErrorCargarNotaReparto); }
            finally { Loader = false; }
        }
        async void EnviarSmsCommandExecute()
        {
            try
            {
                Loader = true;
                await Task.Delay(500);
                // On success the send button is hidden through VisibleEnviarSms; on a false result
                // or an exception it stays visible so the user can try again.
                if (await smsProvider.EnviarSmsNotaReparto(NotaReparto, IdSalida))
                {
                    VisibleEnviarSms = false;
                }
                else
                {
                    tools.Msg(Literals.MsgTituloError, Literals.MsgErrorEnvioSms);
                }
            }
            catch (Exception)
            {
                tools.Msg(Literals.MsgTituloError, Literals.MsgErrorEnvioSms);
            }
            finally { Loader = false; }
        }
        async void FinalizarCommandExecute()
        {
            try
            {
                // Navigates to ComentarioView only when the evidence required for the selected
                // status is present; navigation errors are swallowed.
                if (ValidarFirmaFotografia())
                {
                    await Application.Current.MainPage.Navigation.PushAsync(new ComentarioView());
                }
            }
            catch (Exception) { }
        }
        void TelefonoLlamadaCommandExecute()
        {
            // Dials NotaReparto.celular only when the device reports it can place calls; otherwise
            // nothing happens.
            var phoneDialer = CrossMessaging.Current.PhoneDialer;
            if (phoneDialer.CanMakePhoneCall)
                phoneDialer.MakePhoneCall(NotaReparto.celular);
        }
        async void FotoViewCommandExecute()
        {
            // Photo and signature are captured on their own pages; their results are not returned
            // here but read back from local storage in GestionarNotaReparto.
            await Application.Current.MainPage.Navigation.PushAsync(new FotoView());
        }
        async void FirmaViewCommandExecute()
        {
            await Application.Current.MainPage.Navigation.PushAsync(new FirmaView());
        }

        /// <summary>
        /// Handler for Literals.ActualizarRepartoEvent; Literals.ClaveEvent selects the action, and
        /// values other than 1 or 2 do nothing.
        /// </summary>
        async void GestionarNotaReparto()
        {
            if (Literals.ClaveEvent == 1)
            {
                var foto = localStorageManagement.Get(Literals.FotoBase64LocalStorage);
                var firma = localStorageManagement.Get(Literals.FirmaBase64LocalStorage);

                // An empty or missing string counts as no evidence; the colour and the flag are
                // set together so ValidarFirmaFotografia agrees with what the button shows.
                if (!string.IsNullOrEmpty(foto))
                {
                    FotoColorBoton = Literals.FirmaFotoOkData;
                    FotoAgregada = true;
                }
                else
                {
                    FotoColorBoton = Literals.FirmaFotoSinData;
                    FotoAgregada = false;
                }

                if (!string.IsNullOrEmpty(firma))
                {
                    FirmaColorBoton = Literals.FirmaFotoOkData;
                    FirmaAgregada = true;
                }
                else
                {
                    FirmaColorBoton = Literals.FirmaFotoSinData;
                    FirmaAgregada = false;
                }
            }
            else if (Literals.ClaveEvent == 2)
            {
                // Loader is raised here and lowered in the finally block of GuardarNotaReparto.
                Loader = true;
                await Task.Delay(200);

                // Going by the assignments, index 0 of the result holds longitude and index 1
                // holds latitude.
                var coordenadas = await tools.ObtenerCoordenadas();
                Longitud = coordenadas[0];
                Latitud = coordenadas[1];

                await GuardarNotaReparto();
            }
        }
        /// <summary>
        /// Records the outcome of the note for the selected status. Online, it sends each step to
        /// the API in a strict chain; offline, it writes matching rows to TablaDataBase. In both
        /// branches success sends or stores an SMS, clears the stored evidence and closes the view,
        /// and failure shows an error while the user stays on the page.
        /// </summary>
        async Task GuardarNotaReparto()
        {
            Console.WriteLine("GUARDANDO_NOTA_REPARTO");
            try
            {
                IsConnect();
                if (localStorageManagement.Get(Literals.IsConnectLocalStorage) == "true")
                {
                    bool notaRepartoOk = false;
                    var user = localStorageManagement.Get(Literals.UsernameLocalStorage);
                    var repUrlBuilder = new StringBuilder();
                    // Example: IdSalida "S1" with status 28 gives a path with DeliveryUri followed
                    // by IdOutput/S1/IdStatusDelivery/28/Comments/, then the escaped comment, the
                    // user and the app name; only the comment is escaped.
                    repUrlBuilder.Append(Literals.WebApiUrl2 + Literals.CustomPath +
                       string.Format("{0}IdOutput/{1}/IdStatusDelivery/{2}", Literals.DeliveryUri, IdSalida, SelectedEstatus.IdEstatusDelivery) +
                       "/Comments/" + Uri.EscapeDataString(Literals.ComentarioReparto) + "/DeliveredBy/" + user + "/UpdatedFrom/" + Literals.AppName);

                    // The status update must be processed before any evidence is sent; if not,
                    // nothing else is uploaded.
                    if (await ActualizarNotaReparto(repUrlBuilder.ToString()))
                    {
                        var resultUploadFoto = false;
                        // Starting the signature result as true when the status is not 28 lets the
                        // combined check below pass without a signature; for 28 it must come from
                        // a successful upload.
                        var resultUploadFirma = SelectedEstatus.IdEstatusDelivery != 28;
                        var resultAltaLocation = false;

                        // Each image gets its own folio, so a delivered note makes two folio
                        // requests; a null or empty folio skips that upload and leaves its result
                        // false.
                        string folidrFoto = await GenerarFolIdr();
                        string folidrFirma = SelectedEstatus.IdEstatusDelivery == 28 ? await GenerarFolIdr() : String.Empty;

                        if (!string.IsNullOrEmpty(folidrFoto))
                        {
                            var foto = localStorageManagement.Get(Literals.FotoBase64LocalStorage);
                            resultUploadFoto = await EnviarImagen(folidrFoto, Literals.IdDocumentoFoto, foto, user);
                            // The image bytes go first, then the info record linking the folio to
                            // the departure; the info step runs only if the bytes were accepted.
                            if (resultUploadFoto) { resultUploadFoto = await EnviarImagenInfo(folidrFoto, Literals.IdDocumentoFoto, user, IdSalida); }
                        }
                        if (SelectedEstatus.IdEstatusDelivery == 28 && !string.IsNullOrEmpty(folidrFirma))
                        {
                            var firma = localStorageManagement.Get(Literals.FirmaBase64LocalStorage);
                            resultUploadFirma = await EnviarImagen(folidrFirma, Literals.IdDocumentoFirma, firma, user);
                            if (resultUploadFirma) { resultUploadFirma = await EnviarImagenInfo(folidrFirma, Literals.IdDocumentoFirma, user, IdSalida); }
                        }

                        // Coordinates are sent only after all required evidence succeeded.
                        // Example: status 29 with a good photo gives true & true and coordinates
                        // go out; status 28 with a failed signature stops here.
                        if (resultUploadFoto & resultUploadFirma) { resultAltaLocation = await EnviarCoordenadas(SelectedEstatus.IdEstatusDelivery, user, IdSalida, Latitud, Longitud); }

                        if (resultAltaLocation) { notaRepartoOk = true; }

                        if (notaRepartoOk)
                        {
                            // The SMS result is not checked; clearing the stored base64 strings
                            // means the next note starts with no evidence in storage.
                            await smsProvider.EnviarSmsActualizarReparto(SelectedEstatus.IdEstatusDelivery, NotaReparto, IdSalida, SelectedEstatus.SubEstatus);

                            localStorageManagement.Update(Literals.FotoBase64LocalStorage, string.Empty);
                            localStorageManagement.Update(Literals.FirmaBase64LocalStorage, string.Empty);
                            CerrarGestionarViewBackKey();
                        }
                        else
                        {
                            // The message starts with MsgNotaErrorEvidencias and appends the photo
                            // tag when resultUploadFoto is true and the signature tag when
                            // resultUploadFirma is true.
                            var msgSinEvidencias = new StringBuilder();
                            msgSinEvidencias.Append(Literals.MsgNotaErrorEvidencias);
                            msgSinEvidencias.Append(resultUploadFoto ? " (" + Literals.FotoTag + ")" : String.Empty);
                            msgSinEvidencias.Append(resultUploadFirma ? " (" + Literals.FirmaTag + ")" : String.Empty);
                            tools.Msg(Literals.MsgTituloError, msgSinEvidencias.ToString());
                        }
                    }
                    else
                    {
                        tools.Msg(Literals.MsgTituloError, Literals.MsgNotaRepartoNoUpdate);
                    }
                }
                else
                {
                    bool notaRepartoOk = false;
                    var user = localStorageManagement.Get(Literals.UsernameLocalStorage);
                    var repUrlBuilder = new StringBuilder();
                    // The offline URL is built from WebApiUrl, where the online branch uses
                    // WebApiUrl2; it is stored rather than requested.
                    repUrlBuilder.Append(Literals.WebApiUrl + Literals.CustomPath +
                       string.Format("{0}IdOutput/{1}/IdStatusDelivery/{2}", Literals.DeliveryUri, IdSalida, SelectedEstatus.IdEstatusDelivery) +
                       "/Comments/" + Uri.EscapeDataString(Literals.ComentarioReparto) + "/DeliveredBy/" + user + "/UpdatedFrom/" + Literals.AppName);

                    var urlCompleta = repUrlBuilder.ToString();

                    var actualizarNota = new NotaActualizadaOff()
                    {
                        Id = NotaReparto.Id,
                        EstatusOffLine = Literals.EstatusPendiente,
                        BuilderUrl = urlCompleta
                    };
                    // The pending status update is stored before any evidence and stays stored
                    // even if a later step fails.
                    TablaDataBase.Current.AddNotaActualizar(actualizarNota);
                    
                    var resultUploadFoto = false;
                    var resultUploadFirma = SelectedEstatus.IdEstatusDelivery != 28;
                    var resultAltaLocation = false;
                    var resultHoraOff = false;
                    var foto = localStorageManagement.Get(Literals.FotoBase64LocalStorage);
                    // Photo and date/time rows are written for every status and the signature row
                    // only for 28; GuardarImagenOff and GuardarHorayFechaOff rethrow, so their
                    // errors reach the outer catch.
                    resultUploadFoto = await GuardarImagenOff(Literals.IdDocumentoFoto, foto, user, IdSalida);
                    resultHoraOff = await GuardarHorayFechaOff(idSalida, user);
                    if (SelectedEstatus.IdEstatusDelivery == 28)
                    {
                        var firma = localStorageManagement.Get(Literals.FirmaBase64LocalStorage);
                        resultUploadFirma = await GuardarFirmaOff(Literals.IdDocumentoFirma, firma, user, IdSalida);
                    }

                    // Same gating as online: coordinates are stored only when the photo, signature
                    // and date/time results are all true.
                    if (resultUploadFoto & resultUploadFirma & resultHoraOff) { resultAltaLocation = await GuardarCoordenadasOff(SelectedEstatus.IdEstatusDelivery, user, IdSalida, Latitud, Longitud); }

                    if (resultAltaLocation) { notaRepartoOk = true; }
                    if (notaRepartoOk)
                    {
                        await smsProvider.GuardarSmsActualizarReparto(SelectedEstatus.IdEstatusDelivery, NotaReparto, IdSalida, SelectedEstatus.SubEstatus);
                        localStorageManagement.Update(Literals.FirmaBase64LocalStorage, string.Empty);
                        localStorageManagement.Update(Literals.FotoBase64LocalStorage, string.Empty);
                        // After the offline records are saved, Eliminar is called with this note's
                        // Id and the view closes.
                        TablaDataBase.Current.Eliminar(NotaReparto.Id);
                        CerrarGestionarViewBackKey();
                    }
                    else
                    {
                        var msgSinEvidencias = new StringBuilder();
                        msgSinEvidencias.Append(Literals.MsgNotaErrorEvidencias);
                        msgSinEvidencias.Append(resultUploadFoto ? " (" + Literals.FotoTag + ")" : String.Empty);
                        msgSinEvidencias.Append(resultUploadFirma ? " (" + Literals.FirmaTag + ")" : String.Empty);
                        tools.Msg(Literals.MsgTituloError, msgSinEvidencias.ToString());
                    }
                }
            }
            catch (Exception)
            {
                // Any exception ends here with a generic update error, including invalid base64
                // thrown by the image helpers.
                tools.Msg(Literals.MsgTituloError, Literals.MsgErrorNotaUpdate);
            }
            finally { Loader = false; }
        }
        /// <summary>
        /// A photo is required for every status and a signature only when IdEstatusDelivery is 28;
        /// only the first missing item is reported.
        /// </summary>
        bool ValidarFirmaFotografia()
        {
            var validar = false;
            if (!FotoAgregada) { tools.Msg(Literals.MsgTituloAtencion, Literals.MsgSinFoto); }
            else if (!FirmaAgregada && SelectedEstatus.IdEstatusDelivery == 28) { tools.Msg(Literals.MsgTituloAtencion, Literals.MsgSinFirma); }
            else { validar = true; }
            return validar;
        }

        /// <summary>
        /// Waits 500 ms, then opens HabilitarGpsView if GPS is off; being async void, its callers
        /// continue at once.
        /// </summary>
        async void ValidarGps()
        {
            await Task.Delay(500);
            if (!androidUtilsProvider.GpsHabilitado())
            {
                await Application.Current.MainPage.Navigation.PushAsync(new HabilitarGpsView());
            }
        }

        /// <summary>
        /// Two entries share IdEstatusDelivery 29 and differ only by SubEstatus, so neither needs a
        /// signature and SubEstatus tells them apart for the SMS provider; the ENTREGADO entry with
        /// 28 is the default.
        /// </summary>
        public void CrearListaEstatus()
        {
            ListaEstatus = new ObservableCollection<EstatusEntrega>();
            ListaEstatus.Add(new EstatusEntrega() { Estatus = "ENTREGADO", IdEstatusDelivery = 28, SubEstatus = 3 });
            ListaEstatus.Add(new EstatusEntrega() { Estatus = "NO ENTREGADO", IdEstatusDelivery = 29, SubEstatus = 2 });
            ListaEstatus.Add(new EstatusEntrega() { Estatus = "ARTICULO DAÑADO", IdEstatusDelivery = 29, SubEstatus = 1 });

            SelectedEstatus = ListaEstatus[0];
        }
        public void CerrarGestionarViewBackKey()
        {
            // Unsubscribes first so no later event reaches this instance, then removes every page
            // on the navigation stack and installs a new ListadoView as the main page.
            Literals.ActualizarRepartoEvent -= GestionarNotaReparto;
            var viewPages = Navigation.NavigationStack.ToList();
            foreach (var viewPage in viewPages)
            { Navigation.RemovePage(viewPage); }
            Application.Current.MainPage = new ListadoView();
        }
        #endregion
        #region SERVICIOS
        /// <summary>
        /// Sends the status update as a GET and returns the response's processed flag; a null
        /// response or any exception gives false.
        /// </summary>
        async Task<bool> ActualizarNotaReparto(string url)
        {
            try
            {
                var result = await apiProvider.Get(url, true);
                if (result != null)
                {
                    var nota = JsonConvert.DeserializeObject<NotaRepartoRespuesta>(result);
                    return nota.processed;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception) { return false; }
        }
        /// <summary>
        /// Requests a new folio from FolIdrUri and returns its folioCadena; a null response or any
        /// exception gives null, which GuardarNotaReparto treats as skipping that upload.
        /// </summary>
        async Task<string> GenerarFolIdr()
        {
            try
            {
                var repUrlBuilder = new StringBuilder();
                repUrlBuilder.Append(Literals.WebApiUrl2 + Literals.CustomPath + Literals.FolIdrUri);

                var apiResult = await apiProvider.Get(repUrlBuilder.ToString(), true);
                if (apiResult != null)
                {
                    var folidr = JsonConvert.DeserializeObject<FolioIdr>(apiResult);
                    return folidr.folioCadena;
                }
                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }
        async Task<bool> EnviarImagen(string folioIdr, string idDocumento, string imagen, string usuario)
        {
            // The conversion sits before the try, so invalid or null base64 throws to the caller
            // instead of returning false.
            byte[] documentobyte = Convert.FromBase64String(imagen);
            try
            {
                // The folio doubles as the file name: folio "F1" gives a name of "F1" followed by
                // Literals.Extension.
                var imagenUpload = new TablaImagen()
                {
                    DireccionDestino = idDocumento,
                    ExtensionArchivoConPunto = Literals.Extension,
                    FolioIDR = folioIdr,
                    Imagen = documentobyte,
                    NombreIdr = folioIdr + Literals.Extension,
                    NombreImagen = folioIdr + Literals.Extension,
                    TipoIdr = Literals.Extension,
                    UsuarioEnvia = usuario
                };
                var tlalocbody = new ObrodorBodyContent() { CustomPath = Literals.UploadImagensUri, RequestModel = imagenUpload };
                var apiParameters = JsonConvert.SerializeObject(tlalocbody);

                var apResult = await apiProvider.Post(Literals.WebApiUrl, apiParameters, true, true, false);
                // Any non-null response counts as success; its content is not read.
                if (apResult != null)
                {
                    return true;
                }
                else { return false; }
            }
            catch (Exception) { return false; }
        }
        async Task<bool> EnviarImagenInfo(string folioIdr, string idDocumento, string usuario, string idSalida)
        {
            try
            {
                // Links the folio, document kind, user and departure; it succeeds only when the
                // response mensaje equals Literals.ShippingOk.
                var imagenInfo = new ImagenInfo() { Folade = folioIdr, IdChofer = usuario, IdDocumento = idDocumento, IdSalida = idSalida };

                var tlalocbody = new ObrodorBodyContent() { CustomPath = Literals.ShippingImage, RequestModel = imagenInfo };
                var apiParameters = JsonConvert.SerializeObject(tlalocbody);

                var apResult = await apiProvider.Post(Literals.WebApiUrl2, apiParameters, true, true, false);
                if (apResult != null)
                {
                    var respuesta = JsonConvert.DeserializeObject<ShippingResult>(apResult);
                    if (respuesta.mensaje == Literals.ShippingOk) { return true; }
                    else { return false; }
                }
                else { return false; }
            }
            catch (Exception) { return false; }
        }
        async Task<bool> EnviarCoordenadas(int idEstatusDelivery, string usuario, string idSalida, string latitud, string longitud)
        {
            try
            {
                // Posts the chosen status and the coordinate strings with the LocationShipping
                // path; success again requires mensaje equal to ShippingOk.
                var coordenadas = new UserLocation()
                {
                    Delivered_IdParameterStatus = idEstatusDelivery,
                    IdChofer = usuario,
                    IdSalida = idSalida,
                    Latitud = latitud,
                    Longitud = longitud
                };

                var tlalocbody = new ObrodorBodyContent() { CustomPath = Literals.LocationShipping, RequestModel = coordenadas };
                var apiParameters = JsonConvert.SerializeObject(tlalocbody);

                var apResult = await apiProvider.Post(Literals.WebApiUrl, apiParameters, true, true, false);
                if (apResult != null)
                {
                    var respuesta = JsonConvert.DeserializeObject<ShippingResult>(apResult);
                    if (respuesta.mensaje == Literals.ShippingOk) { return true; }
                    else { return false; }
                }
                else { return false; }
            }
            catch (Exception) { return false; }
        }
        async Task<bool> EnviarFechayHora(string idSalida, string usuario)
        {
            try
            {
                // Id_Output is the loaded note's Id parsed as a decimal; a non-numeric Id throws
                // into the catch.
                var idsalidaOk = decimal.Parse(notaReparto.Id);
                var fechayHora = new FechayHoraOffline()
                {
                    Id_Output = idsalidaOk,
                    Folio_Output = idSalida,
                    RegisteredOn = DateTime.Now,
                    CreatedBy = usuario
                };

                var tlalocbody = new ObrodorBodyContent() { CustomPath = Literals.UploadDate, RequestModel = fechayHora };
                var apiParameters = JsonConvert.SerializeObject(tlalocbody);

                await apiProvider.Post(Literals.WebApiUrl, apiParameters, true, true, false);
                return false;
            }
            catch (Exception) { return false; }
        }

        /*NOTAS OFFLINE*/
        async Task<bool> GuardarImagenOff(string idDocumento, string imagen, string usuario, string idSalida)
        {
            // Stores the photo in the local image table under the note Id. The folio and name
            // fields are left empty, and the extension, user and document fields are filled as in
            // EnviarImagen.
            byte[] documentobyte = Convert.FromBase64String(imagen);
            try
            {
                var imagenUpload = new TablaImagenOffCompleta()
                {
                    Id = NotaReparto.Id,
                    DireccionDestino = idDocumento,
                    ExtensionArchivoConPunto = Literals.Extension,
                    FolioIDR = String.Empty,
                    Imagen = documentobyte,
                    NombreIdr = String.Empty,
                    NombreImagen = String.Empty,
                    TipoIdr = Literals.Extension,
                    UsuarioEnvia = usuario,
                    Folade = String.Empty,
                    IdChofer = usuario,
                    IdDocumento = idDocumento,
                    IdSalida = idSalida
                };

                TablaDataBase.Current.AddTablaImagen(imagenUpload);
                await Task.Delay(10);
                return true;
            }
            catch (Exception ex) { throw ex; }
        }
        async Task<bool> GuardarFirmaOff(string idDocumento, string firma, string usuario, string idSalida)
        {
            // Same shape as GuardarImagenOff but into the signature table; errors after the base64
            // conversion return false here instead of propagating.
            byte[] documentobyte = Convert.FromBase64String(firma);
            try
            {
                var imagenUpload = new TablaFirmaOffCompleta()
                {
                    Id = NotaReparto.Id,
                    DireccionDestino = idDocumento,
                    ExtensionArchivoConPunto = Literals.Extension,
                    FolioIDR = String.Empty,
                    Imagen = documentobyte,
                    NombreIdr = String.Empty,
                    NombreImagen = String.Empty,
                    TipoIdr = Literals.Extension,
                    UsuarioEnvia = usuario,
                    Folade = String.Empty,
                    IdChofer = usuario,
                    IdDocumento = idDocumento,
                    IdSalida = idSalida
                };

                TablaDataBase.Current.AddTablaFirma(imagenUpload);
                await Task.Delay(10);
                return true;
            }
            catch (Exception) { return false; }
        }
        async Task<bool> GuardarCoordenadasOff(int idEstatusDelivery, string usuario, string idSalida, string latitud, string longitud)
        {
            try
            {
                // Builds the same request body that EnviarCoordenadas posts and stores it as a
                // string with the note Id and pending status instead of sending it.
                var coordenadas = new UserLocation()
                {
                    Delivered_IdParameterStatus = idEstatusDelivery,
                    IdChofer = usuario,
                    IdSalida = idSalida,
                    Latitud = latitud,
                    Longitud = longitud
                };
                var tlalocbody = new ObrodorBodyContent() { CustomPath = Literals.LocationShipping, RequestModel = coordenadas };
                var apiParameters = JsonConvert.SerializeObject(tlalocbody);

                var coordenadasOff = new CoordenadasOff()
                {
                    Id = NotaReparto.Id,
                    EstatusOffLine = Literals.EstatusPendiente,
                    Parametros = apiParameters
                };
                TablaDataBase.Current.AddCoordenadas(coordenadasOff);
                await Task.Delay(10);
                return true;
            }
            catch (Exception) { return false; }
        }
        async Task<bool> GuardarHorayFechaOff(string idsalida, string usuario)
        {
            try
            {
                // Id_Output is the note Id parsed as a decimal; a non-numeric Id throws on to
                // GuardarNotaReparto.
                var idsalidaOk = decimal.Parse(notaReparto.Id);
                var fechayHora = new FechayHoraOffline()
                {
                    Id = Guid.NewGuid().ToString(),
                    Id_Output = idsalidaOk,
                    Folio_Output = idsalida,
                    RegisteredOn = DateTime.Now,
                    CreatedBy = usuario
                };
                TablaDataBase.Current.AddFechayHora(fechayHora);
                await Task.Delay(10);
                return true;
            }
            catch (Exception ex) { throw ex; }
        }
        #endregion
        #region CAMPOS_OBJETOS
        /// <summary>
        /// Only full Internet access writes "true"; any other NetworkAccess value writes "false".
        /// Callers read the flag back from storage right after calling this.
        /// </summary>
        void IsConnect()
        {
            string netIsConnect = "false";
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                netIsConnect = "true";
            }

            localStorageManagement.Update(Literals.IsConnectLocalStorage, netIsConnect);
        }
        /// <summary>
        /// Each bindable property returns early on an equal value, so bindings are not notified
        /// needlessly, then stores the value and raises OnPropertyChanged with its own name.
        /// </summary>
        public string IdSalida { get { return idSalida; } set { if (idSalida == value) { return; } idSalida = value; OnPropertyChanged(nameof(IdSalida)); } }
        public string IdComunicacion { get { return idComunicacion; } set { if (idComunicacion == value) { return; } idComunicacion = value; OnPropertyChanged(nameof(IdComunicacion)); } }
        public string IdReparto { get { return idReparto; } set { if (idReparto == value) { return; } idReparto = value; OnPropertyChanged(nameof(IdReparto)); } }
        public string NombreNegocio { get { return nombreNegocio; } set { if (nombreNegocio == value) { return; } nombreNegocio = value; OnPropertyChanged(nameof(NombreNegocio)); } }
        public string ColorNegocio { get { return colorNegocio; } set { if (colorNegocio == value) { return; } colorNegocio = value; OnPropertyChanged(nameof(ColorNegocio)); } }
        public string Folioidr { get { return folioidr; } set { if (folioidr == value) { return; } folioidr = value; OnPropertyChanged(nameof(Folioidr)); } }
        public List<NotaReparto> NotaReparto2 { get { return notaReparto2; } set { if (notaReparto2 == value) { return; } notaReparto2 = value; OnPropertyChanged(nameof(NotaReparto2)); } }
        /// <summary>
        /// Reassigning an equal note raises nothing, and edits to the note's own fields never pass
        /// through here, hence the manual notification in CargarInfoReparto.
        /// </summary>
        public NotaReparto NotaReparto { get { return notaReparto; } set { if (notaReparto == value) { return; } notaReparto = value; OnPropertyChanged(nameof(NotaReparto)); } }
        public ObservableCollection<EstatusEntrega> ListaEstatus { get { return listaEstatus; } set { if (listaEstatus == value) { return; } listaEstatus = value; OnPropertyChanged(nameof(ListaEstatus)); } }
        /// <summary>
        /// VisibleReparto, at the end of this line, has no access modifier and so is private.
        /// </summary>
        public EstatusEntrega SelectedEstatus { get { return selectedEstatus; } set { if (selectedEstatus == value) { return; } selectedEstatus = value; OnPropertyChanged(nameof(SelectedEstatus)); } } ListaRepartos VisibleReparto { get { return visibleReparto; } set { if (visibleReparto == value) { return; } visibleReparto = value; OnPropertyChanged(nameof(VisibleReparto)); } }
        public bool VisibleEnviarSms
        {
            get { return visibleEnviarSms; }
            set
            {
                if (visibleEnviarSms == value)
                {
                    return;
                }
                visibleEnviarSms = value;
                OnPropertyChanged(nameof(VisibleEnviarSms));
            }
        }
        public Color FotoColorBoton
        {
            get { return fotoColorBoton; }
            set
            {
                if (fotoColorBoton == value)
                {
                    return;
                }
                fotoColorBoton = value;
                OnPropertyChanged(nameof(FotoColorBoton));
            }
        }
        public bool FotoAgregada
        {
            get { return fotoAgregada; }
            set
            {
                if (fotoAgregada == value)
                {
                    return;
                }
                fotoAgregada = value;
                OnPropertyChanged(nameof(FotoAgregada));
            }
        }
        public Color FirmaColorBoton
        {
            get { return firmaColorBoton; }
            set
            {
                if (firmaColorBoton == value)
                {
                    return;
                }
                firmaColorBoton = value;
                OnPropertyChanged(nameof(FirmaColorBoton));
            }
        }
        public bool FirmaAgregada
        {
            get { return firmaAgregada; }
            set
            {
                if (firmaAgregada == value)
                {
                    return;
                }
                firmaAgregada = value;
                OnPropertyChanged(nameof(FirmaAgregada));
            }
        }
        public bool Loader
        {
            get { return loader; }
            set
            {
                if (loader == value)
                {
                    return;
                }
                loader = value;
                OnPropertyChanged(nameof(Loader));
                // Keeps the two flags opposite: Loader = true gives Habilitado = false, so one
                // assignment updates both bound values.
                Habilitado = !value;
            }
        }
        public bool Habilitado
        {
            get { return habilitado; }
            set
            {
                if (habilitado == value)
                {
                    return;
                }
                habilitado = value;
                OnPropertyChanged(nameof(Habilitado));
            }
        }
        public string Longitud
        {
            get { return longitud; }
            set
            {
                if (longitud == value)
                {
                    return;
                }
                longitud = value;
                OnPropertyChanged(nameof(Longitud));
            }
        }
        public string Latitud
        {
            get { return latitud; }
            set
            {
                if (latitud == value)
                {
                    return;
                }
                latitud = value;
                OnPropertyChanged(nameof(Latitud));
            }
        }
        #endregion
    }
}
