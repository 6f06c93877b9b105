namespace BrileTro
{
    partial class ReemplazarDispositivo
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ReemplazarDispositivo));
            this.label3 = new System.Windows.Forms.Label();
            this.panelConfigurarManager = new System.Windows.Forms.Panel();
            this.panelconfiguracionReceptor = new System.Windows.Forms.Panel();
            this.checkBox3 = new System.Windows.Forms.CheckBox();
            this.label12 = new System.Windows.Forms.Label();
            this.panelConfigurarReceptorManager = new System.Windows.Forms.Panel();
            this.label13 = new System.Windows.Forms.Label();
            this.label14 = new System.Windows.Forms.Label();
            this.progressBarCustom3 = new BrileTro.ProgressBarCustom();
            this.label15 = new System.Windows.Forms.Label();
            this.pictureBox5 = new System.Windows.Forms.PictureBox();
            this.buttonConfiguracion = new BrileTro.ButtonRectangle();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.buttonRectangle1 = new BrileTro.ButtonRectangle();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.checkBoxLector = new System.Windows.Forms.CheckBox();
            this.checkBoxReceptor = new System.Windows.Forms.CheckBox();
            this.panelElegirEquipos = new System.Windows.Forms.Panel();
            this.buttonRectangle2 = new BrileTro.ButtonRectangle();
            this.panelConfiguracion1 = new System.Windows.Forms.Panel();
            this.checkBox1 = new System.Windows.Forms.CheckBox();
            this.label11 = new System.Windows.Forms.Label();
            this.panelReceptorKard = new System.Windows.Forms.Panel();
            this.label18 = new System.Windows.Forms.Label();
            this.label17 = new System.Windows.Forms.Label();
            this.progressBarCustom1 = new BrileTro.ProgressBarCustom();
            this.label9 = new System.Windows.Forms.Label();
            this.pictureBox4 = new System.Windows.Forms.PictureBox();
            this.panelConfiguracion2 = new System.Windows.Forms.Panel();
            this.panelLectorKard = new System.Windows.Forms.Panel();
            this.label19 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.progressBarCustom2 = new BrileTro.ProgressBarCustom();
            this.label10 = new System.Windows.Forms.Label();
            this.checkBox2 = new System.Windows.Forms.CheckBox();
            this.label16 = new System.Windows.Forms.Label();
            this.pictureBox3 = new System.Windows.Forms.PictureBox();
            this.panelConfigurarKard = new System.Windows.Forms.Panel();
            this.panelConfigurarManager.SuspendLayout();
            this.panelconfiguracionReceptor.SuspendLayout();
            this.panelConfigurarReceptorManager.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox5)).BeginInit();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.panelElegirEquipos.SuspendLayout();
            this.panelConfiguracion1.SuspendLayout();
            this.panelReceptorKard.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox4)).BeginInit();
            this.panelConfiguracion2.SuspendLayout();
            this.panelLectorKard.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
            this.panelConfigurarKard.SuspendLayout();
            this.SuspendLayout();
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("Source Sans Pro Semibold", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label3.Location = new System.Drawing.Point(13, 11);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(193, 24);
            this.label3.TabIndex = 3;
            this.label3.Text = "Alta Nuevo Dispositivo";
            // 
            // panelConfigurarManager
            // 
            this.panelConfigurarManager.Controls.Add(this.panelconfiguracionReceptor);
            this.panelConfigurarManager.Controls.Add(this.buttonConfiguracion);
            this.panelConfigurarManager.Location = new System.Drawing.Point(1079, 84);
            this.panelConfigurarManager.Name = "panelConfigurarManager";
            this.panelConfigurarManager.Size = new System.Drawing.Size(488, 531);
            this.panelConfigurarManager.TabIndex = 10;
            // 
            // panelconfiguracionReceptor
            // 
            this.panelconfiguracionReceptor.Controls.Add(this.checkBox3);
            this.panelconfiguracionReceptor.Controls.Add(this.label12);
            this.panelconfiguracionReceptor.Controls.Add(this.panelConfigurarReceptorManager);
            this.panelconfiguracionReceptor.Controls.Add(this.pictureBox5);
            this.panelconfiguracionReceptor.Location = new System.Drawing.Point(24, 122);
            this.panelconfiguracionReceptor.Name = "panelconfiguracionReceptor";
            this.panelconfiguracionReceptor.Size = new System.Drawing.Size(438, 173);
            this.panelconfiguracionReceptor.TabIndex = 24;
            // 
            // checkBox3
            // 
            this.checkBox3.AutoCheck = false;
            this.checkBox3.AutoSize = true;
            this.checkBox3.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(163)))), ((int)(((byte)(192)))), ((int)(((byte)(41)))));
            this.checkBox3.Location = new System.Drawing.Point(70, 16);
            this.checkBox3.Name = "checkBox3";
            this.checkBox3.Size = new System.Drawing.Size(15, 14);
            this.checkBox3.TabIndex = 9;
            this.checkBox3.UseVisualStyleBackColor = true;
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Font = new System.Drawing.Font("Source Sans Pro Semibold", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label12.Location = new System.Drawing.Point(106, 12);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(235, 20);
            this.label12.TabIndex = 5;
            this.label12.Text = "Conecte un receptor Norrivan Kode";
            // 
            // panelConfigurarReceptorManager
            // 
            this.panelConfigurarReceptorManager.Controls.Add(this.label13);
            this.panelConfigurarReceptorManager.Controls.Add(this.label14);
            this.panelConfigurarReceptorManager.Controls.Add(this.progressBarCustom3);
            this.panelConfigurarReceptorManager.Controls.Add(this.label15);
            this.panelConfigurarReceptorManager.Location = new System.Drawing.Point(146, 46);
            this.panelConfigurarReceptorManager.Name = "panelConfigurarReceptorManager";
            this.panelConfigurarReceptorManager.Size = new System.Drawing.Size(270, 104);
            this.panelConfigurarReceptorManager.TabIndex = 21;
            // 
            // label13
            // 
            this.label13.Font = new System.Drawing.Font("Source Sans Pro", 8.999999F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label13.Location = new System.Drawing.Point(219, 76);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(43, 15);
            this.label13.TabIndex = 13;
            this.label13.Text = "100%";
            // 
            // label14
            // 
            this.label14.Font = new System.Drawing.Font("Source Sans Pro", 8.999999F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label14.Location = new System.Drawing.Point(11, 40);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(194, 35);
            this.label14.TabIndex = 12;
            this.label14.Text = "Modelo: 025250 (250 usuarios)";
            // 
            // progressBarCustom3
            // 
            this.progressBarCustom3.BackColor = System.Drawing.Color.Black;
            this.progressBarCustom3.Location = new System.Drawing.Point(11, 78);
            this.progressBarCustom3.Name = "progressBarCustom3";
            this.progressBarCustom3.Size = new System.Drawing.Size(200, 10);
            this.progressBarCustom3.TabIndex = 11;
            // 
            // label15
            // 
            this.label15.Font = new System.Drawing.Font("Source Sans Pro Semibold", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label15.Location = new System.Drawing.Point(7, 13);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(194, 50);
            this.label15.TabIndex = 7;
            this.label15.Text = "Configurar receptor Kard";
            // 
            // pictureBox5
            // 
            this.pictureBox5.Image = global::BrileTro.Properties.Resources.test1;
            this.pictureBox5.Location = new System.Drawing.Point(26, 40);
            this.pictureBox5.Name = "pictureBox5";
            this.pictureBox5.Size = new System.Drawing.Size(121, 115);
            this.pictureBox5.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictureBox5.TabIndex = 2;
            this.pictureBox5.TabStop = false;
            // 
            // buttonConfiguracion
            // 
            this.buttonConfiguracion.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(163)))), ((int)(((byte)(192)))), ((int)(((byte)(41)))));
            this.buttonConfiguracion.BorderThickness = 2F;
            this.buttonConfiguracion.Font = new System.Drawing.Font("Source Sans Pro", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonConfiguracion.Location = new System.Drawing.Point(155, 434);
            this.buttonConfiguracion.Name = "buttonConfiguracion";
            this.buttonConfiguracion.Size = new System.Drawing.Size(191, 50);
            this.buttonConfiguracion.TabIndex = 4;
            this.buttonConfiguracion.Text = "Aceptar";
            this.buttonConfiguracion.Click += new System.EventHandler(this.buttonConfiguracion_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Cursor = System.Windows.Forms.Cursors.Hand;
            this.label1.Font = new System.Drawing.Font("Source Sans Pro Semibold", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(66)))), ((int)(((byte)(66)))), ((int)(((byte)(66)))));
            this.label1.Location = new System.Drawing.Point(57, 10);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(122, 20);
            this.label1.TabIndex = 0;
            this.label1.Text = "1. Elegir Equipos";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Cursor = System.Windows.Forms.Cursors.Hand;
            this.label2.Font = new System.Drawing.Font("Source Sans Pro Semibold", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(66)))), ((int)(((byte)(66)))), ((int)(((byte)(66)))));
            this.label2.Location = new System.Drawing.Point(292, 10);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(156, 20);
            this.label2.TabIndex = 1;
            this.label2.Text = "2. Configurar Equipos";
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(163)))), ((int)(((byte)(192)))), ((int)(((byte)(41)))));
            this.panel1.Controls.Add(this.label2);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Location = new System.Drawing.Point(-3, 47);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(488, 40);
            this.panel1.TabIndex = 2;
            // 
            // pictureBox2
            // 
            this.pictureBox2.Image = global::BrileTro.Properties.Resources.rfidreceiver_26;
            this.pictureBox2.Location = new System.Drawing.Point(68, 231);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size(168, 181);
            this.pictureBox2.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictureBox2.TabIndex = 3;
            this.pictureBox2.TabStop = false;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::BrileTro.Properties.Resources.norrivanKard;
            this.pictureBox1.Location = new System.Drawing.Point(116, 69);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(81, 109);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictureBox1.TabIndex = 2;
            this.pictureBox1.TabStop = false;
            // 
            // buttonRectangle1
            // 
            this.buttonRectangle1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(163)))), ((int)(((byte)(192)))), ((int)(((byte)(41)))));
            this.buttonRectangle1.BorderThickness = 2F;
            this.buttonRectangle1.Font = new System.Drawing.Font("Source Sans Pro", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonRectangle1.Location = new System.Drawing.Point(133, 431);
            this.buttonRectangle1.Name = "buttonRectangle1";
            this.buttonRectangle1.Size = new System.Drawing.Size(191, 50);
            this.buttonRectangle1.TabIndex = 4;
            this.buttonRectangle1.Text = "Siguiente";
            this.buttonRectangle1.Click += new System.EventHandler(this.buttonRectangle1_Click);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Font = new System.Drawing.Font("Source Sans Pro Semibold", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label4.Location = new System.Drawing.Point(216, 95);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(137, 20);
            this.label4.TabIndex = 5;
            this.label4.Text = "Lector Norrivan Kard";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Font = new System.Drawing.Font("Source Sans Pro Semibold", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label5.Location = new System.Drawing.Point(216, 268);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(155, 20);
            this.label5.TabIndex = 6;
            this.label5.Text = "Receptor Norrivan Kard";
            // 
            // label6
            // 
            this.label6.Font = new System.Drawing.Font("Source Sans Pro", 9.749999F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label6.Location = new System.Drawing.Point(216, 118);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(194, 50);
            this.label6.TabIndex = 7;
            this.label6.Text = "Dispositivo lector de tarjetas exterior";
            // 
            // label7
            // 
            this.label7.Font = new System.Drawing.Font("Source Sans Pro", 9.749999F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label7.Location = new System.Drawing.Point(216, 290);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(194, 50);
            this.label7.TabIndex = 8;
            this.label7.Text = "Dispositivos interior Norrivan Kard";
            // 
            // checkBoxLector
            // 
            this.checkBoxLector.AutoSize = true;
            this.checkBoxLector.Location = new System.Drawing.Point(68, 97);
            this.checkBoxLector.Name = "checkBoxLector";
            this.checkBoxLector.Size = new System.Drawing.Size(15, 14);
            this.checkBoxLector.TabIndex = 9;
            this.checkBoxLector.UseVisualStyleBackColor = true;
            this.checkBoxLector.CheckedChanged += new System.EventHandler(this.checkBoxLector_CheckedChanged);
            // 
            // checkBoxReceptor
            // 
            this.checkBoxReceptor.AutoSize = true;
            this.checkBoxReceptor.Location = new System.Drawing.Point(68, 274);
            this.checkBoxReceptor.Name = "checkBoxReceptor";
            this.checkBoxReceptor.Size = new System.Drawing.Size(15, 14);
            this.checkBoxReceptor.TabIndex = 10;
            this.checkBoxReceptor.UseVisualStyleBackColor = true;
            this.checkBoxReceptor.CheckedChanged += new System.EventHandler(this.checkBoxLector_CheckedChanged);
            // 
            // panelElegirEquipos
            // 
            this.panelElegirEquipos.Controls.Add(this.checkBoxReceptor);
            this.panelElegirEquipos.Controls.Add(this.checkBoxLector);
            this.panelElegirEquipos.Controls.Add(this.label7);
            this.panelElegirEquipos.Controls.Add(this.label6);
            this.panelElegirEquipos.Controls.Add(this.label5);
            this.panelElegirEquipos.Controls.Add(this.label4);
            this.panelElegirEquipos.Controls.Add(this.buttonRectangle1);
            this.panelElegirEquipos.Controls.Add(this.pictureBox1);
            this.panelElegirEquipos.Controls.Add(this.pictureBox2);
            this.panelElegirEquipos.Location = new System.Drawing.Point(542, 34);
            this.panelElegirEquipos.Name = "panelElegirEquipos";
            this.panelElegirEquipos.Size = new System.Drawing.Size(488, 531);
            this.panelElegirEquipos.TabIndex = 4;
            // 
            // buttonRectangle2
            // 
            this.buttonRectangle2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(163)))), ((int)(((byte)(192)))), ((int)(((byte)(41)))));
            this.buttonRectangle2.BorderThickness = 2F;
            this.buttonRectangle2.Font = new System.Drawing.Font("Source Sans Pro", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonRectangle2.Location = new System.Drawing.Point(133, 431);
            this.buttonRectangle2.Name = "buttonRectangle2";
            this.buttonRectangle2.Size = new System.Drawing.Size(191, 50);
            this.buttonRectangle2.TabIndex = 4;
            this.buttonRectangle2.Text = "Aceptar";
            this.buttonRectangle2.Click += new System.EventHandler(this.buttonRectangle2_Click);
            // 
            // panelConfiguracion1
            // 
            this.panelConfiguracion1.Controls.Add(this.checkBox1);
            this.panelConfiguracion1.Controls.Add(this.label11);
            this.panelConfiguracion1.Controls.Add(this.panelReceptorKard);
            this.panelConfiguracion1.Controls.Add(this.pictureBox4);
            this.panelConfiguracion1.Location = new System.Drawing.Point(25, 45);
            this.panelConfiguracion1.Name = "panelConfiguracion1";
            this.panelConfiguracion1.Size = new System.Drawing.Size(438, 173);
            this.panelConfiguracion1.TabIndex = 23;
            // 
            // checkBox1
            // 
            this.checkBox1.AutoCheck = false;
            this.checkBox1.AutoSize = true;
            this.checkBox1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(163)))), ((int)(((byte)(192)))), ((int)(((byte)(41)))));
            this.checkBox1.Location = new System.Drawing.Point(52, 17);
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.Size = new System.Drawing.Size(15, 14);
            this.checkBox1.TabIndex = 9;
            this.checkBox1.UseVisualStyleBackColor = true;
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Font = new System.Drawing.Font("Source Sans Pro Semibold", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label11.Location = new System.Drawing.Point(70, 13);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(282, 20);
            this.label11.TabIndex = 5;
            this.label11.Text = "Conecte el módulo receptor Norrivan Kard";
            // 
            // panelReceptorKard
            // 
            this.panelReceptorKard.Controls.Add(this.label18);
            this.panelReceptorKard.Controls.Add(this.label17);
            this.panelReceptorKard.Controls.Add(this.progressBarCustom1);
            this.panelReceptorKard.Controls.Add(this.label9);
            this.panelReceptorKard.Location = new System.Drawing.Point(136, 46);
            this.panelReceptorKard.Name = "panelReceptorKard";
            this.panelReceptorKard.Size = new System.Drawing.Size(270, 104);
            this.panelReceptorKard.TabIndex = 21;
            // 
            // label18
            // 
            this.label18.Font = new System.Drawing.Font("Source Sans Pro", 8.999999F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label18.Location = new System.Drawing.Point(219, 76);
            this.label18.Name = "label18";
            this.label18.Size = new System.Drawing.Size(43, 15);
            this.label18.TabIndex = 13;
            this.label18.Text = "100%";
            // 
            // label17
            // 
            this.label17.Font = new System.Drawing.Font("Source Sans Pro", 8.999999F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label17.Location = new System.Drawing.Point(11, 40);
            this.label17.Name = "label17";
            this.label17.Size = new System.Drawing.Size(194, 35);
            this.label17.TabIndex = 12;
            this.label17.Text = "Modelo: 025250 (250 usuarios)";
            // 
            // progressBarCustom1
            // 
            this.progressBarCustom1.BackColor = System.Drawing.Color.Black;
            this.progressBarCustom1.Location = new System.Drawing.Point(11, 78);
            this.progressBarCustom1.Name = "progressBarCustom1";
            this.progressBarCustom1.Size = new System.Drawing.Size(200, 10);
            this.progressBarCustom1.TabIndex = 11;
            // 
            // label9
            // 
            this.label9.Font = new System.Drawing.Font("Source Sans Pro Semibold", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label9.Location = new System.Drawing.Point(7, 13);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(194, 50);
            this.label9.TabIndex = 7;
            this.label9.Text = "Configurar receptor Kard";
            // 
            // pictureBox4
            // 
            this.pictureBox4.Image = global::BrileTro.Properties.Resources.rfidreceiver_26;
            this.pictureBox4.Location = new System.Drawing.Point(9, 25);
            this.pictureBox4.Name = "pictureBox4";
            this.pictureBox4.Size = new System.Drawing.Size(141, 138);
            this.pictureBox4.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictureBox4.TabIndex = 2;
            this.pictureBox4.TabStop = false;
            // 
            // panelConfiguracion2
            // 
            this.panelConfiguracion2.Controls.Add(this.panelLectorKard);
            this.panelConfiguracion2.Controls.Add(this.checkBox2);
            this.panelConfiguracion2.Controls.Add(this.label16);
            this.panelConfiguracion2.Controls.Add(this.pictureBox3);
            this.panelConfiguracion2.Location = new System.Drawing.Point(25, 253);
            this.panelConfiguracion2.Name = "panelConfiguracion2";
            this.panelConfiguracion2.Size = new System.Drawing.Size(433, 172);
            this.panelConfiguracion2.TabIndex = 24;
            // 
            // panelLectorKard
            // 
            this.panelLectorKard.Controls.Add(this.label19);
            this.panelLectorKard.Controls.Add(this.label8);
            this.panelLectorKard.Controls.Add(this.progressBarCustom2);
            this.panelLectorKard.Controls.Add(this.label10);
            this.panelLectorKard.Location = new System.Drawing.Point(136, 34);
            this.panelLectorKard.Name = "panelLectorKard";
            this.panelLectorKard.Size = new System.Drawing.Size(264, 99);
            this.panelLectorKard.TabIndex = 22;
            // 
            // label19
            // 
            this.label19.Font = new System.Drawing.Font("Source Sans Pro", 8.999999F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label19.Location = new System.Drawing.Point(8, 38);
            this.label19.Name = "label19";
            this.label19.Size = new System.Drawing.Size(194, 35);
            this.label19.TabIndex = 20;
            this.label19.Text = "Modelo: 0202012";
            // 
            // label8
            // 
            this.label8.Font = new System.Drawing.Font("Source Sans Pro", 8.999999F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label8.Location = new System.Drawing.Point(219, 74);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(43, 15);
            this.label8.TabIndex = 19;
            this.label8.Text = "100%";
            // 
            // progressBarCustom2
            // 
            this.progressBarCustom2.BackColor = System.Drawing.Color.Black;
            this.progressBarCustom2.Location = new System.Drawing.Point(11, 76);
            this.progressBarCustom2.Name = "progressBarCustom2";
            this.progressBarCustom2.Size = new System.Drawing.Size(200, 10);
            this.progressBarCustom2.TabIndex = 18;
            // 
            // label10
            // 
            this.label10.Font = new System.Drawing.Font("Source Sans Pro Semibold", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label10.Location = new System.Drawing.Point(7, 11);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(194, 30);
            this.label10.TabIndex = 16;
            this.label10.Text = "Configurar lector Kard";
            // 
            // checkBox2
            // 
            this.checkBox2.AutoCheck = false;
            this.checkBox2.AutoSize = true;
            this.checkBox2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(163)))), ((int)(((byte)(192)))), ((int)(((byte)(41)))));
            this.checkBox2.Location = new System.Drawing.Point(48, 9);
            this.checkBox2.Name = "checkBox2";
            this.checkBox2.Size = new System.Drawing.Size(15, 14);
            this.checkBox2.TabIndex = 17;
            this.checkBox2.UseVisualStyleBackColor = true;
            // 
            // label16
            // 
            this.label16.AutoSize = true;
            this.label16.Font = new System.Drawing.Font("Source Sans Pro Semibold", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label16.Location = new System.Drawing.Point(66, 5);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(263, 20);
            this.label16.TabIndex = 15;
            this.label16.Text = "Conecte el módulo lector Norrivan Kard";
            // 
            // pictureBox3
            // 
            this.pictureBox3.Image = global::BrileTro.Properties.Resources.norrivanKard;
            this.pictureBox3.Location = new System.Drawing.Point(23, 34);
            this.pictureBox3.Name = "pictureBox3";
            this.pictureBox3.Size = new System.Drawing.Size(123, 104);
            this.pictureBox3.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictureBox3.TabIndex = 14;
            this.pictureBox3.TabStop = false;
            // 
            // panelConfigurarKard
            // 
            this.panelConfigurarKard.Controls.Add(this.panelConfiguracion2);
            this.panelConfigurarKard.Controls.Add(this.panelConfiguracion1);
            this.panelConfigurarKard.Controls.Add(this.buttonRectangle2);
            this.panelConfigurarKard.Location = new System.Drawing.Point(-2, 84);
            this.panelConfigurarKard.Name = "panelConfigurarKard";
            this.panelConfigurarKard.Size = new System.Drawing.Size(488, 531);
            this.panelConfigurarKard.TabIndex = 9;
            // 
            // ReemplazarDispositivo
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(1575, 611);
            this.Controls.Add(this.panelConfigurarManager);
            this.Controls.Add(this.panelConfigurarKard);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.panelElegirEquipos);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ReemplazarDispositivo";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Alta Nuevo Dispositivo";
            this.Load += new System.EventHandler(this.AltaNuevoDispositivo_Load);
            this.panelConfigurarManager.ResumeLayout(false);
            this.panelconfiguracionReceptor.ResumeLayout(false);
            this.panelconfiguracionReceptor.PerformLayout();
            this.panelConfigurarReceptorManager.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox5)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.panelElegirEquipos.ResumeLayout(false);
            this.panelElegirEquipos.PerformLayout();
            this.panelConfiguracion1.ResumeLayout(false);
            this.panelConfiguracion1.PerformLayout();
            this.panelReceptorKard.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox4)).EndInit();
            this.panelConfiguracion2.ResumeLayout(false);
            this.panelConfiguracion2.PerformLayout();
            this.panelLectorKard.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).EndInit();
            this.panelConfigurarKard.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Panel panelConfigurarManager;
        private ButtonRectangle buttonConfiguracion;
        private System.Windows.Forms.Panel panelconfiguracionReceptor;
        private System.Windows.Forms.CheckBox checkBox3;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.Panel panelConfigurarReceptorManager;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.PictureBox pictureBox5;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label label13;
        private ProgressBarCustom progressBarCustom3;
        private System.Windows.Forms.PictureBox pictureBox2;
        private System.Windows.Forms.PictureBox pictureBox1;
        private ButtonRectangle buttonRectangle1;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.CheckBox checkBoxLector;
        private System.Windows.Forms.CheckBox checkBoxReceptor;
        private System.Windows.Forms.Panel panelElegirEquipos;
        private ButtonRectangle buttonRectangle2;
        private System.Windows.Forms.Panel panelConfiguracion1;
        private System.Windows.Forms.CheckBox checkBox1;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Panel panelReceptorKard;
        private System.Windows.Forms.Label label18;
        private System.Windows.Forms.Label label17;
        private ProgressBarCustom progressBarCustom1;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.PictureBox pictureBox4;
        private System.Windows.Forms.Panel panelConfiguracion2;
        private System.Windows.Forms.Panel panelLectorKard;
        private System.Windows.Forms.Label label19;
        private System.Windows.Forms.Label label8;
        private ProgressBarCustom progressBarCustom2;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.CheckBox checkBox2;
        private System.Windows.Forms.Label label16;
        private System.Windows.Forms.PictureBox pictureBox3;
        private System.Windows.Forms.Panel panelConfigurarKard;
    }
}
