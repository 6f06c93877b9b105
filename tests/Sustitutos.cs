using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace Tests
{
    /// <summary>
    /// Plugs in a device stand-in from stubs/ for the length of a test (its state in a fresh
    /// file), and unplugs it at the end, as a user does with the README's commands.
    /// </summary>
    sealed class Sustituto : IDisposable
    {
        private readonly Process proceso;

        public Sustituto(string tipo, string opciones = "")
        {
            string raiz = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../.."));
            string estado = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");
            proceso = Process.Start(new ProcessStartInfo("python3", raiz + "/stubs/dispositivos_serie.py " + tipo + " --estado " + estado + " " + opciones)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            });
            proceso.StandardOutput.ReadLine();
        }

        public void Dispose()
        {
            // Unplugged already, as a test may do before its end: its number may be another's now.
            if (proceso.HasExited)
                return;
            Process.Start("kill", proceso.Id.ToString()).WaitForExit();
            proceso.WaitForExit();
            Thread.Sleep(100);
        }
    }
}
