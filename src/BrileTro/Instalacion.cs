/*
 * Holds one installation's id, name, address and free text, as SQLClass returns them to the main
 * window's list. Every property reads and writes its field directly, with no checks.
 */
namespace BrileTro
{
    /// <summary>
    /// An installation: the building or site whose accesses are managed.
    /// </summary>
    public class Instalacion
    {
        private int idInstalacion;
        private string nombre;
        private string direccion;
        private string informacion;

        /// <summary>
        /// The values go through the setters unchanged, so null or empty strings are stored as
        /// given.
        /// </summary>
        public Instalacion(int idInstalacion, string nombre, string direccion, string informacion)
        {
            IdInstalacion = idInstalacion;
            Nombre = nombre;
            Direccion = direccion;
            Informacion = informacion;
        }

        public int IdInstalacion
        {
            get { return idInstalacion; }
            set { idInstalacion = value; }
        }

        public string Nombre
        {
            get { return nombre; }
            set { nombre = value; }
        }

        public string Direccion
        {
            get { return direccion; }
            set { direccion = value; }
        }

        public string Informacion
        {
            get { return informacion; }
            set { informacion = value; }
        }
    }
}
