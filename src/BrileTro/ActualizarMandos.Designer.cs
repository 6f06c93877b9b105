namespace BrileTro
{
    partial class ActualizarMandos
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ActualizarMandos));
            this.label4 = new System.Windows.Forms.Label();
            this.panelDatosActualizacion = new System.Windows.Forms.Panel();
            this.labelTiempo = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.labelFirmwareActualizando = new System.Windows.Forms.Label();
            this.panelEsperar = new System.Windows.Forms.Panel();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.labelEsperando = new System.Windows.Forms.Label();
            this.pictureBoxMando = new System.Windows.Forms.PictureBox();
            this.backgroundWorker1 = new System.ComponentModel.BackgroundWorker();
            this.panelDatosMando = new System.Windows.Forms.Panel();
            this.labelFirmwareDisponible = new System.Windows.Forms.Label();
            this.labelFirmwareActual = new System.Windows.Forms.Label();
            this.labelBootloader = new System.Windows.Forms.Label();
            this.labelModelo = new System.Windows.Forms.Label();
            this.buttonRectangle3 = new ButtonRectangle();
            this.buttonRectangle4 = new ButtonRectangle();
            this.label9 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.label12 = new System.Windows.Forms.Label();
            this.backgroundWorker2 = new System.ComponentModel.BackgroundWorker();
            this.backgroundWorker3 = new System.ComponentModel.BackgroundWorker();
            this.panelDatosActualizacion.SuspendLayout();
            this.panelEsperar.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxMando)).BeginInit();
            this.panelDatosMando.SuspendLayout();
            this.SuspendLayout();
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // panelDatosActualizacion
            // 
            this.panelDatosActualizacion.Controls.Add(this.labelTiempo);
            this.panelDatosActualizacion.Controls.Add(this.label1);
            this.panelDatosActualizacion.Controls.Add(this.progressBar1);
            this.panelDatosActualizacion.Controls.Add(this.labelFirmwareActualizando);
            this.panelDatosActualizacion.Controls.Add(this.label4);
            resources.ApplyResources(this.panelDatosActualizacion, "panelDatosActualizacion");
            this.panelDatosActualizacion.Name = "panelDatosActualizacion";
            // 
            // labelTiempo
            // 
            resources.ApplyResources(this.labelTiempo, "labelTiempo");
            this.labelTiempo.Name = "labelTiempo";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // progressBar1
            // 
            resources.ApplyResources(this.progressBar1, "progressBar1");
            this.progressBar1.Name = "progressBar1";
            // 
            // labelFirmwareActualizando
            // 
            resources.ApplyResources(this.labelFirmwareActualizando, "labelFirmwareActualizando");
            this.labelFirmwareActualizando.Name = "labelFirmwareActualizando";
            // 
            // panelEsperar
            // 
            this.panelEsperar.Controls.Add(this.pictureBox2);
            this.panelEsperar.Controls.Add(this.labelEsperando);
            resources.ApplyResources(this.panelEsperar, "panelEsperar");
            this.panelEsperar.Name = "panelEsperar";
            // 
            // pictureBox2
            // 
            this.pictureBox2.Image = global::BrileTro.Properties.Resources.logo_norrivan_kode;
            resources.ApplyResources(this.pictureBox2, "pictureBox2");
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.TabStop = false;
            // 
            // labelEsperando
            // 
            resources.ApplyResources(this.labelEsperando, "labelEsperando");
            this.labelEsperando.Name = "labelEsperando";
            // 
            // pictureBoxMando
            // 
            this.pictureBoxMando.Image = global::BrileTro.Properties.Resources.mandoMulti4botones;
            resources.ApplyResources(this.pictureBoxMando, "pictureBoxMando");
            this.pictureBoxMando.Name = "pictureBoxMando";
            this.pictureBoxMando.TabStop = false;
            // 
            // backgroundWorker1
            // 
            this.backgroundWorker1.WorkerReportsProgress = true;
            this.backgroundWorker1.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorker1_DoWork);
            this.backgroundWorker1.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.backgroundWorker1_ProgressChanged);
            this.backgroundWorker1.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorker1_RunWorkerCompleted);
            // 
            // panelDatosMando
            // 
            this.panelDatosMando.Controls.Add(this.labelFirmwareDisponible);
            this.panelDatosMando.Controls.Add(this.labelFirmwareActual);
            this.panelDatosMando.Controls.Add(this.labelBootloader);
            this.panelDatosMando.Controls.Add(this.labelModelo);
            this.panelDatosMando.Controls.Add(this.buttonRectangle3);
            this.panelDatosMando.Controls.Add(this.buttonRectangle4);
            this.panelDatosMando.Controls.Add(this.label9);
            this.panelDatosMando.Controls.Add(this.label10);
            this.panelDatosMando.Controls.Add(this.label11);
            this.panelDatosMando.Controls.Add(this.label12);
            resources.ApplyResources(this.panelDatosMando, "panelDatosMando");
            this.panelDatosMando.Name = "panelDatosMando";
            // 
            // labelFirmwareDisponible
            // 
            resources.ApplyResources(this.labelFirmwareDisponible, "labelFirmwareDisponible");
            this.labelFirmwareDisponible.Name = "labelFirmwareDisponible";
            // 
            // labelFirmwareActual
            // 
            resources.ApplyResources(this.labelFirmwareActual, "labelFirmwareActual");
            this.labelFirmwareActual.Name = "labelFirmwareActual";
            // 
            // labelBootloader
            // 
            resources.ApplyResources(this.labelBootloader, "labelBootloader");
            this.labelBootloader.Name = "labelBootloader";
            // 
            // labelModelo
            // 
            resources.ApplyResources(this.labelModelo, "labelModelo");
            this.labelModelo.Name = "labelModelo";
            // 
            // buttonRectangle3
            // 
            this.buttonRectangle3.BackColor = System.Drawing.Color.FromArgb(163, 192, 41);
            this.buttonRectangle3.BorderThickness = 2F;
            resources.ApplyResources(this.buttonRectangle3, "buttonRectangle3");
            this.buttonRectangle3.Name = "buttonRectangle3";
            this.buttonRectangle3.TabStop = false;
            this.buttonRectangle3.Click += new System.EventHandler(this.buttonRectangle3_Click);
            // 
            // buttonRectangle4
            // 
            this.buttonRectangle4.BackColor = System.Drawing.Color.FromArgb(163, 192, 41);
            this.buttonRectangle4.BorderThickness = 2F;
            resources.ApplyResources(this.buttonRectangle4, "buttonRectangle4");
            this.buttonRectangle4.Name = "buttonRectangle4";
            this.buttonRectangle4.TabStop = false;
            this.buttonRectangle4.Click += new System.EventHandler(this.buttonRectangle4_Click);
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.Name = "label9";
            // 
            // label10
            // 
            resources.ApplyResources(this.label10, "label10");
            this.label10.Name = "label10";
            // 
            // label11
            // 
            resources.ApplyResources(this.label11, "label11");
            this.label11.Name = "label11";
            // 
            // label12
            // 
            resources.ApplyResources(this.label12, "label12");
            this.label12.Name = "label12";
            // 
            // backgroundWorker2
            // 
            this.backgroundWorker2.WorkerReportsProgress = true;
            this.backgroundWorker2.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorker2_DoWork);
            this.backgroundWorker2.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.backgroundWorker2_ProgressChanged);
            this.backgroundWorker2.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorker2_RunWorkerCompleted);
            // 
            // backgroundWorker3
            // 
            this.backgroundWorker3.WorkerReportsProgress = true;
            this.backgroundWorker3.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorker3_DoWork);
            this.backgroundWorker3.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.backgroundWorker3_ProgressChanged);
            this.backgroundWorker3.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorker3_RunWorkerCompleted);
            // 
            // ActualizarMandos
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelDatosMando);
            this.Controls.Add(this.panelEsperar);
            this.Controls.Add(this.panelDatosActualizacion);
            this.Controls.Add(this.pictureBoxMando);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ActualizarMandos";
            this.Load += new System.EventHandler(this.ActualizarMandos_Load);
            this.panelDatosActualizacion.ResumeLayout(false);
            this.panelEsperar.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxMando)).EndInit();
            this.panelDatosMando.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.PictureBox pictureBoxMando;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Panel panelDatosActualizacion;
        private System.Windows.Forms.Label labelFirmwareActualizando;
        private System.Windows.Forms.Panel panelEsperar;
        private System.Windows.Forms.PictureBox pictureBox2;
        private System.Windows.Forms.Label labelEsperando;
        private System.ComponentModel.BackgroundWorker backgroundWorker1;
        private System.Windows.Forms.Panel panelDatosMando;
        private System.Windows.Forms.Label labelFirmwareDisponible;
        private System.Windows.Forms.Label labelFirmwareActual;
        private System.Windows.Forms.Label labelBootloader;
        private System.Windows.Forms.Label labelModelo;
        private ButtonRectangle buttonRectangle3;
        private ButtonRectangle buttonRectangle4;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.ProgressBar progressBar1;
        private System.Windows.Forms.Label labelTiempo;
        private System.Windows.Forms.Label label1;
        private System.ComponentModel.BackgroundWorker backgroundWorker2;
        private System.ComponentModel.BackgroundWorker backgroundWorker3;
    }
}
