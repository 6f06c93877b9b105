/*
 * Shows a detected device's details in a borderless form and animates it into a configuration
 * step. The device control sits centred in a docked panel, with a configure button under it.
 * Clicking the button disables it and starts a 10 ms timer. The timer slides the device up and the
 * button down. When the device reaches the top, a progress control set to 0 percent is placed
 * under it. OnContinuarConfiguracion is then raised, handing that progress control to subscribers.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;



namespace BrileTro.FormAltaDispositivo
{
    public class FormDispositivoDetectado : Form
    {
        /// <summary>
        /// The bool carries the value of cancelado at the moment of raising, which is false on the
        /// first raise because the field is only set to true afterwards.
        /// </summary>
        public delegate void ContinuarConfiguracion(bool canceled, UserControlProgress controlProgreso);
        public event ContinuarConfiguracion OnContinuarConfiguracion;

        UserControlDispositivoDetectadoNuevo dispositivoDetectado = new UserControlDispositivoDetectadoNuevo();
        private List<string[]> infoDispositivo;
        private Timer timer1 = new Timer();
        private ButtonRectangle botonConfigurar = new ButtonRectangle();
        UserControlProgress controlProgreso = new UserControlProgress();

        private bool cancelado = false;

        private IContainer components = null;
        private Panel panel2;


        public FormDispositivoDetectado(List<string[]> infoDispositivo)
        {
            this.infoDispositivo = infoDispositivo;
            InitializeComponent();
        }

        private void FormDispositivoDetectado_Load(object sender, EventArgs e)
        {
            this.dispositivoDetectado.mostrarInfoDevice(infoDispositivo);
            this.panel2.Controls.Add(this.dispositivoDetectado);
            // Centres the control horizontally and puts it 80 px above vertical centre. For
            // example, with a panel height of 551 and a control height of 200, Y = 351 / 2 - 80 =
            // 95, using integer division.
            this.dispositivoDetectado.Location = new Point((this.panel2.Width - this.dispositivoDetectado.Width) / 2,
                (this.panel2.Height - this.dispositivoDetectado.Height) / 2 - 80);

            this.botonConfigurar.Size = new Size(250, 50);
            this.botonConfigurar.Font = new Font(botonConfigurar.Font.FontFamily, 12);
            this.botonConfigurar.Text = Language.rm.GetString("ConfigurarDispositivo");
            this.botonConfigurar.Tag = false;
            this.botonConfigurar.Click += MoverControles;
            // Places the button 30 px below the device control, centred horizontally.
            this.botonConfigurar.Location = new Point((this.panel2.Width - this.botonConfigurar.Width) / 2,
                this.dispositivoDetectado.Location.Y + dispositivoDetectado.Height + 30);
            this.panel2.Controls.Add(this.botonConfigurar);
        }

        public void changeImageDevice(Image imagenDispositivo)
        {
            this.dispositivoDetectado.ImagenDispositivo.Image = imagenDispositivo;
        }

        public void MoverControles(object sender, EventArgs e)
        {
            ((ButtonRectangle)sender).Enabled = false;
            this.AnimarControles();            
        }

        private void AnimarControles()
        {
            // Every call adds one more Tick handler. This is reached from the button click, which
            // disables the button first.
            this.timer1.Tick += new EventHandler(timer1_Tick);
            this.timer1.Interval = 10;
            timer1.Enabled = true;
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            int velocidad = 4;
            // Each tick moves the device up 4 px and the button down 8 px until Y is 20 or less.
            // Starting from Y = 95, that takes 19 ticks and ends at Y = 19.
            if (this.dispositivoDetectado.Location.Y > 20)
            {
                this.dispositivoDetectado.Location = new Point(this.dispositivoDetectado.Location.X, this.dispositivoDetectado.Location.Y - velocidad);
                this.botonConfigurar.Location = new Point(this.botonConfigurar.Location.X, botonConfigurar.Location.Y + 8);
            }
            else
            {
                timer1.Enabled = false;
                this.mostrarProgresoConfiguracion();
            }
        }

        private void mostrarProgresoConfiguracion()
        {
            this.controlProgreso.Size = new Size(422, 140);
            // The progress control goes 30 px under the device's final position.
            this.controlProgreso.Location = new Point((this.panel2.Width - this.controlProgreso.Width) / 2,
                this.dispositivoDetectado.Location.Y + dispositivoDetectado.Height + 30);
            this.panel2.Controls.Add(this.controlProgreso);
            this.controlProgreso.setPercentage(0);
            if (this.OnContinuarConfiguracion != null)
                this.OnContinuarConfiguracion(cancelado, this.controlProgreso);
            // Set only after subscribers have run, so they see the earlier value.
            cancelado = true;
        }

        protected override void Dispose(bool disposing)
        {
            // Only the designer container is disposed here. Controls added to panel2 at run time
            // are disposed through the form's own control tree by base.Dispose.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.panel2 = new Panel();
            this.SuspendLayout();
            // 
            // panel2
            // 
            this.panel2.BackColor = SystemColors.Control;
            this.panel2.Dock = DockStyle.Fill;
            this.panel2.Location = new Point(0, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new Size(484, 551);
            this.panel2.TabIndex = 1;
            // 
            // FormDispositivoDetectado
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(484, 551);
            this.Controls.Add(this.panel2);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "FormDispositivoDetectado";
            this.Text = "FormDispositivoDetectado";
            this.Load += new EventHandler(this.FormDispositivoDetectado_Load);
            this.ResumeLayout(false);
        }
    }
}
