/*
 * Holds app-wide constants and shared mutable state: endpoint fragments, HTTP header values,
 * delivery statuses, user-facing texts, SMS templates, local-storage keys and colors. It also
 * exposes a static event through which any part of the app can signal that delivery data should be
 * refreshed. Most members are public static fields rather than constants, so any code can reassign
 * them at runtime and every reader sees the latest value.
 */
using System;
using Xamarin.Forms;

namespace Repartos
{
    public static class Literals
    {
        #region Delegados 

        /// <summary>
        /// The delegate takes no parameters, so handlers receive neither arguments nor a sender.
        /// </summary>
        public delegate void EjecutarActualizarReparto();
        #endregion

        #region Eventos
        /// <summary>
        /// Because the event is static, this class keeps a reference to every subscriber until it
        /// unsubscribes. A page that subscribes and is discarded without removing its handler stays
        /// alive and keeps receiving calls.
        /// </summary>
        public static event EjecutarActualizarReparto ActualizarRepartoEvent;


        /// <summary>
        /// Raises the event synchronously on the caller's thread, running handlers in subscription
        /// order. The null-conditional call makes it a no-op when nothing has subscribed.
        /// </summary>
        public static void ExecuteActualizarReparto()
        {
            ActualizarRepartoEvent?.Invoke();    
        }

        #endregion

        #region ENDPOINTS

        #region URL FIJAS

        public static String VersionApp = "Versión 4.2.3-C";
        public static String AppName = "empresa.repartos.app.2";
        /// <summary>
        /// The base URLs are mutable fields rather than const, so they can be replaced at runtime.
        /// WebApiUrl ends in '?', so appending CustomPath and then ShippingList gives
        /// '...WebApi?customPath=ShippingList/'.
        /// </summary>
        public static string LoginUrl = $"https://servidor.example/token";
        public static string WebApiUrl = $"https://servidor.example/api/WebApi?";
        public static string WebApiUrl2 = $"https://servidor.example/api/WebApi?";
        public static string EncuestaUrl = $"https://servidor.example/api/WebApi?";
        #endregion

        #region CUSTOM PATH

        /// <summary>
        /// ShippingList and NoteShipping carry a trailing '/', while LocationShipping and
        /// ShippingImage do not. Any separator therefore comes from the value itself.
        /// </summary>
        public static String UploadDate = "OfflineReparto";
        public static String CustomPath = "customPath=";
        public static String ShippingList = "ShippingList/";
        public static String NoteShipping = "NoteShipping/";
        public static String LocationShipping = "LocationShipping";
        public static String ShippingImage = "ShippingImage";
        #endregion

        #region ADICIONALES

        /// <summary>
        /// These relative routes have no leading '/'. DeliveryUri ends in '/', so a further segment
        /// can be appended directly.
        /// </summary>
        public static String UploadImagensUri = "agg/Tabla/Imagenes/ColocarImagen";
        public static String DeliveryUri = "agg/Reparto/updateReparto/";
        public static String FolIdrUri = "Foliador/folio/FOLIDR/procesoExterno";
        public static String ServicioSmsUri = "Interfaces/ServiciosSMS/send";
        public static String SmsApiuri = "Encuestas/all";

        #endregion
        #endregion

        #region TYPE CONTENT

        public static String ApplicationJson = "application/json";
        public static String UrlEncoded = "application/x-www-form-urlencoded";
        public static String Utf8 = "UTF-8";
        /// <summary>
        /// Authorization is the HTTP header name and Bearer is the scheme word. Bearer has no
        /// trailing space, so a space must be inserted before the token when building the header
        /// value.
        /// </summary>
        public static String Authorization = "Authorization";
        public static String Bearer = "Bearer";
        #endregion

        #region ESTATUS ENTREGA

        /// <summary>
        /// These are the only true constants here. Being const, they can serve as switch case
        /// labels and are copied into calling code at compile time.
        /// </summary>
        public const string EstatusEnviado = "ENVIADO";
        public const string EstatusPendiente= "PENDIENTE";

        #endregion

        #region DATOS
        public static String offline = "remplacenameoff";
        public static String StatusEnvio = "GENERADO";


        #endregion

        #region MENSAJES

        public static String BotonAceptar = "Aceptar";
        public static String BotonCancelar = "Cancelar";
        public static String BotonSi = "Si";
        public static String BotonNo = "No";
        public static String MsgAskTomarPedido = "¿Quieres tomar este pedido?";
        public static String MsgUsuarioError = "Coloque el Usuario";
        public static String MsgPasswordError = "Coloque la Contraseña";
        public static String MsgAgregarFirma = "Escriba una firma";
        public static String MsgAgregarFoto = "Tome una foto";
        public static String MsgLoginError = "Usuario y/o contraseña incorrectos";

        public static String MsgErrorTomarFoto = "Ocurriió un error al tomar fotografía, favor de intentarlo de nuevo.";
        public static String MsgElegirFoto = "Ocurrió un error al elegir la foto, favor de intentarlo de nuevo";
        public static String MsgSinFoto = "Agregue una foto para continuar";
        public static String MsgSinFirma = "Agregue una firma para continuar";

        public static String MsgCargarListaRepartos = "Ocurrió un error al consultar lista de Repartos, intente nuevamente";
        public static String MsgErrorComentario = "Escriba un comentario...";

        public static String MsgErrorCargarNotaReparto = "Ocurrió un problema al cargar la nota de reparto. Verifique su conexión, o Intentelo más tarde";
        public static String MsgNotaRepartoNoUpdate = "No se pudo actualizar la información de la nota de reparto. Verifique su conexión, o Intentelo más tarde";
        public static String MsgErrorNotaUpdate = "Ocurrió un problema al actualizar nota de reparto, notifique al administrador del sistema";
        public static String MsgNotaErrorEvidencias = "Ocurrió un problema al enviar evidencias, notifique al administrador del sistema:";
        
        public static String MsgErrorEnvioSms = "Ocurrió un problema al enviar SMS, notifique al administrador del sistema";

        public static String MsgConexionOff = "Estas trabajando sin conexión a internet, recuerda sincronizar las notas pendientes al restablecerse la señal";
        public static String MsgConexionOn = "Esta conectado a internet puede subir sus datos correctamente";
        public static String MsgInformativo = "Te recomendamos que inicies sesion con conexión a internet 1 vez al día para poder visualizar notas nuevas";
        #endregion

        #region TITULOS DE MENSAJES
        public static String MsgTituloInfo = "Info!";
        public static String MsgTituloError = "Error!";
        public static String MsgTituloAtencion = "Atención!";
        #endregion

        #region ETIQUETAS
        /// <summary>
        /// These labels end in ': ' with a trailing space, ready to be followed directly by a
        /// value.
        /// </summary>
        public static string NumeroRepartosTag = "Número de Repartos: ";
        public static string NumerodeNotasPendientes = "Repartos por sincronizar: ";
        public static string ChoferTag = "Chofer: ";
        public static string LaMarina = "Tienda Norte";
        public static string ElBodegon = "Tienda Sur";

        public static String NoFotoAsset = "sin_foto.png";

        #endregion

        #region VARIABLES ESTATICAS
        /// <summary>
        /// Starts empty. Any code may overwrite it, and every reader sees the latest assignment.
        /// </summary>
        public static String TokenObrodor = "";

        #endregion
        #region Variables Sms
        public static String SmsRepartosTag = "REPARTOS";
        public static String SmsUsuario = "empresa.repartos.app";
        public static String SmsSysOrigen = "empresa.repartos";
        public static String SmsModuloOrigen = "app";

        /// <summary>
        /// Each array holds five positional entries, so code that reads them depends on index
        /// order. The arrays themselves are mutable, so an element assignment changes them for the
        /// whole app.
        /// </summary>
        public static String[] SmsMarinaInfo = { "TIENDANORTE", "Tienda Norte", "tiendanorte.example","800 5550101","LM" };
        public static String[] SmsBodegonInfo = { "TIENDASUR", "Tienda Sur", "tiendasur.example","800 5550102","EB" };

        /// <summary>
        /// These templates embed the same character sequences as TagReplace and TagReplace2. If
        /// either side is edited alone, the two no longer match.
        /// </summary>
        public static String SmsMsgOkEntrega = "Hola!, entregamos tu producto, Gracias por tu compra, sigue visitando êäê y disfruta nuevas promociones!";
        public static String SmsMsgErrorEntrega = "Estimado cliente no pudimos entregar tu producto. Favor de comunicarte al êäê âêâ para reprogramar la visita a su domicilio";
        public static String SmsMsgErrorEntregaPD = "Sentimos el incoveniente causado, si tienes dudas por favor comunícate al êäê âêâ";
        public static String SmsMsgEntregaNotaReparto = "Hola! Tu compra êäê en âêâ esta por llegar al domicilio, Nos vemos en un momento!";


        #endregion
        #region Variables LocalStorage

        /// <summary>
        /// Keys for values saved in local storage. Renaming a key leaves values saved under the old
        /// name unreachable after an app update.
        /// </summary>
        public static String IdSalidaLocalStorage = "IdSalida";
        public static String IdComunicacionStorage = "IdComunicacion";
        public static String NombreNegocioLocalStorage = "NombreNegocio";
        public static String ColorNegocioLocalStorage = "ColorNegocio";
        public static String UsernameLocalStorage = "Username";
        public static String PasswordLocalStorage = "Password";
        public static String TokenLocalStorage = "Token";
        public static String IdEstatusDeliveryLocalStorage = "IdEstatusDelivery";
        public static String FotoBase64LocalStorage = "FotoBase64";
        public static String FirmaBase64LocalStorage = "FirmaBase64";
        public static String IsConnectLocalStorage = "IsConnect";
        public static String IdLocalStorage = "Id";
        public static String UrlActualizadoLocalStorage = "UrlActualizada";
        public static String GenerarFolIdrFotoLocalStorage = "GenerarFolIdrFoto";
        public static String GenerarFolIdrFirmaLocalStorage = "GenerarFolIdrFirma";
        public static String TablaImagenLocalStorage = "TablaImagen";
        public static String ImagenInfoLocalStorage = "ImagenInfo";
        public static String CoordenadasLocalStorage = "Coordenadas";
        
        /// <summary>
        /// Starts empty and holds whatever text was last assigned, shared by every reader.
        /// </summary>
        public static string CuerpoPreguntaModal = ""; 
        #endregion

        #region StringColors

        /// <summary>
        /// Six hex digits give an opaque RGB color. FromHex accepts them without a leading '#'.
        /// </summary>
        public static Color FirmaFotoSinData = Color.FromHex("566573");
        public static Color FirmaFotoOkData = Color.FromHex("17A589");


        #endregion

        #region EXTENCIONES
        /// <summary>
        /// 'tel:' is the URI scheme for phone numbers, so prefixing a number with it produces a
        /// dialable URI.
        /// </summary>
        public static String CallPrefij = "tel:";
        #endregion

        #region VARIABLES

        public static string Si = "SI";
        public static string No = "NO";
        public static string ShippingOk = "INSERTADO";

        /// <summary>
        /// Four-character document codes for photo and signature. Extension includes its leading
        /// dot.
        /// </summary>
        public static string IdDocumentoFoto = "REPE";
        public static string IdDocumentoFirma = "REPF";
        public static string Extension = ".jpg";
        public static string FotoTag = "Foto";
        public static string FirmaTag = "Firma";
        public static string TagReplace = "êäê";
        public static string TagReplace2 = "âêâ";

        
        /// <summary>
        /// A shared integer that starts at zero. Being static, its value persists across pages for
        /// the life of the process.
        /// </summary>
        public static int ClaveEvent = 0;

        /// <summary>
        /// Starts empty and is shared app-wide, so a value set on one screen is still present on
        /// another until it is reassigned.
        /// </summary>
        public static String ComentarioReparto = String.Empty;
        #endregion
    }
}
