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
            clic(todos(padre).First(c => c.Text == texto));
        }

        public static void clic(Control boton)
        {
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
        /// Creates a key as the keys tab does, through AsignarNuevaLlave: its type, name, the
        /// installation's first user and first access.
        /// </summary>
        public static BrileTro.Llave crearLlave(int instalacion, int tipo, string nombre)
        {
            BrileTro.AsignarNuevaLlave dialogo = new BrileTro.AsignarNuevaLlave(null, instalacion);
            ComboBox[] combos = todos(dialogo).OfType<ComboBox>().ToArray();
            combos[0].SelectedIndex = tipo;
            combos[1].SelectedIndex = 0;
            todos(dialogo).OfType<TextBox>().First().Text = nombre;
            todos(dialogo).OfType<CheckedListBox>().Single().SetItemChecked(0, true);
            pulsar(dialogo, BrileTro.Language.rm.GetString("Guardar"));
            return BaseDeDatos.SQLClass.getLlavesInstalacion(instalacion).Single(l => l.Nombre == nombre);
        }

        /// <summary>
        /// Reads the key on the device with IdentificarLlave's button boton, as from the main
        /// window, and returns the names of the keys it lists.
        /// </summary>
        public static string[] identificar(string boton)
        {
            BrileTro.IdentificarLlave identificar = new BrileTro.IdentificarLlave();
            identificar.Show();
            pulsar(identificar, BrileTro.Language.rm.GetString(boton));
            ListView lista = todos(identificar).OfType<ListView>().First();
            string[] nombres = lista.Items.Cast<ListViewItem>().Select(i => i.SubItems[1].Text).ToArray();
            identificar.Close();
            return nombres;
        }

        /// <summary>
        /// Deletes a key through EliminarLlave, accepting its question and messages.
        /// </summary>
        public static DialogResult eliminarLlave(int llave)
        {
            DialogResult borrado = DialogResult.None;
            responderDialogos(() => borrado = new BrileTro.EliminarLlave(llave).ShowDialog(), BrileTro.Language.rm.GetString("Aceptar"));
            return borrado;
        }

        /// <summary>
        /// Lets the forms run, as the program's message loop does, until condicion holds.
        /// </summary>
        public static void esperar(Func<bool> condicion, int segundos = 60)
        {
            DateTime limite = DateTime.Now.AddSeconds(segundos);
            while (!condicion())
            {
                Assert.True(DateTime.Now < limite, "tiempo agotado");
                Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            }
        }

        /// <summary>
        /// Runs accion, from the message loop, on the first form of type T as soon as one is open.
        /// </summary>
        public static void cuandoSeAbra<T>(Action<T> accion) where T : Form
        {
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                T abierto = Application.OpenForms.OfType<T>().FirstOrDefault();
                if (abierto == null)
                    return;
                timer.Stop();
                accion(abierto);
            };
            timer.Start();
        }

        /// <summary>
        /// Runs accion, answering with respuesta every modal dialog it opens that offers it;
        /// returns how many were answered.
        /// </summary>
        public static int responderDialogos(Action accion, string respuesta)
        {
            return responderDialogos(accion, f => respuesta);
        }

        /// <summary>
        /// The same, with the answer chosen for each dialog.
        /// </summary>
        public static int responderDialogos(Action accion, Func<Form, string> respuesta)
        {
            int abiertos = 0;
            var respondidos = new System.Collections.Generic.HashSet<Form>();
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
                {
                    string texto = respuesta(f);
                    Control boton = todos(f).FirstOrDefault(c => c.Text == texto);
                    if (boton == null || !respondidos.Add(f))
                        continue;
                    abiertos++;
                    // On the dialog's own thread: the programming views show theirs from a worker.
                    f.BeginInvoke((Action)(() => clic(boton)));
                }
            };
            timer.Start();
            try { accion(); } finally { timer.Stop(); }
            return abiertos;
        }
    }
}
