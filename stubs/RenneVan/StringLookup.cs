// Stand-in for the hidden-string decoders that the programs call (001 StringLookup.Get, 002
// StringDecoder.__ds / Decode). Their scheme is not in the source and is not recovered here: each
// string is handed back exactly as given.
namespace RenneVan
{
    public class StringLookup
    {
        public static string Get(string text)
        {
            return text;
        }
    }

    public class StringDecoder
    {
        public static string __ds(string text)
        {
            return text;
        }

        public static string Decode(string text)
        {
            return text;
        }
    }
}
