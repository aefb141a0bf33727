/*
 * Plain property bags that hold the fields of one Modbus request; the derived class only adds
 * further TCP fields, and no logic or validation runs on any value.
 */
using System;
using System.Windows.Forms;
using System.IO.Ports;
using ModbusTCP; 

namespace QuaveFen {
	public class ModbusSendeParameter {
		public byte Geräteadresse { get; set; }
		public byte Funktionscode { get; set; }
		public UInt16 Index { get; set; }
		public char ZahlenWertText { get; set; }
		public Int16 ZusatzInfo { get; set; }
		public Int16 Anzahl { get; set; }
		/// <summary>
		/// Each instance gets its own zeroed 8-byte buffer when it is created.
		/// </summary>
		public byte[] b_DataC = new byte[8];
	}

	/// <summary>
	/// Sendeparameter mit MBAP-Kopf (Transaktions-ID, Länge) und Startadresse für Modbus TCP.
	/// </summary>
	public class TCP_ModbusSendeParameter : ModbusSendeParameter {
		public UInt16 ID { get; set; }
		public int Anzahl_TCP_MB_Bytes { get; set; }
		public UInt16 StartAdresse { get; set; }
		public int Anzahl_MB_ZusatzBytes { get; set; }
	}
}
