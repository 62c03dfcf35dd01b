/*
 * Defines three layered serial port contracts: a client view for reading, writing, clearing
 * buffers, settings and timeouts, a host view that adds Open and Close, and a synchronized view
 * that adds Lock and UnLock for shared use.
 */
using System.IO.Ports;

namespace Quarerio.Public.SerialPorts {
    public interface IClient_Serial_Port_Interface {
        bool IsOpen { get; }

        void ClearReadBuffer();

        void ClearWriteBuffer();

        void Write(byte[] buffer, int offset, int length);

        void WriteTimeCritical(byte[] buffer, int startIndex, int length);

        int Read(ref byte[] buffer, int offset, int length);

        /// <summary>
        /// Read and write settings are kept apart; the last flag of each Set method asks for the
        /// same settings on the other direction.
        /// </summary>
        bool SetReadPortSettings(int baudrate, byte databits, StopBits stopbits, Parity parity, bool rts, bool dtr, bool setEqualToSend);

        bool GetReadPortSettings(out int baudrate, out byte databits, out StopBits stopbits, out Parity parity, out bool rts, out bool dtr);

        bool SetWritePortSettings(int baudrate, byte databits, StopBits stopbits, Parity parity, bool rts, bool dtr, bool setEqualToReceive);

        bool GetWritePortSettings(out int baudrate, out byte databits, out StopBits stopbits, out Parity parity, out bool rts, out bool dtr);

        bool SetPortTimeouts(uint readIntervalTimeout, uint readTotalTimeoutMultiplier, uint readTotalTimeoutConstant, uint writeTotalTimeoutMultiplier, uint writeTotalTimeoutConstant);

        bool Init_THR_Monitoring();

        bool Wait_For_THR_Empty();

        bool IsRemote { get; }

        bool IsGsm { get; }
    }

    public interface IHost_Serial_Port_Interface : IClient_Serial_Port_Interface {
        void Open();

        void Close();
    }

    public interface ISynchronizeSerialPort : IHost_Serial_Port_Interface {
        /// <summary>
        /// Lock waits up to a timeout and returns bool, so callers check it before using the port
        /// and pair each successful Lock with UnLock.
        /// </summary>
        bool Lock(int waitTimeout);

        void UnLock();
    }
}
