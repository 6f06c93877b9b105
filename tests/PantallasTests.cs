using System.Linq;
using System.Windows.Forms;
using BaseDeDatos;
using BrileTro;
using Xunit;

namespace Tests
{
    public class PantallasTests
    {
        public PantallasTests()
        {
            Comun.BaseDeDatosAbierta();
        }

        [Fact]
        public void UnaInstalacionCreadaSeListaYSinNombreSeRechaza()
        {
            PantallaPrincipal pantalla = new PantallaPrincipal();
            int antes = SQLClass.getInstalaciones().Count;
            pantalla.textBoxDireccion.Text = "Avenida 2";
            Assert.Equal(1, Comun.responderDialogos(() => pantalla.buttonCrearInstalacion_Click(null, null), Language.rm.GetString("Aceptar")));
            Assert.Equal(antes, SQLClass.getInstalaciones().Count);

            pantalla.textBoxNombre.Text = "Residencial Norte";
            pantalla.buttonCrearInstalacion_Click(null, null);
            Assert.Contains(pantalla.listViewInstalaciones.Items.Cast<ListViewItem>(), i => i.Text == "Residencial Norte" && i.SubItems[1].Text == "Avenida 2");
        }

        [Fact]
        public void LaConfiguracionElegidaVuelveComoLaCambioElUsuario()
        {
            UserControlConfiguration control = new UserControlConfiguration();
            control.setConfiguration(new UserControlConfiguration.ConfiguracionElegida { Modo = 1, Tiempo = 7, Temporizacion = 0 });
            Assert.Equal(7, control.getConfiguracion().Tiempo);
            Assert.Equal(1, control.getConfiguracion().Modo);
            Comun.todos(control).OfType<NumericUpDown>().Single().Value = 12;
            Comun.todos(control).OfType<ComboBox>().First().SelectedIndex = 0;
            Assert.Equal(12, control.getConfiguracion().Tiempo);
            Assert.Equal(0, control.getConfiguracion().Modo);
        }

        [Fact]
        public void CadaBotonDeLosDialogosDaSuRespuesta()
        {
            DialogoPersonalizado2botones reintentar = new DialogoPersonalizado2botones(1, "x");
            Comun.pulsar(reintentar, Language.rm.GetString("Reintentar"));
            Assert.Equal(DialogResult.Retry, reintentar.DialogResult);
            DialogoPersonalizado2botonesConfirmacion confirmar = new DialogoPersonalizado2botonesConfirmacion(2, "x");
            Comun.pulsar(confirmar, Language.rm.GetString("Cancelar"));
            Assert.Equal(DialogResult.Cancel, confirmar.DialogResult);
            Comun.pulsar(confirmar, Language.rm.GetString("Aceptar"));
            Assert.Equal(DialogResult.OK, confirmar.DialogResult);
        }
    }
}
