/*
 * Holds one mutable string identifier, exposed as a public field.
 */
namespace NowhereLib
{
    public class GenresLabelClickEventArgs
    {
        /// <summary>
        /// Remains null unless a caller assigns it.
        /// </summary>
        public string GenreId;
    }
}
