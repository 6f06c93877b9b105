namespace BrileTro
{
    partial class VistaProgramacionMando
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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VistaProgramacionMando));
            this.panel1 = new System.Windows.Forms.Panel();
            this.labelTitulo = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.panelPrincipal = new System.Windows.Forms.Panel();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.panelMulti4b = new System.Windows.Forms.Panel();
            this.buttonRectangle2 = new ButtonRectangle();
            this.label8 = new System.Windows.Forms.Label();
            this.comboBoxB4M4 = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.comboBoxB3M4 = new System.Windows.Forms.ComboBox();
            this.comboBoxB2M4 = new System.Windows.Forms.ComboBox();
            this.comboBoxB1M4 = new System.Windows.Forms.ComboBox();
            this.panelMulti3b = new System.Windows.Forms.Panel();
            this.buttonRectangle1 = new ButtonRectangle();
            this.label5 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.comboBoxB3M3 = new System.Windows.Forms.ComboBox();
            this.comboBoxB2M3 = new System.Windows.Forms.ComboBox();
            this.comboBoxB1M3 = new System.Windows.Forms.ComboBox();
            this.panel1.SuspendLayout();
            this.panelPrincipal.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.panelMulti4b.SuspendLayout();
            this.panelMulti3b.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(163)))), ((int)(((byte)(192)))), ((int)(((byte)(41)))));
            this.panel1.Controls.Add(this.labelTitulo);
            this.panel1.Location = new System.Drawing.Point(-2, -1);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(604, 40);
            this.panel1.TabIndex = 3;
            // 
            // labelTitulo
            // 
            this.labelTitulo.Cursor = System.Windows.Forms.Cursors.Hand;
            this.labelTitulo.Font = new System.Drawing.Font("Source Sans Pro", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelTitulo.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(66)))), ((int)(((byte)(66)))), ((int)(((byte)(66)))));
            this.labelTitulo.Location = new System.Drawing.Point(0, 11);
            this.labelTitulo.Name = "labelTitulo";
            this.labelTitulo.Size = new System.Drawing.Size(601, 20);
            this.labelTitulo.TabIndex = 1;
            this.labelTitulo.Text = "Conecte uno de los siguientes mandos";
            this.labelTitulo.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Source Sans Pro", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(10, 412);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(587, 24);
            this.label1.TabIndex = 5;
            this.label1.Text = "Esperando Norrivan Manager";
            this.label1.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // panelPrincipal
            // 
            this.panelPrincipal.BackColor = System.Drawing.Color.White;
            this.panelPrincipal.Controls.Add(this.label1);
            this.panelPrincipal.Controls.Add(this.pictureBox1);
            this.panelPrincipal.Location = new System.Drawing.Point(2, 0);
            this.panelPrincipal.Name = "panelPrincipal";
            this.panelPrincipal.Size = new System.Drawing.Size(600, 500);
            this.panelPrincipal.TabIndex = 6;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::BrileTro.Properties.Resources.mandoNovo_178;
            this.pictureBox1.Location = new System.Drawing.Point(117, 23);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(375, 461);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictureBox1.TabIndex = 4;
            this.pictureBox1.TabStop = false;
            // 
            // panelMulti4b
            // 
            this.panelMulti4b.BackgroundImage = global::BrileTro.Properties.Resources.multiLineasAntiguo1;
            this.panelMulti4b.Controls.Add(this.buttonRectangle2);
            this.panelMulti4b.Controls.Add(this.label8);
            this.panelMulti4b.Controls.Add(this.comboBoxB4M4);
            this.panelMulti4b.Controls.Add(this.label2);
            this.panelMulti4b.Controls.Add(this.label6);
            this.panelMulti4b.Controls.Add(this.label7);
            this.panelMulti4b.Controls.Add(this.comboBoxB3M4);
            this.panelMulti4b.Controls.Add(this.comboBoxB2M4);
            this.panelMulti4b.Controls.Add(this.comboBoxB1M4);
            this.panelMulti4b.Location = new System.Drawing.Point(630, 518);
            this.panelMulti4b.Name = "panelMulti4b";
            this.panelMulti4b.Size = new System.Drawing.Size(600, 500);
            this.panelMulti4b.TabIndex = 8;
            // 
            // buttonRectangle2
            // 
            this.buttonRectangle2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(163)))), ((int)(((byte)(192)))), ((int)(((byte)(41)))));
            this.buttonRectangle2.BorderThickness = 2F;
            this.buttonRectangle2.Location = new System.Drawing.Point(200, 418);
            this.buttonRectangle2.Name = "buttonRectangle2";
            this.buttonRectangle2.Size = new System.Drawing.Size(199, 49);
            this.buttonRectangle2.TabIndex = 8;
            this.buttonRectangle2.Text = "Programar";
            this.buttonRectangle2.Click += new System.EventHandler(this.buttonRectangle2_Click);
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.BackColor = System.Drawing.Color.White;
            this.label8.Font = new System.Drawing.Font("Source Sans Pro", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label8.Location = new System.Drawing.Point(425, 287);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(65, 20);
            this.label8.TabIndex = 7;
            this.label8.Text = "Botón 4";
            // 
            // comboBoxB4M4
            // 
            this.comboBoxB4M4.Font = new System.Drawing.Font("Source Sans Pro", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.comboBoxB4M4.FormattingEnabled = true;
            this.comboBoxB4M4.Location = new System.Drawing.Point(428, 310);
            this.comboBoxB4M4.Name = "comboBoxB4M4";
            this.comboBoxB4M4.Size = new System.Drawing.Size(157, 26);
            this.comboBoxB4M4.TabIndex = 6;
            this.comboBoxB4M4.SelectedIndexChanged += new System.EventHandler(this.comboBoxB4M4_SelectedIndexChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.BackColor = System.Drawing.Color.White;
            this.label2.Font = new System.Drawing.Font("Source Sans Pro", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.Location = new System.Drawing.Point(16, 287);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(65, 20);
            this.label2.TabIndex = 5;
            this.label2.Text = "Botón 3";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.BackColor = System.Drawing.Color.White;
            this.label6.Font = new System.Drawing.Font("Source Sans Pro", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label6.Location = new System.Drawing.Point(425, 115);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(65, 20);
            this.label6.TabIndex = 4;
            this.label6.Text = "Botón 2";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.BackColor = System.Drawing.Color.White;
            this.label7.Font = new System.Drawing.Font("Source Sans Pro", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label7.Location = new System.Drawing.Point(16, 115);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(65, 20);
            this.label7.TabIndex = 3;
            this.label7.Text = "Botón 1";
            // 
            // comboBoxB3M4
            // 
            this.comboBoxB3M4.Font = new System.Drawing.Font("Source Sans Pro", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.comboBoxB3M4.FormattingEnabled = true;
            this.comboBoxB3M4.Location = new System.Drawing.Point(19, 310);
            this.comboBoxB3M4.Name = "comboBoxB3M4";
            this.comboBoxB3M4.Size = new System.Drawing.Size(157, 26);
            this.comboBoxB3M4.TabIndex = 2;
            this.comboBoxB3M4.SelectedIndexChanged += new System.EventHandler(this.comboBoxB3M4_SelectedIndexChanged);
            // 
            // comboBoxB2M4
            // 
            this.comboBoxB2M4.Font = new System.Drawing.Font("Source Sans Pro", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.comboBoxB2M4.FormattingEnabled = true;
            this.comboBoxB2M4.Location = new System.Drawing.Point(429, 138);
            this.comboBoxB2M4.Name = "comboBoxB2M4";
            this.comboBoxB2M4.Size = new System.Drawing.Size(157, 26);
            this.comboBoxB2M4.TabIndex = 1;
            this.comboBoxB2M4.SelectedIndexChanged += new System.EventHandler(this.comboBoxB2M4_SelectedIndexChanged);
            // 
            // comboBoxB1M4
            // 
            this.comboBoxB1M4.Font = new System.Drawing.Font("Source Sans Pro", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.comboBoxB1M4.FormattingEnabled = true;
            this.comboBoxB1M4.Location = new System.Drawing.Point(19, 138);
            this.comboBoxB1M4.Name = "comboBoxB1M4";
            this.comboBoxB1M4.Size = new System.Drawing.Size(157, 26);
            this.comboBoxB1M4.TabIndex = 0;
            this.comboBoxB1M4.SelectedIndexChanged += new System.EventHandler(this.comboBoxB1M4_SelectedIndexChanged);
            // 
            // panelMulti3b
            // 
            this.panelMulti3b.BackgroundImage = global::BrileTro.Properties.Resources.multiLineas;
            this.panelMulti3b.Controls.Add(this.buttonRectangle1);
            this.panelMulti3b.Controls.Add(this.label5);
            this.panelMulti3b.Controls.Add(this.label4);
            this.panelMulti3b.Controls.Add(this.label3);
            this.panelMulti3b.Controls.Add(this.comboBoxB3M3);
            this.panelMulti3b.Controls.Add(this.comboBoxB2M3);
            this.panelMulti3b.Controls.Add(this.comboBoxB1M3);
            this.panelMulti3b.Location = new System.Drawing.Point(630, 0);
            this.panelMulti3b.Name = "panelMulti3b";
            this.panelMulti3b.Size = new System.Drawing.Size(600, 500);
            this.panelMulti3b.TabIndex = 7;
            // 
            // buttonRectangle1
            // 
            this.buttonRectangle1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(163)))), ((int)(((byte)(192)))), ((int)(((byte)(41)))));
            this.buttonRectangle1.BorderThickness = 2F;
            this.buttonRectangle1.Location = new System.Drawing.Point(200, 435);
            this.buttonRectangle1.Name = "buttonRectangle1";
            this.buttonRectangle1.Size = new System.Drawing.Size(199, 49);
            this.buttonRectangle1.TabIndex = 6;
            this.buttonRectangle1.Text = "Programar";
            this.buttonRectangle1.Click += new System.EventHandler(this.buttonRectangle1_Click);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.BackColor = System.Drawing.Color.White;
            this.label5.Font = new System.Drawing.Font("Source Sans Pro", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label5.Location = new System.Drawing.Point(22, 271);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(65, 20);
            this.label5.TabIndex = 5;
            this.label5.Text = "Botón 3";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.BackColor = System.Drawing.Color.White;
            this.label4.Font = new System.Drawing.Font("Source Sans Pro", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label4.Location = new System.Drawing.Point(397, 192);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(65, 20);
            this.label4.TabIndex = 4;
            this.label4.Text = "Botón 2";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.BackColor = System.Drawing.Color.White;
            this.label3.Font = new System.Drawing.Font("Source Sans Pro", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label3.Location = new System.Drawing.Point(27, 115);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(65, 20);
            this.label3.TabIndex = 3;
            this.label3.Text = "Botón 1";
            // 
            // comboBoxB3M3
            // 
            this.comboBoxB3M3.Font = new System.Drawing.Font("Source Sans Pro", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.comboBoxB3M3.FormattingEnabled = true;
            this.comboBoxB3M3.Location = new System.Drawing.Point(26, 294);
            this.comboBoxB3M3.Name = "comboBoxB3M3";
            this.comboBoxB3M3.Size = new System.Drawing.Size(170, 26);
            this.comboBoxB3M3.TabIndex = 2;
            this.comboBoxB3M3.SelectedIndexChanged += new System.EventHandler(this.comboBoxB3M3_SelectedIndexChanged);
            // 
            // comboBoxB2M3
            // 
            this.comboBoxB2M3.Font = new System.Drawing.Font("Source Sans Pro", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.comboBoxB2M3.FormattingEnabled = true;
            this.comboBoxB2M3.Location = new System.Drawing.Point(401, 215);
            this.comboBoxB2M3.Name = "comboBoxB2M3";
            this.comboBoxB2M3.Size = new System.Drawing.Size(170, 26);
            this.comboBoxB2M3.TabIndex = 1;
            this.comboBoxB2M3.SelectedIndexChanged += new System.EventHandler(this.comboBoxB2M3_SelectedIndexChanged);
            // 
            // comboBoxB1M3
            // 
            this.comboBoxB1M3.Font = new System.Drawing.Font("Source Sans Pro", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.comboBoxB1M3.FormattingEnabled = true;
            this.comboBoxB1M3.Location = new System.Drawing.Point(26, 139);
            this.comboBoxB1M3.Name = "comboBoxB1M3";
            this.comboBoxB1M3.Size = new System.Drawing.Size(170, 26);
            this.comboBoxB1M3.TabIndex = 0;
            this.comboBoxB1M3.SelectedIndexChanged += new System.EventHandler(this.comboBoxB1M3_SelectedIndexChanged);
            // 
            // VistaProgramacionMando
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(603, 500);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.panelPrincipal);
            this.Controls.Add(this.panelMulti4b);
            this.Controls.Add(this.panelMulti3b);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "VistaProgramacionMando";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Load += new System.EventHandler(this.VistaProgramacionMando_Load);
            this.panel1.ResumeLayout(false);
            this.panelPrincipal.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.panelMulti4b.ResumeLayout(false);
            this.panelMulti4b.PerformLayout();
            this.panelMulti3b.ResumeLayout(false);
            this.panelMulti3b.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label labelTitulo;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Panel panelPrincipal;
        private System.Windows.Forms.Panel panelMulti3b;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ComboBox comboBoxB3M3;
        private System.Windows.Forms.ComboBox comboBoxB2M3;
        private System.Windows.Forms.ComboBox comboBoxB1M3;
        private System.Windows.Forms.Panel panelMulti4b;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.ComboBox comboBoxB3M4;
        private System.Windows.Forms.ComboBox comboBoxB2M4;
        private System.Windows.Forms.ComboBox comboBoxB1M4;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.ComboBox comboBoxB4M4;
        private ButtonRectangle buttonRectangle2;
        private ButtonRectangle buttonRectangle1;
    }
}
