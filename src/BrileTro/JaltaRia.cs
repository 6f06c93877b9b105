/*
 * A Dispositivo subtype that adds a user key, a channel array, an opening time, a model and a list
 * of serial numbers to the six values it passes to the base constructor. Each property is a plain
 * get/set over its field with no checks.
 */
using System.Collections.Generic;

namespace BrileTro
{
    class JaltaRia : Dispositivo
    {
        private long claveUsuario;
        /// <summary>
        /// Holds the array reference as given, since the setter stores it directly, so later
        /// changes the caller makes to that array show up here.
        /// </summary>
        private int[] canales;
        private int tiempoApertura;
        private string modelo;
        private List<string> numerosSerie;

        public long ClaveUsuario
        {
            get { return claveUsuario; }
            set { claveUsuario = value; }
        }

        public int[] Canales
        {
            get { return canales; }
            set { canales = value; }
        }

        public int TiempoApertura
        {
            get { return tiempoApertura; }
            set { tiempoApertura = value; }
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
        /// numerosSerie is not set here and stays null until NumerosSerie is assigned.
        /// </summary>
        public JaltaRia(int idDispositivo, string nombre, int numeroSerie, int numeroUsuarios, int tipoDispositivo, string instaladoEn, long claveUsuario, int[] canales, int tiempoApertura, string modelo) : base(idDispositivo, nombre, numeroSerie, numeroUsuarios, tipoDispositivo, instaladoEn)
        {
            ClaveUsuario = claveUsuario;
            Canales = canales;
            TiempoApertura = tiempoApertura;
            Modelo = modelo;
        }
    }
}
