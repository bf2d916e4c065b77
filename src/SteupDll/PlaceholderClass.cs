/*
 * Declares an empty public class with a parameterless constructor and no behavior.
 */
namespace SteupDll
{
    public class PlaceholderClass
    {
        public PlaceholderClass()
        {
        }
    }
}
