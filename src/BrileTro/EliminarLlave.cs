using System.Collections.Generic;
using System.Windows.Forms;
using BaseDeDatos;

namespace BrileTro
{
    /// <summary>
    /// Deletes a programmed key after confirmation. A remote's buttons are first erased through
    /// VistaProgramacionMando, and the key is deleted only once none of its positions is left;
    /// a card's sectors are wiped from the card on the writer first. SQLClass.eliminarLlave frees
    /// the key's positions. DialogResult is OK once the key is deleted.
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
            if (llave.Tipo == TipoLlave.TARJETA)
            {
                // The card on the writer is wiped and the key deleted by VistaProgramacionKard's
                // erase mode (BorrarTarjetaNorrivan).
                if (new VistaProgramacionKard(llave).ShowDialog() != DialogResult.OK)
                    return false;
            }
            else
            {
                // The view releases each position the remote confirms erased, and closes itself.
                new VistaProgramacionMando(SQLClass.getInstalacionLlave(idContenedor).IdInstalacion, llave, new List<Acceso>(), SQLClass.getAccesosLlaves(idContenedor)).ShowDialog();
                if (SQLClass.getPosicionesLlave(idContenedor).Count != 0 || !SQLClass.eliminarLlave(idContenedor))
                    return false;
            }
            new DialogoPersonalizado(0, Language.rm.GetString("LlaveBorrada")).ShowDialog();
            return true;
        }
    }
}
