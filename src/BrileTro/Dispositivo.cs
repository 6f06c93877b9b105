/*
 * Holds one stored device's id, name, serial number, user capacity, type code and installed-on
 * text as plain settable properties, with no checks on their values.
 */
namespace BrileTro
{
    /// <summary>
    /// A device installed on an access. TipoDispositivo 1 is a Manager receiver, 0 a Kard or MicroKard.
    /// </summary>
    public class Dispositivo
    {
        private int idDispositivo;
        private string nombre;
        private int numeroSerie;
        /// <summary>
        /// The total number of positions, shown as the denominator of the occupied / total count on
        /// a device tile.
        /// </summary>
        private int numeroUsuarios;
        /// <summary>
        /// According to the class comment, 1 marks a Manager receiver, while 0 covers both Kard and
        /// MicroKard, so this value alone does not tell those two apart.
        /// </summary>
        private int tipoDispositivo;
        private string instaladoEn;

        public Dispositivo(int idDispositivo, string nombre, int numeroSerie, int numeroUsuarios, int tipoDispositivo, string instaladoEn)
        {
            IdDispositivo = idDispositivo;
            Nombre = nombre;
            NumeroSerie = numeroSerie;
            NumeroUsuarios = numeroUsuarios;
            TipoDispositivo = tipoDispositivo;
            InstaladoEn = instaladoEn;
        }

        public int IdDispositivo
        {
            get { return idDispositivo; }
            set { idDispositivo = value; }
        }

        public string Nombre
        {
            get { return nombre; }
            set { nombre = value; }
        }

        public int NumeroSerie
        {
            get { return numeroSerie; }
            set { numeroSerie = value; }
        }

        public int NumeroUsuarios
        {
            get { return numeroUsuarios; }
            set { numeroUsuarios = value; }
        }

        public int TipoDispositivo
        {
            get { return tipoDispositivo; }
            set { tipoDispositivo = value; }
        }

        public string InstaladoEn
        {
            get { return instaladoEn; }
            set { instaladoEn = value; }
        }
    }
}
