/*
 * In-memory value snapshots: cWerte holds six signed 16-bit readings that all start at zero, and
 * cWerteSatz groups a list of them under one timestamp. cRegler.ZonenWerte keeps these sets
 * outside XML.
 */
using System;
using System.Collections.Generic;

namespace QuaveFen
{
    public class cWerte
    {

        public cWerte()
        {
            this.Sollwert = 0;
            this.Istwert = 0;
            this.StromIstwert = 0;
            this.Stellgrad = 0;
            this.StatusAlarme = 0;
            this.Exp = 0;
        }


        public short Sollwert;
        public short Istwert;
        public short StromIstwert;
        public short Stellgrad;
        public short StatusAlarme;
        public short Exp; 
    }


    public class cWerteSatz
    {
        /// <summary>
        /// A default DateTime until a caller sets it.
        /// </summary>
        public DateTime Zeitstempel;

        public List<cWerte> ParamWerte;

        public cWerteSatz()
        {
            this.ParamWerte = new List<cWerte>();
        }
    }
}
