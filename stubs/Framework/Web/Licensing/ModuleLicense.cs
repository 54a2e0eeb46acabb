// Stand-in for the licensing service, which isn't here: it licenses no module, whatever is asked.
namespace Framework.Web.Licensing
{
    /// <summary>
    /// Tells which licence subtype modules are licensed.
    /// </summary>
    public static class ModuleLicense
    {
        /// <summary>
        /// Tells whether a module is licensed: never, as the licensing service can't be reached.
        /// </summary>
        /// <param name="module">The module's name.</param>
        /// <returns>False.</returns>
        public static bool IsLicensed(string module)
        {
            return false;
        }
    }
}
