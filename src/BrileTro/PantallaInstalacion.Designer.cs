namespace BrileTro
{
    partial class PantallaInstalacion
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PantallaInstalacion));
            this.panel1 = new System.Windows.Forms.Panel();
            this.buttonEquipos = new System.Windows.Forms.Button();
            this.buttonAccesos = new System.Windows.Forms.Button();
            this.buttonLlaves = new System.Windows.Forms.Button();
            this.buttonUsuarios = new System.Windows.Forms.Button();
            this.labelNombreInstalacion = new System.Windows.Forms.Label();
            this.panelAccesos = new System.Windows.Forms.Panel();
            this.panelPresentacionAccesos = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.flowLayoutAccesos = new System.Windows.Forms.FlowLayoutPanel();
            this.panelAcceso = new System.Windows.Forms.Panel();
            this.pictureModificarAcceso = new System.Windows.Forms.PictureBox();
            this.pictureBorrarAcceso = new System.Windows.Forms.PictureBox();
            this.panelPresentacionAcceso = new System.Windows.Forms.Panel();
            this.labelNombreAcceso = new System.Windows.Forms.Label();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.button1 = new System.Windows.Forms.Button();
            this.panelFondoAccesos = new System.Windows.Forms.Panel();
            this.panelEquipos = new System.Windows.Forms.Panel();
            this.panelPresentacionEquipos = new System.Windows.Forms.Panel();
            this.label2 = new System.Windows.Forms.Label();
            this.pictureBox4 = new System.Windows.Forms.PictureBox();
            this.flowLayoutEquipos = new System.Windows.Forms.FlowLayoutPanel();
            this.panelUsuarios = new System.Windows.Forms.Panel();
            this.listViewUsuarios = new System.Windows.Forms.ListView();
            this.panelInicioUsuarios = new System.Windows.Forms.Panel();
            this.label4 = new System.Windows.Forms.Label();
            this.panelUsuario = new System.Windows.Forms.Panel();
            this.pictureBox3 = new System.Windows.Forms.PictureBox();
            this.labelLlaves = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.labelDireccion = new System.Windows.Forms.Label();
            this.label12 = new System.Windows.Forms.Label();
            this.labelEmail = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.labelTelefono = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.labelDNI = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.labelNombreUsuario = new System.Windows.Forms.Label();
            this.panelFondoUsuarios = new System.Windows.Forms.Panel();
            this.panelLlaves = new System.Windows.Forms.Panel();
            this.listViewLlaves = new System.Windows.Forms.ListView();
            this.panelInicioLlaves = new System.Windows.Forms.Panel();
            this.label5 = new System.Windows.Forms.Label();
            this.panelLlave = new System.Windows.Forms.Panel();
            this.modificarNombreLlave = new System.Windows.Forms.PictureBox();
            this.richTextBoxAccesos = new System.Windows.Forms.RichTextBox();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.labelUsuarioLlave = new System.Windows.Forms.Label();
            this.labelNombreLlave = new System.Windows.Forms.Label();
            this.pictureBoxLlave = new System.Windows.Forms.PictureBox();
            this.panelFondoLlaves = new System.Windows.Forms.Panel();
            this.buttonRounded1 = new ButtonRounded();
            this.searchBoxUsuarios = new SearchBox();
            this.buttonEditar = new ButtonRounded();
            this.buttonVerLlaves = new ButtonRounded();
            this.buttonAddLlave = new ButtonRounded();
            this.searchBoxLlaves = new SearchBox();
            this.buttonEliminarLlave = new ButtonRounded();
            this.buttonModificarLlave = new ButtonRounded();
            this.buttonProgramarLlave = new ButtonRounded();
            this.buttonRectangle1 = new ButtonRectangle();
            this.panel1.SuspendLayout();
            this.panelAccesos.SuspendLayout();
            this.panelPresentacionAccesos.SuspendLayout();
            this.panelAcceso.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureModificarAcceso)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBorrarAcceso)).BeginInit();
            this.panelEquipos.SuspendLayout();
            this.panelPresentacionEquipos.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox4)).BeginInit();
            this.panelUsuarios.SuspendLayout();
            this.panelInicioUsuarios.SuspendLayout();
            this.panelUsuario.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
            this.panelLlaves.SuspendLayout();
            this.panelInicioLlaves.SuspendLayout();
            this.panelLlave.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.modificarNombreLlave)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLlave)).BeginInit();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.FromArgb(163, 192, 41);
            this.panel1.Controls.Add(this.buttonEquipos);
            this.panel1.Controls.Add(this.buttonAccesos);
            this.panel1.Controls.Add(this.buttonLlaves);
            this.panel1.Controls.Add(this.buttonUsuarios);
            this.panel1.Location = new System.Drawing.Point(0, 73);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(1008, 52);
            this.panel1.TabIndex = 2;
            // 
            // buttonEquipos
            // 
            this.buttonEquipos.Cursor = System.Windows.Forms.Cursors.Hand;
            this.buttonEquipos.FlatAppearance.BorderSize = 0;
            this.buttonEquipos.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(182, 202, 103);
            this.buttonEquipos.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonEquipos.Font = new System.Drawing.Font("Microsoft Sans Serif", 18F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonEquipos.Image = Properties.Resources.devices_icon;
            this.buttonEquipos.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.buttonEquipos.Location = new System.Drawing.Point(753, 0);
            this.buttonEquipos.Name = "buttonEquipos";
            this.buttonEquipos.Size = new System.Drawing.Size(251, 52);
            this.buttonEquipos.TabIndex = 3;
            this.buttonEquipos.Text = "Equipos";
            this.buttonEquipos.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonEquipos.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.buttonEquipos.UseVisualStyleBackColor = true;
            this.buttonEquipos.Click += new System.EventHandler(this.labelEquipos_Click);
            // 
            // buttonAccesos
            // 
            this.buttonAccesos.Cursor = System.Windows.Forms.Cursors.Hand;
            this.buttonAccesos.FlatAppearance.BorderSize = 0;
            this.buttonAccesos.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(182, 202, 103);
            this.buttonAccesos.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonAccesos.Font = new System.Drawing.Font("Microsoft Sans Serif", 18F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonAccesos.Image = Properties.Resources.door_icon;
            this.buttonAccesos.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.buttonAccesos.Location = new System.Drawing.Point(502, 0);
            this.buttonAccesos.Name = "buttonAccesos";
            this.buttonAccesos.Size = new System.Drawing.Size(251, 52);
            this.buttonAccesos.TabIndex = 2;
            this.buttonAccesos.Text = "Accesos";
            this.buttonAccesos.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonAccesos.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.buttonAccesos.UseVisualStyleBackColor = true;
            this.buttonAccesos.Click += new System.EventHandler(this.labelAccesos_Click);
            // 
            // buttonLlaves
            // 
            this.buttonLlaves.Cursor = System.Windows.Forms.Cursors.Hand;
            this.buttonLlaves.FlatAppearance.BorderSize = 0;
            this.buttonLlaves.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(182, 202, 103);
            this.buttonLlaves.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonLlaves.Font = new System.Drawing.Font("Microsoft Sans Serif", 18F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonLlaves.Image = Properties.Resources.key_icon;
            this.buttonLlaves.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.buttonLlaves.Location = new System.Drawing.Point(251, 0);
            this.buttonLlaves.Name = "buttonLlaves";
            this.buttonLlaves.Size = new System.Drawing.Size(251, 52);
            this.buttonLlaves.TabIndex = 1;
            this.buttonLlaves.Text = "Llaves";
            this.buttonLlaves.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonLlaves.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.buttonLlaves.UseVisualStyleBackColor = true;
            this.buttonLlaves.Click += new System.EventHandler(this.labelListaLlaves_Click);
            // 
            // buttonUsuarios
            // 
            this.buttonUsuarios.Cursor = System.Windows.Forms.Cursors.Hand;
            this.buttonUsuarios.FlatAppearance.BorderSize = 0;
            this.buttonUsuarios.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(182, 202, 103);
            this.buttonUsuarios.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonUsuarios.Font = new System.Drawing.Font("Microsoft Sans Serif", 18F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonUsuarios.Image = Properties.Resources.user_icon;
            this.buttonUsuarios.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.buttonUsuarios.Location = new System.Drawing.Point(0, 0);
            this.buttonUsuarios.Name = "buttonUsuarios";
            this.buttonUsuarios.Size = new System.Drawing.Size(251, 52);
            this.buttonUsuarios.TabIndex = 0;
            this.buttonUsuarios.Text = "Usuarios";
            this.buttonUsuarios.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonUsuarios.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.buttonUsuarios.UseVisualStyleBackColor = true;
            this.buttonUsuarios.Click += new System.EventHandler(this.labelUsuarios_Click);
            // 
            // labelNombreInstalacion
            // 
            this.labelNombreInstalacion.Dock = System.Windows.Forms.DockStyle.Top;
            this.labelNombreInstalacion.Font = new System.Drawing.Font("Microsoft Sans Serif", 24F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelNombreInstalacion.ForeColor = System.Drawing.Color.FromArgb(66, 66, 66);
            this.labelNombreInstalacion.Location = new System.Drawing.Point(0, 0);
            this.labelNombreInstalacion.Name = "labelNombreInstalacion";
            this.labelNombreInstalacion.Size = new System.Drawing.Size(1008, 70);
            this.labelNombreInstalacion.TabIndex = 3;
            this.labelNombreInstalacion.Text = "label1";
            this.labelNombreInstalacion.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // panelAccesos
            // 
            this.panelAccesos.BackColor = System.Drawing.SystemColors.Window;
            this.panelAccesos.Controls.Add(this.panelPresentacionAccesos);
            this.panelAccesos.Controls.Add(this.flowLayoutAccesos);
            this.panelAccesos.Controls.Add(this.buttonRectangle1);
            this.panelAccesos.Controls.Add(this.panelAcceso);
            this.panelAccesos.Controls.Add(this.panelFondoAccesos);
            this.panelAccesos.Location = new System.Drawing.Point(997, 148);
            this.panelAccesos.Name = "panelAccesos";
            this.panelAccesos.Size = new System.Drawing.Size(1014, 579);
            this.panelAccesos.TabIndex = 4;
            // 
            // panelPresentacionAccesos
            // 
            this.panelPresentacionAccesos.BackgroundImage = Properties.Resources.fondoAccesos;
            this.panelPresentacionAccesos.Controls.Add(this.label1);
            this.panelPresentacionAccesos.Location = new System.Drawing.Point(256, 559);
            this.panelPresentacionAccesos.Name = "panelPresentacionAccesos";
            this.panelPresentacionAccesos.Size = new System.Drawing.Size(1010, 470);
            this.panelPresentacionAccesos.TabIndex = 7;
            // 
            // label1
            // 
            this.label1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 18F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(67, 126);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(439, 129);
            this.label1.TabIndex = 1;
            this.label1.Text = "Esta instalación no tiene accesos creados. Pulse \"Crear nuevo acceso\" para añadir uno nuevo";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // flowLayoutAccesos
            // 
            this.flowLayoutAccesos.AutoScroll = true;
            this.flowLayoutAccesos.BackColor = System.Drawing.SystemColors.Window;
            this.flowLayoutAccesos.Location = new System.Drawing.Point(35, 107);
            this.flowLayoutAccesos.Name = "flowLayoutAccesos";
            this.flowLayoutAccesos.Size = new System.Drawing.Size(263, 416);
            this.flowLayoutAccesos.TabIndex = 0;
            // 
            // panelAcceso
            // 
            this.panelAcceso.BackColor = System.Drawing.SystemColors.Window;
            this.panelAcceso.Controls.Add(this.pictureModificarAcceso);
            this.panelAcceso.Controls.Add(this.pictureBorrarAcceso);
            this.panelAcceso.Controls.Add(this.panelPresentacionAcceso);
            this.panelAcceso.Controls.Add(this.labelNombreAcceso);
            this.panelAcceso.Controls.Add(this.flowLayoutPanel1);
            this.panelAcceso.Controls.Add(this.button1);
            this.panelAcceso.Location = new System.Drawing.Point(325, 24);
            this.panelAcceso.Name = "panelAcceso";
            this.panelAcceso.Size = new System.Drawing.Size(670, 395);
            this.panelAcceso.TabIndex = 6;
            // 
            // pictureModificarAcceso
            // 
            this.pictureModificarAcceso.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureModificarAcceso.Image = Properties.Resources.modificar;
            this.pictureModificarAcceso.Location = new System.Drawing.Point(398, 23);
            this.pictureModificarAcceso.Name = "pictureModificarAcceso";
            this.pictureModificarAcceso.Size = new System.Drawing.Size(26, 34);
            this.pictureModificarAcceso.TabIndex = 8;
            this.pictureModificarAcceso.TabStop = false;
            this.pictureModificarAcceso.Click += new System.EventHandler(this.pictureBox1_Click_2);
            // 
            // pictureBorrarAcceso
            // 
            this.pictureBorrarAcceso.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureBorrarAcceso.Image = Properties.Resources.borrar;
            this.pictureBorrarAcceso.Location = new System.Drawing.Point(430, 22);
            this.pictureBorrarAcceso.Name = "pictureBorrarAcceso";
            this.pictureBorrarAcceso.Size = new System.Drawing.Size(26, 34);
            this.pictureBorrarAcceso.TabIndex = 7;
            this.pictureBorrarAcceso.TabStop = false;
            this.pictureBorrarAcceso.Click += new System.EventHandler(this.pictureBox1_Click);
            // 
            // panelPresentacionAcceso
            // 
            this.panelPresentacionAcceso.BackgroundImage = Properties.Resources.ImagenPresentacionAcceso3;
            this.panelPresentacionAcceso.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.panelPresentacionAcceso.Location = new System.Drawing.Point(6, 65);
            this.panelPresentacionAcceso.Name = "panelPresentacionAcceso";
            this.panelPresentacionAcceso.Size = new System.Drawing.Size(641, 327);
            this.panelPresentacionAcceso.TabIndex = 6;
            // 
            // labelNombreAcceso
            // 
            this.labelNombreAcceso.Font = new System.Drawing.Font("Microsoft Sans Serif", 18F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelNombreAcceso.ForeColor = System.Drawing.Color.FromArgb(66, 66, 66);
            this.labelNombreAcceso.Location = new System.Drawing.Point(6, 10);
            this.labelNombreAcceso.Name = "labelNombreAcceso";
            this.labelNombreAcceso.Size = new System.Drawing.Size(392, 48);
            this.labelNombreAcceso.TabIndex = 5;
            this.labelNombreAcceso.Text = "Acceso Superior";
            this.labelNombreAcceso.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.AutoScroll = true;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(6, 74);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(638, 414);
            this.flowLayoutPanel1.TabIndex = 1;
            // 
            // button1
            // 
            this.button1.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.button1.Location = new System.Drawing.Point(462, 11);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(151, 48);
            this.button1.TabIndex = 2;
            this.button1.Text = "+Añadir nuevo dispositivo";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // panelFondoAccesos
            // 
            this.panelFondoAccesos.BackgroundImage = Properties.Resources.fondoAccesosPequeno;
            this.panelFondoAccesos.Location = new System.Drawing.Point(0, 417);
            this.panelFondoAccesos.Name = "panelFondoAccesos";
            this.panelFondoAccesos.Size = new System.Drawing.Size(1014, 183);
            this.panelFondoAccesos.TabIndex = 8;
            // 
            // panelEquipos
            // 
            this.panelEquipos.BackColor = System.Drawing.SystemColors.Window;
            this.panelEquipos.Controls.Add(this.panelPresentacionEquipos);
            this.panelEquipos.Controls.Add(this.flowLayoutEquipos);
            this.panelEquipos.Location = new System.Drawing.Point(823, 654);
            this.panelEquipos.Name = "panelEquipos";
            this.panelEquipos.Size = new System.Drawing.Size(1012, 578);
            this.panelEquipos.TabIndex = 5;
            // 
            // panelPresentacionEquipos
            // 
            this.panelPresentacionEquipos.Controls.Add(this.label2);
            this.panelPresentacionEquipos.Controls.Add(this.pictureBox4);
            this.panelPresentacionEquipos.Location = new System.Drawing.Point(197, 21);
            this.panelPresentacionEquipos.Name = "panelPresentacionEquipos";
            this.panelPresentacionEquipos.Size = new System.Drawing.Size(625, 478);
            this.panelPresentacionEquipos.TabIndex = 8;
            // 
            // label2
            // 
            this.label2.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 18F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.Location = new System.Drawing.Point(50, 38);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(523, 137);
            this.label2.TabIndex = 1;
            this.label2.Text = "Esta instalación no tiene equipos instalados. Añada equipos desde la sección \"Accesos\"";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // pictureBox4
            // 
            this.pictureBox4.Image = Properties.Resources.NorrivanFull;
            this.pictureBox4.Location = new System.Drawing.Point(50, 186);
            this.pictureBox4.Name = "pictureBox4";
            this.pictureBox4.Size = new System.Drawing.Size(523, 251);
            this.pictureBox4.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictureBox4.TabIndex = 0;
            this.pictureBox4.TabStop = false;
            // 
            // flowLayoutEquipos
            // 
            this.flowLayoutEquipos.AutoScroll = true;
            this.flowLayoutEquipos.Location = new System.Drawing.Point(197, 29);
            this.flowLayoutEquipos.Name = "flowLayoutEquipos";
            this.flowLayoutEquipos.Size = new System.Drawing.Size(650, 503);
            this.flowLayoutEquipos.TabIndex = 0;
            // 
            // panelUsuarios
            // 
            this.panelUsuarios.BackColor = System.Drawing.SystemColors.Window;
            this.panelUsuarios.Controls.Add(this.listViewUsuarios);
            this.panelUsuarios.Controls.Add(this.panelInicioUsuarios);
            this.panelUsuarios.Controls.Add(this.buttonRounded1);
            this.panelUsuarios.Controls.Add(this.searchBoxUsuarios);
            this.panelUsuarios.Controls.Add(this.panelUsuario);
            this.panelUsuarios.Controls.Add(this.panelFondoUsuarios);
            this.panelUsuarios.Location = new System.Drawing.Point(965, 373);
            this.panelUsuarios.Name = "panelUsuarios";
            this.panelUsuarios.Size = new System.Drawing.Size(1024, 589);
            this.panelUsuarios.TabIndex = 6;
            // 
            // listViewUsuarios
            // 
            this.listViewUsuarios.Alignment = System.Windows.Forms.ListViewAlignment.Default;
            this.listViewUsuarios.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom;
            this.listViewUsuarios.BackColor = System.Drawing.SystemColors.Window;
            this.listViewUsuarios.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.listViewUsuarios.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.listViewUsuarios.FullRowSelect = true;
            this.listViewUsuarios.Location = new System.Drawing.Point(52, 93);
            this.listViewUsuarios.Margin = new System.Windows.Forms.Padding(0);
            this.listViewUsuarios.Name = "listViewUsuarios";
            this.listViewUsuarios.Size = new System.Drawing.Size(892, 288);
            this.listViewUsuarios.TabIndex = 12;
            this.listViewUsuarios.UseCompatibleStateImageBehavior = false;
            this.listViewUsuarios.SelectedIndexChanged += new System.EventHandler(this.listViewUsuarios_SelectedIndexChanged);
            // 
            // panelInicioUsuarios
            // 
            this.panelInicioUsuarios.BackgroundImage = Properties.Resources.fondoUsuarios;
            this.panelInicioUsuarios.Controls.Add(this.label4);
            this.panelInicioUsuarios.Location = new System.Drawing.Point(1000, 267);
            this.panelInicioUsuarios.Name = "panelInicioUsuarios";
            this.panelInicioUsuarios.Size = new System.Drawing.Size(1010, 474);
            this.panelInicioUsuarios.TabIndex = 11;
            // 
            // label4
            // 
            this.label4.Font = new System.Drawing.Font("Microsoft Sans Serif", 24F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label4.Location = new System.Drawing.Point(15, 96);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(503, 176);
            this.label4.TabIndex = 9;
            this.label4.Text = "Esta instalación no tiene usuarios. Añade uno desde aquí.";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // panelUsuario
            // 
            this.panelUsuario.BackColor = System.Drawing.Color.Gainsboro;
            this.panelUsuario.Controls.Add(this.pictureBox3);
            this.panelUsuario.Controls.Add(this.labelLlaves);
            this.panelUsuario.Controls.Add(this.label10);
            this.panelUsuario.Controls.Add(this.labelDireccion);
            this.panelUsuario.Controls.Add(this.label12);
            this.panelUsuario.Controls.Add(this.labelEmail);
            this.panelUsuario.Controls.Add(this.label8);
            this.panelUsuario.Controls.Add(this.labelTelefono);
            this.panelUsuario.Controls.Add(this.label6);
            this.panelUsuario.Controls.Add(this.labelDNI);
            this.panelUsuario.Controls.Add(this.label3);
            this.panelUsuario.Controls.Add(this.buttonEditar);
            this.panelUsuario.Controls.Add(this.buttonVerLlaves);
            this.panelUsuario.Controls.Add(this.labelNombreUsuario);
            this.panelUsuario.Location = new System.Drawing.Point(0, 406);
            this.panelUsuario.Name = "panelUsuario";
            this.panelUsuario.Size = new System.Drawing.Size(1024, 182);
            this.panelUsuario.TabIndex = 8;
            // 
            // pictureBox3
            // 
            this.pictureBox3.Image = Properties.Resources.false_2061131_640;
            this.pictureBox3.Location = new System.Drawing.Point(959, 0);
            this.pictureBox3.Name = "pictureBox3";
            this.pictureBox3.Size = new System.Drawing.Size(40, 38);
            this.pictureBox3.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictureBox3.TabIndex = 13;
            this.pictureBox3.TabStop = false;
            this.pictureBox3.Click += new System.EventHandler(this.pictureBox3_Click);
            // 
            // labelLlaves
            // 
            this.labelLlaves.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelLlaves.Location = new System.Drawing.Point(498, 120);
            this.labelLlaves.Name = "labelLlaves";
            this.labelLlaves.Size = new System.Drawing.Size(246, 23);
            this.labelLlaves.TabIndex = 12;
            this.labelLlaves.Text = "4";
            this.labelLlaves.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label10
            // 
            this.label10.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label10.Location = new System.Drawing.Point(406, 120);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(86, 49);
            this.label10.TabIndex = 11;
            this.label10.Text = "Llaves";
            // 
            // labelDireccion
            // 
            this.labelDireccion.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelDireccion.Location = new System.Drawing.Point(498, 66);
            this.labelDireccion.Name = "labelDireccion";
            this.labelDireccion.Size = new System.Drawing.Size(246, 49);
            this.labelDireccion.TabIndex = 10;
            this.labelDireccion.Text = "Calle falsa 123";
            // 
            // label12
            // 
            this.label12.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label12.Location = new System.Drawing.Point(406, 66);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(86, 23);
            this.label12.TabIndex = 9;
            this.label12.Text = "Dirección:";
            this.label12.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelEmail
            // 
            this.labelEmail.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelEmail.Location = new System.Drawing.Point(154, 118);
            this.labelEmail.Name = "labelEmail";
            this.labelEmail.Size = new System.Drawing.Size(246, 23);
            this.labelEmail.TabIndex = 8;
            this.labelEmail.Text = "usuario@correo.example";
            this.labelEmail.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label8
            // 
            this.label8.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label8.Location = new System.Drawing.Point(62, 118);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(86, 23);
            this.label8.TabIndex = 7;
            this.label8.Text = "Email:";
            this.label8.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelTelefono
            // 
            this.labelTelefono.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelTelefono.Location = new System.Drawing.Point(154, 92);
            this.labelTelefono.Name = "labelTelefono";
            this.labelTelefono.Size = new System.Drawing.Size(246, 23);
            this.labelTelefono.TabIndex = 6;
            this.labelTelefono.Text = "600000000";
            this.labelTelefono.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label6
            // 
            this.label6.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label6.Location = new System.Drawing.Point(62, 92);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(86, 23);
            this.label6.TabIndex = 5;
            this.label6.Text = "Teléfono";
            this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelDNI
            // 
            this.labelDNI.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelDNI.Location = new System.Drawing.Point(154, 66);
            this.labelDNI.Name = "labelDNI";
            this.labelDNI.Size = new System.Drawing.Size(246, 23);
            this.labelDNI.TabIndex = 4;
            this.labelDNI.Text = "00000000T";
            this.labelDNI.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label3
            // 
            this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label3.Location = new System.Drawing.Point(62, 66);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(86, 23);
            this.label3.TabIndex = 3;
            this.label3.Text = "DNI:";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelNombreUsuario
            // 
            this.labelNombreUsuario.AutoSize = true;
            this.labelNombreUsuario.Font = new System.Drawing.Font("Microsoft Sans Serif", 20.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelNombreUsuario.Location = new System.Drawing.Point(59, 24);
            this.labelNombreUsuario.Name = "labelNombreUsuario";
            this.labelNombreUsuario.Size = new System.Drawing.Size(387, 31);
            this.labelNombreUsuario.TabIndex = 0;
            this.labelNombreUsuario.Text = "Juan Pérez García";
            // 
            // panelFondoUsuarios
            // 
            this.panelFondoUsuarios.BackgroundImage = Properties.Resources.fondoUsuariosPequeno;
            this.panelFondoUsuarios.Location = new System.Drawing.Point(6, 400);
            this.panelFondoUsuarios.Name = "panelFondoUsuarios";
            this.panelFondoUsuarios.Size = new System.Drawing.Size(1010, 186);
            this.panelFondoUsuarios.TabIndex = 9;
            // 
            // panelLlaves
            // 
            this.panelLlaves.BackColor = System.Drawing.SystemColors.Window;
            this.panelLlaves.Controls.Add(this.listViewLlaves);
            this.panelLlaves.Controls.Add(this.panelInicioLlaves);
            this.panelLlaves.Controls.Add(this.buttonAddLlave);
            this.panelLlaves.Controls.Add(this.searchBoxLlaves);
            this.panelLlaves.Controls.Add(this.panelLlave);
            this.panelLlaves.Controls.Add(this.panelFondoLlaves);
            this.panelLlaves.Location = new System.Drawing.Point(2, 136);
            this.panelLlaves.Name = "panelLlaves";
            this.panelLlaves.Size = new System.Drawing.Size(1024, 578);
            this.panelLlaves.TabIndex = 6;
            // 
            // listViewLlaves
            // 
            this.listViewLlaves.Alignment = System.Windows.Forms.ListViewAlignment.Default;
            this.listViewLlaves.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom;
            this.listViewLlaves.BackColor = System.Drawing.SystemColors.Window;
            this.listViewLlaves.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.listViewLlaves.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.listViewLlaves.FullRowSelect = true;
            this.listViewLlaves.Location = new System.Drawing.Point(61, 101);
            this.listViewLlaves.Margin = new System.Windows.Forms.Padding(0);
            this.listViewLlaves.Name = "listViewLlaves";
            this.listViewLlaves.Size = new System.Drawing.Size(892, 288);
            this.listViewLlaves.TabIndex = 14;
            this.listViewLlaves.UseCompatibleStateImageBehavior = false;
            this.listViewLlaves.SelectedIndexChanged += new System.EventHandler(this.listViewLlaves_SelectedIndexChanged);
            // 
            // panelInicioLlaves
            // 
            this.panelInicioLlaves.BackgroundImage = Properties.Resources.fondoLlaves;
            this.panelInicioLlaves.Controls.Add(this.label5);
            this.panelInicioLlaves.Location = new System.Drawing.Point(1004, 303);
            this.panelInicioLlaves.Name = "panelInicioLlaves";
            this.panelInicioLlaves.Size = new System.Drawing.Size(1010, 483);
            this.panelInicioLlaves.TabIndex = 13;
            // 
            // label5
            // 
            this.label5.Font = new System.Drawing.Font("Microsoft Sans Serif", 24F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label5.Location = new System.Drawing.Point(29, 99);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(458, 176);
            this.label5.TabIndex = 9;
            this.label5.Text = "Esta instalación no tiene llaves. Crea una desde aquí";
            this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // panelLlave
            // 
            this.panelLlave.BackColor = System.Drawing.Color.Gainsboro;
            this.panelLlave.Controls.Add(this.modificarNombreLlave);
            this.panelLlave.Controls.Add(this.buttonEliminarLlave);
            this.panelLlave.Controls.Add(this.richTextBoxAccesos);
            this.panelLlave.Controls.Add(this.pictureBox2);
            this.panelLlave.Controls.Add(this.labelUsuarioLlave);
            this.panelLlave.Controls.Add(this.labelNombreLlave);
            this.panelLlave.Controls.Add(this.pictureBoxLlave);
            this.panelLlave.Controls.Add(this.buttonModificarLlave);
            this.panelLlave.Controls.Add(this.buttonProgramarLlave);
            this.panelLlave.Location = new System.Drawing.Point(0, 377);
            this.panelLlave.Name = "panelLlave";
            this.panelLlave.Size = new System.Drawing.Size(1024, 198);
            this.panelLlave.TabIndex = 11;
            // 
            // modificarNombreLlave
            // 
            this.modificarNombreLlave.Cursor = System.Windows.Forms.Cursors.Hand;
            this.modificarNombreLlave.Image = Properties.Resources.modificar;
            this.modificarNombreLlave.Location = new System.Drawing.Point(230, 21);
            this.modificarNombreLlave.Name = "modificarNombreLlave";
            this.modificarNombreLlave.Size = new System.Drawing.Size(33, 28);
            this.modificarNombreLlave.TabIndex = 15;
            this.modificarNombreLlave.TabStop = false;
            this.modificarNombreLlave.Click += new System.EventHandler(this.pictureBox1_Click_1);
            // 
            // richTextBoxAccesos
            // 
            this.richTextBoxAccesos.BackColor = System.Drawing.Color.Gainsboro;
            this.richTextBoxAccesos.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.richTextBoxAccesos.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.richTextBoxAccesos.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            this.richTextBoxAccesos.Location = new System.Drawing.Point(228, 99);
            this.richTextBoxAccesos.Name = "richTextBoxAccesos";
            this.richTextBoxAccesos.ReadOnly = true;
            this.richTextBoxAccesos.Size = new System.Drawing.Size(536, 73);
            this.richTextBoxAccesos.TabIndex = 13;
            this.richTextBoxAccesos.TabStop = false;
            this.richTextBoxAccesos.Text = "";
            // 
            // pictureBox2
            // 
            this.pictureBox2.Image = Properties.Resources.false_2061131_640;
            this.pictureBox2.Location = new System.Drawing.Point(959, 3);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size(40, 38);
            this.pictureBox2.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictureBox2.TabIndex = 12;
            this.pictureBox2.TabStop = false;
            this.pictureBox2.Click += new System.EventHandler(this.pictureBox2_Click);
            // 
            // labelUsuarioLlave
            // 
            this.labelUsuarioLlave.AutoSize = true;
            this.labelUsuarioLlave.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelUsuarioLlave.Location = new System.Drawing.Point(224, 58);
            this.labelUsuarioLlave.Name = "labelUsuarioLlave";
            this.labelUsuarioLlave.Size = new System.Drawing.Size(254, 24);
            this.labelUsuarioLlave.TabIndex = 5;
            this.labelUsuarioLlave.Text = "Juan Pérez García";
            // 
            // labelNombreLlave
            // 
            this.labelNombreLlave.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelNombreLlave.Location = new System.Drawing.Point(258, 20);
            this.labelNombreLlave.Name = "labelNombreLlave";
            this.labelNombreLlave.Size = new System.Drawing.Size(506, 27);
            this.labelNombreLlave.TabIndex = 4;
            this.labelNombreLlave.Text = "Nombre llave";
            // 
            // pictureBoxLlave
            // 
            this.pictureBoxLlave.Image = Properties.Resources.norrivanKardTag;
            this.pictureBoxLlave.Location = new System.Drawing.Point(25, 0);
            this.pictureBoxLlave.Name = "pictureBoxLlave";
            this.pictureBoxLlave.Size = new System.Drawing.Size(171, 182);
            this.pictureBoxLlave.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictureBoxLlave.TabIndex = 3;
            this.pictureBoxLlave.TabStop = false;
            // 
            // panelFondoLlaves
            // 
            this.panelFondoLlaves.BackgroundImage = Properties.Resources.fondoLlavesPequeno2;
            this.panelFondoLlaves.Location = new System.Drawing.Point(1, 396);
            this.panelFondoLlaves.Name = "panelFondoLlaves";
            this.panelFondoLlaves.Size = new System.Drawing.Size(1008, 182);
            this.panelFondoLlaves.TabIndex = 12;
            // 
            // buttonRounded1
            // 
            this.buttonRounded1.BackColor = System.Drawing.Color.FromArgb(163, 192, 41);
            this.buttonRounded1.BorderThickness = 2F;
            this.buttonRounded1.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonRounded1.Location = new System.Drawing.Point(36, 34);
            this.buttonRounded1.Name = "buttonRounded1";
            this.buttonRounded1.Size = new System.Drawing.Size(458, 32);
            this.buttonRounded1.TabIndex = 1;
            this.buttonRounded1.Text = "+ Añadir usuario";
            this.buttonRounded1.Click += new System.EventHandler(this.buttonRounded1_Click);
            // 
            // searchBoxUsuarios
            // 
            this.searchBoxUsuarios.BackColor = System.Drawing.Color.Transparent;
            this.searchBoxUsuarios.Location = new System.Drawing.Point(500, 30);
            this.searchBoxUsuarios.Name = "searchBoxUsuarios";
            this.searchBoxUsuarios.Size = new System.Drawing.Size(453, 39);
            this.searchBoxUsuarios.TabIndex = 0;
            // 
            // buttonEditar
            // 
            this.buttonEditar.BackColor = System.Drawing.Color.FromArgb(163, 192, 41);
            this.buttonEditar.BorderThickness = 2F;
            this.buttonEditar.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonEditar.Location = new System.Drawing.Point(762, 101);
            this.buttonEditar.Name = "buttonEditar";
            this.buttonEditar.Size = new System.Drawing.Size(165, 29);
            this.buttonEditar.TabIndex = 2;
            this.buttonEditar.Text = "Editar información";
            this.buttonEditar.Click += new System.EventHandler(this.buttonEditar_Click);
            // 
            // buttonVerLlaves
            // 
            this.buttonVerLlaves.BackColor = System.Drawing.Color.FromArgb(163, 192, 41);
            this.buttonVerLlaves.BorderThickness = 2F;
            this.buttonVerLlaves.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonVerLlaves.Location = new System.Drawing.Point(762, 55);
            this.buttonVerLlaves.Name = "buttonVerLlaves";
            this.buttonVerLlaves.Size = new System.Drawing.Size(165, 29);
            this.buttonVerLlaves.TabIndex = 1;
            this.buttonVerLlaves.Text = "Ver llaves";
            this.buttonVerLlaves.Click += new System.EventHandler(this.buttonVerLlaves_Click);
            // 
            // buttonAddLlave
            // 
            this.buttonAddLlave.BackColor = System.Drawing.Color.FromArgb(163, 192, 41);
            this.buttonAddLlave.BorderThickness = 2F;
            this.buttonAddLlave.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonAddLlave.Location = new System.Drawing.Point(36, 34);
            this.buttonAddLlave.Name = "buttonAddLlave";
            this.buttonAddLlave.Size = new System.Drawing.Size(458, 32);
            this.buttonAddLlave.TabIndex = 9;
            this.buttonAddLlave.Text = "+ Crear Llave";
            this.buttonAddLlave.Click += new System.EventHandler(this.buttonAddLlave_Click);
            // 
            // searchBoxLlaves
            // 
            this.searchBoxLlaves.BackColor = System.Drawing.Color.Transparent;
            this.searchBoxLlaves.Location = new System.Drawing.Point(500, 30);
            this.searchBoxLlaves.Name = "searchBoxLlaves";
            this.searchBoxLlaves.Size = new System.Drawing.Size(453, 39);
            this.searchBoxLlaves.TabIndex = 8;
            // 
            // buttonEliminarLlave
            // 
            this.buttonEliminarLlave.BackColor = System.Drawing.Color.FromArgb(163, 192, 41);
            this.buttonEliminarLlave.BorderThickness = 2F;
            this.buttonEliminarLlave.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonEliminarLlave.Location = new System.Drawing.Point(796, 116);
            this.buttonEliminarLlave.Name = "buttonEliminarLlave";
            this.buttonEliminarLlave.Size = new System.Drawing.Size(165, 29);
            this.buttonEliminarLlave.TabIndex = 14;
            this.buttonEliminarLlave.Text = "Eliminar";
            this.buttonEliminarLlave.Click += new System.EventHandler(this.buttonRounded2_Click);
            // 
            // buttonModificarLlave
            // 
            this.buttonModificarLlave.BackColor = System.Drawing.Color.FromArgb(163, 192, 41);
            this.buttonModificarLlave.BorderThickness = 2F;
            this.buttonModificarLlave.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonModificarLlave.Location = new System.Drawing.Point(795, 77);
            this.buttonModificarLlave.Name = "buttonModificarLlave";
            this.buttonModificarLlave.Size = new System.Drawing.Size(165, 29);
            this.buttonModificarLlave.TabIndex = 2;
            this.buttonModificarLlave.Text = "Modificar";
            this.buttonModificarLlave.Click += new System.EventHandler(this.buttonModificarLlave_Click);
            // 
            // buttonProgramarLlave
            // 
            this.buttonProgramarLlave.BackColor = System.Drawing.Color.FromArgb(163, 192, 41);
            this.buttonProgramarLlave.BorderThickness = 2F;
            this.buttonProgramarLlave.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonProgramarLlave.Location = new System.Drawing.Point(795, 37);
            this.buttonProgramarLlave.Name = "buttonProgramarLlave";
            this.buttonProgramarLlave.Size = new System.Drawing.Size(165, 29);
            this.buttonProgramarLlave.TabIndex = 1;
            this.buttonProgramarLlave.Text = "Programar";
            this.buttonProgramarLlave.Click += new System.EventHandler(this.buttonProgramarLlave_Click);
            // 
            // buttonRectangle1
            // 
            this.buttonRectangle1.BackColor = System.Drawing.Color.FromArgb(163, 192, 41);
            this.buttonRectangle1.BorderThickness = 2F;
            this.buttonRectangle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonRectangle1.Location = new System.Drawing.Point(37, 40);
            this.buttonRectangle1.Name = "buttonRectangle1";
            this.buttonRectangle1.Size = new System.Drawing.Size(235, 50);
            this.buttonRectangle1.TabIndex = 0;
            this.buttonRectangle1.TabStop = false;
            this.buttonRectangle1.Text = "+ Crear nuevo acceso";
            this.buttonRectangle1.Click += new System.EventHandler(this.buttonRectangle1_Click);
            // 
            // PantallaInstalacion
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(1008, 701);
            this.Controls.Add(this.labelNombreInstalacion);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.panelEquipos);
            this.Controls.Add(this.panelUsuarios);
            this.Controls.Add(this.panelLlaves);
            this.Controls.Add(this.panelAccesos);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(1024, 740);
            this.Name = "PantallaInstalacion";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "PantallaInstalacion";
            this.Load += new System.EventHandler(this.PantallaInstalacion_Load);
            this.Shown += new System.EventHandler(this.PantallaInstalacion_Shown);
            this.Resize += new System.EventHandler(this.PantallaInstalacion_Resize);
            this.panel1.ResumeLayout(false);
            this.panelAccesos.ResumeLayout(false);
            this.panelPresentacionAccesos.ResumeLayout(false);
            this.panelAcceso.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureModificarAcceso)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBorrarAcceso)).EndInit();
            this.panelEquipos.ResumeLayout(false);
            this.panelPresentacionEquipos.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox4)).EndInit();
            this.panelUsuarios.ResumeLayout(false);
            this.panelInicioUsuarios.ResumeLayout(false);
            this.panelUsuario.ResumeLayout(false);
            this.panelUsuario.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).EndInit();
            this.panelLlaves.ResumeLayout(false);
            this.panelInicioLlaves.ResumeLayout(false);
            this.panelLlave.ResumeLayout(false);
            this.panelLlave.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.modificarNombreLlave)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLlave)).EndInit();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label labelNombreInstalacion;
        private System.Windows.Forms.Panel panelAccesos;
        private ButtonRectangle buttonRectangle1;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutAccesos;
        private System.Windows.Forms.Label labelNombreAcceso;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Panel panelAcceso;
        private System.Windows.Forms.Panel panelPresentacionAccesos;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Panel panelEquipos;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutEquipos;
        private System.Windows.Forms.Panel panelUsuarios;
        private ButtonRounded buttonRounded1;
        private SearchBox searchBoxUsuarios;
        private System.Windows.Forms.Panel panelUsuario;
        private ButtonRounded buttonEditar;
        private ButtonRounded buttonVerLlaves;
        private System.Windows.Forms.Label labelNombreUsuario;
        private System.Windows.Forms.Label labelLlaves;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Label labelDireccion;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.Label labelEmail;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label labelTelefono;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label labelDNI;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Panel panelLlaves;
        private ButtonRounded buttonAddLlave;
        private SearchBox searchBoxLlaves;
        private System.Windows.Forms.Panel panelLlave;
        private ButtonRounded buttonModificarLlave;
        private ButtonRounded buttonProgramarLlave;
        private System.Windows.Forms.Label labelUsuarioLlave;
        private System.Windows.Forms.Label labelNombreLlave;
        private System.Windows.Forms.PictureBox pictureBoxLlave;
        private System.Windows.Forms.PictureBox pictureBox2;
        private System.Windows.Forms.RichTextBox richTextBoxAccesos;
        private System.Windows.Forms.PictureBox pictureBox3;
        private System.Windows.Forms.Panel panelPresentacionEquipos;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.PictureBox pictureBox4;
        private System.Windows.Forms.Panel panelPresentacionAcceso;
        private ButtonRounded buttonEliminarLlave;
        private System.Windows.Forms.Panel panelFondoLlaves;
        private System.Windows.Forms.Panel panelFondoUsuarios;
        private System.Windows.Forms.Panel panelInicioUsuarios;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Panel panelInicioLlaves;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Panel panelFondoAccesos;
        private System.Windows.Forms.PictureBox pictureBorrarAcceso;
        private System.Windows.Forms.PictureBox modificarNombreLlave;
        private System.Windows.Forms.PictureBox pictureModificarAcceso;
        private System.Windows.Forms.ListView listViewUsuarios;
        private System.Windows.Forms.ListView listViewLlaves;
        private System.Windows.Forms.Button buttonEquipos;
        private System.Windows.Forms.Button buttonAccesos;
        private System.Windows.Forms.Button buttonLlaves;
        private System.Windows.Forms.Button buttonUsuarios;
    }
}
