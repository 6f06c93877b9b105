/*
 * Holds five integer values for a position, all set together by the constructor through the
 * properties, which read and write their fields with no checks.
 */
namespace BrileTro
{
    public class Posicion
    {
        private int idPosicion;
        /// <summary>
        /// An int, matching the int numeroSerie that the device constructors pass to Dispositivo.
        /// </summary>
        private int numeroSerie;
        private int reposicion;
        private int generado;
        private int espacioOcupado;

        /// <summary>
        /// Any int is accepted, including zero and negatives, since nothing here bounds the values.
        /// </summary>
        public Posicion(int idPosicion, int numeroSerie, int reposicion, int generado, int espacioOcupado)
        {
            IdPosicion = idPosicion;
            NumeroSerie = numeroSerie;
            Reposicion = reposicion;
            Generado = generado;
            EspacioOcupado = espacioOcupado;
        }

        public int IdPosicion
        {
            get
            {
                return idPosicion;
            }

            set
            {
                idPosicion = value;
            }
        }

        public int NumeroSerie
        {
            get { return numeroSerie; }
            set { numeroSerie = value; }
        }

        public int Reposicion
        {
            get { return reposicion; }
            set { reposicion = value; }
        }

        public int Generado
        {
            get { return generado; }
            set { generado = value; }
        }

        public int EspacioOcupado
        {
            get { return espacioOcupado; }
            set { espacioOcupado = value; }
        }
    }
}
