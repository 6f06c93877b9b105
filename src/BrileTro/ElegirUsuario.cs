/*
 * Fills a single-selection details list with every user returned by SQLClass.getUsuarios and tags
 * each row with its user id. Aceptar and a double-click share one handler. That handler does
 * nothing while no row is selected; otherwise it stores the row's id and closes the dialog with
 * OK.
 */
using System;
using System.Windows.Forms;
using BaseDeDatos;

namespace BrileTro
{
    /// <summary>
    /// Lists every stored user to pick one; the pick's id is left in usuarioElegido (-1 when
    /// none was chosen).
    /// </summary>
    public class ElegirUsuario : DialogoFormulario
    {
        public int usuarioElegido = -1;
        private ListView listViewUsuarios;

        public ElegirUsuario(int idInstalacion) : base(Language.rm.GetString("ElegirUsuarioExistente"))
        {
            listViewUsuarios = agregarCampo(Language.rm.GetString("ElegirUsuario"), new ListView(), 250);
            listViewUsuarios.View = View.Details;
            listViewUsuarios.FullRowSelect = true;
            listViewUsuarios.MultiSelect = false;
            listViewUsuarios.Columns.Add(Language.rm.GetString("Nombre"), 200);
            listViewUsuarios.Columns.Add(Language.rm.GetString("DNI"), 150);
            foreach (Usuario usuario in SQLClass.getUsuarios())
            {
                // The id is kept in Tag so the handler does not have to map the row back to a
                // Usuario; the handler's cast expects an int there.
                listViewUsuarios.Items.Add(new ListViewItem(new string[] { usuario.Nombre + " " + usuario.Apellidos, usuario.Dni }) { Tag = usuario.IdUsuarios });
            }
            listViewUsuarios.DoubleClick += elegir_Click;
            agregarBotones(crearBoton(Language.rm.GetString("Aceptar"), elegir_Click), crearBotonCancelar());
        }

        private void elegir_Click(object sender, EventArgs e)
        {
            if (listViewUsuarios.SelectedItems.Count == 0)
                return;
            usuarioElegido = (int)listViewUsuarios.SelectedItems[0].Tag;
            this.DialogResult = DialogResult.OK;
        }
    }
}
