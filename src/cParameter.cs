/*
 * Plain data classes for XML serialization: a cParameterListe holds cParameterDatensatz records,
 * and each record holds cParameterScanTexte pairs that map a numeric value to a text. GetScanText
 * is the only logic and looks up a record's text for a given value.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace QuaveFen
{
    public class cParameterListe
    {
        public string Name { get; set; }
        public UInt16 ModbusAdresse { get; set; }
        public UInt16 Status { get; set; }
        public byte EbenenNummer { get; set; }
        public Boolean ParamAllgemein { get; set; }

        /// <summary>
        /// Each list entry is written as a Parameter_Daten element inside the list's XML element.
        /// </summary>
        [XmlArrayItem("Parameter_Daten")]
        public List<cParameterDatensatz> ParamSatzDaten;

        public cParameterListe()
        {
            // Created here so the list is never null on a freshly constructed or deserialized
            // object.
            this.ParamSatzDaten = new List<cParameterDatensatz>();
        }
    }

    public class cParameterScanTexte
    {
        public string ScanText { get; set; }
        public UInt16 Wert { get; set; }

        public cParameterScanTexte()
        {

        }
    }
    public class cParameterDatensatz
    {
        public UInt16 Status { get; set; }
        public Int16 Wert { get; set; }
        public Int16 Min { get; set; }
        public Int16 Max { get; set; }
        public Int16 Exponent { get; set; }
        public Int16 PosSondertextzeichen { get; set; }
        public string Sondertext { get; set; }

        [XmlArrayItem("Parameter_Scan_Texte")]
        public List<cParameterScanTexte> ScanTexte;

        public cParameterDatensatz()
        {
            this.ScanTexte = new List<cParameterScanTexte>();
        }

        /// <summary>
        /// Walks every entry without stopping, so with duplicate values the last match wins; with
        /// no match, an empty list or a null list it returns "No Text". Both operands widen to int,
        /// so a negative ScWert such as -1 never equals a UInt16 Wert such as 65535.
        /// </summary>
        public string GetScanText(Int16 ScWert)
        {
            string TextErgebnis = "No Text";

            if (this.ScanTexte != null)
            {
                foreach (cParameterScanTexte Tmp in this.ScanTexte)
                {

                    if (Tmp.Wert == ScWert)
                         TextErgebnis = Tmp.ScanText;
                }
            }

            


            return TextErgebnis;
        }


    
    }
}
