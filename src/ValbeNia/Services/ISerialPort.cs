/*
 * Abstracts a serial port. Init takes a port name and baud rate and returns an ISerialPort before
 * Open. Read and Write move count bytes starting at offset in the caller's buffer, and
 * DataReceived signals incoming data.
 */
using System;

namespace ValbeNia.Services
{
    public interface ISerialPort
    {
        bool IsOpen { get; }

        int BaudRate { get; set; }

        string PortName { get; set; }

        int ReadBufferSize { get; set; }

        int WriteBufferSize { get; set; }


        // Events

        event Action DataReceived;


        string[] GetPortNames();

        ISerialPort Init(string portName, int baudRate);
        void Open();

        int Read(byte[] buffer, int offset, int count);

        void Write( byte[] buffer, int offset, int count);

        void Close();
    }
}
