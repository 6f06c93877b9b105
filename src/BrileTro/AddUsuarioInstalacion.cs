/*
 * Shows a modal dialog that attaches a user to the installation id given to the constructor, by
 * creating a new user, picking an existing one, or cancelling. The create and pick buttons each
 * open a child dialog. Only when that child returns OK is SQLClass.asignarUsuarioInstalacion
 * called with the child's user and this form closed with OK; otherwise this form closes with
 * Cancel. On Load, button captions from Language.rm replace the texts set by the designer.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Resources;

using System.Text;
using System.Windows.Forms;
using BaseDeDatos;

namespace BrileTro
{
    public class AddUsuarioInstalacion : Form
    {
        private System.ComponentModel.IContainer components;
        public int instalacion;

        /// <summary>
        /// Create the form that assigns a user to an installation
        /// </summary>
        /// <param name="instalacion">The installation ID</param>
        public AddUsuarioInstalacion(int instalacion)
        {
            this.instalacion = instalacion;
            InitializeComponent();
        }

        private void buttonRounded1_Click(object sender, EventArgs e)
        {
            CrearNuevoUsuario usuario = new CrearNuevoUsuario(null);

            usuario.ShowDialog();
            // The database write happens only on OK. Setting this form's DialogResult closes it,
            // because it is shown as a modal dialog.
            if (usuario.DialogResult == DialogResult.OK)
            {
                BaseDeDatos.SQLClass.asignarUsuarioInstalacion(usuario.usuarioCreado, instalacion);
                this.DialogResult = DialogResult.OK;
            }
            else
            {
                this.DialogResult = DialogResult.Cancel;
            }
            // A form shown with ShowDialog is not disposed when it closes, so the child is
            // disposed here after its result has been read.
            usuario.Dispose();

        }

        private void buttonRounded2_Click(object sender, EventArgs e)
        {
            // Elegir usuario asignarUsuarioInstalacion


            ElegirUsuario elegir = new ElegirUsuario(instalacion);

            // The same OK-or-Cancel flow as the create button, with the chosen user in place of
            // the created one.
            elegir.ShowDialog();
            if (elegir.DialogResult == DialogResult.OK)
            {
                BaseDeDatos.SQLClass.asignarUsuarioInstalacion(elegir.usuarioElegido, instalacion);
                this.DialogResult = DialogResult.OK;
            }
            else
            {
                this.DialogResult = DialogResult.Cancel;
            }
            elegir.Dispose();
        }


        private void buttonRounded3_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }

        private void AddUsuarioInstalacion_Load(object sender, EventArgs e)
        {
            // These texts overwrite the Spanish captions set in InitializeComponent, so the labels
            // follow the resource set picked by Language.
            buttonRounded1.Text = Language.rm.GetString("CrearNuevoUsuario");
            buttonRounded2.Text = Language.rm.GetString("ElegirUsuarioExistente");
            buttonRounded3.Text = Language.rm.GetString("Cancelar");
        }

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
            this.buttonRounded1 = new BrileTro.ButtonRounded();
            this.buttonRounded2 = new BrileTro.ButtonRounded();
            this.buttonRounded3 = new BrileTro.ButtonRounded();
            this.SuspendLayout();
            // 
            // buttonRounded1
            // 
            this.buttonRounded1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(163)))), ((int)(((byte)(192)))), ((int)(((byte)(41)))));
            this.buttonRounded1.BorderThickness = 2F;
            this.buttonRounded1.Font = new System.Drawing.Font("Source Sans Pro", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonRounded1.Location = new System.Drawing.Point(12, 14);
            this.buttonRounded1.Name = "buttonRounded1";
            this.buttonRounded1.Size = new System.Drawing.Size(260, 33);
            this.buttonRounded1.TabIndex = 0;
            this.buttonRounded1.TabStop = false;
            this.buttonRounded1.Text = "Crear Nuevo Usuario";
            this.buttonRounded1.Click += new System.EventHandler(this.buttonRounded1_Click);
            // 
            // buttonRounded2
            // 
            this.buttonRounded2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(163)))), ((int)(((byte)(192)))), ((int)(((byte)(41)))));
            this.buttonRounded2.BorderThickness = 2F;
            this.buttonRounded2.Font = new System.Drawing.Font("Source Sans Pro", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonRounded2.Location = new System.Drawing.Point(12, 53);
            this.buttonRounded2.Name = "buttonRounded2";
            this.buttonRounded2.Size = new System.Drawing.Size(260, 33);
            this.buttonRounded2.TabIndex = 1;
            this.buttonRounded2.TabStop = false;
            this.buttonRounded2.Text = "Elegir Usuario Existente";
            this.buttonRounded2.Click += new System.EventHandler(this.buttonRounded2_Click);
            // 
            // buttonRounded3
            // 
            this.buttonRounded3.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(163)))), ((int)(((byte)(192)))), ((int)(((byte)(41)))));
            this.buttonRounded3.BorderThickness = 2F;
            this.buttonRounded3.Font = new System.Drawing.Font("Source Sans Pro", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonRounded3.Location = new System.Drawing.Point(73, 106);
            this.buttonRounded3.Name = "buttonRounded3";
            this.buttonRounded3.Size = new System.Drawing.Size(132, 27);
            this.buttonRounded3.TabIndex = 2;
            this.buttonRounded3.TabStop = false;
            this.buttonRounded3.Text = "Cancelar";
            this.buttonRounded3.Click += new System.EventHandler(this.buttonRounded3_Click);
            // 
            // AddUsuarioInstalacion
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(284, 149);
            this.ControlBox = false;
            this.Controls.Add(this.buttonRounded3);
            this.Controls.Add(this.buttonRounded2);
            this.Controls.Add(this.buttonRounded1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Name = "AddUsuarioInstalacion";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Load += new System.EventHandler(this.AddUsuarioInstalacion_Load);
            this.ResumeLayout(false);

        }

        #endregion

        private ButtonRounded buttonRounded1;
        private ButtonRounded buttonRounded2;
        private ButtonRounded buttonRounded3;
    }
}
