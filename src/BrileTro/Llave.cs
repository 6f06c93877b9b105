/*
 * Describes a key: its container id, Norrivan identifier, name, numeric type, user, programming
 * date kept as an int, and whether it is programmed. The constructor fills each field through its
 * property, and getTipo turns the numeric Tipo into a display name.
 */
namespace BrileTro
{
    public class Llave
    {
        private int idContenedor;
        private string identificadorNorrivan;
        private string nombre;
        private int tipo;
        private int usuario;
        private int fechaProgramacion;
        private bool programado;

        /// <summary>
        /// No argument is checked, so null strings and any int values are stored as given.
        /// </summary>
        public Llave(int idContenedor, string identificadorNorrivan, string nombre, int tipo, int usuario, int fechaProgramacion, bool programado)
        {
            IdContenedor = idContenedor;
            IdentificadorNorrivan = identificadorNorrivan;
            Nombre = nombre;
            Tipo = tipo;
            Usuario = usuario;
            FechaProgramacion = fechaProgramacion;
            Programado = programado;
        }

        public int IdContenedor
        {
            get
            {
                return idContenedor;
            }

            set
            {
                idContenedor = value;
            }
        }

        public string IdentificadorNorrivan
        {
            get
            {
                return identificadorNorrivan;
            }

            set
            {
                identificadorNorrivan = value;
            }
        }

        public string Nombre
        {
            get
            {
                return nombre;
            }

            set
            {
                nombre = value;
            }
        }

        public int Tipo
        {
            get
            {
                return tipo;
            }

            set
            {
                tipo = value;
            }
        }

        public int Usuario
        {
            get
            {
                return usuario;
            }

            set
            {
                usuario = value;
            }
        }

        /// <summary>
        /// Held as a plain int, with no date conversion anywhere in this class.
        /// </summary>
        public int FechaProgramacion
        {
            get { return fechaProgramacion; }
            set { fechaProgramacion = value; }
        }

        public bool Programado
        {
            get { return programado; }
            set { programado = value; }
        }

        /// <summary>
        /// Compares Tipo with the TipoLlave constants and returns the matching name; for example, a
        /// Tipo equal to TipoLlave.SIMPLY gives SIMPLY. A Tipo that matches none of the three
        /// leaves the result as the empty string it starts with.
        /// </summary>
        public string getTipo()
        {
            string resultado = "";
            switch (Tipo)
            {
                // Case labels must be constants, so these TipoLlave members are compile-time
                // constants, and two equal ones would not compile.
                case TipoLlave.MULTI:
                    resultado = "MULTI";
                    break;
                case TipoLlave.SIMPLY:
                    resultado = "SIMPLY";
                    break;
                case TipoLlave.TARJETA:
                    resultado = "TARJETA";
                    break;
            }
            return resultado;
        }
    }
}
