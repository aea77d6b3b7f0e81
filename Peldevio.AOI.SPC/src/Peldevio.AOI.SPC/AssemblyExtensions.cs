/// <summary>
/// Opens an embedded resource whose name is "Peldevio.AOI." plus the path with slashes turned into
/// dots.
/// </summary>
internal static class AssemblyExtensions
{
   public static System.IO.Stream GetResourceStream(
      this System.Reflection.Assembly assembly,
      string path)
   {
      return assembly.GetManifestResourceStream("Peldevio.AOI." + path.Replace('/', '.'));
   }
}
