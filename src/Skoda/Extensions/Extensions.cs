using System.IO.IsolatedStorage;

namespace Skoda.Extensions
{
    public static class Extensions
    {
        /// <summary>
        /// Whether the store holds a file of that name.
        /// </summary>
        public static bool FileExists(this IsolatedStorageFile store, string fileName)
        {
            return store.GetFileNames(fileName).Length > 0;
        }
    }
}
