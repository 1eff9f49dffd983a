// Stand-in for the plug-in's missing string decoder: it returns one fixed placeholder for every argument and
// decodes nothing. The encoded strings of bny.cs stay hidden; the commands run on the placeholder.
namespace App.Drawing
{
    static class Encryption
    {
        public static string Decrypt(string encoded)
        {
            return "ENCODED";
        }
    }
}
