using System.Collections.Generic;
using System.Windows.Forms;
using BaseDeDatos;

namespace BrileTro
{
    /// <summary>
    /// Deletes a programmed key after confirmation. A remote is first taken out of the receivers
    /// of all its accesses through VistaProgramacionMando, and is deleted only if that finishes;
    /// a card's positions are freed and their reposition raised, as ModificarLlave does when a
    /// card loses an access. DialogResult is OK once the key is deleted.
    /// </summary>
    public class EliminarLlave : DialogoPersonalizado2botonesConfirmacion
    {
        public EliminarLlave(int idContenedor) : base(2, Language.rm.GetString("EliminarInfoLlave"))
        {
            this.Text = Language.rm.GetString("EliminarLlave");
            this.FormClosing += (s, e) =>
            {
                if (this.DialogResult == DialogResult.OK)
                    this.DialogResult = eliminar(idContenedor) ? DialogResult.OK : DialogResult.Cancel;
            };
        }

        private static bool eliminar(int idContenedor)
        {
            Llave llave = SQLClass.getLlave(idContenedor);
            if (llave.Tipo != TipoLlave.TARJETA)
            {
                VistaProgramacionMando borrado = new VistaProgramacionMando(SQLClass.getInstalacionLlave(idContenedor).IdInstalacion, llave, new List<Acceso>(), SQLClass.getAccesosLlaves(idContenedor));
                if (borrado.ShowDialog() != DialogResult.OK)
                    return false;
            }
            else
            {
                foreach (Posicion posicion in SQLClass.getPosicionesLlave(idContenedor))
                {
                    SQLClass.updatePosicionEspacioOcupado(posicion.IdPosicion, -1);
                    SQLClass.reservarPosicion(posicion.IdPosicion, -1);
                    SQLClass.updateRepoPosicion(posicion.IdPosicion, posicion.Reposicion + 1);
                }
            }
            if (!SQLClass.eliminarLlave(idContenedor))
                return false;
            new DialogoPersonalizado(0, Language.rm.GetString("LlaveBorrada")).ShowDialog();
            return true;
        }
    }
}
