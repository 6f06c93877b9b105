/*
 * A Dispositivo subtype that adds user and reader keys, an opening time, a model and a list of
 * serial numbers to the six values passed to the base constructor. Its constructor writes the
 * fields directly instead of going through the properties.
 */
using System.Collections.Generic;

namespace BrileTro
{
    class NorrivanKard : Dispositivo
    {
        private long claveUsuario;
        private long claveLector;
        private int tiempoApertura;
        private string modelo;
        private List<string> numerosSerie;

        public long ClaveUsuario
        {
            get { return claveUsuario; }
            set { claveUsuario = value; }
        }

        public long ClaveLector
        {
            get { return claveLector; }
            set { claveLector = value; }
        }

        public string Modelo
        {
            get { return modelo; }
            set { modelo = value; }
        }

        public List<string> NumerosSerie
        {
            get { return numerosSerie; }
            set { numerosSerie = value; }
        }

        /// <summary>
        /// Leaves numerosSerie null until NumerosSerie is set; tiempoApertura has no property, so
        /// this constructor is the only place that sets it.
        /// </summary>
        public NorrivanKard(int idDispositivo, string nombre, int numeroSerie, int numeroUsuarios, int tipoDispositivo, string instaladoEn, long claveUsuario, long claveLector, int tiempoApertura, string modelo) : base(idDispositivo, nombre, numeroSerie, numeroUsuarios, tipoDispositivo, instaladoEn)
        {
            this.claveUsuario = claveUsuario;
            this.claveLector = claveLector;
            this.tiempoApertura = tiempoApertura;
            this.modelo = modelo;
        }
    }
}
