/*
 * Builds the key-creation dialog from DialogoFormulario's stacked fields. It fills the user combo
 * with the installation's users and the access checklist with the accesses that suit the chosen
 * key type. The type combo's change handler reloads that checklist, so setting the index in the
 * constructor fills it the first time. On save the key row is inserted first, then one free
 * position is reserved for each checked access. When programming is asked for, the stored key is
 * handed to the parent screen.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using BaseDeDatos;

namespace BrileTro
{
    /// <summary>
    /// Creates a key of the installation: its type (card, MULTI or SIMPLY remote), name, user and
    /// the accesses it opens. Each access gets a free position of its Kard devices (cards) or
    /// Manager receivers (remotes). With "save and program" the new key goes on to the screen's
    /// programarLlave.
    /// </summary>
    public class AsignarNuevaLlave : DialogoFormulario
    {
        private PantallaInstalacion padre;
        private int idInstalacion;
        private ComboBox comboTipo;
        private TextBox textBoxNombre;
        private ComboBox comboUsuario;
        private CheckedListBox listaAccesos;
        /// <summary>
        /// Kept in the same order as comboUsuario's items, so the combo's SelectedIndex indexes
        /// this list directly.
        /// </summary>
        private List<Usuario> usuarios;

        public AsignarNuevaLlave(PantallaInstalacion padre, int idInstalacion) : base(Language.rm.GetString("CrearLlave"))
        {
            this.padre = padre;
            this.idInstalacion = idInstalacion;
            comboTipo = agregarCampo(Language.rm.GetString("Tipo"), new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList }, 26);
            comboTipo.Items.AddRange(new object[] { Language.rm.GetString("Tarjeta"), "MULTI", "SIMPLY" });
            textBoxNombre = agregarCampo(Language.rm.GetString("Nombre"), "");
            comboUsuario = agregarCampo(Language.rm.GetString("Usuario"), new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList }, 26);
            usuarios = SQLClass.getUsuariosInstalacion(idInstalacion);
            foreach (Usuario usuario in usuarios)
                comboUsuario.Items.Add(usuario.Nombre + " " + usuario.Apellidos);
            listaAccesos = agregarCampo(Language.rm.GetString("Accesos"), new CheckedListBox { CheckOnClick = true }, 150);
            // Subscribed before SelectedIndex is set on the next line, so that assignment fires
            // the handler and fills the checklist for the first time.
            comboTipo.SelectedIndexChanged += (s, e) => cargarAccesos();
            comboTipo.SelectedIndex = TipoLlave.TARJETA;
            agregarBotones(crearBoton(Language.rm.GetString("Guardar"), (s, e) => guardar(false)),
                crearBoton(Language.rm.GetString("GuardarProgramar"), (s, e) => guardar(true)), crearBotonCancelar());
        }

        /// <summary>
        /// Cards open the accesses that have Kard devices, remotes those with a Manager receiver.
        /// </summary>
        private void cargarAccesos()
        {
            listaAccesos.Items.Clear();
            // The combo's index is compared with TipoLlave values, so the item order added above
            // must match those constants.
            List<Acceso> accesos = comboTipo.SelectedIndex == TipoLlave.TARJETA ? SQLClass.getAccesosKard(idInstalacion) : SQLClass.getAccesosManager(idInstalacion);
            foreach (Acceso acceso in accesos)
                listaAccesos.Items.Add(new ElementoAcceso(acceso));
        }

        private void guardar(bool programar)
        {
            if (textBoxNombre.Text.Trim() == "" || comboUsuario.SelectedIndex < 0)
            {
                new DialogoPersonalizado(1, Language.rm.GetString("CamposObligatorios")).ShowDialog();
                return;
            }
            if (listaAccesos.CheckedItems.Count == 0)
            {
                new DialogoPersonalizado(1, Language.rm.GetString("ModificacionSinAccesos")).ShowDialog();
                return;
            }
            // The combo index is stored as the key's type; for example, choosing SIMPLY, the third
            // item, passes 2 to insertarLlave.
            int tipo = comboTipo.SelectedIndex;
            // The key is inserted before any position so that its id exists for the
            // reservarPosicion calls below.
            int idLlave = SQLClass.insertarLlave(textBoxNombre.Text, tipo, usuarios[comboUsuario.SelectedIndex].IdUsuarios);
            foreach (ElementoAcceso elemento in listaAccesos.CheckedItems)
            {
                // The second argument picks the position pool: 0 for cards and 1 for either
                // remote, so MULTI and SIMPLY both ask for 1.
                SQLClass.reservarPosicion(SQLClass.getPosicionVaciaAcceso(elemento.acceso.IdAcceso, tipo == TipoLlave.TARJETA ? 0 : 1), idLlave);
            }
            // Setting DialogResult closes the modal dialog only after this handler returns, so
            // programarLlave still runs first, on the key reread from the database.
            this.DialogResult = DialogResult.OK;
            if (programar)
                padre.programarLlave(SQLClass.getLlave(idLlave));
        }

        /// <summary>
        /// Wraps an Acceso so the CheckedListBox shows its name, while each checked item still
        /// carries the access and its id.
        /// </summary>
        private class ElementoAcceso
        {
            public Acceso acceso;

            public ElementoAcceso(Acceso acceso)
            {
                this.acceso = acceso;
            }

            public override string ToString()
            {
                return acceso.Nombre;
            }
        }
    }
}
