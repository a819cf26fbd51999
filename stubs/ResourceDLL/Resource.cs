// Stand-in for the maker's ResourceDLL: an assembly that carries the reference spectra as
// embedded resources (ResourceDLL.Resources.*.spectrum, XML of Graph_Serie<XY>) and tells its
// version.
namespace ResourceDLL
{
    public class Resource
    {
        public Resource() { }

        /// <summary>The version of this assembly, e.g. "1.0.0.0".</summary>
        public string GetVersion()
        {
            return typeof(Resource).Assembly.GetName().Version.ToString();
        }
    }
}
