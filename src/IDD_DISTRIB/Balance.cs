/*
 * Drives a scale over a serial port. The properties hold the line settings, Connect copies them
 * onto one shared SerialPort and opens it, and Send writes a command line and reads back one reply
 * line. Tare and Mesure resend "T" or "S" until the reply carries the matching prefix, then strip
 * that prefix and the last character. DetectConfig walks every port, baud rate, line ending and
 * parity, probes each with "S", and leaves the working settings in the properties. With
 * IsSimulation set, Connect, Disconnect, Connected, Tare and Mesure skip the port and return fixed
 * values.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;

namespace IDD_DISTRIB
{
    public class Balance
    {
            

        /// <summary>
        /// Set only by a successful Connect and cleared by Disconnect; Connected() ignores it in
        /// simulation.
        /// </summary>
        private bool connected = false;
        public String COMPort { get; set; }
        public int Baud { get; set; }
        public int Databit { get; set; }
        public StopBits Stopbit { get; set; }
        public Parity Parity { get; set; }
        public String EndLine { get; set; }
        public Boolean IsSimulation { get; set; }
        /// <summary>
        /// The one port object, reused by every Connect; timeouts start at 500 ms, and DetectConfig
        /// changes them.
        /// </summary>
        private SerialPort COM = new SerialPort() { WriteTimeout = 500, ReadTimeout = 500 };
        /// <summary>
        /// DetectConfig tries the baud rates in this order.
        /// </summary>
        private List<int> canBaud = new List<int>() { 1200, 4800, 9600, 19200, 38400, 600, 2400 };
        private List<int> canDatabit = new List<int>() { 7, 8 };
        private List<int> canStopbit = new List<int>() { 1, 2 };
        private List<String> canEndLine = new List<string>() { "\r\n" };
        public bool Connected() {
            if (IsSimulation) {
                return true;
            }
            return connected;
        }

        public Balance(String COMPort) { this.COMPort = COMPort; }
        public Balance() { }
        public Boolean Connect(){
            if (IsSimulation) {
                connected = true;
                return true;
            }
            // Settings are copied from the properties on each call, so a property changed after
            // Connect reaches the port only at the next Connect.
            COM.PortName = COMPort;
            COM.BaudRate = Baud;
            COM.DataBits = Databit;
            COM.StopBits = Stopbit;
            COM.NewLine = EndLine;
            COM.Parity = Parity;
            // Open errors are swallowed, and the result comes from IsOpen, so a busy or missing
            // port just gives false.
            try
            {
                COM.Open();
            }
            catch { }
            if (COM.IsOpen)
            {
                connected = true;
                return true;
            }
            return false;
        }
        public bool Disconnect() {
            if (IsSimulation) {
                connected = false;
                return true;
            }
            if (COM.IsOpen)
            {
                COM.Close();
            }
            connected = false;
            return true;
        }
        public String Send(String data){
            try
            {
                COM.WriteLine(data);
                // The reply ends at NewLine (EndLine), which is not included; a timeout or a
                // closed port returns "", which callers treat as no answer.
                return COM.ReadLine();
            }
            catch
            {
                return "";
            }
            
        }
        public String Tare() {
            if (IsSimulation) {
                return "0.0";
            }
            String t = Send("T");
            // As in Mesure, an empty reply (the scale silent) returns "" at once.
            if (t == "")
            {
                return "";
            }
            // Keeps sending while replies are non-empty but lack the "T S" prefix, so a scale that
            // keeps answering something else keeps this looping.
            while (!t.StartsWith("T S"))
            {
                t = Send("T");
                if (t == "")
                {
                    return "";
                }
            }
            // Same stripping as in Mesure: drop the three prefix characters, then the last
            // character, then trim.
            String tt = t.Remove(0, 3);
            tt = tt.Remove(tt.Length - 1);
            return tt.Trim();
        }
        public String Mesure() {
            if (IsSimulation) {
                return "15.0";
            }
            String t = Send("S");
            // An empty reply, first or inside the loop, returns "" at once.
            if (t == "")
            {
                return "";
            }
            while (!t.StartsWith("S S"))
            {
                t = Send("S");
                if (t == "")
                {
                    return "";
                }
            }

            // For example, "S S   12.5 g" becomes "   12.5 g", then "   12.5 ", and finally
            // "12.5".
            String tt = t.Remove(0, 3);
            tt = tt.Remove(tt.Length - 1);
            return tt.Trim();
        }

        public Boolean DetectConfig() {
            // A short read timeout keeps each failed probe quick.
            COM.WriteTimeout = 500;
            COM.ReadTimeout = 250;
            foreach (String pn in SerialPort.GetPortNames()) {
                this.COMPort = pn;
                foreach (int baud in canBaud) {
                    this.Baud = baud;
                    foreach (String endLine in canEndLine) {
                        this.EndLine = endLine;
                        // Every Parity value is tried with 8 data bits and one stop bit fixed, so
                        // a scale using 7 data bits or two stop bits is not found here.
                        foreach (Parity parity in Enum.GetValues(typeof(Parity))) {
                            this.Parity = parity;
                            this.Stopbit = StopBits.One;
                            this.Databit = 8;
                            // SerialPort refuses a new port name while it is open, so the port is
                            // closed before each Connect.
                            this.Disconnect();
                            Console.WriteLine("Try : "+pn+" " +baud+ " "+this.GetParity()+" " + endLine);
                            if (Connect())
                            {
                                String ret = Send("S");
                                this.Disconnect();
                                // Accepts "ES" or "EL" as well as a weight line starting with "S"
                                // and ending in "g". The port is closed again, so the caller must
                                // Connect to use the found settings.
                                if(ret=="ES" || ret=="EL" ||(ret.StartsWith("S") && ret.EndsWith("g"))){
                                    // Longer timeouts are set only after detection succeeds, for
                                    // normal weighing; Connect keeps them.
                                    COM.WriteTimeout = 5000;
                                    COM.ReadTimeout = 10000;
                                    return true;
                                }
                           }
                        
                        }
                    }
                }

            }
            // When this returns false, the properties keep the last combination tried, and the
            // timeouts stay at 500 and 250 ms.
            return false;

        }
        /// <summary>
        /// Mark maps to "1"; Space and any other value map to "0". SetParity reads the same codes
        /// back.
        /// </summary>
        public String GetParity()
        {
                if (Parity == Parity.None)
                {
                    return "N";
                }
                if (Parity == Parity.Odd)
                {
                    return "O";
                }
                if (Parity == Parity.Even)
                {
                    return "E";
                }
                if (Parity == Parity.Mark)
                {
                    return "1";
                }
                return "0";
        }
        /// <summary>
        /// An unknown code leaves Parity unchanged.
        /// </summary>
        public void SetParity(String _Parity) {
            if (_Parity == "N") { Parity = Parity.None ; }
            if (_Parity == "O") { Parity = Parity.Odd; }
            if (_Parity == "E") { Parity = Parity.Even; }
            if (_Parity == "1") { Parity = Parity.Mark ; }
            if (_Parity == "0") { Parity = Parity.Space; }
        }
        public String GetStopbit() {
            if (Stopbit == StopBits.One) {
                return "1";
            }
            if (Stopbit == StopBits.Two)
            {
                return "2";
            }
            // None and OnePointFive both map to "0", which SetStopbit does not read back.
            return "0";
        }
        public void SetStopbit(String _Stopbit) {
            if (_Stopbit == "1") { Stopbit = StopBits.One; }
            if (_Stopbit == "2") { Stopbit = StopBits.Two; }
        }

    }
}
