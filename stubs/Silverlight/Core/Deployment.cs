// Stand-in for Silverlight 5's Deployment, AssemblyPart and out-of-browser Window (System.Windows): the
// application's dispatcher, loading an assembly from a stream, and closing the main window (which ends
// the application: Application.Exit).
using System.IO;
using System.Reflection;

namespace System.Windows
{
    public sealed class Deployment : DependencyObject
    {
        public static Deployment Current { get; } = new Deployment();
    }

    public sealed class AssemblyPart : DependencyObject
    {
        public Assembly Load(Stream assemblyStream)
        {
            var bytes = new MemoryStream();
            assemblyStream.CopyTo(bytes);
            return Assembly.Load(bytes.ToArray());
        }
    }

    public sealed class Window : DependencyObject
    {
        public void Close()
        {
            Application.Current?.RaiseExit();
        }
    }
}
