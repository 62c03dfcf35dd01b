/*
 * Exception for port failures that always tags itself with ExceptionClass.Port and carries an int
 * code, an optional inner exception and a message; ErrorCodes lists the codes, grouped as socket,
 * serial line and GSM modem failures.
 */
using System;

namespace Quarerio.Public.SerialPorts {
    public class ESerial_PortException : Quarerio.Public.Exceptions.TMy_Exception {
	 //Коды ошибок
        public enum ErrorCodes {
            PortInternal = 0,
            CantConnect = 1,
            CantWriteToSocket = 2,
            CantReadSocket = 3,
            NotIP = 4,
            ErrClosePort = 5,
	//up to TK16L code synchornization
		    CantOpen = 10,
		    CantSwitchSpeed = 11,
		    CantRead = 12,
		    CantWrite = 13,
		    CantClosePort = 14,
        GsmError = 15,
        GsmCantOpenComPort = 16,
        GsmCantDial = 17,
        GsmCantConnect = 18,
        GsmNotConnected = 19,
        GsmNoAnswerModem = 20,
        GsmCantInit = 21,
        GsmNoCarrier = 22,
        GsmBusy = 23,
        GsmNoAnswer2 = 24,
        GsmError2 = 25,
        GsmNoDialTone = 26,
        CantPurge = 27,
        }

        /// <summary>
        /// The code is a plain int, so callers cast an ErrorCodes value; nothing here checks that
        /// it belongs to the enum.
        /// </summary>
        public ESerial_PortException(String str, int code, Exception inner_exc)
            : base(str, Exceptions.ExceptionClass.Port, code, inner_exc) {
        }
    }
}
