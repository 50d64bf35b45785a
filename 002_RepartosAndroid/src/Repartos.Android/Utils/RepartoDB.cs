/*
 * Gives the Forms DependencyService, through the assembly attribute, SQLite connections to
 * Repartos.db3 in the personal folder, opening a new connection on every call.
 */
using System;
using System.IO;
using Repartos.Droid.Utils;
using SQLite;
using Xamarin.Forms;

[assembly: Dependency(typeof(RepartoDB))]
namespace Repartos.Droid.Utils
{
    public class RepartoDB : IRepartoDB
    {
        public SQLiteConnection GetConnection()
        {
            var ruta = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Repartos.db3");
            return new SQLiteConnection(ruta);
        }
    }
}
