/*
 * Holds one user: a numeric id plus six strings for name, surnames, DNI, address, phone and email.
 * Every property reads and writes its field directly, so null or empty values are kept as given.
 * VerLlavesUsuario joins Nombre and Apellidos with a space for its caption.
 */
namespace BrileTro
{
    /// <summary>
    /// A person who holds keys in one or more installations.
    /// </summary>
    public class Usuario
    {
        private int idUsuarios;
        private string nombre;
        private string apellidos;
        private string dni;
        private string direccion;
        private string telefono;
        private string email;

        /// <summary>
        /// Callers must keep this argument order: id, nombre, apellidos, dni, direccion, telefono,
        /// email. All six text arguments are strings, so a swapped pair still compiles and is
        /// stored in the wrong field.
        /// </summary>
        public Usuario(int idUsuarios, string nombre, string apellidos, string dni, string direccion, string telefono, string email)
        {
            IdUsuarios = idUsuarios;
            Nombre = nombre;
            Apellidos = apellidos;
            Dni = dni;
            Direccion = direccion;
            Telefono = telefono;
            Email = email;
        }

        public int IdUsuarios
        {
            get { return idUsuarios; }
            set { idUsuarios = value; }
        }

        public string Nombre
        {
            get { return nombre; }
            set { nombre = value; }
        }

        public string Apellidos
        {
            get { return apellidos; }
            set { apellidos = value; }
        }

        public string Dni
        {
            get { return dni; }
            set { dni = value; }
        }

        public string Direccion
        {
            get { return direccion; }
            set { direccion = value; }
        }

        public string Telefono
        {
            get { return telefono; }
            set { telefono = value; }
        }

        public string Email
        {
            get { return email; }
            set { email = value; }
        }
    }
}
