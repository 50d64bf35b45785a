// Replacement of the Repartos back end (servidor.example): only the paths the app calls, written from its
// callers and models. Drivers and deliveries come from datos.json; it checks credentials, serves each driver
// their deliveries not yet updated, hands out increasing folios, keeps what it receives and prints one line
// for each record.
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

public class Servidor
{
    const string RutaImagen = "agg/Tabla/Imagenes/ColocarImagen";

    public readonly List<(string Ruta, JsonNode Datos)> Registros = new();
    readonly JsonObject datos;
    readonly HashSet<string> actualizadas = new();
    int folio;

    public Servidor(JsonObject datos) { this.datos = datos; }

    public static void Main(string[] args)
    {
        var app = Crear(args);
        app.Start();
        Console.WriteLine("escuchando: " + string.Join(" ", app.Urls));
        app.WaitForShutdown();
    }

    public static WebApplication Crear(string[] args)
    {
        var builder = WebApplication.CreateBuilder(args);
        builder.Logging.ClearProviders();
        var servidor = new Servidor(JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "datos.json"))).AsObject());
        builder.Services.AddSingleton(servidor);
        var app = builder.Build();
        app.MapPost("/token", async (HttpRequest peticion) => servidor.Token(await peticion.ReadFormAsync()));
        app.MapGet("/api/WebApi", (string customPath) => servidor.Consultar(customPath));
        app.MapPost("/api/WebApi", (JsonObject cuerpo) => servidor.Recibir(cuerpo));
        return app;
    }

    IEnumerable<JsonNode> Repartos => datos["repartos"].AsArray();

    JsonNode Reparto(string salida) => Repartos.FirstOrDefault(r => (string)r["lista"]["salida"] == salida);

    IResult Token(IFormCollection formulario)
    {
        var chofer = datos["choferes"].AsArray().FirstOrDefault(c =>
            (string)c["usuario"] == formulario["username"] && (string)c["password"] == formulario["password"]);
        if (chofer == null || formulario["grant_type"] != "password") return Results.BadRequest(new { error = "invalid_grant" });
        return Results.Json(new
        {
            access_token = Guid.NewGuid().ToString("N"),
            token_type = "bearer",
            userName = (string)chofer["usuario"],
            tokenSyglobal = Guid.NewGuid().ToString("N")
        });
    }

    IResult Consultar(string ruta)
    {
        lock (Registros)
        {
            if (ruta.StartsWith("ShippingList/"))
            {
                var chofer = ruta.Substring("ShippingList/".Length);
                return Results.Json(new JsonArray(Repartos.Select(r => r["lista"])
                    .Where(l => (string)l["chofer"] == chofer && !actualizadas.Contains((string)l["salida"]))
                    .Select(l => l.DeepClone()).ToArray()));
            }
            if (ruta.StartsWith("NoteShipping/"))
            {
                var reparto = Reparto(ruta.Substring("NoteShipping/".Length));
                return reparto == null ? Results.NotFound() : Results.Json(reparto["nota"]);
            }
            if (ruta == "Foliador/folio/FOLIDR/procesoExterno")
            {
                folio++;
                return Results.Json(new { idFolio = folio.ToString(), folioNumero = folio.ToString(), folioCadena = $"IDR{folio:D6}", folioUnico = $"IDR{folio:D6}", errorRutina = "" });
            }
            var actualizacion = Regex.Match(ruta, "^agg/Reparto/updateReparto/IdOutput/(.*)/IdStatusDelivery/(\\d+)/Comments/(.*)/DeliveredBy/(.*)/UpdatedFrom/(.*)$");
            if (!actualizacion.Success) return Results.NotFound();
            var salida = actualizacion.Groups[1].Value;
            var conocida = Reparto(salida) != null;
            Registrar("updateReparto", new JsonObject
            {
                ["salida"] = salida,
                ["estatus"] = int.Parse(actualizacion.Groups[2].Value),
                ["comentario"] = actualizacion.Groups[3].Value,
                ["chofer"] = actualizacion.Groups[4].Value,
                ["app"] = actualizacion.Groups[5].Value,
                ["processed"] = conocida
            });
            if (conocida) actualizadas.Add(salida);
            return Results.Json(new { id_Event = Registros.Count, processed = conocida, message = conocida ? "Actualizado" : "Salida desconocida", result = conocida ? 1 : 0 });
        }
    }

    IResult Recibir(JsonObject cuerpo)
    {
        var ruta = (string)cuerpo["CustomPath"];
        var modelo = cuerpo["RequestModel"];
        lock (Registros)
        {
            switch (ruta)
            {
                case "ShippingImage":
                    var recibida = Registros.Any(r => r.Ruta == RutaImagen && (string)r.Datos["FolioIDR"] == (string)modelo["Folade"]);
                    Registrar(ruta, modelo);
                    return Results.Json(new { idSalida = (string)modelo["IdSalida"], mensaje = recibida ? "INSERTADO" : "SIN IMAGEN" });
                case RutaImagen:
                case "LocationShipping":
                case "OfflineReparto":
                case "Interfaces/ServiciosSMS/send":
                case "Encuestas/all":
                    Registrar(ruta, modelo);
                    return Results.Json(new { mensaje = "INSERTADO" });
                default:
                    return Results.NotFound();
            }
        }
    }

    void Registrar(string ruta, JsonNode modelo)
    {
        Registros.Add((ruta, modelo.DeepClone()));
        var linea = modelo.DeepClone();
        if (linea["Imagen"] is JsonNode imagen)
            linea["Imagen"] = $"{Convert.FromBase64String((string)imagen).Length} bytes";
        Console.WriteLine($"{ruta}: {linea.ToJsonString(new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping })}");
    }
}
