/*
 * Keeps one shared SQLite connection that stores rows offline for nine model types, and creates
 * any missing table the first time Current is read. Callers reach everything through Current,
 * whose getter asks the platform for a connection through DependencyService and then lets
 * CreateDataBase check each table. The Add methods upsert one row by its string Id: they query
 * whether a row exists, then either copy chosen fields onto the stored row and call Update, or
 * call Insert when none is found. Revizar and GetInsertar methods read rows back as lists, while
 * LimpiarBaseDeDatos, LimpiarNotas and Eliminar delete rows but keep the tables.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Repartos.Models;
using Xamarin.Forms;
using SQLite;
using CoordenadasOff = Repartos.Models.CoordenadasOff;

namespace Repartos.DB
{
    class TablaDataBase
    {
        /// <summary>
        /// Holds the instance built on the first read of Current; it stays null until then.
        /// </summary>
        private static TablaDataBase _db;
        /// <summary>
        /// Every method below reads this property at call time, so assigning a new connection
        /// redirects all of them.
        /// </summary>
        public SQLiteConnection Connection { get; set; }
        public static TablaDataBase Current
        {
            // The first read builds the instance, gets the connection from the platform's
            // IRepartoDB implementation and creates missing tables. Every later read returns the
            // same object without touching the database.
            get
            {
                if (_db == null)
                {
                    _db = new TablaDataBase
                    {
                        Connection = DependencyService.Get<IRepartoDB>().GetConnection()
                    };
                    // Runs after the object initializer, so Connection is already set when
                    // CreateTableIfDontExist uses it.
                    _db.CreateDataBase();
                }
                return _db;
            }
        }

        /// <summary>
        /// A model type must be listed here before any method below queries it; otherwise
        /// Table&lt;T&gt; would read a table that was never created.
        /// </summary>
        private void CreateDataBase()
        {
            CreateTableIfDontExist<TablaImagenOffCompleta>("TablaImagenOffCompleta");
            CreateTableIfDontExist<TablaFirmaOffCompleta>("TablaFirmaOffCompleta");
            CreateTableIfDontExist<NotaActualizadaOff>("NotaActualizadaOff");
            CreateTableIfDontExist<CoordenadasOff>("CoordenadasOff");
            CreateTableIfDontExist<ListaRepartos>("ListaRepartos");
            CreateTableIfDontExist<SmsOff>("SmsOff");
            CreateTableIfDontExist<EncuestaOff>("EncuestaOff");
            CreateTableIfDontExist<NotaReparto>("NotaReparto");
            CreateTableIfDontExist<FechayHoraOffline>("FechayHoraOffline");
        }

        /// <summary>
        /// GetTableInfo lists the table's columns, so an empty result means the table is absent.
        /// tableName must equal the name SQLite-net maps T to, which is the class name unless a
        /// Table attribute renames it. Existing tables are left as they are, so columns added to a
        /// model later are not created here.
        /// </summary>
        private void CreateTableIfDontExist<T>(string tableName)
        {
            var exist = Connection.GetTableInfo(tableName).Any();
            if (!exist)
            {
                Connection.CreateTable<T>();
            }
        }

        /// <summary>
        /// Returns every row whose Id equals the argument as a list. The Add methods test it with
        /// Count() &gt; 0 to decide between update and insert, and an empty list means no match.
        /// </summary>
        public List<TablaImagenOffCompleta> RevizarExisteImagen(string Id)
        {
            return Connection.Table<TablaImagenOffCompleta>().Where(r => r.Id == Id).ToList();
        }
        public List<TablaFirmaOffCompleta> RevizarExisteFirma(string id)
        {
            return Connection.Table<TablaFirmaOffCompleta>().Where(r => r.Id == id).ToList();
        }
        /// <summary>
        /// These lookups are typed IEnumerable but still return a materialized List, so the
        /// callers' Count() does not run the query again.
        /// </summary>
        public IEnumerable<SmsOff> RevizarExisteSms(string id)
        {
            return Connection.Table<SmsOff>().Where(r => r.Id == id).ToList();
        }
        public IEnumerable<CoordenadasOff> RevizarExisteCoordenadas(string id)
        {
            return Connection.Table<CoordenadasOff>().Where(r => r.Id == id).ToList();
        }
        public IEnumerable<FechayHoraOffline> RevizarExisteFechayHora(string id)
        {
            return Connection.Table<FechayHoraOffline>().Where(r => r.Id == id).ToList();
        }
        public IEnumerable<NotaActualizadaOff> RevizarExisteNota(string id)
        {
            return Connection.Table<NotaActualizadaOff>().Where(r => r.Id == id).ToList();
        }
        public IEnumerable<NotaReparto> RevizarExisteNotaReparto(string id)
        {
            return Connection.Table<NotaReparto>().Where(r => r.Id == id).ToList();
        }
        /// <summary>
        /// Same Id lookup on ListaRepartos; AddListaRepartos uses it as its existence test.
        /// </summary>
        public IEnumerable<ListaRepartos> RevizarOcultarNota(string id)
        {
            return Connection.Table<ListaRepartos>().Where(r => r.Id == id).ToList();
        }
        public IEnumerable<EncuestaOff> RevizarEncuesta(string id)
        {
            return Connection.Table<EncuestaOff>().Where(r => r.Id == id).ToList();
        }


        /// <summary>
        /// Marks one stored note with the sent status and returns the number of rows Update
        /// changed. The id must already exist: FirstOrDefault yields null for an unknown id, and
        /// the next line would then throw.
        /// </summary>
        public int? ActualizaPendientesNotas(string id)
        {
            var pendienteNota = Connection.Table<NotaActualizadaOff>().FirstOrDefault(r => r.Id == id);
            pendienteNota.EstatusOffLine = Literals.EstatusEnviado;
            return Connection.Update(pendienteNota);
        }
        /// <summary>
        /// Same pattern for CoordenadasOff, with the same precondition on id.
        /// </summary>
        public int? ActualizaPendientesCoordenadas(string id)
        {
            var pendienteCordenadas = Connection.Table<CoordenadasOff>().FirstOrDefault(r => r.Id == id);
            pendienteCordenadas.EstatusOffLine = Literals.EstatusEnviado;
            return Connection.Update(pendienteCordenadas);
        }

        /// <summary>
        /// Only updates. Update matches the stored row by primary key and returns the number of
        /// rows changed, which is 0 when nothing matches, so a row that was never saved is not
        /// added here. A null argument returns null without calling SQLite.
        /// </summary>
        public int? UpdateInsertaTablaImagen(TablaImagenOffCompleta tablaImagenOff)
        {
            try
            {
                if (tablaImagenOff == null)
                {
                    return null;
                }
                else
                {
                    return Connection.Update(tablaImagenOff);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Same update-only behaviour as UpdateInsertaTablaImagen, for signature rows.
        /// </summary>
        public int? UpdateInsertaTablaFirma(TablaFirmaOffCompleta tablaFirma)
        {
            try
            {
                if (tablaFirma == null)
                {
                    return null;
                }
                else
                {
                    return Connection.Update(tablaFirma);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Upsert keyed on Id; a null argument returns null. If a row with image.Id exists, the
        /// twelve listed fields are copied onto the stored row and saved, so any field not listed
        /// keeps its stored value. Otherwise the whole object is inserted. Either way the result is
        /// a row count, not a key.
        /// </summary>
        public int? AddTablaImagen(TablaImagenOffCompleta image)
        {
            try
            {
                if (image == null)
                {
                    return null;
                }
                else if (RevizarExisteImagen(image.Id).Count() > 0)
                {
                    // A second query is needed because the list from RevizarExisteImagen is
                    // discarded. If several rows share the Id, only the first one returned is
                    // updated.
                    var ImagenOff = Connection.Table<TablaImagenOffCompleta>().FirstOrDefault(r => r.Id == image.Id);
                    ImagenOff.Imagen = image.Imagen;
                    ImagenOff.DireccionDestino = image.DireccionDestino;
                    ImagenOff.ExtensionArchivoConPunto = image.ExtensionArchivoConPunto;
                    ImagenOff.FolioIDR = image.FolioIDR;
                    ImagenOff.NombreIdr = image.NombreIdr;
                    ImagenOff.NombreImagen = image.NombreImagen;
                    ImagenOff.TipoIdr = image.TipoIdr;
                    ImagenOff.UsuarioEnvia = image.UsuarioEnvia;
                    ImagenOff.Folade = image.Folade;
                    ImagenOff.IdChofer = image.IdChofer;
                    ImagenOff.IdDocumento = image.IdDocumento;
                    ImagenOff.IdSalida = image.IdSalida;
                    return Connection.Update(ImagenOff);
                }
                else
                {
                    // Insert returns the number of rows added, so id holds 1 here, not the new
                    // row's key.
                    var id = Connection.Insert(image);
                    Connection.Table<TablaImagenOffCompleta>().ToList();
                    return id;
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Same upsert as AddTablaImagen for signatures, copying the same twelve fields onto an
        /// existing row.
        /// </summary>
        public int? AddTablaFirma(TablaFirmaOffCompleta firma)
        {
            try
            {
                if (firma == null)
                {
                    return null;
                }
                else if (RevizarExisteFirma(firma.Id).Count() > 0)
                {
                    var FirmaOff = Connection.Table<TablaFirmaOffCompleta>().FirstOrDefault(r => r.Id == firma.Id);
                    FirmaOff.DireccionDestino = firma.DireccionDestino;
                    FirmaOff.ExtensionArchivoConPunto = firma.ExtensionArchivoConPunto;
                    FirmaOff.FolioIDR = firma.FolioIDR;
                    FirmaOff.Imagen = firma.Imagen;
                    FirmaOff.NombreIdr = firma.NombreIdr;
                    FirmaOff.NombreImagen = firma.NombreImagen;
                    FirmaOff.TipoIdr = firma.TipoIdr;
                    FirmaOff.UsuarioEnvia = firma.UsuarioEnvia;
                    FirmaOff.Folade = firma.Folade;
                    FirmaOff.IdChofer = firma.IdChofer;
                    FirmaOff.IdDocumento = firma.IdDocumento;
                    FirmaOff.IdSalida = firma.IdSalida;
                    return Connection.Update(FirmaOff);
                }
                else
                {
                    var id = Connection.Insert(firma);
                    Connection.Table<TablaFirmaOffCompleta>().ToList();
                    return id;
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Upsert on Id that copies only EstatusOffLine and Parametros onto an existing row.
        /// Example: a first call with Id "A" inserts and returns 1. A second call with Id "A" and a
        /// new status updates that row in place and returns 1, leaving a single row.
        /// </summary>
        public int? AddCoordenadas(CoordenadasOff coordenadas)
        {
            try
            {
                if (coordenadas == null)
                {
                    return null;
                }
                else if (RevizarExisteCoordenadas(coordenadas.Id).Count() > 0)
                {
                    var coordenadasoff = Connection.Table<CoordenadasOff>().FirstOrDefault(r => r.Id == coordenadas.Id);
                    coordenadasoff.EstatusOffLine = coordenadas.EstatusOffLine;
                    coordenadasoff.Parametros = coordenadas.Parametros;
                    return Connection.Update(coordenadasoff);
                }
                else
                {
                    var id = Connection.Insert(coordenadas);
                    Connection.Table<CoordenadasOff>().ToList();
                    return id;
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Upsert on Id; on a match only the four assigned fields change, and every other stored
        /// field survives.
        /// </summary>
        public int? AddFechayHora(FechayHoraOffline fechaoff)
        {
            try
            {
                if (fechaoff == null)
                {
                    return null;
                }
                else if (RevizarExisteFechayHora(fechaoff.Id).Count() > 0)
                {
                    var fechahoraoff = Connection.Table<FechayHoraOffline>().FirstOrDefault(r => r.Id == fechaoff.Id);
                    fechahoraoff.Id_Output = fechaoff.Id_Output;
                    fechahoraoff.Folio_Output = fechaoff.Folio_Output;
                    fechahoraoff.RegisteredOn = fechaoff.RegisteredOn;
                    fechahoraoff.CreatedBy = fechaoff.CreatedBy;
                    return Connection.Update(fechahoraoff);
                }
                else
                {
                    var id = Connection.Insert(fechaoff);
                    Connection.Table<FechayHoraOffline>().ToList();
                    return id;
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Upsert on Id; a match changes only EstatusOffLine and BuilderUrl. Both this method and
        /// ActualizaPendientesNotas write EstatusOffLine, so whichever runs last decides the stored
        /// status.
        /// </summary>
        public int? AddNotaActualizar(NotaActualizadaOff notas)
        {
            try
            {
                if (notas == null)
                {
                    return null;
                }
                else if (RevizarExisteNota(notas.Id).Count() > 0)
                {
                    var notaOff = Connection.Table<NotaActualizadaOff>().FirstOrDefault(r => r.Id == notas.Id);
                    notaOff.EstatusOffLine = notas.EstatusOffLine;
                    notaOff.BuilderUrl = notas.BuilderUrl;
                    return Connection.Update(notaOff);
                }
                else
                {
                    var id = Connection.Insert(notas);
                    Connection.Table<NotaActualizadaOff>().ToList();
                    return id;
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Upsert matched on the string Id, with RevizarOcultarNota as the existence test; a match
        /// overwrites seventeen fields. The match key is not idReparto, the field
        /// GetUnaListaComentario filters on.
        /// </summary>
        public int? AddListaRepartos(ListaRepartos listarepartos)
        {
            try
            {
                if (listarepartos == null)
                {
                    return null;
                }
                else if (RevizarOcultarNota(listarepartos.Id).Count() > 0)
                {
                    var notas = Connection.Table<ListaRepartos>().FirstOrDefault(r => r.Id == listarepartos.Id);
                    notas.idReparto = listarepartos.idReparto;
                    notas.folioEntrega = listarepartos.folioEntrega;
                    notas.unidadNegocio = listarepartos.unidadNegocio;
                    notas.chofer = listarepartos.chofer;
                    notas.vehiculo = listarepartos.vehiculo;
                    notas.salida = listarepartos.salida;
                    notas.fechaNota = listarepartos.fechaNota;
                    notas.fechaEntrega = listarepartos.fechaEntrega;
                    notas.tienda = listarepartos.tienda;
                    notas.folioNota = listarepartos.folioNota;
                    notas.cliente = listarepartos.cliente;
                    notas.domicilio = listarepartos.domicilio;
                    notas.estatus = listarepartos.estatus;
                    notas.idOrderEcommerce = listarepartos.idOrderEcommerce;
                    notas.colorNegocios = listarepartos.colorNegocios;
                    notas.nombreNegocio = listarepartos.nombreNegocio;
                    notas.colorNegocioCadena = listarepartos.colorNegocioCadena;
                    return Connection.Update(notas);
                }
                else
                {
                    var id = Connection.Insert(listarepartos);
                    Connection.Table<ListaRepartos>().ToList();
                    return id;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        /// <summary>
        /// Single-row upsert on Id for NotaReparto; a match overwrites 27 fields.
        /// </summary>
        public int? AddNotasReparto(NotaReparto notas)
        {
            try
            {
                if (notas == null)
                {
                    return null;
                }
                else if (RevizarExisteNotaReparto(notas.Id).Count() > 0)
                {
                    var notaReparto = Connection.Table<NotaReparto>().FirstOrDefault(r => r.Id == notas.Id);
                    notaReparto.cliente = notas.cliente;
                    notaReparto.referenciaDomicilio = notas.referenciaDomicilio;
                    notaReparto.domicilio = notas.domicilio;
                    notaReparto.observaciones = notas.observaciones;
                    notaReparto.telefono = notas.telefono;
                    notaReparto.telefonoOficina = notas.telefonoOficina;
                    notaReparto.celular = notas.celular;
                    notaReparto.fecha = notas.fecha;
                    notaReparto.entrega = notas.entrega;
                    notaReparto.terminal = notas.terminal;
                    notaReparto.transaccion = notas.transaccion;
                    notaReparto.turno = notas.turno;
                    notaReparto.hora = notas.hora;
                    notaReparto.cajero = notas.cajero;
                    notaReparto.tienda = notas.tienda;
                    notaReparto.unidadNegocio = notas.unidadNegocio;
                    notaReparto.diasDeEntrega = notas.diasDeEntrega;
                    notaReparto.cantidad = notas.cantidad;
                    notaReparto.codigo = notas.codigo;
                    notaReparto.descripcion = notas.descripcion;
                    notaReparto.modelo = notas.modelo;
                    notaReparto.tipoDeReparto = notas.tipoDeReparto;
                    notaReparto.noPedidoSAP = notas.noPedidoSAP;
                    notaReparto.estatus = notas.estatus;
                    notaReparto.requiereArmado = notas.requiereArmado;
                    notaReparto.requiereArmadocadena = notas.requiereArmadocadena;
                    notaReparto.idOrderEcommerce = notas.idOrderEcommerce;
                    return Connection.Update(notaReparto);
                }
                else
                {
                    var id = Connection.Insert(notas);
                    Connection.Table<NotaReparto>().ToList();
                    return id;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Bulk overload with no existence check: every element goes to InsertAll, and the total
        /// number of rows inserted is returned. An empty sequence inserts nothing and returns 0.
        /// Rows whose Id is already stored are not merged, unlike in the single-item overload.
        /// </summary>
        public int? AddNotasReparto(IEnumerable<NotaReparto> notas)
        {
            try
            {
                if (notas == null)
                {
                    return null;
                }
                else
                {
                    return Connection.InsertAll(notas);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Upsert on Id; a match overwrites 19 survey fields, EstatusEnvio included.
        /// </summary>
        public int? AddEncuesta(EncuestaOff encuestas)
        {
            try
            {
                if (encuestas == null)
                {
                    return null;
                }
                else if (RevizarEncuesta(encuestas.Id).Count() > 0)
                {
                    var encuestaOff = Connection.Table<EncuestaOff>().FirstOrDefault(r => r.Id == encuestas.Id);
                    encuestaOff.NombreTienda = encuestas.NombreTienda;
                    encuestaOff.FechaMovimiento = encuestas.FechaMovimiento;
                    encuestaOff.CajaMovimiento = encuestas.CajaMovimiento;
                    encuestaOff.FolioMovimiento = encuestas.FolioMovimiento;
                    encuestaOff.TotalMovimiento = encuestas.TotalMovimiento;
                    encuestaOff.SubtotalMovimiento = encuestas.SubtotalMovimiento;
                    encuestaOff.IvaMovimiento = encuestas.IvaMovimiento;
                    encuestaOff.IepsMovimiento = encuestas.IepsMovimiento;
                    encuestaOff.NumeroCredito = encuestas.NumeroCredito;
                    encuestaOff.TipoCuestionario = encuestas.TipoCuestionario;
                    encuestaOff.NombreVendedor = encuestas.NombreVendedor;
                    encuestaOff.NombreCliente = encuestas.NombreCliente;
                    encuestaOff.TelefonoCliente = encuestas.TelefonoCliente;
                    encuestaOff.CorreoCliente = encuestas.CorreoCliente;
                    encuestaOff.Negocio = encuestas.Negocio;
                    encuestaOff.SistemaOrigen = encuestas.SistemaOrigen;
                    encuestaOff.FolioOrigen = encuestas.FolioOrigen;
                    encuestaOff.NumeroTienda = encuestas.NumeroTienda;
                    encuestaOff.EstatusEnvio = encuestas.EstatusEnvio;
                    return Connection.Update(encuestaOff);
                }
                else
                {
                    var id = Connection.Insert(encuestas);
                    Connection.Table<EncuestaOff>().ToList();
                    return id;
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Upsert on Id; a match overwrites 23 fields. Rows are matched by Id only, and IdSms is
        /// just another copied field.
        /// </summary>
        public int? AddSms(SmsOff sms)
        {
            try
            {
                if (sms == null)
                {
                    return null;
                }
                else if (RevizarExisteSms(sms.Id).Count() > 0)
                {
                    var smsOff = Connection.Table<SmsOff>().FirstOrDefault(r => r.Id == sms.Id);
                    smsOff.IdSms = sms.IdSms;
                    smsOff.UsuarioRegistra = sms.UsuarioRegistra;
                    smsOff.UsuarioModifica = sms.UsuarioModifica;
                    smsOff.SistemaOrigen = sms.SistemaOrigen;
                    smsOff.ModuloOrigen = sms.ModuloOrigen;
                    smsOff.TipoSms = sms.TipoSms;
                    smsOff.Codigo = sms.Codigo;
                    smsOff.Negocio = sms.Negocio;
                    smsOff.Cuenta = sms.Cuenta;
                    smsOff.NumeroTienda = sms.NumeroTienda;
                    smsOff.CajaMovimiento = sms.CajaMovimiento;
                    smsOff.TransaccionMovimiento = sms.TransaccionMovimiento;
                    smsOff.ImporteMovimiento = sms.ImporteMovimiento;
                    smsOff.Referencia = sms.Referencia;
                    smsOff.Sender = sms.Sender;
                    smsOff.ContenidoSMS = sms.ContenidoSMS;
                    smsOff.NumeroCelular = sms.NumeroCelular;
                    smsOff.ReenvioSms = sms.ReenvioSms;
                    smsOff.Respuesta = sms.Respuesta;
                    smsOff.RespuestaCliente = sms.RespuestaCliente;
                    smsOff.EstatusCodigo = sms.EstatusCodigo;
                    smsOff.ValorAdicional01 = sms.ValorAdicional01;
                    smsOff.ValorAdicional02 = sms.ValorAdicional02;
                    return Connection.Update(smsOff);
                }
                else
                {
                    var id = Connection.Insert(sms);
                    Connection.Table<SmsOff>().ToList();
                    return id;
                }
            }
            catch (Exception ex)
            {

                throw ex;
            }
        }

        /// <summary>
        /// Empties the seven offline tables but keeps ListaRepartos and NotaReparto, which
        /// LimpiarNotas clears. The tables stay and only their rows go. The method returns 0
        /// instead of a deleted count, and if any DeleteAll throws, the deletes before it stay done
        /// and the rest are skipped.
        /// </summary>
        public int LimpiarBaseDeDatos()
        {
            try
            {
                Connection.DeleteAll<TablaImagenOffCompleta>();
                Connection.DeleteAll<TablaFirmaOffCompleta>();
                Connection.DeleteAll<NotaActualizadaOff>();
                Connection.DeleteAll<CoordenadasOff>();
                Connection.DeleteAll<SmsOff>();
                Connection.DeleteAll<EncuestaOff>();
                Connection.DeleteAll<FechayHoraOffline>();
                return 0;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Clears the two tables that LimpiarBaseDeDatos leaves, then returns 0.
        /// </summary>
        public int LimpiarNotas()
        {
            try
            {
                Connection.DeleteAll<ListaRepartos>();
                Connection.DeleteAll<NotaReparto>();
                return 0;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Removes the rows with this Id from ListaRepartos first and then from NotaReparto.
        /// </summary>
        public void Eliminar(string id)
        {
            try
            {
                // AsEnumerable makes the Where run in memory over every row. ToList takes a
                // snapshot of the matches before any delete, so the loop does not read the table
                // it is changing. Each Delete removes every row with that Id: with two matching
                // rows, the first pass deletes both and the second deletes none.
                foreach (var row in Connection.Table<ListaRepartos>().AsEnumerable().Where(r => r.Id == id).ToList())
                {
                    Connection.Table<ListaRepartos>().Delete(r => r.Id == row.Id);
                }
                foreach (var row in Connection.Table<NotaReparto>().AsEnumerable().Where(r => r.Id == id).ToList())
                {
                    Connection.Table<NotaReparto>().Delete(r => r.Id == row.Id);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Each GetInsertar method returns a new list holding every row of its table; an empty
        /// table gives an empty list.
        /// </summary>
        public IEnumerable<ListaRepartos> GetInsertarLista()
        {
            return new List<ListaRepartos>(Connection.Table<ListaRepartos>().ToList());
        }

        /// <summary>
        /// Filters on the int field idReparto, not on the string Id that the other lookups use.
        /// </summary>
        public IEnumerable<ListaRepartos> GetUnaListaComentario(int id)
        {
            return Connection.Table<ListaRepartos>().Where(r => r.idReparto == id).ToList();
        }

        /// <summary>
        /// Returns null when no NotaReparto has this Id.
        /// </summary>
        public NotaReparto GetNotaSeleccionada(string id)
        {
            return Connection.Table<NotaReparto>().Where(r => r.Id == id).FirstOrDefault();
        }

        public IEnumerable<NotaReparto> GetInsertarNotaReparto()
        {
            return new List<NotaReparto>(Connection.Table<NotaReparto>().ToList());
        }
        public IEnumerable<NotaActualizadaOff> GetInsertarNota()
        {
            return new List<NotaActualizadaOff>(Connection.Table<NotaActualizadaOff>().ToList());
        }
        public IEnumerable<SmsOff> GetInsertarSmS()
        {
            return new List<SmsOff>(Connection.Table<SmsOff>().ToList());
        }
        public IEnumerable<EncuestaOff> GetInsertarEncuesta()
        {
            return new List<EncuestaOff>(Connection.Table<EncuestaOff>().ToList());
        }
        public IEnumerable<TablaImagenOffCompleta> GetInsertarTablaImagen()
        {
            return new List<TablaImagenOffCompleta>(Connection.Table<TablaImagenOffCompleta>().ToList());
        }
        public IEnumerable<FechayHoraOffline> GetInsertarFechayHora()
        {
            return new List<FechayHoraOffline>(Connection.Table<FechayHoraOffline>().ToList());
        }
        public IEnumerable<TablaFirmaOffCompleta> GetInsertarTablaFirma()
        {
            return new List<TablaFirmaOffCompleta>(Connection.Table<TablaFirmaOffCompleta>().ToList());
        }
        public IEnumerable<CoordenadasOff> GetInsertarCoordenadas()
        {
            return new List<CoordenadasOff>(Connection.Table<CoordenadasOff>().ToList());
        }
    }
}
