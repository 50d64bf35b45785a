/*
 * Loads a delivery driver's list of deliveries and keeps it synced with a web API and a local
 * SQLite cache reached through TablaDataBase.Current. When the device has internet,
 * CargarListaRepartos downloads the list and each delivery's note and caches both. When it has no
 * internet, it rebuilds the list from that cache. SincronizarCommandExecute uploads everything
 * queued offline in a fixed order: stored note URLs, then photos and signatures after they get
 * folios, then date/time records, then coordinates, then pending SMS. It clears the database only
 * when all of these succeed, and ends by calling CargarListaRepartos(false) so the reload cannot
 * start another sync. Selecting a delivery writes its identifiers to local storage and then opens
 * a popup.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.NetworkInformation;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using Newtonsoft.Json;
using Plugin.Connectivity;
using Repartos.DB;
using Repartos.Models;
using Repartos.Services;
using Repartos.Utils;
using Repartos.Views;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using static SQLite.SQLite3;

namespace Repartos.ViewModels
{
    /// <summary>
    /// Derives from ContentPage, which gives it the Xamarin.Forms OnPropertyChanged that every
    /// bound property below raises with the caller's member name.
    /// </summary>
    public class ListadoViewModel : ContentPage
    {
        #region Services
        /// <summary>
        /// These services are resolved once in the constructor through DependencyService and are
        /// never reassigned. Every method below assumes they are non-null.
        /// </summary>
        readonly ITools tools;
        readonly IApiProvider apiProvider;
        readonly ILocalStorageProvider localStorageManagement;
        readonly ISmsProvider smsProvider;
        readonly IAndroidUtils androidUtilsProvider;
        #endregion

        #region Fields

        private string numeroRepartos;
        /// <summary>
        /// Label text made of Literals.NumeroRepartosTag followed by the delivery count, for
        /// example the tag plus "3" for three deliveries. The setter raises no notification when
        /// the text is unchanged.
        /// </summary>
        public string NumeroRepartos
        {
            get => numeroRepartos;
            set
            {
                if (numeroRepartos == value) return;

                numeroRepartos = value;
                OnPropertyChanged();
            }
        }

        private string repartoPendientes;
        /// <summary>
        /// Label text made of Literals.NumerodeNotasPendientes followed by the number of rows
        /// returned by GetInsertarNota, which are the notes still queued for upload.
        /// </summary>
        public string RepartoPendientes
        {
            get => repartoPendientes;
            set
            {
                if (repartoPendientes == value) return;

                repartoPendientes = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Set during a sync. It is true only when at least one note was queued and every resend of
        /// a queued note came back processed. Only then do the photo, signature and coordinate
        /// uploads run.
        /// </summary>
        public bool actualizarNotaReparto { get; set; }


        private string _conn;


        /// <summary>
        /// Image file name for the connection icon, either "online.png" or "offline.png". Unlike
        /// most properties here, it notifies even when the value is the same.
        /// </summary>
        public string Conn
        {
            get => _conn;
            set
            {
                _conn = value;
                OnPropertyChanged();
            }
        }

        private string _connect;

        /// <summary>
        /// The same connection state as Conn, as the text "true" or "false". It is taken from
        /// CrossConnectivity, not from the Xamarin.Essentials check that IsConnect stores.
        /// </summary>
        public string Connect
        {
            get => _connect;
            set
            {
                _connect = value;
                OnPropertyChanged();
            }
        }

        private string _message;

        public string Message
        {
            get => _message;
            set
            {
                _message = value;
                OnPropertyChanged();
            }
        }

        private String nombreChofer;
        /// <summary>
        /// Built as Literals.ChoferTag followed by the username read from local storage, in both
        /// the online and the offline load.
        /// </summary>
        public String NombreChofer
        {
            get => nombreChofer;
            set
            {
                if (nombreChofer == value) return;

                nombreChofer = value;
                OnPropertyChanged();
            }
        }

        private ObservableCollection<ListaRepartos> listaRepartos;
        /// <summary>
        /// Each load replaces the whole collection rather than editing it. Because the setter
        /// compares references, every load raises a change and the bound list rebinds.
        /// </summary>
        public ObservableCollection<ListaRepartos> ListaRepartos
        {
            get => listaRepartos;
            set
            {
                if (listaRepartos == value) return;

                listaRepartos = value;
                OnPropertyChanged();
            }
        }
        private List<NotaActualizadaOff> notaOff;
        /// <summary>
        /// Rows queued offline for resending. Its count feeds RepartoPendientes, and in the online
        /// path a non-zero count can start a sync.
        /// </summary>
        public List<NotaActualizadaOff> NotaOff
        {
            get => notaOff;
            set
            {
                if (notaOff == value) return;

                notaOff = value;
                OnPropertyChanged(nameof(NotaOff));
            }
        }

        private bool loader;
        /// <summary>
        /// Setting this also sets Habilitado to the opposite value, so controls bound to Habilitado
        /// are disabled while the loader shows. Only the online branch of CargarListaRepartos turns
        /// it on, and that method's finally block always turns it off.
        /// </summary>
        public bool Loader
        {
            get => loader;
            set
            {
                if (loader == value) return;
                loader = value;
                OnPropertyChanged();
                Habilitado = !value;
            }
        }

        /// <summary>
        /// Starts true so that controls are enabled before the first load. After that, Loader's
        /// setter drives it.
        /// </summary>
        private bool habilitado = true;
        public bool Habilitado
        {
            get => habilitado;
            set
            {
                if (habilitado == value) return;
                habilitado = value;
                OnPropertyChanged();
            }
        }

        private bool refreshListaRepartos;
        /// <summary>
        /// Reset to false in the finally block of both CargarListaRepartos and
        /// SincronizarCommandExecute. It is cleared whether those methods succeed or throw.
        /// </summary>
        public bool RefreshListaRepartos
        {
            get => refreshListaRepartos;
            set
            {
                if (refreshListaRepartos == value) return;
                refreshListaRepartos = value;
                OnPropertyChanged();
            }
        }

        private EstatusEntrega selectedEstatus;

        public EstatusEntrega SelectedEstatus
        {
            get => selectedEstatus;
            set
            {
                if (selectedEstatus == value) return;
                selectedEstatus = value;
                OnPropertyChanged();
            }
        }

        private string idSalida;
        /// <summary>
        /// Read from local storage once, in the constructor. GestionarRepartoCommandExecute later
        /// overwrites the same storage key but does not update this property.
        /// </summary>
        public string IdSalida
        {
            get => idSalida;
            set
            {
                if (idSalida == value) return;

                idSalida = value;
                OnPropertyChanged();
            }
        }

        private string idComunicacion;
        /// <summary>
        /// Read from local storage once, in the constructor, from the key that
        /// GestionarRepartoCommandExecute fills with the selected delivery's Id.
        /// </summary>
        public string IdComunicacion
        {
            get => idComunicacion;
            set
            {
                if (idComunicacion == value) return;

                idComunicacion = value;
                OnPropertyChanged();
            }
        }
        private string coordenadas;
        public string Coordenadas
        {
            get => coordenadas;
            set
            {
                if (coordenadas == value) return;
                coordenadas = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Starts as an empty string rather than null. The same holds for latitud below.
        /// </summary>
        private string longitud = String.Empty;

        public string Longitud
        {
            get => longitud;
            set
            {
                if (longitud == value) return;

                longitud = value;
                OnPropertyChanged();
            }
        }
        private string latitud = String.Empty;

        public string Latitud
        {
            get => latitud;
            set
            {
                if (latitud == value) return;

                latitud = value;
                OnPropertyChanged();
            }
        }

        NotaReparto notaReparto;
        /// <summary>
        /// During an online load this holds each note in turn as it is downloaded. After the load
        /// it holds the last note that was downloaded successfully.
        /// </summary>
        public NotaReparto NotaReparto
        {
            get => notaReparto;
            set
            {
                if (notaReparto == value) return;

                notaReparto = value;
                OnPropertyChanged();
            }
        }

        private ObservableCollection<EstatusEntrega> listaEstatus;
        public ObservableCollection<EstatusEntrega> ListaEstatus
        {
            get => listaEstatus;
            set
            {
                if (listaEstatus == value) return;
                this.listaEstatus = value;
                OnPropertyChanged();
            }
        }


        #endregion

        #region Commands
        /// <summary>
        /// Its parameter is the idReparto that CargarListaRepartos assigned, not the server Id.
        /// </summary>
        public Command GestionarRepartoCommand { get; set; }
        public Command SincronizarCommand { get; set; }
        /// <summary>
        /// Runs the same sync as SincronizarCommand, so pulling to refresh uploads queued data
        /// before the list reloads.
        /// </summary>
        public ICommand RefreshListaRepartosCommand { get; private set; }
        #endregion
        /// <summary>
        /// Steps run in order: services are resolved first because the storage reads need
        /// localStorageManagement. CargarListaRepartos is async void and is not awaited. It runs up
        /// to its first await, including its own IsConnect call, and then the constructor
        /// continues.
        /// </summary>
        public ListadoViewModel()
        {
            // Services
            tools = DependencyService.Get<ITools>();
            apiProvider = DependencyService.Get<IApiProvider>();
            localStorageManagement = DependencyService.Get<ILocalStorageProvider>();
            androidUtilsProvider = DependencyService.Get<IAndroidUtils>();
            smsProvider = DependencyService.Get<ISmsProvider>();
            //Collections
            ListaRepartos = new ObservableCollection<ListaRepartos>();

            SincronizarCommand = new Command(SincronizarCommandExecute);
            IdSalida = localStorageManagement.Get(Literals.IdSalidaLocalStorage);
            IdComunicacion = localStorageManagement.Get(Literals.IdComunicacionStorage);
            // Uses the default sincronizar = true, so the first online load starts a sync when
            // queued notes exist.
            CargarListaRepartos();

            RefreshListaRepartosCommand = new Command(SincronizarCommandExecute);

            GestionarRepartoCommand = new Command(
                (Object idReparto) =>
                {
                    // The parameter is turned into text and parsed. A null parameter throws
                    // NullReferenceException, and non-numeric text throws FormatException, both
                    // inside the command.
                    GestionarRepartoCommandExecute(Int32.Parse(idReparto.ToString()));
                }
                );

            // Two connectivity sources are used: CrossConnectivity sets the Conn and Connect icon
            // values, and Xamarin.Essentials sets the stored flag and the offline message.
            CheckWifiOnStart();
            CheckWifiContinuosly();
            IsConnect();
            MsgOnline();
            tools.ObtenerCoordenadas();

        }


        #region Methods
        /// <summary>
        /// Takes a one-time reading of CrossConnectivity.Current.IsConnected to set both icon
        /// values.
        /// </summary>
        public void CheckWifiOnStart()
        {
            Conn = CrossConnectivity.Current.IsConnected ? "online.png" : "offline.png";
            Connect = CrossConnectivity.Current.IsConnected ? "true" : "false";
        }
        /// <summary>
        /// Each call adds two more handlers to ConnectivityChanged. The constructor calls it once
        /// per instance, so each view model updates Conn and Connect on every change.
        /// </summary>
        public void CheckWifiContinuosly()
        {
            CrossConnectivity.Current.ConnectivityChanged += (sender, args) =>
            {
                Conn = args.IsConnected ? "online.png" : "offline.png";
            };

            CrossConnectivity.Current.ConnectivityChanged += (sender, args) =>
            {
                Connect = args.IsConnected ? "true" : "false";
            };
        }
        /// <summary>
        /// Shows the offline message for any NetworkAccess value other than Internet, so
        /// ConstrainedInternet or Local access also shows it.
        /// </summary>
        void MsgOnline()
        {
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                return;
            }
            tools.Msg(Literals.MsgTituloInfo, Literals.MsgConexionOff);
        }
        /// <summary>
        /// Online path: downloads the list for the stored username, gives each delivery a
        /// sequential idReparto and business styling, and caches each delivery and its note.
        /// Offline path: rebuilds the list from cached rows. If sincronizar is true and queued
        /// notes exist, it starts a sync without awaiting it. Any exception shows the same error as
        /// a failed download.
        /// </summary>
        async void CargarListaRepartos(bool sincronizar = true)
        {
            try
            {
                // Refreshes the stored connection flag just before reading it, so the choice of
                // branch reflects the current network state.
                IsConnect();

                if (localStorageManagement.Get(Literals.IsConnectLocalStorage) == "true")
                {
                    Loader = true;
                    await Task.Delay(500);

                    string usuario = localStorageManagement.Get(Literals.UsernameLocalStorage);
                    // For example, with username U the URL is WebApiUrl + CustomPath +
                    // ShippingList + "U".
                    string url = Literals.WebApiUrl + Literals.CustomPath + Literals.ShippingList + usuario;

                    var responseOnline = await apiProvider.Get(url);
                    if (responseOnline != null)
                    {

                        // If the body deserializes to null, the Count access below throws. The
                        // catch block then shows the load error.
                        ListaRepartos = JsonConvert.DeserializeObject<ObservableCollection<ListaRepartos>>(responseOnline);

                        // Called before the queued notes are read, so the count shown next
                        // reflects the table after this call.
                        TablaDataBase.Current.LimpiarNotas();
                        NotaOff = new List<NotaActualizadaOff>
                                  (TablaDataBase.Current.GetInsertarNota());

                        NumeroRepartos = $"{Literals.NumeroRepartosTag}{ListaRepartos.Count}";
                        RepartoPendientes = $"{Literals.NumerodeNotasPendientes}{NotaOff.Count}";

                        // Not awaited: the sync runs alongside the caching loop below. The sync
                        // ends with CargarListaRepartos(false), which stops that reload from
                        // starting another sync.
                        if (NotaOff.Count != 0 && sincronizar)
                        {
                            SincronizarCommandExecute();
                        }

                        NombreChofer = Literals.ChoferTag + usuario;

                        // Numbers deliveries 1, 2, 3 and so on in list order, so a three-item list
                        // gets 1, 2 and 3. GestionarRepartoCommandExecute finds the selected
                        // delivery by this number.
                        int idReparto = 1;

                        foreach (ListaRepartos resp in ListaRepartos) //EL NEGOCIO Y EL COLOR DEL NEGOCIO
                        {
                            // Every business unit other than 1 gets fixed color and name values.
                            // Unit 1 keeps the values sent by the server.
                            if (resp.unidadNegocio != 1)
                            {
                                resp.colorNegocios = "#B03A2E";
                                resp.nombreNegocio = Literals.ElBodegon;
                                resp.colorNegocioCadena = "#B03A2E";
                            }

                            resp.idReparto = idReparto;
                            idReparto++;
                        }

                        // Copies each delivery into a new entity, so the cached row includes the
                        // idReparto and styling assigned above.
                        foreach (ListaRepartos Resp in ListaRepartos) //RELLENA BASE DE DATOS LISTA REPARTOS
                        {
                            ListaRepartos dbReparto = new ListaRepartos
                            {
                                Id = Resp.Id,
                                idReparto = Resp.idReparto,
                                folioEntrega = Resp.folioEntrega,
                                unidadNegocio = Resp.unidadNegocio,
                                chofer = Resp.chofer,
                                vehiculo = Resp.vehiculo,
                                salida = Resp.salida,
                                fechaNota = Resp.fechaNota,
                                fechaEntrega = Resp.fechaEntrega,
                                tienda = Resp.tienda,
                                folioNota = Resp.folioNota,
                                cliente = Resp.cliente,
                                domicilio = Resp.domicilio,
                                estatus = Resp.estatus,
                                idOrderEcommerce = Resp.idOrderEcommerce,
                                colorNegocios = Resp.colorNegocios,
                                nombreNegocio = Resp.nombreNegocio,
                                colorNegocioCadena = Resp.colorNegocioCadena,
                            };

                            // Cached rows are what the offline branch reads back through
                            // GetInsertarLista.
                            TablaDataBase.Current.AddListaRepartos(dbReparto); //Bases de datos


                            // One request per delivery, keyed by its salida value. The requests
                            // run one after another.
                            string urlNota = Literals.WebApiUrl + Literals.CustomPath + Literals.NoteShipping +
                                             Resp.salida;

                            var responseOnlineNote = await apiProvider.Get(urlNota);
                            // A null response skips caching that delivery's note, and the loop
                            // goes on to the next delivery.
                            if (responseOnlineNote != null)
                            {
                                NotaReparto = JsonConvert.DeserializeObject<NotaReparto>(responseOnlineNote);

                                NotaReparto dbNota = new NotaReparto
                                {
                                    Id = NotaReparto.Id,
                                    cliente = NotaReparto.cliente,
                                    referenciaDomicilio = NotaReparto.referenciaDomicilio,
                                    domicilio = NotaReparto.domicilio,
                                    observaciones = NotaReparto.observaciones,
                                    telefono = NotaReparto.telefono,
                                    telefonoOficina = NotaReparto.telefonoOficina,
                                    celular = NotaReparto.celular,
                                    fecha = NotaReparto.fecha,
                                    entrega = NotaReparto.entrega,
                                    terminal = NotaReparto.terminal,
                                    transaccion = NotaReparto.transaccion,
                                    turno = NotaReparto.turno,
                                    hora = NotaReparto.hora,
                                    cajero = NotaReparto.cajero,
                                    tienda = NotaReparto.tienda,
                                    unidadNegocio = NotaReparto.unidadNegocio,
                                    diasDeEntrega = NotaReparto.diasDeEntrega,
                                    cantidad = NotaReparto.cantidad,
                                    codigo = NotaReparto.codigo,
                                    descripcion = NotaReparto.descripcion,
                                    modelo = NotaReparto.modelo,
                                    tipoDeReparto = NotaReparto.tipoDeReparto,
                                    noPedidoSAP = NotaReparto.noPedidoSAP,
                                    estatus = NotaReparto.estatus,
                                    requiereArmado = NotaReparto.requiereArmado,
                                    requiereArmadocadena = NotaReparto.requiereArmadocadena,
                                    idOrderEcommerce = NotaReparto.idOrderEcommerce
                                };

                                TablaDataBase.Current.AddNotasReparto(dbNota);
                            }
                        }
                    }
                    else
                    {
                        // A null list response shows the load error and keeps the previous
                        // ListaRepartos.
                        tools.Msg(Literals.MsgTituloError, Literals.MsgCargarListaRepartos);
                    }
                }
                else
                {
                    string usuario = localStorageManagement.Get(Literals.UsernameLocalStorage);

                    // Offline branch: the list and the pending count both come from the local
                    // cache. No network call is made here, and Loader is not turned on.
                    NotaOff = new List<NotaActualizadaOff>
                             (TablaDataBase.Current.GetInsertarNota());
                    ListaRepartos = new ObservableCollection<ListaRepartos>
                                    (TablaDataBase.Current.GetInsertarLista());

                    NumeroRepartos = $"{Literals.NumeroRepartosTag}{ListaRepartos.Count}";
                    RepartoPendientes = $"{Literals.NumerodeNotasPendientes}{NotaOff.Count}";

                    NombreChofer = Literals.ChoferTag + usuario;

                    // Numbering and styling are applied again, so cached rows are numbered 1 to n
                    // in the order GetInsertarList returns them.
                    int idReparto = 1;

                    foreach (ListaRepartos respb in ListaRepartos) //EL NEGOCIO Y EL COLOR DEL NEGOCIO
                    {
                        if (respb.unidadNegocio != 1)
                        {
                            respb.colorNegocios = "#B03A2E";
                            respb.nombreNegocio = Literals.ElBodegon;
                            respb.colorNegocioCadena = "#B03A2E";
                        }

                        respb.idReparto = idReparto;
                        idReparto++;
                    }

                }

            }
            catch (Exception e)
            {
                // Every failure in this method, such as a network, JSON or database error, ends
                // with this same message.
                tools.Msg(Literals.MsgTituloError, Literals.MsgCargarListaRepartos);
            }
            finally
            {
                // Turning Loader off also sets Habilitado back to true.
                Loader = false;
                RefreshListaRepartos = false;
            }

        }


        /// <summary>
        /// EVENTOS
        /// </summary>
        //DETECTAR EVENTOS COMANDOS
        async void GestionarRepartoCommandExecute(int idReparto)
        {
            // If no idReparto matches, this new empty ListaRepartos is the one used below. If
            // several match, the last one wins.
            ListaRepartos selectedReparto = new ListaRepartos();

            foreach (ListaRepartos item in ListaRepartos)
            {
                if (item.idReparto == idReparto)
                    selectedReparto = item;
            }


            // Stores the popup body text in a static member of Literals, so it can be read outside
            // this view model.
            Literals.CuerpoPreguntaModal = CrearCuerpoAskPedido(selectedReparto);
            // The selected delivery's salida, business name, business color and Id are written to
            // local storage before the popup is pushed.
            localStorageManagement.Update(Literals.IdSalidaLocalStorage, selectedReparto.salida);
            localStorageManagement.Update(Literals.NombreNegocioLocalStorage, selectedReparto.nombreNegocio);
            localStorageManagement.Update(Literals.ColorNegocioLocalStorage, selectedReparto.colorNegocioCadena);
            localStorageManagement.Update(Literals.IdComunicacionStorage, selectedReparto.Id);

            await PopupNavigation.Instance.PushAsync(new PreguntarView(), true);
        }

        /// <summary>
        /// AppendLine plus the extra "\n" puts a blank line between entries: "No. Pedido: S", a
        /// blank line, "Cliente: C", a blank line, then "Domicilio: D" followed by one line break.
        /// </summary>
        string CrearCuerpoAskPedido(ListaRepartos reparto)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("No. Pedido: " + reparto.salida + "\n");
            sb.AppendLine("Cliente: " + reparto.cliente + "\n");
            sb.AppendLine("Domicilio: " + reparto.domicilio);

            return sb.ToString();
        }
        /// <summary>
        /// Upload order matters: queued notes first, then folios, then photos, date/time, photo
        /// info, signature folios, signatures and signature info. Coordinates go only if both photo
        /// and signature succeed. SMS sending and database clearing happen only if coordinates
        /// succeed. Every path reloads the list with sincronizar = false.
        /// </summary>
        async void SincronizarCommandExecute()
        {
            Console.WriteLine("SUBIR_NOTA_REPARTO");
            try
            {
                UserDialogs.Instance.ShowLoading("Sincronizando repartos, espere...");
                bool notaRepartoOk = false;

                await Task.Delay(1000);

                List<NotaActualizadaOff> response = new List<NotaActualizadaOff>
                                      (TablaDataBase.Current.GetInsertarNota());
                // Starts true only when notes are queued. The non-short-circuit &= still sends
                // every queued URL after a failure, but one false keeps the flag false.
                actualizarNotaReparto = response.Count > 0;
                foreach (NotaActualizadaOff item in response)
                {
                    actualizarNotaReparto &= await ActualizarNotaReparto(item.BuilderUrl);
                }

                // If nothing was queued, or any resend failed, no evidence is uploaded and the
                // list simply reloads.
                if (actualizarNotaReparto)
                {
                    bool resultUploadFoto = false;
                    bool resultUploadFirma = false;
                    bool resultAltaLocation = false;


                    // Photos upload only after every photo row has a folio. EnviarFechayHora
                    // always runs, and its result does not affect the outcome.
                    if (await PlancharFolioImagen())
                        resultUploadFoto = await EnviarImagen();
                    await EnviarFechayHora();
                    if (resultUploadFoto)
                    {
                        resultUploadFoto = await EnviarImagenInfo();
                    }

                    if (await PlancharFolioFirma())
                        resultUploadFirma = await EnviarFirma();
                    if (resultUploadFirma)
                    {
                        resultUploadFirma = await EnviarFirmaInfo();
                    }

                    // The single & evaluates both flags, and coordinates are sent only when both
                    // the photo and signature steps ended true.
                    if (resultUploadFoto & resultUploadFirma)
                    {
                        resultAltaLocation = await EnviarCoordenadas();
                    }

                    if (resultAltaLocation)
                    {
                        notaRepartoOk = true;
                    }

                    if (notaRepartoOk)
                    {
                        #region SMS

                        // Pending SMS and surveys are sent only after every upload step succeeded.
                        await smsProvider.EnviarSmsPendiente();
                        await smsProvider.EnviarEncuestaPendiente();

                        #endregion

                        // The stored base64 photo and signature values are emptied, and the
                        // database is cleared before the reload, so the reload starts from fresh
                        // server data.
                        localStorageManagement.Update(Literals.FotoBase64LocalStorage, string.Empty);
                        localStorageManagement.Update(Literals.FirmaBase64LocalStorage, string.Empty);

                        TablaDataBase.Current.LimpiarBaseDeDatos();
                        CargarListaRepartos(false);
                    }
                    else
                    {
                        // The error text is MsgNotaErrorEvidencias followed by the photo tag
                        // and/or signature tag for each flag that is true at this point.
                        StringBuilder errorBuilder = new StringBuilder();
                        errorBuilder.Append(Literals.MsgNotaErrorEvidencias);
                        errorBuilder.Append(resultUploadFoto ? $" ({Literals.FotoTag})" : string.Empty);
                        errorBuilder.Append(resultUploadFirma ? $" ({Literals.FirmaTag})" : string.Empty);

                        tools.Msg(Literals.MsgTituloError, errorBuilder.ToString());

                        CargarListaRepartos(false);
                    }
                }
                else
                {
                    CargarListaRepartos(false);
                }
            }
            catch (Exception e)
            {
            }
            finally
            {
                // Runs whether the sync succeeded or threw, because the catch above handles every
                // exception without rethrowing.
                UserDialogs.Instance.HideLoading();
                RefreshListaRepartos = false;
            }

        }

        //EVENTOS QUE RESPONDEN A SERVICIOS
        async Task<bool> ActualizarNotaReparto(string url)
        {
            try
            {
                var response = await apiProvider.Get(url);
                if (response != null)
                {
                    var respuesta = JsonConvert.DeserializeObject<NotaRepartoRespuesta>(response);

                    if (respuesta.processed)
                    {
                        return true;
                    }
                    return false;
                }
                return false;
            }
            catch (Exception e)
            {
                return false;
            }
        }

        /// <summary>
        /// Asks the API for a new folio and returns its folioCadena. It returns null when the
        /// response is null or anything throws.
        /// </summary>
        public async Task<string> GenerarFolIdr()
        {
            try
            {
                string url = Literals.WebApiUrl + Literals.CustomPath + Literals.FolIdrUri;

                var response = await apiProvider.Get(url);
                if (response != null)
                {
                    var folioIdr = JsonConvert.DeserializeObject<FolioIdr>(response);
                    return folioIdr.folioCadena;
                }
                return null;
            }
            catch (Exception e)
            {
                return null;
            }
        }



        /// <summary>
        /// Assigns folios to queued photo rows, visiting them in descending FolioIDR order and
        /// writing each row back. A folio is requested for every row, but it is used only for rows
        /// whose FolioIDR is empty. It returns false when such a row gets a null folio, and rows
        /// written before that keep their new values. An empty table returns true.
        /// </summary>
        async Task<bool> PlancharFolioImagen()
        {
            try
            {
                List<TablaImagenOffCompleta> response = new List<TablaImagenOffCompleta>(TablaDataBase.Current.GetInsertarTablaImagen());
                if (response.Count() > 0)
                {
                    List<TablaImagenOffCompleta> responseSorted = response.OrderByDescending(x => x.FolioIDR).ToList();

                    foreach (TablaImagenOffCompleta item in responseSorted)
                    {
                        string folIdr = await GenerarFolIdr();
                        if (item.FolioIDR == String.Empty)
                        {
                            if (folIdr == null) return false;
                            // For example, folio F gives FolioIDR F, Folade F, and NombreIdr and
                            // NombreImagen both equal to F + Literals.Extension.
                            item.FolioIDR = folIdr;
                            item.NombreIdr = folIdr + Literals.Extension;
                            item.NombreImagen = folIdr + Literals.Extension;
                            item.Folade = folIdr;
                        }

                        TablaDataBase.Current.UpdateInsertaTablaImagen(item);
                    }
                }
                await Task.Delay(10);
                return true;
            }
            catch (Exception e)
            {
                return false;
            }
        }
        /// <summary>
        /// Does the same as PlancharFolioImagen, but for the queued signature table, and uses the
        /// same folio service.
        /// </summary>
        async Task<bool> PlancharFolioFirma()
        {
            try
            {
                List<TablaFirmaOffCompleta> response = new List<TablaFirmaOffCompleta>(TablaDataBase.Current.GetInsertarTablaFirma());
                if (response.Count() > 0)
                {
                    List<TablaFirmaOffCompleta> responseSorted = response.OrderByDescending(x => x.FolioIDR).ToList();

                    foreach (TablaFirmaOffCompleta item in responseSorted)
                    {
                        string folIdr = await GenerarFolIdr();
                        if (item.FolioIDR == String.Empty)
                        {
                            if (folIdr == null) return false;
                            item.FolioIDR = folIdr;
                            item.NombreIdr = folIdr + Literals.Extension;
                            item.NombreImagen = folIdr + Literals.Extension;
                            item.Folade = folIdr;
                        }

                        TablaDataBase.Current.UpdateInsertaTablaFirma(item);
                    }
                }
                await Task.Delay(10);
                return true;
            }
            catch (Exception e)
            {
                return false;
            }
        }

        /// <summary>
        /// Posts each queued photo row, in table order, to WebApiUrl2 wrapped with the
        /// UploadImagensUri path. It stops and returns false at the first null response. Only null
        /// is checked, not the response content. An empty table returns true.
        /// </summary>
        async Task<bool> EnviarImagen()
        {
            try
            {
                List<TablaImagenOffCompleta> response = new List<TablaImagenOffCompleta>(TablaDataBase.Current.GetInsertarTablaImagen());
                if (response.Count() > 0)
                {
                    foreach (TablaImagenOffCompleta item in response)
                    {
                        TablaImagen tablaImg = new TablaImagen
                        {
                            DireccionDestino = item.DireccionDestino,
                            ExtensionArchivoConPunto = item.ExtensionArchivoConPunto,
                            FolioIDR = item.FolioIDR,
                            Imagen = item.Imagen,
                            NombreIdr = item.NombreIdr,
                            NombreImagen = item.NombreImagen,
                            TipoIdr = item.TipoIdr,
                            UsuarioEnvia = item.UsuarioEnvia,
                        };

                        string body = JsonConvert.SerializeObject(new ObrodorBodyContent()
                        {
                            CustomPath = Literals.UploadImagensUri,
                            RequestModel = tablaImg
                        });
                        var resultImg = await apiProvider.Post(Literals.WebApiUrl2, body, true, true, false);
                        if (resultImg == null) return false;
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                return false;
            }
        }
        /// <summary>
        /// Sends signatures through the same UploadImagensUri path and TablaImagen model as photos.
        /// Only the source table differs.
        /// </summary>
        async Task<bool> EnviarFirma()
        {
            try
            {
                List<TablaFirmaOffCompleta> response = new List<TablaFirmaOffCompleta>(TablaDataBase.Current.GetInsertarTablaFirma());
                if (response.Count() > 0)
                {
                    foreach (TablaFirmaOffCompleta item in response)
                    {
                        TablaImagen tablaImg = new TablaImagen
                        {
                            DireccionDestino = item.DireccionDestino,
                            ExtensionArchivoConPunto = item.ExtensionArchivoConPunto,
                            FolioIDR = item.FolioIDR,
                            Imagen = item.Imagen,
                            NombreIdr = item.NombreIdr,
                            NombreImagen = item.NombreImagen,
                            TipoIdr = item.TipoIdr,
                            UsuarioEnvia = item.UsuarioEnvia,
                        };

                        string body = JsonConvert.SerializeObject(new ObrodorBodyContent()
                        {
                            CustomPath = Literals.UploadImagensUri,
                            RequestModel = tablaImg
                        });
                        var resultImg = await apiProvider.Post(Literals.WebApiUrl2, body, true, true, false);
                        if (resultImg == null) return false;

                    }
                }
                return true;
            }
            catch (Exception e)
            {
                return false;
            }
        }

        /// <summary>
        /// Posts each photo row's metadata (Folade, driver, document and salida ids) with the
        /// ShippingImage path. A row counts as successful only when the response's mensaje equals
        /// Literals.ShippingOk.
        /// </summary>
        async Task<bool> EnviarImagenInfo()
        {
            try
            {
                List<TablaImagenOffCompleta> response = new List<TablaImagenOffCompleta>(TablaDataBase.Current.GetInsertarTablaImagen());
                if (response.Count() > 0)
                {
                    foreach (TablaImagenOffCompleta item in response)
                    {
                        ImagenInfo imagenInfo = new ImagenInfo
                        {
                            Folade = item.Folade,
                            IdChofer = item.IdChofer,
                            IdDocumento = item.IdDocumento,
                            IdSalida = item.IdSalida
                        };

                        string body = JsonConvert.SerializeObject(new ObrodorBodyContent()
                        {
                            CustomPath = Literals.ShippingImage,
                            RequestModel = imagenInfo
                        });
                        var resultImg = await apiProvider.Post(Literals.WebApiUrl2, body, true, true, false);
                        // A response whose JSON parses to null makes the mensaje access throw, and
                        // the catch block turns that into false.
                        if (resultImg == null || JsonConvert.DeserializeObject<ShippingResult>(resultImg).mensaje != Literals.ShippingOk) return false;

                    }
                }
                return true;
            }
            catch (Exception e)
            {
                return false;
            }
        }
        /// <summary>
        /// Does the same as EnviarImagenInfo, for the signature rows. It reads the same fields and
        /// uses the same ShippingImage path.
        /// </summary>
        async Task<bool> EnviarFirmaInfo()
        {
            try
            {
                List<TablaFirmaOffCompleta> response = new List<TablaFirmaOffCompleta>(TablaDataBase.Current.GetInsertarTablaFirma());
                if (response.Count() > 0)
                {
                    foreach (TablaFirmaOffCompleta item in response)
                    {
                        ImagenInfo imagenInfo = new ImagenInfo
                        {
                            Folade = item.Folade,
                            IdChofer = item.IdChofer,
                            IdDocumento = item.IdDocumento,
                            IdSalida = item.IdSalida
                        };

                        string body = JsonConvert.SerializeObject(new ObrodorBodyContent()
                        {
                            CustomPath = Literals.ShippingImage,
                            RequestModel = imagenInfo
                        });
                        var resultImg = await apiProvider.Post(Literals.WebApiUrl2, body, true, true, false);
                        if (resultImg == null || JsonConvert.DeserializeObject<ShippingResult>(resultImg).mensaje != Literals.ShippingOk) return false;

                    }
                }
                return true;
            }
            catch (Exception e)
            {
                return false;
            }
        }
        /// <summary>
        /// Each row already holds its full request body in Parametros, which is posted as is. Every
        /// row must return mensaje equal to ShippingOk. An empty table returns true.
        /// </summary>
        async Task<bool> EnviarCoordenadas()
        {
            try
            {
                List<CoordenadasOff> response = new List<CoordenadasOff>(TablaDataBase.Current.GetInsertarCoordenadas());
                foreach (CoordenadasOff item in response)
                {

                    var result = await apiProvider.Post(Literals.WebApiUrl2, item.Parametros, true, true, false);
                    if (result == null || JsonConvert.DeserializeObject<ShippingResult>(result).mensaje != Literals.ShippingOk) return false;
                }

                return true;
            }
            catch (Exception e)
            {
                return false;
            }
        }
        /// <summary>
        /// Posts each date/time row to WebApiUrl, not WebApiUrl2, with the UploadDate path.
        /// Responses are not checked, so only an exception gives false.
        /// </summary>
        async Task<bool> EnviarFechayHora()
        {
            try
            {
                List<FechayHoraOffline> response = new List<FechayHoraOffline>(TablaDataBase.Current.GetInsertarFechayHora());
                foreach (FechayHoraOffline item in response)
                {

                    FechayHoraOffline fechayHoraModel = new FechayHoraOffline
                    {
                        Id_Output = item.Id_Output,
                        Folio_Output = item.Folio_Output,
                        RegisteredOn = item.RegisteredOn,
                        CreatedBy = item.CreatedBy
                    };

                    string body = JsonConvert.SerializeObject(new ObrodorBodyContent()
                    {
                        CustomPath = Literals.UploadDate,
                        RequestModel = fechayHoraModel
                    });
                    var resultFechayHora = await apiProvider.Post(Literals.WebApiUrl, body, true, true, false);

                }

                return true;
            }
            catch (Exception e)
            {
                return false;
            }
        }
        /// <summary>
        /// Stores the string "true" only when Xamarin.Essentials reports NetworkAccess.Internet,
        /// and "false" otherwise. CargarListaRepartos compares this stored text with "true".
        /// </summary>
        void IsConnect()
        {
            string isConnect = "false";
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                isConnect = "true";
            }
            localStorageManagement.Update(Literals.IsConnectLocalStorage, isConnect);
        }


        #endregion
    }
}
