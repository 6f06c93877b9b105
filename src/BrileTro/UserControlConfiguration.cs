using System.Drawing;
using System.Windows.Forms;

namespace BrileTro
{
    /// <summary>
    /// Editor of a receiver's relay: operating mode, opening time and its timing unit. Shows the
    /// configuration given to setConfiguration and returns the user's choice from
    /// getConfiguracion.
    /// </summary>
    public class UserControlConfiguration : UserControl
    {
        /// <summary>
        /// Modo is the operating mode byte (0 impulse, 1 bistable), Tiempo the opening time and
        /// Temporizacion its unit (0 seconds, 1 minutes), as the receivers store them.
        /// </summary>
        public struct ConfiguracionElegida
        {
            public int Modo;
            public int Tiempo;
            public int Temporizacion;
        }

        private ComboBox comboModo = new ComboBox();
        private NumericUpDown numericTiempo = new NumericUpDown();
        private ComboBox comboTemporizacion = new ComboBox();

        public UserControlConfiguration()
        {
            this.Size = new Size(422, 130);
            comboModo.DropDownStyle = ComboBoxStyle.DropDownList;
            comboModo.Items.AddRange(new object[] { "Impulso", "Biestable" });
            comboTemporizacion.DropDownStyle = ComboBoxStyle.DropDownList;
            comboTemporizacion.Items.AddRange(new object[] { "s", "min" });
            numericTiempo.Minimum = 0;
            numericTiempo.Maximum = 255;
            agregarFila(Language.rm.GetString("ModoFuncionamiento"), comboModo, 0);
            agregarFila(Language.rm.GetString("TiempoAperturaRele"), numericTiempo, 45);
            agregarFila("", comboTemporizacion, 90);
        }

        private void agregarFila(string titulo, Control control, int y)
        {
            Label etiqueta = new Label();
            etiqueta.Text = titulo;
            etiqueta.Font = new Font("Source Sans Pro", 10);
            etiqueta.Bounds = new Rectangle(0, y, 250, 40);
            control.Bounds = new Rectangle(260, y + 8, 160, 25);
            this.Controls.Add(etiqueta);
            this.Controls.Add(control);
        }

        /// <summary>
        /// A mode or unit outside the lists is kept as it came until the user picks another.
        /// </summary>
        public void setConfiguration(ConfiguracionElegida configuracion)
        {
            comboModo.SelectedIndex = configuracion.Modo < comboModo.Items.Count ? configuracion.Modo : -1;
            comboModo.Tag = configuracion.Modo;
            numericTiempo.Value = configuracion.Tiempo < 0 || configuracion.Tiempo > 255 ? 0 : configuracion.Tiempo;
            comboTemporizacion.SelectedIndex = configuracion.Temporizacion < comboTemporizacion.Items.Count ? configuracion.Temporizacion : -1;
            comboTemporizacion.Tag = configuracion.Temporizacion;
        }

        public ConfiguracionElegida getConfiguracion()
        {
            ConfiguracionElegida configuracion = new ConfiguracionElegida();
            configuracion.Modo = comboModo.SelectedIndex >= 0 ? comboModo.SelectedIndex : (int)(comboModo.Tag ?? 0);
            configuracion.Tiempo = (int)numericTiempo.Value;
            configuracion.Temporizacion = comboTemporizacion.SelectedIndex >= 0 ? comboTemporizacion.SelectedIndex : (int)(comboTemporizacion.Tag ?? 0);
            return configuracion;
        }
    }
}
