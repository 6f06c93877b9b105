using System.Collections.Generic;
using System.Windows.Forms;
using BaseDeDatos;

namespace BrileTro
{
    /// <summary>
    /// Deletes a programmed key after confirmation. A remote is first taken out of the receivers
    /// of all its accesses through VistaProgramacionMando, and is deleted only if that finishes;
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
                VistaProgramacionMando borrado = new VistaProgramacionMando(SQLClass.getInstalacionLlave(idContenedor).IdInstalacion, llave, new List<Acceso>(), SQLClass.getAccesosLlaves(idContenedor));
                if (borrado.ShowDialog() != DialogResult.OK || !SQLClass.eliminarLlave(idContenedor))
                    return false;
            }
            new DialogoPersonalizado(0, Language.rm.GetString("LlaveBorrada")).ShowDialog();
            return true;
        }
    }
}
