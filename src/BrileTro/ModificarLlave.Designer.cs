namespace BrileTro
{
    partial class ModificarLlave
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ModificarLlave));
            this.label1 = new System.Windows.Forms.Label();
            this.textBoxUsuario = new System.Windows.Forms.TextBox();
            this.buttonRectangle1 = new ButtonRectangle();
            this.buttonRectangle2 = new ButtonRectangle();
            this.label3 = new System.Windows.Forms.Label();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.label4 = new System.Windows.Forms.Label();
            this.textBoxNombre = new System.Windows.Forms.TextBox();
            this.buttonRectangle3 = new ButtonRectangle();
            this.buttonRectangle4 = new ButtonRectangle();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Source Sans Pro", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(19, 28);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(501, 28);
            this.label1.TabIndex = 5;
            this.label1.Text = "Usuario";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // textBoxUsuario
            // 
            this.textBoxUsuario.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
            this.textBoxUsuario.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.CustomSource;
            this.textBoxUsuario.Font = new System.Drawing.Font("Source Sans Pro", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textBoxUsuario.Location = new System.Drawing.Point(19, 59);
            this.textBoxUsuario.Name = "textBoxUsuario";
            this.textBoxUsuario.Size = new System.Drawing.Size(493, 28);
            this.textBoxUsuario.TabIndex = 4;
            // 
            // buttonRectangle1
            // 
            this.buttonRectangle1.BackColor = System.Drawing.Color.FromArgb(163, 192, 41);
            this.buttonRectangle1.BorderThickness = 2F;
            this.buttonRectangle1.Font = new System.Drawing.Font("Source Sans Pro", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonRectangle1.Location = new System.Drawing.Point(19, 93);
            this.buttonRectangle1.Name = "buttonRectangle1";
            this.buttonRectangle1.Size = new System.Drawing.Size(238, 30);
            this.buttonRectangle1.TabIndex = 6;
            this.buttonRectangle1.Text = "Elegir usuario";
            this.buttonRectangle1.Click += new System.EventHandler(this.buttonRectangle1_Click);
            // 
            // buttonRectangle2
            // 
            this.buttonRectangle2.BackColor = System.Drawing.Color.FromArgb(163, 192, 41);
            this.buttonRectangle2.BorderThickness = 2F;
            this.buttonRectangle2.Font = new System.Drawing.Font("Source Sans Pro", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonRectangle2.Location = new System.Drawing.Point(278, 93);
            this.buttonRectangle2.Name = "buttonRectangle2";
            this.buttonRectangle2.Size = new System.Drawing.Size(234, 30);
            this.buttonRectangle2.TabIndex = 7;
            this.buttonRectangle2.Text = "Crear nuevo usuario";
            this.buttonRectangle2.Click += new System.EventHandler(this.buttonRectangle2_Click);
            // 
            // label3
            // 
            this.label3.Font = new System.Drawing.Font("Source Sans Pro", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label3.Location = new System.Drawing.Point(19, 144);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(501, 28);
            this.label3.TabIndex = 11;
            this.label3.Text = "¿En dónde quiere acceder?";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.AutoScroll = true;
            this.flowLayoutPanel1.Font = new System.Drawing.Font("Source Sans Pro", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.flowLayoutPanel1.Location = new System.Drawing.Point(23, 179);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(489, 187);
            this.flowLayoutPanel1.TabIndex = 12;
            // 
            // label4
            // 
            this.label4.Font = new System.Drawing.Font("Source Sans Pro", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label4.Location = new System.Drawing.Point(19, 389);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(501, 28);
            this.label4.TabIndex = 14;
            this.label4.Text = "Introduzca un nombre para identificar esta llave";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // textBoxNombre
            // 
            this.textBoxNombre.Font = new System.Drawing.Font("Source Sans Pro", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textBoxNombre.Location = new System.Drawing.Point(23, 420);
            this.textBoxNombre.Name = "textBoxNombre";
            this.textBoxNombre.Size = new System.Drawing.Size(493, 28);
            this.textBoxNombre.TabIndex = 13;
            // 
            // buttonRectangle3
            // 
            this.buttonRectangle3.BackColor = System.Drawing.Color.FromArgb(163, 192, 41);
            this.buttonRectangle3.BorderThickness = 2F;
            this.buttonRectangle3.Font = new System.Drawing.Font("Source Sans Pro", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonRectangle3.Location = new System.Drawing.Point(19, 481);
            this.buttonRectangle3.Name = "buttonRectangle3";
            this.buttonRectangle3.Size = new System.Drawing.Size(234, 48);
            this.buttonRectangle3.TabIndex = 15;
            this.buttonRectangle3.Text = "Guardar";
            this.buttonRectangle3.Click += new System.EventHandler(this.buttonRectangle3_Click);
            // 
            // buttonRectangle4
            // 
            this.buttonRectangle4.BackColor = System.Drawing.Color.FromArgb(163, 192, 41);
            this.buttonRectangle4.BorderThickness = 2F;
            this.buttonRectangle4.Font = new System.Drawing.Font("Source Sans Pro", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonRectangle4.Location = new System.Drawing.Point(278, 481);
            this.buttonRectangle4.Name = "buttonRectangle4";
            this.buttonRectangle4.Size = new System.Drawing.Size(234, 48);
            this.buttonRectangle4.TabIndex = 16;
            this.buttonRectangle4.Text = "Cancelar";
            this.buttonRectangle4.Click += new System.EventHandler(this.buttonRectangle4_Click);
            // 
            // ModificarLlave
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(532, 552);
            this.Controls.Add(this.buttonRectangle4);
            this.Controls.Add(this.buttonRectangle3);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.textBoxNombre);
            this.Controls.Add(this.flowLayoutPanel1);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.buttonRectangle2);
            this.Controls.Add(this.buttonRectangle1);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.textBoxUsuario);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ModificarLlave";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Modificar Llave";
            this.Load += new System.EventHandler(this.AsignarNuevaLlave_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox textBoxUsuario;
        private ButtonRectangle buttonRectangle1;
        private ButtonRectangle buttonRectangle2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox textBoxNombre;
        private ButtonRectangle buttonRectangle3;
        private ButtonRectangle buttonRectangle4;
    }
}
