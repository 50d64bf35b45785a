/*
 * Subclasses Entry without adding or overriding any member, so it behaves as a plain Entry.
 */
using Xamarin.Forms;

namespace Repartos.Utils
{
    public class CustomEntry : Entry
    {
    }
}
