/*
 * Shows a modal dialog that renames a Llave. On Save with non-empty text, it first asks
 * SQLClass.getUsuarioLlave for the user tied to the key's IdContenedor. It then passes that user's
 * IdUsuarios, the key id and the new name to SQLClass.modificarLlave, and closes with OK. An empty
 * name closes with Cancel and writes nothing. Captions are localized on Load.
 */
using BaseDeDatos;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace BrileTro
{
	public class ModificarNombreLlave : Form
	{
		private Llave llave;

		private IContainer components;

		private Label label1;

		private TextBox textBoxNombre;

		private ButtonRectangle buttonRectangle2;

		private ButtonRectangle buttonRectangle1;

		public ModificarNombreLlave(Llave llave)
		{
			this.llave = llave;
			this.InitializeComponent();
		}

		private void buttonRectangle1_Click(object sender, EventArgs e)
		{
			if (this.textBoxNombre.Text != "")
			{
				// The user is looked up before the update because modificarLlave takes the owner's
				// IdUsuarios along with the new name.
				Usuario usuarioLlave = SQLClass.getUsuarioLlave(this.llave.IdContenedor);
				SQLClass.modificarLlave(this.llave.IdContenedor, this.textBoxNombre.Text, usuarioLlave.IdUsuarios);
				base.DialogResult = DialogResult.OK;
			}
			else
			{
				// An empty box gives the same result as the Cancel button, so callers cannot tell
				// the two apart.
				base.DialogResult = DialogResult.Cancel;
			}
		}

		private void buttonRectangle2_Click(object sender, EventArgs e)
		{
			base.DialogResult = DialogResult.Cancel;
		}

		private void ModificarNombreLlave_Load(object sender, EventArgs e)
		{
			// Runs after InitializeComponent and replaces the designer's Spanish title, label and
			// button texts with entries from Language.rm.
			this.Text = Language.rm.GetString("ModificarNombreLlave");
			this.label1.Text = Language.rm.GetString("Nombre");
			this.buttonRectangle1.Text = Language.rm.GetString("Guardar");
			this.buttonRectangle2.Text = Language.rm.GetString("Cancelar");
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(ModificarNombreLlave));
			this.label1 = new Label();
			this.textBoxNombre = new TextBox();
			this.buttonRectangle2 = new ButtonRectangle();
			this.buttonRectangle1 = new ButtonRectangle();
			base.SuspendLayout();
			this.label1.Font = new Font("Source Sans Pro", 12f, FontStyle.Bold, GraphicsUnit.Point, 0);
			this.label1.Location = new Point(31, 19);
			this.label1.Name = "label1";
			this.label1.Size = new Size(376, 28);
			this.label1.TabIndex = 3;
			this.label1.Text = "Introduzca el nombre para esta llave";
			this.label1.TextAlign = ContentAlignment.MiddleLeft;
			this.textBoxNombre.Font = new Font("Source Sans Pro", 12f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.textBoxNombre.Location = new Point(35, 54);
			this.textBoxNombre.Name = "textBoxNombre";
			this.textBoxNombre.Size = new Size(464, 28);
			this.textBoxNombre.TabIndex = 2;
			this.buttonRectangle2.BackColor = Color.FromArgb(163, 192, 41);
			this.buttonRectangle2.BorderThickness = 2f;
			this.buttonRectangle2.Font = new Font("Source Sans Pro", 12f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.buttonRectangle2.Location = new Point(272, 98);
			this.buttonRectangle2.Name = "buttonRectangle2";
			this.buttonRectangle2.Size = new Size(192, 39);
			this.buttonRectangle2.TabIndex = 6;
			this.buttonRectangle2.Text = "Cancelar";
			this.buttonRectangle2.Click += new EventHandler(this.buttonRectangle2_Click);
			this.buttonRectangle1.BackColor = Color.FromArgb(163, 192, 41);
			this.buttonRectangle1.BorderThickness = 2f;
			this.buttonRectangle1.Font = new Font("Source Sans Pro", 12f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.buttonRectangle1.Location = new Point(67, 98);
			this.buttonRectangle1.Name = "buttonRectangle1";
			this.buttonRectangle1.Size = new Size(192, 39);
			this.buttonRectangle1.TabIndex = 5;
			this.buttonRectangle1.Text = "Guardar";
			this.buttonRectangle1.Click += new EventHandler(this.buttonRectangle1_Click);
			base.AutoScaleDimensions = new SizeF(6f, 13f);
			base.AutoScaleMode = AutoScaleMode.Font;
			this.BackColor = Color.White;
			base.ClientSize = new Size(539, 149);
			base.Controls.Add(this.buttonRectangle2);
			base.Controls.Add(this.buttonRectangle1);
			base.Controls.Add(this.label1);
			base.Controls.Add(this.textBoxNombre);
			base.FormBorderStyle = FormBorderStyle.FixedDialog;
			base.Icon = (Icon)componentResourceManager.GetObject("$this.Icon");
			base.MaximizeBox = false;
			base.MinimizeBox = false;
			base.Name = "ModificarNombreLlave";
			base.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Modificar Nombre Llave";
			base.Load += new EventHandler(this.ModificarNombreLlave_Load);
			base.ResumeLayout(false);
			base.PerformLayout();
		}
	}
}
