using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// One database for the whole run, opened as Program.Main opens it, in the HOME the test
    /// command gives.
    /// </summary>
    static class Comun
    {
        static Comun()
        {
            BaseDeDatos.SQLClass.IniciarBaseDatos();
        }

        public static void BaseDeDatosAbierta() { }

        /// <summary>
        /// Clicks the control whose text is texto, as a user would.
        /// </summary>
        public static void pulsar(Control padre, string texto)
        {
            Control boton = todos(padre).First(c => c.Text == texto);
            typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(boton, new object[] { EventArgs.Empty });
        }

        public static System.Collections.Generic.IEnumerable<Control> todos(Control padre)
        {
            foreach (Control hijo in padre.Controls)
            {
                yield return hijo;
                foreach (Control nieto in todos(hijo))
                    yield return nieto;
            }
        }

        /// <summary>
        /// Runs accion, answering with respuesta every modal dialog it opens; returns how many
        /// were opened.
        /// </summary>
        public static int responderDialogos(Action accion, string respuesta)
        {
            int abiertos = 0;
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
                {
                    abiertos++;
                    pulsar(f, respuesta);
                }
            };
            timer.Start();
            try { accion(); } finally { timer.Stop(); }
            return abiertos;
        }
    }
}
