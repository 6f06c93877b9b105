/*
 * Holds an access's id and name as plain settable properties; AsignarNuevaLlave wraps each one and
 * shows it by Nombre in its checklist.
 */
namespace BrileTro
{
    /// <summary>
    /// An access (door) of an installation.
    /// </summary>
    public class Acceso
    {
        private int idAcceso;
        private string nombre;

        public Acceso(int idAcceso, string nombre)
        {
            IdAcceso = idAcceso;
            Nombre = nombre;
        }

        public int IdAcceso
        {
            get { return idAcceso; }
            set { idAcceso = value; }
        }

        public string Nombre
        {
            get { return nombre; }
            set { nombre = value; }
        }
    }
}
