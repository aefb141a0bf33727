/*
 * Describes one controller as stored in XML, with its identification data, zone names, parameter
 * lists and alarm configuration. Members marked XmlIgnore hold runtime state such as address,
 * transfer status and measured zone values, and are not saved or restored. cZonenTexte is a
 * separate XML root that carries a configuration name and a list of zone labels.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;


namespace QuaveFen
{
    /// <summary>
    /// The XmlRoot name applies only when cRegler is serialized as the top-level element.
    /// </summary>
    [Serializable]
    [XmlRoot("Regler_Basis")]
    public class cRegler
    {
        public string NameRegler { get; set; }
        public UInt16 ReglerTyp { get; set; }
        public UInt16 Zonenzahl { get; set; }
        public string IdentNummer { get; set; }
        public UInt16 KompIndex { get; set; }
        public UInt16 SoftwareVersion { get; set; }
        public UInt16 SprachVersion { get; set; }
        public UInt32 SerienNummer { get; set; }
        public string TextGeraeteInfo { get; set; }
        public string TextExtInfo { get; set; }
        public UInt16 AnzahlProgramme { get; set; }
        public UInt16 AnzahlSchritte { get; set; }
        public UInt16 Reserve2 { get; set; }
        public UInt16 Reserve3 { get; set; }
        public UInt16 Reserve4 { get; set; }
        public UInt16 Reserve5 { get; set; }
        public UInt16 Reserve6 { get; set; }
        public UInt16 EbenenStatus { get; set; }
        public UInt16 Alarm1Konf { get; set; }
        public UInt16 Alarm2Konf { get; set; }

        [XmlIgnore]
        public int Adresse { get; set; }

        [XmlIgnore]
        public Boolean LizenzierungOK { get; set; }

        [XmlIgnore]
        public UInt16 StatusByte { get; set; }

        [XmlArrayItem("Zonen_Namen")]
        public List<string> ZonenName;

        /// <summary>
        /// Each parameter list is written as a Parameter_Liste element.
        /// </summary>
        [XmlArrayItem("Parameter_Liste")]
        public List<cParameterListe> ParameterSatz;


        /// <summary>
        /// These two lists have no XmlArrayItem, so their entries use the default element names for
        /// UInt16 values.
        /// </summary>
        public List<UInt16> Alarm1Konfig;
        public List<UInt16> Alarm2Konfig;

        /// <summary>
        /// Measured values live only in memory; a reloaded object starts with an empty list.
        /// </summary>
        [XmlIgnore]
        public List<cWerteSatz> ZonenWerte;

        [XmlIgnore]
        public Boolean UebertragungOK{ get; set; }

        [XmlIgnore]
        public Boolean R4000_New_V2020 { get; set; }

        /// <summary>
        /// Every list is created here, so code can add to them without null checks, including after
        /// XML deserialization.
        /// </summary>
        public cRegler()
        {
            this.ZonenName = new List<string>();
            this.ParameterSatz = new List<cParameterListe>();
            this.ZonenWerte = new List<cWerteSatz>();

            this.Alarm1Konfig = new List<UInt16>();
            this.Alarm2Konfig = new List<UInt16>(); ;
        }
    }


    [Serializable]
    [XmlRoot("ZonenBezeichnungen")]
    public class cZonenTexte
    {
        public string KonfigNameText;

        [XmlArrayItem("Bezeichnung")]
        public List<string> NamenText;

        /// <summary>
        /// Defaults are an empty name and an empty label list, so neither is null before
        /// deserialization fills them.
        /// </summary>
        public cZonenTexte()
        { 
            this.KonfigNameText = "";
            this.NamenText = new List<string>();    
        }


    }
}
