/*
 * Request envelope: a custom path plus untyped model and component objects.
 */
namespace Repartos.Models
{
    public class ObrodorBodyContent
    {
        public string CustomPath { get; set; }
        public object RequestModel { get; set; }
        public object RequestComponent { get; set; }
    }
}
