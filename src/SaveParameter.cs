/*
 * Holds the program's user settings as one serializable object: the choice between a TCP address
 * and a serial port, window and column layout, access level, and refresh and recording options.
 * The constructor fills in defaults, and InitSerPort copies the serial fields onto a port.
 */
using System;
using System.IO.Ports;
using System.Windows.Forms;
using System.Runtime.Serialization.Formatters.Binary;
using System.Drawing;
using LibraryQuaveFen;
namespace QuaveFen
{
    /// <summary>
    /// Binary serialization stores these public fields by name and type, so renaming, removing or
    /// retyping one breaks reading data written before the change.
    /// </summary>
    [Serializable]
    public class SaveParameter           //speichert alle genutzten Variablen
    {
        public string               IP_Adresse;
        public bool                 TCPAusgewaehlt;
        public string               PortName;
        public int                  ReglerAdresse;
        public int                  BaudRate;
        public StopBits             StopBits;
        public int                  DataBits;
        public Parity               Parity;
        public Size                 HauptfensterSize;
        public int                  SplitContainerMitteDistance;
        public int                  SpaltenbreiteName;
        public int                  SpaltenbreiteWert;
        public bool                 VisualisierungAktiv;
        public string               FreischaltCode;
        public FREIGABE_ST          FreigabeStufe;
        public bool                 AktualisierungParameterErlaubt;
        public int                  AktualisierungParameterZeit;
        public bool                 AutoLoadAtStart;
        public string               TextSavePathFile;
        public bool                 WerteAufzeichnen;
        public uint SollwertAnzeigenBit;
        public uint IstwertAnzeigenBit;

        /// <summary>
        /// Defaults for a new object: TCP is selected, and the serial fallback is address 1 at
        /// 115200 baud, 8 data bits, no parity and one stop bit.
        /// </summary>
        public SaveParameter()
        {
            IP_Adresse                      = "192.168.100.100";
            TCPAusgewaehlt                  = true;
            PortName                        = "COM1";
            ReglerAdresse                   = 1;
            BaudRate                        = 115200;
            DataBits                        = 8;
            Parity                          = Parity.None;
            StopBits                        = StopBits.One;
            HauptfensterSize                = new Size(800, 700);
            SplitContainerMitteDistance     = 150;
            SpaltenbreiteName               = 250;
            SpaltenbreiteWert               = 300;
            VisualisierungAktiv             = false;
            FreischaltCode                  = "12.1";
            FreigabeStufe                   = FREIGABE_ST.ST3;
            AktualisierungParameterErlaubt  = false;
            AktualisierungParameterZeit     = 20;
            AutoLoadAtStart                 = true;
            TextSavePathFile                = "";
            WerteAufzeichnen                = false;
            // Both display masks start with only the lowest bit set (value 1).
            SollwertAnzeigenBit             = 1;
            IstwertAnzeigenBit              = 1;
        }
  
        /// <summary>
        /// Copies the five serial settings from InitPara, not from this instance, onto the given
        /// port. SerPort is passed by ref, but only its properties change. On an already open port,
        /// setting PortName throws.
        /// </summary>
        public void InitSerPort(ref SerialPort SerPort, SaveParameter InitPara)
        {          
            SerPort.PortName    = InitPara.PortName;
            SerPort.BaudRate    = InitPara.BaudRate;
            SerPort.DataBits    = InitPara.DataBits;
            SerPort.Parity      = InitPara.Parity;
            SerPort.StopBits    = InitPara.StopBits;
        }
    }
}
