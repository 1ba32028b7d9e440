// Stand-in for the program's hidden string table. The real table's texts are hidden by the code
// and are not reproduced: every id is handed back as its own decimal text.
namespace StringTable
{
    internal static class Strings
    {
        public static string Get(int id)
        {
            return id.ToString();
        }

        // The same table under its other name.
        public static string MwmSNmDeu1(int id)
        {
            return Get(id);
        }
    }
}
